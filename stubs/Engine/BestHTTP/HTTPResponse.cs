// Stand-in for BestHTTP's HTTPResponse: status, reason, lower-case headers and body of an HTTP answer.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPResponse
    {
        private string _text;
        private Texture2D _texture;

        internal HTTPResponse(int statusCode, string message, Dictionary<string, List<string>> headers, byte[] data)
        {
            StatusCode = statusCode;
            Message = message ?? string.Empty;
            Headers = headers ?? new Dictionary<string, List<string>>();
            Data = data;
        }

        public int StatusCode { get; private set; }

        public string Message { get; private set; }

        public bool IsSuccess
        {
            get { return (StatusCode >= 200 && StatusCode < 300) || StatusCode == 304; }
        }

        public Dictionary<string, List<string>> Headers { get; private set; }

        public byte[] Data { get; private set; }

        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return null;
                }
                return _text ?? (_text = Encoding.UTF8.GetString(Data));
            }
        }

        public Texture2D DataAsTexture2D
        {
            get
            {
                if (Data == null)
                {
                    return null;
                }
                if (_texture == null)
                {
                    _texture = new Texture2D(4, 4, TextureFormat.RGB24, false, false);
                    _texture.LoadImage(Data);
                }
                return _texture;
            }
        }

        internal static void AddHeaders(Dictionary<string, List<string>> target, IEnumerable<KeyValuePair<string, IEnumerable<string>>> source)
        {
            foreach (KeyValuePair<string, IEnumerable<string>> header in source)
            {
                string name = header.Key.ToLowerInvariant();
                List<string> values;
                if (!target.TryGetValue(name, out values))
                {
                    values = new List<string>();
                    target[name] = values;
                }
                values.AddRange(header.Value);
            }
        }
    }
}
