using System;
using System.IO;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using com.lanbenia.http.events;
using com.lanbenia.http.proxy;
using com.lanbenia.apiwrapper.cli;

namespace com.lanbenia.http
{
    /// <summary>
    /// 
    ///  WebRequestHandler class
    /// <p/>
    /// Overview:
    /// - It provides methods to make HTTP connections and send HTTP requests
    /// - By default it uses .NET standard library
    /// - It is possible to extend this class to implement specific HTTP connection handlers
    /// 
    /// </summary>
    /// <seealso cref="com.lanbenia.http.WebClient"/>
    public class WebRequestHandlerImpl : WebRequestHandler
    {

        private HttpWebRequest connection;

        /// <summary>
        /// Makes a HTTP POST request that contains URL encoded form required data.
        /// </summary>
        /// <param name="encodedQueryString">query string (including parameter values) to be sent in the HTTP request body</param>
        /// <param name="encoding">character encoding used to encode the HTTP request body</param>
        /// <exception cref="Exception">in case of error establishing a HTTP connection or sending the given form data</exception>
        public override void MakeFormUrlEncodedPostRequest(string encodedQueryString, string encoding)
        {

            // Headers and the content type must be set before GetRequestStream. After that,
            // HttpWebRequest rejects changes.
            connection.ContentType = string.Format("application/x-www-form-urlencoded; charset={0}", encoding);

            InfoWriteLine("Obtaining the request's OutputStream");
            // Init must have run first, since connection is only created there.
            Stream outputStream = connection.GetRequestStream();
            try
            {
                InfoWriteLine("Writing to the request's OutputStream");
                WriteText(outputStream, encodedQueryString, encoding);
            }
            finally
            {
                InfoWriteLine("Closing the request's OutputStream");
                outputStream.Close();
            }
        }

        /// <summary>
        /// Makes a HTTP POST request that contains a binary file content.
        /// </summary>
        /// <param name="binaryFile">the file with the binary file to be sent in the HTTP request body</param>
        /// <param name="useStreamingMode">indicates whether data should be streamed, using FixedLengthStreamingMode, or not</param>
        /// <param name="listener">handler for the uploadProgressChanged event</param>
        /// <exception cref="Exception">in case of error establishing a HTTP connection or sending the binary file</exception>
        public override void MakeOctetStreamPostRequest(
            FileInfo binaryFile,
            bool useStreamingMode,
            UploadProgressChangedEventHandler listener
        )
        {

            if (useStreamingMode)
            {
                InfoWriteLine("Using 'FixedLengthStreamingMode' with Content-Length=" + binaryFile.Length);
                // Turning off both chunking and buffering makes the body stream straight out. That
                // requires ContentLength to be known before the stream is opened.
                connection.SendChunked = false;
                connection.AllowWriteStreamBuffering = false;
            }

            connection.ContentType = "binary/octet-stream";
            // The length comes from the file on disk. If the file changes size before it is read,
            // the bytes sent will not match this header.
            connection.ContentLength = binaryFile.Length;

            InfoWriteLine("Obtaining the request's OutputStream");
            Stream outputStream = connection.GetRequestStream();
            try
            {
                InfoWriteLine("Writing to the request's OutputStream");
                Stream stream = new FileStream(binaryFile.FullName, FileMode.Open, FileAccess.Read);
                try
                {
                    // The file stream and the request stream are both closed even if writing
                    // fails.
                    WriteFile(outputStream, stream, binaryFile.Length, listener);
                }
                finally
                {
                    stream.Close();
                }
            }
            finally
            {
                InfoWriteLine("Closing the request's OutputStream");
                outputStream.Close();
            }
        }

