// Part of the stand-in for the UniWeb HTTP library: where a URL's host really is. The setting
// HTTP_HOST_MAP (e.g. "nodes.example=127.0.0.1:1337,websocket.example:8888=127.0.0.1:9000") sends
// a host, or a host:port, to another host[:port]; other URLs are used as they are. The start's
// example server listens where it sends the examples' hosts.
using System;

namespace HTTP
{
    public static class HostMap
    {
        public static Uri Map(string url)
        {
            UriBuilder uri = new UriBuilder(url);
            string map = Environment.GetEnvironmentVariable("HTTP_HOST_MAP");
            if (map == null)
                return uri.Uri;
            foreach (string entry in map.Split(','))
            {
                string[] pair = entry.Trim().Split('=');
                if (pair.Length != 2)
                    continue;
                string[] from = pair[0].Split(':');
                if (string.Equals(from[0], uri.Host, StringComparison.OrdinalIgnoreCase) && (from.Length == 1 || from[1] == uri.Port.ToString()))
                {
                    string[] to = pair[1].Split(':');
                    uri.Host = to[0];
                    if (to.Length > 1)
                        uri.Port = int.Parse(to[1]);
                    break;
                }
            }
            return uri.Uri;
        }
    }
}
