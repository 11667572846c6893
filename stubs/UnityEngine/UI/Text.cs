// Stand-in for UnityEngine.UI.Text (Unity UI, legacy text): the text is kept; nothing is drawn.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        [SerializeField] private string textValue = string.Empty;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value; }
        }
    }
}
