// Stand-in for the Unity engine: UnityWebRequest and its async operation, sent for real over HttpClient.
//
// Host redirect setting (no traffic leaves this machine):
//   UnityEngine.Networking.HostRedirect.BaseUri  e.g. "http://127.0.0.1:5080". Any http(s) URL whose host ends
//                                                with ".example" is sent to BaseUri, keeping its path and query
//                                                (BaseUri's own path, if any, is put in front).
//   After that, a request may only go to a loopback host (127.x.x.x, ::1, localhost) or a file:// path; any other
//   host fails with Result.ConnectionError ("Cannot resolve destination host") and nothing is sent. Redirects
//   are followed by hand and pass through the same rules.
// The transfer runs on a worker; its outcome is applied on the main thread (by the frame loop, or when isDone is
// read), so handlers, textures and Completed callbacks run there. EngineLoop.PendingAsyncWork counts requests
// in flight.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    /// <summary>Where requests go: the code's named hosts to the local stand-in backend, nothing off this machine.</summary>
    public static class HostRedirect
    {
        /// <summary>Base that every host ending in ".example" is sent to, e.g. "http://127.0.0.1:5080".</summary>
        public static string BaseUri;

        /// <summary>The URI actually requested, or null with the reason in error.</summary>
        public static Uri Resolve(string url, out string error)
        {
            error = null;
            if (string.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            if (uri.IsFile) return uri;
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                error = "Unsupported protocol";
                return null;
            }
            if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
            {
                if (string.IsNullOrEmpty(BaseUri) || !Uri.TryCreate(BaseUri, UriKind.Absolute, out Uri baseUri))
                {
                    error = "Cannot resolve destination host";
                    return null;
                }
                string prefix = baseUri.GetLeftPart(UriPartial.Authority) + baseUri.AbsolutePath.TrimEnd('/');
                uri = new Uri(prefix + uri.PathAndQuery);
            }
            if (!IsLocal(uri))
            {
                error = "Cannot resolve destination host";
                return null;
            }
            return uri;
        }

        static bool IsLocal(Uri uri)
        {
            if (uri.IsFile) return true;
            string host = uri.Host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            return IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }

        public override bool isDone
        {
            get
            {
                if (!base.isDone) webRequest?.ApplyIfFinished();
                return base.isDone;
            }
        }
        public override float progress => isDone ? 1f : webRequest == null ? 0f : webRequest.downloadProgress;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        Dictionary<string, string> responseHeaders;
        UnityWebRequestAsyncOperation operation;
        CancellationTokenSource cancel;
        Task<Outcome> transfer;
        bool applied, aborted, disposed;
        long received;
        long expected = -1;
        volatile bool sent;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri?.OriginalString; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) : this(uri?.OriginalString, method) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; } = kHttpVerbGET;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public CertificateHandler certificateHandler { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeCertificateHandlerOnDispose { get; set; } = true;
        /// <summary>Seconds; 0 waits without limit.</summary>
        public int timeout { get; set; }
        /// <summary>Sends "Expect: 100-continue" before a body larger than 1 KB, as curl does.</summary>
        public bool useHttpContinue { get; set; } = true;
        /// <summary>
        /// A negative limit acts here like zero: a 3xx response comes back as the result and no
        /// redirect is followed. In Unity, -1 instead lifts the limit on redirects.
        /// </summary>
        public int redirectLimit { get; set; } = 32;

        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => applied;
        public float downloadProgress
        {
            get
            {
                if (applied) return 1f;
                long total = Interlocked.Read(ref expected);
                return total > 0 ? Math.Min(1f, (float)Interlocked.Read(ref received) / total) : 0f;
            }
        }
        /// <summary>
        /// This only ever reads 0 or 1. It jumps to 1 once the first response headers arrive (or
        /// the file has been read or written), unlike Unity, where it rises with the share of the
        /// body uploaded so far.
        /// </summary>
        public float uploadProgress => applied || sent ? 1f : 0f;

        // ---- shortcuts ---------------------------------------------------------------------------------
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Get(Uri uri) => Get(uri.OriginalString);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);

        /// <summary>The string is escaped and sent as application/x-www-form-urlencoded.</summary>
        public static UnityWebRequest PostWwwForm(string uri, string form)
        {
            byte[] body = string.IsNullOrEmpty(form) ? null : Encoding.UTF8.GetBytes(Uri.EscapeDataString(form));
            return PostBytes(uri, body, "application/x-www-form-urlencoded");
        }
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            UnityWebRequest r = PostBytes(uri, formData?.data, null);
            if (formData != null)
                foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            PostBytes(uri, SerializeSimpleForm(formFields), "application/x-www-form-urlencoded");
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections) =>
            Post(uri, multipartFormSections, GenerateBoundary());
        public static UnityWebRequest Post(string uri, List<IMultipartFormSection> multipartFormSections, byte[] boundary) =>
            PostBytes(uri, SerializeFormSections(multipartFormSections, boundary), "multipart/form-data; boundary=" + Encoding.ASCII.GetString(boundary));

        static UnityWebRequest PostBytes(string uri, byte[] body, string contentType)
        {
            var up = body == null || body.Length == 0 ? null : new UploadHandlerRaw(body) { contentType = contentType };
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), up);
        }

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            if (formFields == null || formFields.Count == 0) return null;
            string s = string.Join("&", formFields.Select(kv => Uri.EscapeDataString(kv.Key) + "=" + Uri.EscapeDataString(kv.Value ?? "")));
            return Encoding.UTF8.GetBytes(s);
        }

        public static byte[] GenerateBoundary()
        {
            const string chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz";
            var rng = new System.Random();
            return Encoding.ASCII.GetBytes(new string(Enumerable.Range(0, 40).Select(_ => chars[rng.Next(chars.Length)]).ToArray()));
        }

        public static byte[] SerializeFormSections(List<IMultipartFormSection> multipartFormSections, byte[] boundary)
        {
            var parts = new List<(string name, string fileName, string contentType, byte[] data)>();
            if (multipartFormSections != null)
                foreach (IMultipartFormSection s in multipartFormSections)
                    parts.Add((s.sectionName, s.fileName, s.contentType, s.sectionData));
            return Multipart.Build(parts, Encoding.ASCII.GetString(boundary));
        }

        public static string EscapeURL(string s) => s == null ? null : WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => s == null ? null : WebUtility.UrlDecode(s);

        // ---- headers -------------------------------------------------------------------------------------
        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a request header with a null or empty name");
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            requestHeaders[name] = value ?? "";
        }
        public string GetResponseHeader(string name) =>
            responseHeaders != null && responseHeaders.TryGetValue(name, out string v) ? v : null;

        // ---- sending -------------------------------------------------------------------------------------
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (disposed) throw new ObjectDisposedException(nameof(UnityWebRequest));
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Interlocked.Increment(ref EngineLoop.PendingAsyncWork);
            Uri target = HostRedirect.Resolve(url, out string refusal);
            if (target == null)
            {
                transfer = Task.FromResult(new Outcome { error = refusal, result = Result.ConnectionError });
            }
            else
            {
                Plan plan = MakePlan(target);
                cancel = new CancellationTokenSource();
                if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                CancellationToken token = cancel.Token;
                transfer = Task.Run(() => Transfer(plan, token));
            }
            Pending.Add(this);
            return operation;
        }

        public void Abort()
        {
            if (operation == null || applied) return;
            aborted = true;
            try { cancel?.Cancel(); } catch (ObjectDisposedException) { }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeCertificateHandlerOnDispose) certificateHandler?.Dispose();
        }

        /// <summary>What the worker needs, taken on the main thread when the request is sent.</summary>
        sealed class Plan
        {
            public Uri uri;
            public string method;
            public List<KeyValuePair<string, string>> headers;
            public byte[] body;
            public string contentType;
            public bool expectContinue;
            public int redirectLimit;
            public CertificateHandler certificates;
            public DownloadHandler sink;
        }

        sealed class Outcome
        {
            public Result result;
            public string error;
            public long code;
            public Dictionary<string, string> headers;
            public byte[] body;
        }

        Plan MakePlan(Uri target)
        {
            byte[] body = uploadHandler?.data;
            string ct = requestHeaders.TryGetValue("Content-Type", out string h) ? h : uploadHandler?.contentType;
            if (body != null && ct == null) ct = "application/octet-stream";
            return new Plan
            {
                uri = target,
                method = string.IsNullOrEmpty(method) ? kHttpVerbGET : method.ToUpperInvariant(),
                headers = requestHeaders.Where(kv => !kv.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)).ToList(),
                body = body,
                contentType = ct,
                expectContinue = useHttpContinue && body != null && body.Length > 1024,
                redirectLimit = redirectLimit,
                certificates = certificateHandler,
                sink = downloadHandler,
            };
        }

        static readonly HttpClient shared = new HttpClient(NewHandler(null), true) { Timeout = Timeout.InfiniteTimeSpan };

        static SocketsHttpHandler NewHandler(CertificateHandler certificates)
        {
            // Cookies are off on every handler here, so a Set-Cookie from one response is never
            // sent back on later requests. Unity instead keeps received cookies and sends them on
            // later requests.
            var handler = new SocketsHttpHandler
            {
                AllowAutoRedirect = false,
                UseProxy = false,
                UseCookies = false,
                AutomaticDecompression = DecompressionMethods.All,
            };
            if (certificates != null)
                handler.SslOptions = new SslClientAuthenticationOptions
                {
                    RemoteCertificateValidationCallback = (sender, cert, chain, errors) => cert != null && certificates.Validate(cert.GetRawCertData()),
                };
            return handler;
        }

        async Task<Outcome> Transfer(Plan plan, CancellationToken token)
        {
            Stream sink = null;
            try
            {
                if (plan.uri.IsFile) return await ReadFile(plan, token);
                HttpClient client = plan.certificates != null && plan.uri.Scheme == Uri.UriSchemeHttps
                    ? new HttpClient(NewHandler(plan.certificates), true) { Timeout = Timeout.InfiniteTimeSpan }
                    : shared;
                try
                {
                    Uri current = plan.uri;
                    string verb = plan.method;
                    byte[] body = plan.body;
                    for (int hop = 0; ; hop++)
                    {
                        using HttpRequestMessage msg = BuildMessage(plan, current, verb, body);
                        using HttpResponseMessage resp = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, token);
                        sent = true;
                        int code = (int)resp.StatusCode;
                        if (code >= 300 && code < 400 && resp.Headers.Location != null && plan.redirectLimit > 0)
                        {
                            if (hop >= plan.redirectLimit)
                                return new Outcome { result = Result.ConnectionError, error = "Redirect limit exceeded", code = code, headers = Headers(resp) };
                            Uri next = resp.Headers.Location.IsAbsoluteUri ? resp.Headers.Location : new Uri(current, resp.Headers.Location);
                            current = HostRedirect.Resolve(next.OriginalString, out string refusal);
                            if (current == null) return new Outcome { result = Result.ConnectionError, error = refusal };
                            if (code == 303 || ((code == 301 || code == 302) && verb == kHttpVerbPOST)) { verb = kHttpVerbGET; body = null; }
                            continue;
                        }
                        var outcome = new Outcome { code = code, headers = Headers(resp) };
                        if (verb != kHttpVerbHEAD && plan.sink != null)
                        {
                            long? length = resp.Content.Headers.ContentLength;
                            if (length.HasValue) Interlocked.Exchange(ref expected, length.Value);
                            sink = plan.sink.OpenSink() ?? new MemoryStream();
                            using (Stream src = await resp.Content.ReadAsStreamAsync(token))
                            {
                                byte[] buffer = new byte[81920];
                                int n;
                                while ((n = await src.ReadAsync(buffer, 0, buffer.Length, token)) > 0)
                                {
                                    await sink.WriteAsync(buffer, 0, n, token);
                                    Interlocked.Add(ref received, n);
                                }
                            }
                            if (sink is MemoryStream ms) outcome.body = ms.ToArray();
                            sink.Dispose();
                            sink = null;
                        }
                        if (code >= 400)
                        {
                            outcome.result = Result.ProtocolError;
                            outcome.error = "HTTP/1.1 " + code + " " + (string.IsNullOrEmpty(resp.ReasonPhrase) ? ((HttpStatusCode)code).ToString() : resp.ReasonPhrase);
                        }
                        else outcome.result = Result.Success;
                        return outcome;
                    }
                }
                finally
                {
                    if (client != shared) client.Dispose();
                }
            }
            catch (OperationCanceledException)
            {
                sink?.Dispose();
                return new Outcome { result = Result.ConnectionError, error = aborted ? "Request aborted" : "Request timeout" };
            }
            catch (HttpRequestException ex)
            {
                sink?.Dispose();
                return new Outcome { result = Result.ConnectionError, error = ex.InnerException is System.Security.Authentication.AuthenticationException ? "Unable to complete SSL connection" : "Cannot connect to destination host" };
            }
            catch (Exception ex)
            {
                sink?.Dispose();
                return new Outcome { result = Result.ConnectionError, error = ex.Message };
            }
        }

        static HttpRequestMessage BuildMessage(Plan plan, Uri uri, string verb, byte[] body)
        {
            var msg = new HttpRequestMessage(new HttpMethod(verb), uri);
            if (body != null)
            {
                msg.Content = new ByteArrayContent(body);
                if (!string.IsNullOrEmpty(plan.contentType)) msg.Content.Headers.TryAddWithoutValidation("Content-Type", plan.contentType);
                if (plan.expectContinue) msg.Headers.ExpectContinue = true;
            }
            foreach (var h in plan.headers)
            {
                if (msg.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                msg.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return msg;
        }

        static Dictionary<string, string> Headers(HttpResponseMessage resp)
        {
            var d = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (var h in resp.Headers) d[h.Key] = string.Join(", ", h.Value);
            foreach (var h in resp.Content.Headers) d[h.Key] = string.Join(", ", h.Value);
            return d;
        }

        async Task<Outcome> ReadFile(Plan plan, CancellationToken token)
        {
            string path = plan.uri.LocalPath;
            if (plan.method != kHttpVerbGET && plan.method != kHttpVerbHEAD)
            {
                if (plan.method == kHttpVerbPUT || plan.method == kHttpVerbPOST) { await File.WriteAllBytesAsync(path, plan.body ?? new byte[0], token); sent = true; }
                return new Outcome { result = Result.Success };
            }
            if (!File.Exists(path)) return new Outcome { result = Result.ConnectionError, error = "Cannot connect to destination host" };
            byte[] data = await File.ReadAllBytesAsync(path, token);
            sent = true;
            Interlocked.Exchange(ref expected, data.Length);
            Interlocked.Exchange(ref received, data.Length);
            var outcome = new Outcome { result = Result.Success };
            if (plan.method == kHttpVerbHEAD || plan.sink == null) return outcome;
            Stream sink = plan.sink.OpenSink();
            if (sink == null) outcome.body = data;
            else using (sink) await sink.WriteAsync(data, 0, data.Length, token);
            return outcome;
        }

        // ---- completion on the main thread --------------------------------------------------------------
        static readonly List<UnityWebRequest> Pending = new List<UnityWebRequest>();

        static UnityWebRequest() => EngineLoop.BeforeFrame += PollAll;

        static void PollAll()
        {
            if (Pending.Count == 0) return;
            foreach (UnityWebRequest r in Pending.ToList()) r.ApplyIfFinished();
        }

        internal void ApplyIfFinished()
        {
            if (applied || transfer == null || !transfer.IsCompleted) return;
            applied = true;
            Pending.Remove(this);
            Interlocked.Decrement(ref EngineLoop.PendingAsyncWork);
            Outcome o = transfer.Result;
            cancel?.Dispose();
            cancel = null;
            responseCode = o.code;
            responseHeaders = o.headers;
            result = o.result;
            error = o.error;
            if (downloadHandler != null)
            {
                string failure;
                try { failure = downloadHandler.Finish(o.body, GetResponseHeader("Content-Type"), o.result == Result.ConnectionError); }
                catch (Exception ex) { failure = ex.Message; }
                if (failure != null && result == Result.Success)
                {
                    result = Result.DataProcessingError;
                    error = failure;
                }
            }
            // A failing Completed callback is logged, as Unity does, and doesn't stop the frame.
            try { operation.Complete(); }
            catch (Exception ex) { Debug.LogException(ex); }
        }
    }
}
