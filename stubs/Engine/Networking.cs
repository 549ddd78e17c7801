// Stand-in for UnityEngine.Networking (UnityWebRequest, download handlers) and UnityEngine.WWWForm:
// real HTTP through one shared HttpClient; the request's operation is done when the answer is in.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // application/x-www-form-urlencoded, UTF-8, fields in the order they were added.
        public byte[] data
        {
            get
            {
                var body = new StringBuilder();
                foreach (var pair in fields)
                {
                    if (body.Length > 0)
                    {
                        body.Append('&');
                    }
                    body.Append(WebUtility.UrlEncode(pair.Key));
                    body.Append('=');
                    body.Append(WebUtility.UrlEncode(pair.Value));
                }
                return Encoding.UTF8.GetBytes(body.ToString());
            }
        }
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        byte[] received = Array.Empty<byte>();

        public string text => Encoding.UTF8.GetString(received);

        internal void Receive(byte[] bytes)
        {
            received = bytes ?? Array.Empty<byte>();
        }
    }

    public class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        static readonly HttpClient client = new HttpClient();

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        byte[] body;

        readonly string url;
        readonly string method;
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;

        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string url)
        {
            return new UnityWebRequest(url, "GET");
        }

        public static UnityWebRequest Post(string url, WWWForm form)
        {
            var request = new UnityWebRequest(url, "POST");
            request.body = form.data;
            return request;
        }

        public void SetRequestHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var operation = new UnityWebRequestAsyncOperation();
            var message = BuildMessage();
            // A second SendWebRequest here sends the request again, while Unity throws because the
            // request was already sent.
            Task.Run(() => Send(message, operation));
            return operation;
        }

        HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(new HttpMethod(method), url);
            if (body != null)
            {
                message.Content = new ByteArrayContent(body);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
            }
            foreach (var header in headers)
            {
                // The game sends a raw token in Authorization, with no scheme: add it unchecked.
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        async Task Send(HttpRequestMessage message, UnityWebRequestAsyncOperation operation)
        {
            try
            {
                using (message)
                using (var response = await client.SendAsync(message))
                {
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                    int status = (int)response.StatusCode;
                    responseCode = status;
                    if (downloadHandler != null)
                    {
                        downloadHandler.Receive(bytes);
                    }
                    if (status >= 200 && status < 300)
                    {
                        error = null;
                        result = Result.Success;
                    }
                    else
                    {
                        error = "HTTP/1.1 " + status + " " + response.ReasonPhrase;
                        result = Result.ProtocolError;
                    }
                }
            }
            catch (Exception e)
            {
                responseCode = 0;
                error = e.Message;
                result = Result.ConnectionError;
            }
            operation.SetDone();
        }

        /// <summary>
        /// Dispose does nothing here, so the request stays usable afterwards. Unity frees the
        /// native request on Dispose, and later use throws.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
