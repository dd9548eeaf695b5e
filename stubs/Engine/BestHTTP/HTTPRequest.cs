// Stand-in for BestHTTP's HTTPRequest: one HTTP call over HttpClient with headers, form or multipart fields, timeouts, and a callback on the frame thread.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest
    {
        // A field longer than this sends the form as multipart, as BestHTTP's automatic form choice does.
        private const int LongFieldLength = 256;

        private readonly Uri _uri;
        private readonly OnRequestFinishedDelegate _callback;
        private readonly int _generation = Host.Generation;
        private readonly Dictionary<string, string> _headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, string>> _fields = new List<KeyValuePair<string, string>>();
        private readonly List<BinaryField> _binaryFields = new List<BinaryField>();

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback)
            : this(uri, HTTPMethods.Get, callback)
        {
        }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            _uri = uri;
            _callback = callback;
            MethodType = methodType;
            ConnectTimeout = HTTPManager.ConnectTimeout;
            Timeout = HTTPManager.RequestTimeout;
            State = HTTPRequestStates.Initial;
        }

        public HTTPMethods MethodType { get; set; }

        public byte[] RawData { get; set; }

        public TimeSpan ConnectTimeout { get; set; }

        public TimeSpan Timeout { get; set; }

        // There is no local response cache here, so there is nothing to bypass.
        public bool DisableCache { get; set; }

        public HTTPRequestStates State { get; private set; }

        public Exception Exception { get; private set; }

        public HTTPResponse Response { get; internal set; }

        internal IEnumerable<KeyValuePair<string, string>> Headers
        {
            get { return _headers; }
        }

        public void SetHeader(string name, string value)
        {
            _headers[name] = value ?? string.Empty;
        }

        public void AddField(string fieldName, string value)
        {
            _fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
        }

        public void AddBinaryData(string fieldName, byte[] content)
        {
            AddBinaryData(fieldName, content, fieldName, "application/octet-stream");
        }

        public void AddBinaryData(string fieldName, byte[] content, string fileName, string mimeType)
        {
            _binaryFields.Add(new BinaryField(fieldName, content ?? new byte[0], fileName ?? fieldName, mimeType ?? "application/octet-stream"));
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            HttpRequestMessage message = BuildMessage();
            HttpClient client = HTTPManager.GetClient(ConnectTimeout);
            TimeSpan timeout = Timeout;
            Task.Run(() => RunAsync(client, message, timeout));
            return this;
        }

        private async Task RunAsync(HttpClient client, HttpRequestMessage message, TimeSpan timeout)
        {
            HTTPResponse response = null;
            Exception error = null;
            HTTPRequestStates state;
            using (var cancel = new CancellationTokenSource())
            {
                if (timeout > TimeSpan.Zero)
                {
                    cancel.CancelAfter(timeout);
                }
                try
                {
                    using (HttpResponseMessage reply = await client.SendAsync(message, cancel.Token).ConfigureAwait(false))
                    {
                        byte[] data = await reply.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                        var headers = new Dictionary<string, List<string>>();
                        HTTPResponse.AddHeaders(headers, reply.Headers);
                        HTTPResponse.AddHeaders(headers, reply.Content.Headers);
                        response = new HTTPResponse((int)reply.StatusCode, reply.ReasonPhrase, headers, data);
                        state = HTTPRequestStates.Finished;
                    }
                }
                catch (OperationCanceledException ex) when (cancel.IsCancellationRequested)
                {
                    error = ex;
                    state = HTTPRequestStates.TimedOut;
                }
                catch (Exception ex)
                {
                    error = ex;
                    state = IsTimeout(ex) ? HTTPRequestStates.ConnectionTimedOut : HTTPRequestStates.Error;
                }
                finally
                {
                    message.Dispose();
                }
            }

            Host.Enqueue(() =>
            {
                State = state;
                Exception = error;
                Response = response;
                if (_callback != null)
                {
                    _callback(this, response);
                }
            }, _generation);
        }

        private HttpRequestMessage BuildMessage()
        {
            var message = new HttpRequestMessage(ToHttpMethod(MethodType), _uri);
            string contentType;
            _headers.TryGetValue("Content-Type", out contentType);
            message.Content = BuildContent(contentType);
            foreach (KeyValuePair<string, string> header in _headers)
            {
                if (header.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                message.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        // Raw data wins; otherwise fields go as a url-encoded form, or multipart when a file or a long value is in it.
        // A form's own type replaces a Content-Type header set by the caller.
        private HttpContent BuildContent(string contentType)
        {
            if (RawData != null)
            {
                return WithType(new ByteArrayContent(RawData), contentType);
            }
            if (_binaryFields.Count > 0 || _fields.Exists(f => f.Value.Length > LongFieldLength))
            {
                var multipart = new MultipartFormDataContent();
                foreach (KeyValuePair<string, string> field in _fields)
                {
                    multipart.Add(new StringContent(field.Value), field.Key);
                }
                foreach (BinaryField file in _binaryFields)
                {
                    var part = new ByteArrayContent(file.Content);
                    part.Headers.TryAddWithoutValidation("Content-Type", file.MimeType);
                    multipart.Add(part, file.FieldName, file.FileName);
                }
                return multipart;
            }
            if (_fields.Count > 0)
            {
                return new FormUrlEncodedContent(_fields);
            }
            if (MethodType != HTTPMethods.Get)
            {
                return WithType(new ByteArrayContent(new byte[0]), contentType);
            }
            return null;
        }

        private static HttpContent WithType(HttpContent content, string contentType)
        {
            if (!string.IsNullOrEmpty(contentType))
            {
                content.Headers.TryAddWithoutValidation("Content-Type", contentType);
            }
            return content;
        }

        private static HttpMethod ToHttpMethod(HTTPMethods method)
        {
            switch (method)
            {
                case HTTPMethods.Post:
                    return HttpMethod.Post;
                case HTTPMethods.Put:
                    return HttpMethod.Put;
                default:
                    // Any value other than Post and Put is sent as GET in this stub, while
                    // BestHTTP sends each of its methods under its own verb.
                    return HttpMethod.Get;
            }
        }

        private static bool IsTimeout(Exception ex)
        {
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                if (e is TimeoutException)
                {
                    return true;
                }
            }
            return false;
        }

        private sealed class BinaryField
        {
            public BinaryField(string fieldName, byte[] content, string fileName, string mimeType)
            {
                FieldName = fieldName;
                Content = content;
                FileName = fileName;
                MimeType = mimeType;
            }

            public string FieldName { get; private set; }

            public byte[] Content { get; private set; }

            public string FileName { get; private set; }

            public string MimeType { get; private set; }
        }
    }
}
