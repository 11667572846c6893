// Stand-in for UnityEngine.ContactFilter2D (Unity 2D physics): the game only creates a default filter and passes it
// nowhere, so it carries no settings.
namespace UnityEngine
{
    public struct ContactFilter2D
    {
    }
}
