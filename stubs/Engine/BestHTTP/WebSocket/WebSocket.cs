// Stand-in for BestHTTP's WebSocket: a text WebSocket over ClientWebSocket whose open, message, close and error callbacks run on the frame thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP.WebSocket
{
    public sealed class WebSocket
    {
        private static readonly TimeSpan _closeWait = TimeSpan.FromSeconds(5);

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        private readonly Uri _uri;
        private readonly ClientWebSocket _socket = new ClientWebSocket();
        private readonly CancellationTokenSource _stop = new CancellationTokenSource();
        private readonly object _sendLock = new object();
        private readonly int _generation = Host.Generation;
        private Task _sendChain = Task.CompletedTask;
        private volatile bool _closing;

        public WebSocket(Uri uri)
        {
            _uri = uri;
            InternalRequest = new HTTPRequest(uri, null);
        }

        public HTTPRequest InternalRequest { get; private set; }

        public bool IsOpen
        {
            get { return !_closing && _socket.State == WebSocketState.Open; }
        }

        public void Open()
        {
            foreach (KeyValuePair<string, string> header in InternalRequest.Headers)
            {
                _socket.Options.SetRequestHeader(header.Key, header.Value);
            }
            _socket.Options.CollectHttpResponseDetails = true;
            Task.Run(RunAsync);
        }

        public void Send(string message)
        {
            if (!IsOpen)
            {
                return;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(message ?? string.Empty);
            Chain(() => _socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None));
        }

        // Sends a close frame; OnClosed follows when the server answers it (or after a short wait).
        public void Close()
        {
            if (_closing)
            {
                return;
            }
            _closing = true;
            if (_socket.State != WebSocketState.Open)
            {
                _stop.Cancel();
                return;
            }
            Chain(() => _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "Bye!", CancellationToken.None));
            _stop.CancelAfter(_closeWait);
        }

        private async Task RunAsync()
        {
            try
            {
                using (var connect = CancellationTokenSource.CreateLinkedTokenSource(_stop.Token))
                {
                    if (InternalRequest.ConnectTimeout > TimeSpan.Zero)
                    {
                        connect.CancelAfter(InternalRequest.ConnectTimeout);
                    }
                    await _socket.ConnectAsync(ToSocketUri(_uri), connect.Token).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                RecordHandshake();
                _socket.Dispose();
                if (_closing)
                {
                    RaiseClosed((ushort)WebSocketCloseStatus.NormalClosure, string.Empty);
                }
                else
                {
                    RaiseError(ex);
                }
                return;
            }

            RecordHandshake();
            Host.Enqueue(() =>
            {
                OnWebSocketOpenDelegate handler = OnOpen;
                if (handler != null)
                {
                    handler(this);
                }
            }, _generation);
            await ReceiveAsync().ConfigureAwait(false);
            _socket.Dispose();
        }

        // Reads frames until the socket closes, joining the parts of each text message.
        private async Task ReceiveAsync()
        {
            var buffer = new byte[16 * 1024];
            var message = new MemoryStream();
            while (true)
            {
                WebSocketReceiveResult result;
                try
                {
                    result = await _socket.ReceiveAsync(new ArraySegment<byte>(buffer), _stop.Token).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    if (_closing)
                    {
                        RaiseClosed((ushort)WebSocketCloseStatus.NormalClosure, string.Empty);
                    }
                    else
                    {
                        RaiseError(ex);
                    }
                    return;
                }

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    if (_socket.State == WebSocketState.CloseReceived)
                    {
                        _closing = true;
                        try
                        {
                            await Chain(() => _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None)).ConfigureAwait(false);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    ushort code = (ushort)(result.CloseStatus ?? WebSocketCloseStatus.Empty);
                    RaiseClosed(code, result.CloseStatusDescription ?? string.Empty);
                    return;
                }

                message.Write(buffer, 0, result.Count);
                if (result.EndOfMessage)
                {
                    // Binary messages are read and then dropped in this stub, while BestHTTP hands
                    // them to an OnBinary callback.
                    if (result.MessageType == WebSocketMessageType.Text)
                    {
                        string text = Encoding.UTF8.GetString(message.GetBuffer(), 0, (int)message.Length);
                        Host.Enqueue(() =>
                        {
                            OnWebSocketMessageDelegate handler = OnMessage;
                            if (handler != null)
                            {
                                handler(this, text);
                            }
                        }, _generation);
                    }
                    message.SetLength(0);
                }
            }
        }

        // Sends and the close frame go out one at a time, in call order; a failed send is left to the receive loop to report.
        private Task Chain(Func<Task> send)
        {
            lock (_sendLock)
            {
                _sendChain = _sendChain.ContinueWith(async previous =>
                {
                    try
                    {
                        await send().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                }, TaskScheduler.Default).Unwrap();
                return _sendChain;
            }
        }

        private void RecordHandshake()
        {
            int status = (int)_socket.HttpStatusCode;
            if (status == 0)
            {
                return;
            }
            var headers = new Dictionary<string, List<string>>();
            if (_socket.HttpResponseHeaders != null)
            {
                HTTPResponse.AddHeaders(headers, _socket.HttpResponseHeaders);
            }
            string reason = Enum.IsDefined(typeof(HttpStatusCode), status) ? ((HttpStatusCode)status).ToString() : string.Empty;
            InternalRequest.Response = new HTTPResponse(status, reason, headers, null);
        }

        private void RaiseClosed(ushort code, string reason)
        {
            Host.Enqueue(() =>
            {
                OnWebSocketClosedDelegate handler = OnClosed;
                if (handler != null)
                {
                    handler(this, code, reason);
                }
            }, _generation);
        }

        private void RaiseError(Exception ex)
        {
            Host.Enqueue(() =>
            {
                OnWebSocketErrorDelegate handler = OnError;
                if (handler != null)
                {
                    handler(this, ex);
                }
            }, _generation);
        }

        private static Uri ToSocketUri(Uri uri)
        {
            if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
            {
                var builder = new UriBuilder(uri) { Scheme = uri.Scheme == Uri.UriSchemeHttps ? "wss" : "ws" };
                return builder.Uri;
            }
            return uri;
        }
    }
}
