// Stand-in for UnityEngine's legacy WWW: a download a coroutine waits on, read as an asset bundle.
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly WebTransfer m_Transfer;
        private AssetBundle m_Bundle;
        private bool m_BundleRead;
        private string m_BundleError;

        public WWW(string url)
        {
            m_Transfer = WebLoader.Start(url, "GET", null, null, null, null);
        }

        // No bundle cache: each call downloads (or reads) the URL afresh.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash)
        {
            return new WWW(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, Hash128 hash, uint crc)
        {
            // crc is ignored here; Unity fails the load when a nonzero crc does not match the
            // bundle.
            return new WWW(url);
        }

        public override bool keepWaiting
        {
            get { return !m_Transfer.done; }
        }

        public bool isDone
        {
            get { return m_Transfer.done; }
        }

        // Lets go of the downloaded data; a bundle already read stays.
        public void Dispose()
        {
            m_Transfer.body = null;
        }

        public string error
        {
            get
            {
                if (!m_Transfer.done)
                {
                    return null;
                }
                if (m_Transfer.error != null)
                {
                    return m_Transfer.error;
                }
                ReadBundle();
                return m_BundleError;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                ReadBundle();
                return m_Bundle;
            }
        }

        private void ReadBundle()
        {
            if (m_BundleRead || !m_Transfer.done || m_Transfer.error != null)
            {
                return;
            }
            m_BundleRead = true;
            m_Bundle = AssetBundle.LoadFromMemory(m_Transfer.body);
            if (m_Bundle == null)
            {
                m_BundleError = "The downloaded data is not a valid AssetBundle";
            }
        }
    }
}
