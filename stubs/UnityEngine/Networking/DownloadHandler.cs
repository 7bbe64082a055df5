// Stand-in for UnityEngine.Networking's download handlers: keep the received body, or write it to a file.
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        private byte[] m_Data;

        public byte[] data
        {
            get { return m_Data; }
        }

        public string text
        {
            get { return m_Data == null ? null : Encoding.UTF8.GetString(m_Data); }
        }

        // Called once with the whole body of a transfer that got an answer.
        internal virtual void Receive(byte[] body)
        {
            m_Data = body;
        }

        // Whether an HTTP error answer's body is taken too.
        internal virtual bool TakesErrorBody
        {
            get { return true; }
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class DownloadHandlerFile : DownloadHandler
    {
        private readonly string m_Path;

        public DownloadHandlerFile(string path)
        {
            m_Path = path;
        }

        // A file is only written from a successful answer.
        internal override bool TakesErrorBody
        {
            get { return false; }
        }

        internal override void Receive(byte[] body)
        {
            base.Receive(body);
            string folder = Path.GetDirectoryName(Path.GetFullPath(m_Path));
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(m_Path, body ?? new byte[0]);
        }
    }
}