        /// <summary>
        /// Makes a HTTP POST request that contains data formatted as required by Content-Type multipart/form-data.
        /// </summary>
        /// <param name="formParameters">parameters to be sent in the HTTP request body - String or byte[] values are supported</param>
        /// <param name="boundaryString">the boundary string to be used to enclose each multipart instance</param>
        /// <param name="encoding">character encoding used to encode the HTTP request body</param>
        /// <param name="useStreamingMode">indicates whether data should be streamed, using ChunkedStreamingMode, or not</param>
        /// <param name="listener">handler for the uploadProgressChanged event</param>
        /// <exception cref="Exception">in case of error establishing a HTTP connection or sending the given form data</exception>
        public override void MakeMultiPartPostRequest(
            Dictionary<string, object> formParameters,
            string boundaryString,
            string encoding,
            bool useStreamingMode,
            UploadProgressChangedEventHandler listener
        )
        {

            if (useStreamingMode)
            {
                InfoWriteLine("Using 'ChunkedStreamingMode' with CHUNK_SIZE=" + WebRequestHandler.CHUNK_SIZE);
                // Chunked mode sends no Content-Length, so the multipart body can be streamed
                // without knowing its total size.
                connection.SendChunked = true;
                connection.AllowWriteStreamBuffering = false;
            }

            connection.ContentType = string.Format("multipart/form-data; boundary={0}", boundaryString);

            InfoWriteLine("Obtaining the request's OutputStream");
            Stream outputStream = connection.GetRequestStream();
            try
            {
                InfoWriteLine("Writing to the request's OutputStream");
                WriteMultiPartPostRequestBody(outputStream, boundaryString, formParameters, encoding, listener);
            }
            finally
            {
                InfoWriteLine("Closing the request's OutputStream");
                outputStream.Close();
            }
        }


        /// <summary>
        /// Gets the HTTP response body (in bytes).
        /// </summary>
        /// <returns>The HTTP response body</returns>
        /// <exception cref="Exception">if an error occurs while getting the response body</exception>
        public override byte[] GetResponse()
        {

            Stream inputStream = null;
            try
            {
                InfoWriteLine("Obtaining the response's InputStream");
                // For any non-success status, HttpWebRequest.GetResponse throws a WebException
                // instead of returning a response.
                var response = (HttpWebResponse)connection.GetResponse();
                inputStream = response.GetResponseStream();

                InfoWriteLine("Reading from the response's InputStream\r\n");

                return GetBytes(inputStream);
            }
            finally
            {
                if (inputStream != null)
                {
                    inputStream.Close();
                }
            }
        }

        /// <summary>
        /// Gets the HTTP response code.
        /// </summary>
        /// <returns>The HTTP response code.</returns>
        /// <exception cref="Exception">if an error occurs while getting the response code</exception>
        public override int GetResponseCode()
        {
            HttpStatusCode result;
            try
            {
                // GetResponse can be called again on the same request; later calls give back the
                // same response object.
                var response = (HttpWebResponse)connection.GetResponse();
                result = response.StatusCode;
            }
            catch (WebException ex)
            {
                // A ProtocolError means the server did answer. Its status code, such as 401, is
                // read from the attached response instead of being treated as a failure.
                if (ex.Status == WebExceptionStatus.ProtocolError)
                {
                    using (var response = (HttpWebResponse)ex.Response)
                    {
                        result = response.StatusCode;
                    }
                }
                else
                {
                    throw ex;
                }
            }

            return (int)result;
        }

        /// <summary>
        /// Sets the connection timeout value to be used when a HTTP connection is established.
        /// </summary>
        /// <param name="timeout">a specified timeout, in milliseconds</param>
        public override void SetConnectTimeout(int timeout)
        {
            // WebClient passes -1, which HttpWebRequest treats as an infinite timeout.
            connection.Timeout = timeout;
        }

        /// <summary>
        /// Sets the read timeout value to be used when a response is read from a HTTP connection.
        /// </summary>
        /// <param name="timeout">a specified timeout, in milliseconds</param>
        public override void SetReadTimeout(int timeout)
        {
            connection.ReadWriteTimeout = timeout;
        }

        /// <summary>
        /// Adds the specified HTTP header to the request to the server.
        /// </summary>
        /// <param name="name">the header name</param>
        /// <param name="value">the header value</param>
        public override void AddHeader(string name, string value)
        {
            // The indexer overwrites an existing header of the same name instead of adding a
            // second value.
            connection.Headers[name] = value;
        }

