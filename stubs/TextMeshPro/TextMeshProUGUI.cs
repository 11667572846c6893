// Stand-in for TMPro.TextMeshProUGUI (TextMeshPro): the UI text component; as a layout element it
// reports the measured size of its text (see TMP_Text).
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text, ILayoutElement
    {
    }
}
