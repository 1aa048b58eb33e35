// Stand-in for the Lanbenia platform's XML API server, which can't be had on this machine.
// Clients reach it as a proxy (HTTPS_PROXY=http://127.0.0.1:<port>, SSL_CERT_FILE=cert.pem beside
// this file): it answers CONNECT, speaks TLS as the requested host with the self-signed cert.pem,
// checks each request's Authorization header as HmacAuthHeader describes for the one API ID and
// key it was started with (401 otherwise), and answers from what the request carried: an XML
// document named after the call, or a PDF-like body for the calls ending in "pdf".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace Stubs.Platform
{
    /// <summary>
    /// PlatformServer starts its accept loop from the constructor and serves each connection on its
    /// own task. ServeAsync reads the proxy head, confirms the tunnel and completes the TLS
    /// handshake, then calls AnswerAsync repeatedly, so one tunnel carries successive requests
    /// until the client closes it. AnswerAsync reads a head, then a body of Content-Length bytes,
    /// and merges query and form parameters. It checks the signature with IsSigned against the ID
    /// and key cut after their first '-', and adds a line to Log before it writes the reply.
    /// Dispose stops the listener, which ends the accept loop.
    /// </summary>
    public sealed class PlatformServer : IDisposable
    {
        private const string SCHEME = "LANBENIA-HMAC-SHA-256 ";

        private readonly TcpListener listener;
        private readonly X509Certificate2 certificate;
        private readonly string apiId;
        private readonly string apiKey;

        /// <summary>
        /// The port it listens on, on 127.0.0.1.
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// One line for each request answered: "status host path".
        /// </summary>
        public ConcurrentQueue<string> Log { get; private set; }

        /// <summary>
        /// Port 0 takes a free port. The ID and key may carry their region prefix.
        /// </summary>
        public PlatformServer(int port, string apiId, string apiKey)
        {
            this.apiId = apiId.Substring(apiId.IndexOf('-') + 1);
            this.apiKey = apiKey.Substring(apiKey.IndexOf('-') + 1);
            string folder = Path.GetDirectoryName(typeof(PlatformServer).Assembly.Location);
            certificate = X509Certificate2.CreateFromPemFile(Path.Combine(folder, "cert.pem"), Path.Combine(folder, "key.pem"));
            Log = new ConcurrentQueue<string>();
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            Task.Run(AcceptAsync);
        }

        public static void Main(string[] args)
        {
            if (args.Length != 3)
            {
                Console.Error.WriteLine("Usage: PlatformStub <port> <apiId> <apiKey>");
                Environment.Exit(1);
            }
            PlatformServer server = new PlatformServer(int.Parse(args[0]), args[1], args[2]);
            Console.WriteLine("Lanbenia platform stand-in listening on 127.0.0.1:{0}", server.Port);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            listener.Stop();
        }

        private async Task AcceptAsync()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = await listener.AcceptTcpClientAsync();
                }
                catch (Exception)
                {
                    return;
                }
                _ = Task.Run(() => ServeAsync(client));
            }
        }

        private async Task ServeAsync(TcpClient client)
        {
            using (client)
            using (NetworkStream network = client.GetStream())
            {
                try
                {
                    string[] head = await ReadHeadAsync(network);
                    if (head == null || !head[0].StartsWith("CONNECT "))
                    {
                        return;
                    }
                    string host = head[0].Split(' ')[1].Split(':')[0];
                    await WriteAsync(network, Encoding.ASCII.GetBytes("HTTP/1.1 200 Connection established\r\n\r\n"));
                    using (SslStream tls = new SslStream(network))
                    {
                        await tls.AuthenticateAsServerAsync(certificate);
                        while (await AnswerAsync(tls, host))
                        {
                        }
                    }
                }
                catch (Exception e) when (e is IOException || e is System.Security.Authentication.AuthenticationException)
                {
                }
            }
        }

        /// <summary>
        /// Answers one request of the tunnel; false once the client has closed it.
        /// </summary>
        private async Task<bool> AnswerAsync(Stream stream, string host)
        {
            string[] head = await ReadHeadAsync(stream);
            if (head == null)
            {
                return false;
            }
            string[] requestLine = head[0].Split(' ');
            string method = requestLine[0];
            string path = requestLine[1].Split('?')[0];
            string query = requestLine[1].Contains('?') ? requestLine[1].Substring(requestLine[1].IndexOf('?') + 1) : null;
            Dictionary<string, string> headers = head.Skip(1).Select(h => h.Split(':', 2))
                .ToDictionary(h => h[0].Trim().ToLowerInvariant(), h => h.Length > 1 ? h[1].Trim() : "");

            if (headers.GetValueOrDefault("expect", "").ToLowerInvariant() == "100-continue")
            {
                await WriteAsync(stream, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
            }
            byte[] body = new byte[long.Parse(headers.GetValueOrDefault("content-length", "0"))];
            await stream.ReadExactlyAsync(body, 0, body.Length);

            NameValueCollection parameters = HttpUtility.ParseQueryString(query ?? "", Encoding.Latin1);
            bool form = headers.GetValueOrDefault("content-type", "").StartsWith("application/x-www-form-urlencoded");
            if (form)
            {
                parameters.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body), Encoding.UTF8));
            }

            int status = 200;
            string contentType = "text/xml; charset=UTF-8";
            string call = Path.GetFileNameWithoutExtension(path);
            byte[] answer;
            if (!IsSigned(headers.GetValueOrDefault("authorization"), host, path, query == null ? null : HttpUtility.ParseQueryString(query, Encoding.Latin1), method))
            {
                status = 401;
                contentType = "text/plain";
                answer = Encoding.ASCII.GetBytes("The request is not signed by the API ID and key of this platform.");
            }
            else if (call.EndsWith("pdf"))
            {
                contentType = "application/pdf";
                answer = Encoding.UTF8.GetBytes(string.Format("%PDF-1.4\n% {0} {1}\n%%EOF\n", call,
                    string.Join(" ", parameters.AllKeys.Select(k => k + "=" + parameters[k]))));
            }
            else
            {
                XElement root = new XElement(call, new XAttribute("host", host), new XAttribute("useragent", headers.GetValueOrDefault("user-agent", "")),
                    parameters.AllKeys.Select(k => new XElement(XmlConvert.EncodeLocalName(k), parameters[k])));
                if (!form)
                {
                    root.Add(new XAttribute("bytes", body.Length));
                }
                answer = Encoding.UTF8.GetBytes(new XDocument(new XDeclaration("1.0", "UTF-8", null), root).ToString());
            }

            Log.Enqueue(string.Format("{0} {1} {2}", status, host, path));
            await WriteAsync(stream, Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\n\r\n",
                status, status == 200 ? "OK" : "Unauthorized", contentType, answer.Length)));
            await WriteAsync(stream, answer);
            return true;
        }

        /// <summary>
        /// Checks the header against the signature HmacAuthHeader describes. The client signs the
        /// query of an upload as it would send it UTF-8 encoded.
        /// </summary>
        private bool IsSigned(string authorization, string host, string path, NameValueCollection query, string method)
        {
            if (authorization == null || !authorization.StartsWith(SCHEME))
            {
                return false;
            }
            Dictionary<string, string> fields = authorization.Substring(SCHEME.Length).Split(',').Select(f => f.Split('=', 2))
                .ToDictionary(f => f[0].Trim(), f => f.Length > 1 ? f[1] : "");
            string urlParams = query == null ? "" : "?" + string.Join("&", query.AllKeys.Select(k => k + "=" + HttpUtility.UrlEncode(query[k], Encoding.UTF8)));
            try
            {
                byte[] signingKey = HMACSHA256.HashData(Convert.FromHexString(apiKey), Encoding.UTF8.GetBytes(fields["nonce"] + ":" + fields["ts"]));
                string data = string.Format("id={0}&host={1}&url={2}{3}&method={4}", fields["id"], host, path, urlParams, method);
                return fields["id"] == apiId &&
                       fields["sig"] == Convert.ToHexStringLower(HMACSHA256.HashData(signingKey, Encoding.UTF8.GetBytes(data)));
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The request or status line and the header lines, or null at the end of the stream.
        /// </summary>
        private static async Task<string[]> ReadHeadAsync(Stream stream)
        {
            List<byte> bytes = new List<byte>();
            byte[] one = new byte[1];
            while (bytes.Count < 4 || bytes[bytes.Count - 4] != '\r' || bytes[bytes.Count - 3] != '\n' || bytes[bytes.Count - 2] != '\r' || bytes[bytes.Count - 1] != '\n')
            {
                if (await stream.ReadAsync(one, 0, 1) == 0)
                {
                    return null;
                }
                bytes.Add(one[0]);
            }
            return Encoding.Latin1.GetString(bytes.ToArray()).Split("\r\n", StringSplitOptions.RemoveEmptyEntries);
        }

        private static async Task WriteAsync(Stream stream, byte[] data)
        {
            await stream.WriteAsync(data, 0, data.Length);
            await stream.FlushAsync();
        }
    }
}
