/*
 * Holds proxy settings in one of two shapes: a ready IWebProxy with host null and port 0, or a
 * host and port with proxy null. Both public constructors pass through to the private one, and the
 * fields cannot change after construction.
 */
using System.Net;

namespace com.lanbenia.http.proxy
{
    /// <summary>
    /// Container class for HTTP Proxy options
    /// </summary>
    public sealed class ProxyData
    {
        public readonly IWebProxy proxy;
        public readonly string host;
        public readonly int port;
        public readonly string username;
        public readonly char[] password;

        public ProxyData(IWebProxy proxy, string username, char[] password)
            : this(proxy, null, 0, username, password) { }

        public ProxyData(string host, int port, string username, char[] password)
            : this(null, host, port, username, password) { }

        private ProxyData(IWebProxy proxy, string host, int port, string username, char[] password)
        {
            this.proxy = proxy;
            this.host = host;
            this.port = port;
            this.username = username;
            this.password = password;
        }
    }    
}
