// Stand-in for TMPro.FontStyles (TextMeshPro): the style flags a text carries.
using System;

namespace TMPro
{
    [Flags]
    public enum FontStyles
    {
        Normal = 0,
        Underline = 4
    }
}
