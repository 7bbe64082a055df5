// Stand-in for UnityEngine.Networking's UnityWebRequest: one GET or POST over the stand-in's web loader.
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private readonly string m_Url;
        private readonly string m_Method;
        private byte[] m_Upload;
        private string m_ContentType;
        private WebTransfer m_Transfer;

        public DownloadHandler downloadHandler { get; set; }

        public UnityWebRequest(string url)
        {
            m_Url = url;
            m_Method = "GET";
        }

        private UnityWebRequest(string url, string method)
        {
            m_Url = url;
            m_Method = method;
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "GET");
            request.downloadHandler = new DownloadHandlerBuffer();
            return request;
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest request = new UnityWebRequest(uri, "POST");
            request.downloadHandler = new DownloadHandlerBuffer();
            request.m_Upload = formData.data;
            request.m_ContentType = WWWForm.ContentType;
            return request;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            // Sending a second time only logs this error and returns an operation that is already
            // done, whereas Unity throws an InvalidOperationException with this message.
            if (m_Transfer != null)
            {
                Debug.LogError("UnityWebRequest has already been sent; its state cannot be altered");
                operation.isDone = true;
                return operation;
            }
            DownloadHandler handler = downloadHandler;
            m_Transfer = WebLoader.Start(m_Url, m_Method, m_Upload, m_ContentType, operation, t =>
            {
                if (handler != null && !t.networkError && (!t.httpError || handler.TakesErrorBody))
                {
                    handler.Receive(t.body);
                }
            });
            return operation;
        }

        public bool isDone
        {
            get { return m_Transfer != null && m_Transfer.done; }
        }

        public bool isNetworkError
        {
            get { return isDone && m_Transfer.networkError; }
        }

        public bool isHttpError
        {
            get { return isDone && m_Transfer.httpError; }
        }

        public string error
        {
            get { return isDone ? m_Transfer.error : null; }
        }

        // Lets go of the handler and the upload; the request is not read after this.
        public void Dispose()
        {
            // Unity's Dispose also aborts a transfer that is still running. Here the transfer
            // carries on, and the handler captured in SendWebRequest still gets the body.
            downloadHandler = null;
            m_Upload = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }
}
