// Stand-in for TMPro.TMP_Text (TextMeshPro): text, font size, style and alpha are kept; nothing is
// drawn. The size of the text is measured plainly: each character is half the font size wide and each
// line one font size high (width = longest line length x fontSize x 0.5, height = line count x
// fontSize). textBounds is that size around the centre of the text's rect; preferredWidth is that width.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] private string textValue = string.Empty;
        [SerializeField] private float textFontSize = 36f;
        [SerializeField] private float textFontSizeMax = 72f;
        [SerializeField] private FontStyles textFontStyle = FontStyles.Normal;

        public virtual string text
        {
            get { return textValue; }
            set { textValue = value; }
        }

        public float fontSize
        {
            get { return textFontSize; }
            set { textFontSize = value; }
        }

        public float fontSizeMax
        {
            get { return textFontSizeMax; }
            set { textFontSizeMax = value; }
        }

        public FontStyles fontStyle
        {
            get { return textFontStyle; }
            set { textFontStyle = value; }
        }

        public float alpha
        {
            get { return color.a; }
            set
            {
                Color current = color;
                current.a = value;
                color = current;
            }
        }

        public virtual float preferredWidth => MeasureText().x;

        public Bounds textBounds
        {
            get
            {
                Vector2 size = MeasureText();
                RectTransform rect = rectTransform;
                Vector2 centre = rect != null ? rect.rect.center : Vector2.zero;
                return new Bounds(new Vector3(centre.x, centre.y, 0f), new Vector3(size.x, size.y, 0f));
            }
        }

        /// <summary>
        /// The measurements are taken from the text whenever they are read, so there is no mesh to
        /// bring up to date.
        /// </summary>
        public void ForceMeshUpdate()
        {
        }

        private Vector2 MeasureText()
        {
            if (string.IsNullOrEmpty(textValue))
            {
                return Vector2.zero;
            }
            string[] lines = textValue.Replace("\r\n", "\n").Split('\n');
            int longest = 0;
            foreach (string line in lines)
            {
                longest = Math.Max(longest, line.Length);
            }
            return new Vector2(longest * textFontSize * 0.5f, lines.Length * textFontSize);
        }
    }
}
