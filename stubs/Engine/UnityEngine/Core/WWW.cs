// Stand-in for Unity's legacy WWW: downloads a URL on a worker thread; a coroutine waits on it; the bytes become a texture.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient _client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        private volatile bool _done;
        private byte[] _bytes;
        private string _error;
        private Texture2D _texture;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(() => Download(url));
        }

        private async Task Download(string url)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    _bytes = await System.IO.File.ReadAllBytesAsync(new Uri(url).LocalPath);
                }
                else
                {
                    using HttpResponseMessage response = await _client.GetAsync(url);
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode)
                    {
                        _error = $"{(int)response.StatusCode} {response.ReasonPhrase}";
                    }
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
            _done = true;
        }

        public string url { get; }

        public bool isDone => _done;

        public override bool keepWaiting => !_done;

        public string error => _done ? _error : null;

        public byte[] bytes => _bytes ?? Array.Empty<byte>();

        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public Texture2D texture
        {
            get
            {
                // The texture is made once and then reused on later reads, while Unity's WWW
                // allocates a new Texture2D on each read of texture.
                if (_texture == null)
                {
                    _texture = new Texture2D(2, 2);
                    if (_bytes != null)
                    {
                        _texture.LoadImage(_bytes);
                    }
                }
                return _texture;
            }
        }

        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "");

        /// <summary>
        /// Does nothing here, while Unity's WWW aborts a running download on Dispose.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