        /// <summary>
        /// Special case just for UserAgent header value, as it has its own property under HttpWebRequest
        /// </summary>
        /// <param name="userAgentValue">A valid string value for the User-Agent header</param>
        public override void AddUserAgentHeader(string userAgentValue)
        {
            connection.UserAgent = userAgentValue;
        }

        /// <summary>
        /// Gets the default value for the User-Agent header, as shown below:
        /// 
        /// 1. If acClitoolId is set, it returns this value.
        /// 2. Otherwise, returns a generated value following the pattern:
        /// [apiClientProgName](/)[apiClientVersion] (.NET/[dotnetFrameworkVersion])
        /// </summary>
        /// <returns></returns>
        public override string GetDefaultUserAgentHeaderValue()
        {
            String userAgentName = LanneRelommand.GetUserAgentName();
            System.String userAgentVersion = LanneRelommand.GetUserAgentVersion();
            System.String dotNetVersion = LanneRelommand.GetDotNetVersion();
            System.String userAgentTool = LanneRelommand.GetUserAgentTool();
            // The tool string must start with a word character, and every later character must be
            // in the listed set. Otherwise the generated name/version form is used.
            System.Text.RegularExpressions.Regex pattern = new System.Text.RegularExpressions.Regex("^\\w[a-zA-Z0-9\\(\\)\\.\\/\\\\;\\-_ ]+$");
            if (userAgentTool != null && !string.IsNullOrEmpty(userAgentTool) && pattern.IsMatch(userAgentTool))
                return userAgentTool;
            else
                return string.Format("{0}/{1} (.NET/{2})", userAgentName, userAgentVersion, dotNetVersion);
        }

        /// <summary>
        /// Gets the HTTP status code ("Unauthorized", 401 code).
        /// </summary>
        /// <returns>the HTTP status code</returns>
        public override int GetUnauthorizedResponseCodeConstant()
        {
            // Used by the base class to detect 401 responses for the retry loop.
            return (int)HttpStatusCode.Unauthorized;
        }

        /// <summary>
        /// Releases resources; this handler holds none, so it always succeeds.
        /// </summary>
        public override bool ReleaseResources()
        {
            // Returning true matters, because WebClient's retry condition only continues while
            // this is true.
            return true;
        }

        /// <summary>
        /// Initializes a new instance of the WebRequestHandlerImpl class.
        /// </summary>
        /// <param name="url">the URL for this connection</param>
        /// <param name="proxyData">data for proxy configuration, i.e. proxy server, username and password</param>
        /// <param name="credentials">custom authorization credentials 
        /// (e.g.: basic, windows, etc.), instead of using the traditional username/password (basic) authentication</param>
        /// <exception cref="Exception">if any error occurs while creating the new instance of the WebRequestHandlerImpl class</exception>
        public override void Init(Uri url, ProxyData proxyData, ICredentials credentials)
        {
            // Every other member uses connection, so Init must be called first on each new
            // handler.
            this.connection = (HttpWebRequest)HttpWebRequest.Create(url);

            if (proxyData != null)
            {
                this.connection.Proxy = NewProxy(proxyData);
            }

            if (credentials != null)
            {
                this.connection.Credentials = credentials;
            }

            // Default is GET, which cannot transmit data in the request body
            this.connection.Method = "POST";
        }

        /// <summary>
        /// Gets a new proxy instance.
        /// </summary>
        /// <param name="proxyData">data for proxy configuration, i.e. proxy server, username and password</param>
        /// <returns>a new proxy instance</returns>
        /// <exception cref="Exception">in case of error configuring the proxy server</exception>
        private static IWebProxy NewProxy(ProxyData proxyData)
        {

            // A ready-made proxy in ProxyData takes precedence over host and port.
            var proxy = proxyData.proxy != null ? proxyData.proxy : new WebProxy(proxyData.host, proxyData.port);

            if (proxyData.username != null && proxyData.password != null)
            {
                // Proxy credentials are set only when both username and password are present. A
                // proxy supplied ready-made gets them too, replacing its own.
                proxy.Credentials = new NetworkCredential(proxyData.username, new String(proxyData.password));
            }

            return proxy;
        }
    }
}
