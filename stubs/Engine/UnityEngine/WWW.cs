// Stand-in for UnityEngine.WWW: real HTTP through System.Net.Http (GET, or POST of a WWWForm) on the thread pool,
// through the proxy that the http_proxy (or HTTP_PROXY) environment variable names when the WWW is created.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly Dictionary<string, HttpClient> s_clients = new Dictionary<string, HttpClient>();

        readonly string m_url;
        readonly CancellationTokenSource m_cancel = new CancellationTokenSource();
        volatile bool m_done;
        string m_error;
        byte[] m_bytes = new byte[0];
        Texture2D m_texture;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            m_url = url;
            string proxy = Environment.GetEnvironmentVariable("http_proxy");
            if (string.IsNullOrEmpty(proxy))
            {
                proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? "";
            }
            List<KeyValuePair<string, string>> fields = form == null ? null : new List<KeyValuePair<string, string>>(form.m_fields);
            Task.Run(() => Send(proxy, fields));
        }

        public string url => m_url;
        public bool isDone => m_done;
        public string error => m_done ? m_error : null;
        public byte[] bytes => m_bytes;
        /// <summary>
        /// Always decoded as UTF-8. Unity's WWW decodes by the charset in the reply's Content-Type
        /// header and falls back to UTF-8 only when there is none.
        /// </summary>
        public string text => Encoding.UTF8.GetString(m_bytes);

        // A texture holding the downloaded bytes, made once per WWW.
        public Texture2D texture
        {
            get
            {
                // Unity's WWW allocates a new Texture2D on every read of texture, but this stub
                // returns the same one each time. A read before the download ends keeps a texture
                // made from the empty bytes.
                if ((object)m_texture == null)
                {
                    m_texture = new Texture2D(2, 2);
                    m_texture.LoadImage(m_bytes);
                }
                return m_texture;
            }
        }

        // Unreserved characters stay, a space becomes '+' as in Unity, the rest is %-escaped UTF-8.
        public static string EscapeURL(string s) => s == null ? null : Uri.EscapeDataString(s).Replace("%20", "+");

        public void Dispose()
        {
            m_cancel.Cancel();
        }

        async Task Send(string proxy, List<KeyValuePair<string, string>> fields)
        {
            try
            {
                using (HttpRequestMessage request = new HttpRequestMessage(fields == null ? HttpMethod.Get : HttpMethod.Post, m_url))
                {
                    if (fields != null)
                    {
                        request.Content = new FormUrlEncodedContent(fields);
                    }
                    using (HttpResponseMessage response = await Client(proxy).SendAsync(request, m_cancel.Token))
                    {
                        m_bytes = await response.Content.ReadAsByteArrayAsync(m_cancel.Token);
                        if (!response.IsSuccessStatusCode)
                        {
                            m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            finally
            {
                m_done = true;
            }
        }

        // One client per proxy setting; with none, requests go direct.
        static HttpClient Client(string proxy)
        {
            lock (s_clients)
            {
                if (!s_clients.TryGetValue(proxy, out HttpClient client))
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    handler.UseProxy = proxy.Length > 0;
                    if (handler.UseProxy)
                    {
                        handler.Proxy = new WebProxy(proxy);
                    }
                    client = new HttpClient(handler);
                    s_clients[proxy] = client;
                }
                return client;
            }
        }
    }
}
