// Stand-in for UnityEngine's TextAsset: a file's bytes, and its text decoded as UTF-8 (a byte-order mark is skipped).
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        private readonly byte[] m_Bytes;
        private string m_Text;

        internal TextAsset(byte[] bytes)
        {
            m_Bytes = bytes ?? new byte[0];
        }

        public string text
        {
            get
            {
                if (m_Text == null)
                {
                    using (StreamReader reader = new StreamReader(new MemoryStream(m_Bytes), Encoding.UTF8, true))
                    {
                        m_Text = reader.ReadToEnd();
                    }
                }
                return m_Text;
            }
        }

        // The text, as a caller that writes an asset out through ToString() expects.
        public override string ToString()
        {
            return text;
        }
    }
}
