// Stand-in for TMPro.TMP_InputField (TextMeshPro): a Selectable holding the text typed into it; the
// game reads and writes that text. No keyboard input is taken.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField] private string inputText = string.Empty;

        public string text
        {
            get { return inputText; }
            set { inputText = value ?? string.Empty; }
        }
    }
}
