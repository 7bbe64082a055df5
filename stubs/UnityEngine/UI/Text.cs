// Stand-in for UnityEngine.UI's Text: the string, its size (each character a 14-unit square), a quad per visible character.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        private static readonly Regex s_RichTag = new Regex("</?(color|size|b|i|material|quad)(=[^>]*)?>");

        [SerializeField] protected string m_Text = "";
        private const int FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string v = value ?? "";
                if (m_Text == v)
                {
                    return;
                }
                m_Text = v;
                // For a new non-empty string, Unity's Text also calls SetLayoutDirty; this stub
                // marks only the vertices dirty.
                SetVerticesDirty();
            }
        }

        // The longest line, unwrapped.
        public virtual float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in SourceLines())
                {
                    longest = Mathf.Max(longest, line.Length);
                }
                return longest * FontSize;
            }
        }

        // The lines wrapped to the rect's width.
        public virtual float preferredHeight
        {
            get
            {
                if (string.IsNullOrEmpty(m_Text))
                {
                    return 0f;
                }
                return Layout(rectTransform.rect.width).Count * FontSize;
            }
        }

        public virtual float flexibleHeight
        {
            get { return -1f; }
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            Rect r = rectTransform.rect;
            List<string> lines = Layout(r.width);
            Color32 c = color;
            for (int row = 0; row < lines.Count; row++)
            {
                float top = r.yMax - row * FontSize;
                float bottom = top - FontSize;
                string line = lines[row];
                for (int col = 0; col < line.Length; col++)
                {
                    if (char.IsWhiteSpace(line[col]))
                    {
                        continue;
                    }
                    float left = r.xMin + col * FontSize;
                    float right = left + FontSize;
                    vh.AddQuad(
                        MakeVert(left, top, 0, 1, c),
                        MakeVert(right, top, 1, 1, c),
                        MakeVert(right, bottom, 1, 0, c),
                        MakeVert(left, bottom, 0, 0, c));
                }
            }
        }

        private string[] SourceLines()
        {
            // Tags are stripped whatever supportRichText says; Unity's Text leaves them as text
            // when it is off.
            string plain = s_RichTag.Replace(m_Text ?? "", "");
            return plain.Replace("\r", "").Split('\n');
        }

        // Lines as shown: each source line cut into pieces that fit the width (no cut when the width is 0).
        private List<string> Layout(float width)
        {
            List<string> result = new List<string>();
            int perLine = width > 0f ? Mathf.Max(1, Mathf.FloorToInt(width / FontSize)) : int.MaxValue;
            foreach (string line in SourceLines())
            {
                if (line.Length <= perLine)
                {
                    result.Add(line);
                    continue;
                }
                // Lines are cut every perLine characters, even mid-word; Unity's Text in Wrap mode
                // breaks at spaces where it can.
                for (int i = 0; i < line.Length; i += perLine)
                {
                    result.Add(line.Substring(i, Mathf.Min(perLine, line.Length - i)));
                }
            }
            return result;
        }
    }
}
