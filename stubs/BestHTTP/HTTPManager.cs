// Stand-in for BestHTTP: the manager's settings that the WebSocket stand-in reads.
using System;
using System.Net;

namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>Rewrites each address before a connection is made (the start points the poker host at the local server).</summary>
        public static Func<Uri, Uri> UriRewriter;

        /// <summary>
        /// The address actually used: the engine's HostRedirect.Rewrite, then UriRewriter; null (with the reason) if
        /// the result is not on this machine, since nothing may leave it.
        /// </summary>
        internal static Uri Resolve(Uri uri, out string error)
        {
            error = null;
            var rewrite = UnityEngine.Networking.HostRedirect.Rewrite;
            if (rewrite != null && Uri.TryCreate(rewrite(uri.OriginalString) ?? uri.OriginalString, UriKind.Absolute, out Uri mapped)) uri = mapped;
            if (UriRewriter != null) uri = UriRewriter(uri) ?? uri;
            string host = uri.Host.Trim('[', ']');
            bool local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
            if (local) return uri;
            error = "Cannot resolve destination host: " + uri.Host;
            return null;
        }
    }
}
