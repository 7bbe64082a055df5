// Stand-in for UnityEngine's WWWForm: fields sent url-encoded in a POST body.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, int i)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)));
        }

        internal const string ContentType = "application/x-www-form-urlencoded";

        internal byte[] data
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, string> pair in m_Fields)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append('&');
                    }
                    sb.Append(System.Uri.EscapeDataString(pair.Key)).Append('=').Append(System.Uri.EscapeDataString(pair.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
