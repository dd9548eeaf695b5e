// Stand-in for BestHTTP's HTTPManager: global default timeouts, and the HttpClient that carries the requests.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;

namespace BestHTTP
{
    public static class HTTPManager
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<TimeSpan, HttpClient> _clients = new Dictionary<TimeSpan, HttpClient>();

        public static TimeSpan ConnectTimeout { get; set; } = TimeSpan.FromSeconds(20);

        public static TimeSpan RequestTimeout { get; set; } = TimeSpan.FromSeconds(60);

        // One client per connect timeout, since the connect timeout belongs to the handler.
        internal static HttpClient GetClient(TimeSpan connectTimeout)
        {
            lock (_lock)
            {
                HttpClient client;
                if (!_clients.TryGetValue(connectTimeout, out client))
                {
                    // Cookies are never kept or sent here, unlike BestHTTP, whose cookie jar is on
                    // by default.
                    var handler = new SocketsHttpHandler
                    {
                        ConnectTimeout = connectTimeout > TimeSpan.Zero ? connectTimeout : Timeout.InfiniteTimeSpan,
                        UseCookies = false,
                        AutomaticDecompression = DecompressionMethods.All,
                        RequestHeaderEncodingSelector = (name, request) => Encoding.UTF8,
                        ResponseHeaderEncodingSelector = (name, request) => Encoding.UTF8
                    };
                    client = new HttpClient(handler) { Timeout = Timeout.InfiniteTimeSpan };
                    _clients[connectTimeout] = client;
                }
                return client;
            }
        }
    }
}
