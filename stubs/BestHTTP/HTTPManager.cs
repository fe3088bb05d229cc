// Stand-in for BestHTTP: HTTPManager, here the check the WebSocket stand-in makes of an address.
using System;
using System.Net;

namespace BestHTTP
{
    public static class HTTPManager
    {
        /// <summary>The address used, or null (with the reason) if it is not on this machine, since nothing may leave it.</summary>
        internal static Uri Resolve(Uri uri, out string error)
        {
            error = null;
            string host = uri.Host.Trim('[', ']');
            bool local = string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) || IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
            if (local) return uri;
            error = "Cannot resolve destination host: " + uri.Host;
            return null;
        }
    }
}
