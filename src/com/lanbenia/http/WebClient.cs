using com.lanbenia.http.events;
using com.lanbenia.http.proxy;
using com.lanbenia.http.util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using HttpUtility = System.Web.HttpUtility;
using UploadFileCompletedEventArgs = com.lanbenia.http.events.UploadFileCompletedEventArgs;
using UploadProgressChangedEventArgs = com.lanbenia.http.events.UploadProgressChangedEventArgs;

namespace com.lanbenia.http
{
    /// <summary>
    /// 
    /// WebClient class
    /// 
    /// Overview:
    /// 
    /// Synchronous and Asynchronous implementations:
    /// 
    /// - WebClient defines the DownloadData, DownloadString, UploadFile methods, as their .NET homologues 
    /// defined in the System.Net.WebClient class.
    /// Of course the LanbeniaAPI version does not extend the standard .NET Core framework as their .NET homologue does.
    /// But the highlighted .NET methods here are provided for compatibility with the .NET Core framework.
    /// 
    /// - WebClient provides support for asynchronous methods running on a background thread.
    /// Here is a list of the single asynchronous method provided:
    /// 
    /// UploadFileAsync
    /// 
    /// </summary>
    public class WebClient
    {
        private XmlUtils XmlUtils = new XmlUtils();

        /// <summary>
        /// Read from the "retries" app setting at type load. The value 0 means a single request
        /// with no retry.
        /// </summary>
        public static sbyte numberOfRetriesOn401 = 0;

        public static bool useStreamingMode = true;

        public static bool verbose = false;

        private const int RETRY_TIMEOUT_MS = 2000;
        private const string RequestURLQueryStringEncoding = "ISO-8859-1";
        private const string RequestBodyQueryStringEncoding = "UTF-8";
        private const string ResponseBodyEncoding = "UTF-8";

        private static Type webRequestHandlerType = null;

        /// <summary>
        ///     A collection of header name/value pairs associated with the request. Some HTTP headers carry authentication, envelope, or context information for the request.
        /// </summary>
        public Dictionary<string, string> Headers;

        /// <summary>
        ///     A collection of query name/value pairs associated with the request.
        /// </summary>
        public NameValueCollection QueryString;

        public ICredentials Credentials;

        public ProxyData ProxyData;

        /// <summary>
        ///     The base URI for requests made by a WebClient.
        /// </summary>
        public string BaseAddress;

        #region Events

        /// <summary>
        ///     Occurs before http requests are performed
        /// </summary>
        public event PreMakeRequestEventHandler PreMakeRequest;

        protected void OnPreMakeRequestEvent(string hostName, string uriString, string urlParams, string httpMethod)
        {
            if (PreMakeRequest != null)
            {
                PreMakeRequest(new PreMakeRequestEventArgs(hostName, uriString, urlParams, httpMethod));
            }
        }

        /// <summary>
        ///     Occurs when an asynchronous file upload operation successfully transfers some or all of the file content
        /// </summary>
        public event UploadProgressChangedEventHandler UploadProgressChanged;

        protected void OnUploadProgressChangedEvent(
            int progressPercentage,
            long bytesSent,
            long totalBytesToSend,
            bool isSignificant
        )
        {
            if (UploadProgressChanged != null)
            {
                UploadProgressChanged(new UploadProgressChangedEventArgs(
                    progressPercentage, bytesSent, totalBytesToSend, isSignificant)
                );
            }
        }

        /// <summary>
        ///     Occurs when an asynchronous file-upload operation completes. 
        /// </summary>
        public event UploadFileCompletedEventHandler UploadFileCompleted;

