// Stand-in for the UnityEngine.EventSystems event data classes (Unity UI): AbstractEventData,
// BaseEventData and PointerEventData, the argument of the pointer handler interfaces. The game only
// receives them and reads nothing from them.
namespace UnityEngine.EventSystems
{
    public abstract class AbstractEventData
    {
    }

    public class BaseEventData : AbstractEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }
}
