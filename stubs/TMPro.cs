// Stand-in for the TextMeshPro package (TMPro): only the members the game's scripts call.
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.UI.Graphic
    {
        const float CharWidth = 10, LineHeight = 20;
        public string text;
        public int pageToDisplay = 1;

        public void SetText(string sourceText) { text = sourceText; }

        /// <summary>
        /// The longest line times a character width, by the lines times a line height.
        /// </summary>
        public Vector2 GetPreferredValues()
        {
            string[] lines = (text ?? "").Split('\n');
            return new Vector2(lines.Max(l => l.Length) * CharWidth, lines.Length * LineHeight);
        }
    }
}
