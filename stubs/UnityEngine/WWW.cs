// Stand-in for the Unity engine (not rebuilt): WWW and WWWForm, reading file:// and http(s) URLs for real.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        internal readonly List<Tuple<string, byte[], string, string>> files = new List<Tuple<string, byte[], string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            // Without a file name, this stub uses the field name plus ".dat", whereas Unity uses
            // "file.dat".
            files.Add(Tuple.Create(fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }
        internal HttpContent Content()
        {
            if (files.Count == 0) return new FormUrlEncodedContent(fields);
            MultipartFormDataContent multipart = new MultipartFormDataContent();
            foreach (KeyValuePair<string, string> f in fields) multipart.Add(new StringContent(f.Value), f.Key);
            foreach (Tuple<string, byte[], string, string> f in files)
            {
                ByteArrayContent body = new ByteArrayContent(f.Item2);
                body.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(f.Item4);
                multipart.Add(body, f.Item1, f.Item3);
            }
            return multipart;
        }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private readonly Task task;
        private byte[] data = new byte[0];
        public string url { get; private set; }

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content()) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) : this(url, WithHeaders(postData, headers)) { }

        private WWW(string url, HttpContent post)
        {
            this.url = url;
            task = Task.Run(() => Fetch(post));
        }

        private static HttpContent WithHeaders(byte[] postData, Dictionary<string, string> headers)
        {
            ByteArrayContent content = new ByteArrayContent(postData ?? new byte[0]);
            if (headers != null)
                foreach (KeyValuePair<string, string> h in headers) content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            return content;
        }

        private async Task Fetch(HttpContent post)
        {
            try
            {
                Uri uri = new Uri(url);
                if (uri.IsFile)
                {
                    // "file:///" + an absolute path ("file:////tmp/a.png") reads that path, as in Unity; Uri takes it for a UNC share.
                    data = File.ReadAllBytes(uri.IsUnc ? "/" + Uri.UnescapeDataString(url.Substring(5).TrimStart('/')) : uri.LocalPath);
                    return;
                }
                HttpRequestMessage request = new HttpRequestMessage(post == null ? HttpMethod.Get : HttpMethod.Post, uri) { Content = post };
                using (HttpResponseMessage response = await client.SendAsync(request))
                {
                    data = await response.Content.ReadAsByteArrayAsync();
                }
            }
            catch (Exception e) { Debug.LogWarning(url + ": " + e.Message); }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public byte[] bytes { get { task.Wait(); return data; } }
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes)) tex = new Texture2D(8, 8);
                return tex;
            }
        }
        /// <summary>
        /// This Dispose does nothing, unlike Unity's, which releases the request and aborts one
        /// still in progress.
        /// </summary>
        public void Dispose() { }
    }
}
