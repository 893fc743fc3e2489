// Stand-in for Unity's WWW request: it really reads its URL, a file:// URL from disk at once and an
// http(s) URL with HttpClient in the background.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task<byte[]> request;

        public WWW(string url)
        {
            this.url = url;
            request = url.StartsWith("file://")
                ? ReadFile(url.Substring("file://".Length))
                : client.GetByteArrayAsync(url);
        }

        static Task<byte[]> ReadFile(string path)
        {
            try
            {
                return Task.FromResult(File.ReadAllBytes(path));
            }
            catch (Exception e)
            {
                return Task.FromException<byte[]>(e);
            }
        }

        public string url { get; private set; }

        public bool isDone { get { return request.IsCompleted; } }

        public string error { get { return request.IsFaulted ? request.Exception.InnerException.Message : null; } }

        public byte[] bytes { get { return request.IsCompletedSuccessfully ? request.Result : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public void Dispose() { }
    }
}