        /// <summary>
        /// Raised on the worker thread started by UploadFileAsync, not on the caller's thread.
        /// </summary>
        private void OnUploadFileCompletedEvent(Exception error, object userState, string result)
        {
            if (UploadFileCompleted != null)
            {
                UploadFileCompleted(new UploadFileCompletedEventArgs(error, userState, result));
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// WebClient Constructor
        /// </summary>
        public WebClient()
        {
            Headers = new Dictionary<string, string>();
            QueryString = new NameValueCollection();
        }

        static WebClient()
        {
            try
            {
                // Disable TLS 1.0 and SSL 3.0
                System.Net.ServicePointManager.SecurityProtocol =
                    System.Net.ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Tls;
                // Each protocol flag is removed or added separately. Flags other than those named
                // here are kept as they were.
                System.Net.ServicePointManager.SecurityProtocol =
                    System.Net.ServicePointManager.SecurityProtocol & ~SecurityProtocolType.Ssl3;

                // Enable TLS 1.1 and TLS 1.2
                System.Net.ServicePointManager.SecurityProtocol =
                       System.Net.ServicePointManager.SecurityProtocol | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                // Settings come from the config file of the assembly holding this class, not
                // necessarily from the host program's.
                string exePath = Assembly.GetExecutingAssembly().Location;
                System.Configuration.Configuration config = System.Configuration.ConfigurationManager.OpenExeConfiguration(exePath);
                if (config != null && config.HasFile && config.AppSettings != null && config.AppSettings.Settings != null)
                {
                    try
                    {
                        // Each setting is parsed on its own. A missing or unparsable value keeps
                        // the default shown above, and "retries" must fit a signed byte, -128 to
                        // 127.
                        WebClient.numberOfRetriesOn401 = sbyte.Parse(config.AppSettings.Settings["retries"] != null ? config.AppSettings.Settings["retries"].Value : WebClient.numberOfRetriesOn401 + "");
                    }
                    catch (Exception) { }
                    try
                    {
                        WebClient.useStreamingMode = bool.Parse(config.AppSettings.Settings["lfmode"] != null ? config.AppSettings.Settings["lfmode"].Value : WebClient.useStreamingMode + "");
                    }
                    catch (Exception) { }
                    try
                    {
                        WebClient.verbose = bool.Parse(config.AppSettings.Settings["verbose"] != null ? config.AppSettings.Settings["verbose"].Value : WebClient.verbose + "");
                    }
                    catch (Exception) { }
                }
            }
            catch (Exception e)
            {
                // Failures in this static setup are only printed. The class still loads with the
                // default settings.
                Console.Error.WriteLine("{0} {1}", e.Message, e.StackTrace);
            }
        }

        /// <summary>
        /// Downloads the resource as a System.Byte[].
        /// </summary>
        /// <param name="uriString">An absolute or relative URI to which to send a POST request</param>
        /// <returns>The response body</returns>
        public byte[] DownloadData(string uriString)
        {
            return this.MakeRequest(uriString, null);
        }

        /// <summary>
        /// Downloads the resource as a System.String.
        /// This method internally converts the response encoding to decode "escaped XML".
        /// For details on the encoding, see method 'XmlUtils.GetDecodedXmlResponse'
        /// </summary>
        /// <param name="uriString">An absolute or relative URI to which to send a POST request</param>
        /// <returns>A decoded "escaped XML" version of the response body</returns>
        public string DownloadString(string uriString)
        {
            return XmlUtils.GetDecodedXmlResponse(Encoding.GetEncoding(ResponseBodyEncoding).GetString(this.MakeRequest(uriString, null)), true);
        }

        /// <summary>
        /// Uploads a local file to a resource using the HTTP POST method.
        /// </summary>
        /// <param name="uriString">An absolute or relative URI to which to send a POST request</param>
        /// <param name="filePath">An absolute or relative path to the file to be uploaded</param>
        /// <returns>The response body</returns>
        public string UploadFile(string uriString, string filePath)
        {
            FileInfo file = (filePath != null) ? new FileInfo(filePath) : null;
            return XmlUtils.GetDecodedXmlResponse(Encoding.GetEncoding(ResponseBodyEncoding).GetString(this.MakeRequest(uriString, file)), true);
        }

        /// <summary>
        /// Uploads a local file to a resource using an HTTP POST method. 
        /// This method does not block the calling thread, i.e.: the method returns before the 'UploadFile' thread actually finishes.
        /// </summary>
        /// <param name="uriString">An absolute or relative URI to which to send a POST request.</param>
        /// <param name="filePath">An absolute or relative path to the file to be uploaded.</param>
        /// <param name="userState">A user-defined object that is passed to the method invoked when the asynchronous operation completes.</param>
        public void UploadFileAsync(string uriString, string filePath, Object userState)
        {
            // No exception escapes the thread. Errors are passed to UploadFileCompleted, which
            // receives either a result or an exception.
            Thread thread = new Thread(delegate ()
            {
                String result = null;
                Exception ex = null;
                try
                {
                    result = UploadFile(uriString, filePath);
                }
                catch (Exception e)
                {
                    ex = e;
                }
                OnUploadFileCompletedEvent(ex, userState, result);
            });
            thread.Start();
        }

        #endregion

        #region private methods

        /// <summary>
        /// Gets a response using an HTTP protocol request. 
        /// </summary>
        /// <param name="uriString">An absolute or relative URI to which to send a POST request</param>
        /// <param name="binaryFile">The local file to be uploaded.</param>
        /// <returns>The response 'body'</returns>
        protected virtual byte[] MakeRequest(string uriString, FileInfo binaryFile)
        {
            // For uploads, the parameters go in the URL and the body carries the file. Otherwise
            // the parameters are form-encoded into the body.
            NameValueCollection queryString = (binaryFile != null) ? GetURLQueryStringForFileUpload(this.QueryString, binaryFile) : null;
            Uri url = BuildURL(this.BaseAddress, uriString, queryString, RequestURLQueryStringEncoding);

            // attempts-- is a post-decrement, so N retries allow up to N+1 requests. For example,
            // retries=2 gives at most three POSTs, each 2000 ms apart.
            var attempts = numberOfRetriesOn401;
            WebRequestHandler webRequestHandler = null;
            try
            {
                do
                {
                    string urlParams = queryString == null ? null : urlNameValueCollectionToString(queryString);
                    OnPreMakeRequestEvent(url.Host, url.AbsolutePath, urlParams, "POST");
                    webRequestHandler = NewWebRequestHandler(url, ProxyData, this.Credentials);
                    webRequestHandler.AddHeaders(Headers);
                    if (binaryFile != null)
                    {
                        webRequestHandler.MakeOctetStreamPostRequest(binaryFile, useStreamingMode,
                                 delegate (UploadProgressChangedEventArgs e)
                                 {
                                     OnUploadProgressChangedEvent(e.ProgressPercentage, e.BytesSent, e.TotalBytesToSend, e.IsSignificant);
                                 }
                        );
                    }
                    else
                    {
                        webRequestHandler.MakeFormUrlEncodedPostRequest(GetURLEncodedQueryString(this.QueryString, false, RequestBodyQueryStringEncoding), RequestBodyQueryStringEncoding);
                    }
                } while ((attempts-- > 0) && (webRequestHandler.IsUnauthorized()) && webRequestHandler.ReleaseResources() && WaitBeforeRetry());

                // The response comes from the last attempt, so it may still be a 401.
                return webRequestHandler.GetResponse();
            }
            finally
            {
                if (webRequestHandler != null)
                {
                    webRequestHandler.ReleaseResources();
                }
            }
        }

        private static NameValueCollection GetURLQueryStringForFileUpload(NameValueCollection queryString, FileInfo binaryFile)
        {
            NameValueCollection nameValueCollection = (queryString != null) ? new NameValueCollection(queryString) : new NameValueCollection();

            Object fileName = nameValueCollection.Get("save_as");
            // A string "save_as" parameter overrides the uploaded file's own name as the
            // "filename" parameter. The caller's collection is copied first and is not modified.
            nameValueCollection["filename"] = (fileName is String) ? (String)fileName : binaryFile.Name;

            return nameValueCollection;
        }

        private static Uri BuildURL(
            string baseAddress,
            string endPointPath,
            NameValueCollection queryString,
            string encoding)
        {
            String url = (queryString != null) ? endPointPath + GetURLEncodedQueryString(queryString, true, encoding) : endPointPath;
            // A relative path is resolved against BaseAddress. Without a BaseAddress the path must
            // be an absolute URI, or the Uri constructor throws.
            return
                ((baseAddress == null) || "".Equals(baseAddress)) ?
                    new Uri(url) : new Uri(new Uri(baseAddress), url);
        }

        private static WebRequestHandler NewWebRequestHandler(
            Uri url,
            ProxyData proxyData,
            ICredentials credentials
        )
        {
            WebRequestHandler webRequestHandler = NewWebRequestHandler();
            webRequestHandler.Init(url, proxyData, credentials);
            // -1 disables both timeouts, so a stalled server blocks the call indefinitely.
            webRequestHandler.SetConnectTimeout(-1);
            webRequestHandler.SetReadTimeout(-1);
            webRequestHandler.AddUserAgentHeader(webRequestHandler.GetDefaultUserAgentHeaderValue());
            webRequestHandler.SetVerboseMode(verbose);
            return webRequestHandler;
        }

        private static WebRequestHandler NewWebRequestHandler()
        {
            // The handler type is looked up once and cached in a static field. Every later call
            // only instantiates it.
            if (webRequestHandlerType == null)
            {
                // Candidates are tried in this order across all loaded assemblies. The first type
                // that derives from WebRequestHandler wins.
                string[] impls = {
                    "Lanbenia.VisualStudio.Extension.Api.ACWebRequestHandler",
                    "Lanbenia.TFS.Activity.Api.ACWebRequestHandler",
                    "Lanbenia.TFS.Synchronizer.Api.ACWebRequestHandler"
                };
                foreach (var impl in impls)
                    try
                    {
                        Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies();
                        foreach (Assembly assembly in assemblies)
                            try
                            {
                                Type type = assembly.GetType(impl);
                                if (type != null && typeof(WebRequestHandler).IsAssignableFrom(type))
                                {
                                    webRequestHandlerType = type;
                                    // The type is cached by this point, so this recursive call
                                    // goes straight to creating an instance.
                                    return NewWebRequestHandler();
                                }
                            }
                            catch (Exception) { }
                    }
                    catch (Exception) { }
                // The default is used when no candidate type is found among the loaded assemblies.
                webRequestHandlerType = typeof(WebRequestHandlerImpl);
            }
            try
            {
                // Passing true allows a non-public parameterless constructor. If creation fails,
                // the default handler is used.
                return (WebRequestHandler)Activator.CreateInstance(webRequestHandlerType, true);
            }
            catch (Exception)
            {
                return new WebRequestHandlerImpl();
            }
        }

        private static string GetURLEncodedQueryString(
            NameValueCollection queryString,
            bool includeURLQueryStringSeparator,
            string encoding
        )
        {
            string urlEncodedQueryString = "";
            if (queryString != null && queryString.Count > 0)
            {
                StringBuilder stringBuilder = new StringBuilder();

                foreach (string name in queryString.Keys)
                {
                    // Entries whose name or value is null are skipped without leaving an empty
                    // "&".
                    if (name != null)
                    {
                        var val = queryString[name];
                        if (val != null)
                        {
                            // The first pair gets "?" only when building a URL, and "" when
                            // building a body. Every later pair gets "&".
                            stringBuilder.Append((stringBuilder.Length == 0) ? (includeURLQueryStringSeparator) ? "?" : "" : "&");
                            stringBuilder.Append(name + "=" + UrlEncode(val.ToString(), encoding));
                        }
                    }
                }

                urlEncodedQueryString = stringBuilder.ToString();
            }

            return urlEncodedQueryString;
        }

        private static string UrlEncode(string urlParam, string encoding)
        {
            string ret = "";
            try
            {
                // Names are appended unencoded; only values are encoded. An unknown encoding name
                // yields "" for that value.
                ret = HttpUtility.UrlEncode(urlParam, System.Text.Encoding.GetEncoding(encoding));
            }
            catch (Exception)
            {
                //Ignore
            }
            return ret;
        }

        private static string NewMultiPartBoundaryString()
        {
            StringBuilder sb = new StringBuilder();
            System.Random random = new System.Random();
            for (int i = 0; i < 5; i++)
            {
                // Joins five random numbers in hex, giving a boundary of up to 40 characters.
                sb.Append(Convert.ToString(random.Next(int.MaxValue), 16));
            }
            return sb.ToString();
        }

        private static bool WaitBeforeRetry()
        {
            try
            {
                Thread.Sleep(WebClient.RETRY_TIMEOUT_MS);
            }
            catch (Exception) { }
            return true;
        }

        private string urlNameValueCollectionToString(NameValueCollection collection)
        {
            if (collection == null)
            {
                return null;
            }

            StringBuilder sbuffer = new StringBuilder();
            sbuffer.Append('?');

            bool valuesPresent = false;
            for (int i = 0; i < collection.Count; i++)
            {
                string key = collection.GetKey(i);

                string val = collection.Get(i);

                if (key != null && val != null)
                {
                    if (valuesPresent)
                    {
                        sbuffer.Append("&");
                    }

                    sbuffer.Append(key);
                    sbuffer.Append("=");
                    // Values here are always UTF-8 encoded for the event text, whichever encoding
                    // the real URL used.
                    sbuffer.Append(HttpUtility.UrlEncode(val, Encoding.UTF8));

                    valuesPresent = true;
                }
            }

            // A collection whose entries all have a null key or value produces just "?", which is
            // reported as null.
            if (sbuffer.Length == 1) // only a '?' was appended
            {
                return null;
            }

            return sbuffer.ToString();
        }
        #endregion
    }
}
