using System;
using com.lanbenia.http;
using com.lanbenia.http.proxy;
using com.lanbenia.http.events;
using com.lanbenia.http.util;
using com.lanbenia.apiwrapper.services;

namespace com.lanbenia.apiwrapper
{
    /// <summary>
    /// Base class for the Lanbenia API Wrappers.
    /// </summary>
    public abstract class AbstractAPIWrapper
    {
        /// <summary>
        /// Set for each request by the PreMakeRequest handler and removed by ClearCredentials.
        /// </summary>
        private const string AUTHORIZATION_HEADER = "Authorization";

        /// <summary>
        /// Looked up in process scope first, then user, then machine.
        /// </summary>
        private const string XML_API_HOST_ENV_VAR = "LANBENIA_XML_API_HOST";
        /// <summary>
        /// Every new wrapper starts on BASE_ADDRESS. ENVIRONMENT_ADDRESS is set only when the
        /// variable holds a valid host, and it then overrides the region from the credentials.
        /// </summary>
        public static readonly string BASE_ADDRESS;
        private static readonly string ENVIRONMENT_ADDRESS;


        static AbstractAPIWrapper()
        { 
            // The default region's host is the fallback. This call sits outside the try, so a
            // failure here fails the type initializer on first use.
            string host = ServiceManager.GetRegionService().GetDefaultRegion().GetXmlApiHost();
            try
            {
                // This was a work around for MOBILE-2734.
                // This is really only used by test, as the tests run against a different
                // environment, so
                // any requests that the API wrapper makes needs to be intercepted.
                // The feature was brought into the release incase we need to
                // test the wrapper with other environments in production.
                string hostEnvVariable = GetXmlApiHostFromEnvironmentVariable();
                // The lookup returns null for a missing or invalid host, so the default region
                // stays in effect.
                if (!string.IsNullOrEmpty(hostEnvVariable))
                {
                    host = hostEnvVariable;
                    ENVIRONMENT_ADDRESS = GetFullyQualifiedUrl(hostEnvVariable);
                }
            }
            catch (Exception)
            { 
                //FailSafe
            }

            BASE_ADDRESS = GetFullyQualifiedUrl(host);

            
        }

        /// <summary>
        /// static Proxy configuration for all instantiations of the Wrapper.
        /// </summary>
        /// <param name="webProxy"></param>
        public void SetUpProxy(System.Net.IWebProxy webProxy)
        {
            // Sets the proxy on this instance's client only. Other wrapper instances keep their
            // own settings.
            webClient.ProxyData = new ProxyData(webProxy, null, null);
        }

        /// <summary>
        /// static Proxy configuration for all instantiations of the Wrapper.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        public void SetUpProxy(string host, string port)
        {
            SetUpProxy(host, port, null, null);
        }

        /// <summary>
        /// static Proxy configuration for all instantiations of the Wrapper.
        /// </summary>
        /// <param name="host"></param>
        /// <param name="port"></param>
        /// <param name="username"></param>
        /// <param name="password"></param>
        public void SetUpProxy(string host, string port, string username, string password)
        {
            // A null or unparsable port becomes 0 instead of throwing.
            int proxyPort = 0;
            try
            {
                proxyPort = int.Parse(port);
            }
            catch (Exception)
            {
                //FailSafe
            }

            // A null password stays null and is not turned into an empty array.
            webClient.ProxyData = new ProxyData(host, proxyPort, username, password == null ? null : password.ToCharArray());
        }

        /// <summary>
        /// Username and password authentication is no longer supported; always throws.
        /// </summary>
        /// <param name="username">the user's username</param>
        /// <param name="password">the user's password</param>
        [Obsolete("This method is deprecated. Use ID/KEY based authentication instead: SetUpApiCredentials(String apiID, String apiKey)", true)]
        public void SetUpCredentials(string username, string password)
        {
            throw new NotSupportedException(Parser.TextBuilder.CreateInstance().GetUsernamePasswordDeprecationText());
        }

        /// <summary>
        /// Initializes api credentials for the user from the given id and key.
        /// 
        /// This is done in such a way that credentials can (eventually) be explicitly
        /// set per wrapper object instance rather than a static credential being
        /// used for all wrapper instances
        /// </summary>
        /// <param name="apiId">the user's api id</param>
        /// <param name="apiKey">the user's api key</param>
        public void SetUpApiCredentials(string apiId, string apiKey)
        {
            SetUpApiCredentials(new Credentials(apiId, apiKey));
        }

        public void SetUpApiCredentials(string profile)
        {
            Credentials credentials;
            // A null or empty profile loads the default credentials, and the error message then
            // names "default".
            if(!string.IsNullOrEmpty(profile))
            {
                credentials = ServiceManager.GetCredentialsService().GetCredentials(profile);
            }else{
                credentials = ServiceManager.GetCredentialsService().GetCredentials();
            }

            if (credentials == null)
            {
                throw new ArgumentException(string.Format("The profile '{0}' does not exist.", string.IsNullOrEmpty(profile) ? "default" : profile));
            }

            SetUpApiCredentials(credentials);
        }

		public void SetUpApiCredentials(Credentials credentials)
		{
            if(credentials == null)
            {
                throw new ArgumentException("Credentials is missing.");
            }  
            // Clearing first detaches the previous signing handler. Calling this again never
            // leaves two handlers writing the header.
            ClearCredentials();
            // A host from the environment variable takes precedence. Otherwise the credentials'
            // region decides the base address.
            string baseAddress = ENVIRONMENT_ADDRESS;
            if (string.IsNullOrEmpty(baseAddress))
            {
                baseAddress = GetFullyQualifiedUrl(credentials.GetRegion().GetXmlApiHost());
            }         
            webClient.BaseAddress = baseAddress;
            // The handler is stored in preMakeRequest so ClearCredentials can unsubscribe it. The
            // header is recomputed for every request because its value covers that request's host,
            // path, parameters and method.
            webClient.PreMakeRequest += preMakeRequest = (PreMakeRequestEventArgs e) =>
            {
                var headerValue = HmacAuthHeader.HmacSha256.CalculateAuthorizationHeader(credentials.GetId(),
                                                                               credentials.GetKey(),
                                                                               e.HostName,
                                                                               e.UriString,
                                                                               e.UrlParams,
                                                                               e.HttpMethod);
                webClient.Headers[AUTHORIZATION_HEADER] = headerValue;
            };
        }

        private void ClearCredentials()
        {
            webClient.Credentials = null;
            if (webClient.Headers.ContainsKey(AUTHORIZATION_HEADER))
            {
                webClient.Headers.Remove(AUTHORIZATION_HEADER);
            }
            if (preMakeRequest != null)
            {
                webClient.PreMakeRequest -= preMakeRequest;
                preMakeRequest = null;
            }
        }

        #region Private Helper Methods

		private static string GetXmlApiHostFromEnvironmentVariable()
		{
			try
			{

                var host = Environment.GetEnvironmentVariable(XML_API_HOST_ENV_VAR) ??
                             Environment.GetEnvironmentVariable(
                                XML_API_HOST_ENV_VAR, EnvironmentVariableTarget.User) ??
                             Environment.GetEnvironmentVariable(
                                XML_API_HOST_ENV_VAR, EnvironmentVariableTarget.Machine);
                // A host that fails the check is treated the same as an unset variable.
                if (RegionUtility.IsApiHostNameValid(host))
                {
                    return host;
                }
            }
            catch (Exception)
            {
                //FailSafe
            }
            return null;
        }

        private static string GetFullyQualifiedUrl(string apiHost)
        {           
            // The scheme is always https and the trailing slash lets relative paths such as
            // "api/getmitigationinfo.do" be appended.
            return string.Format("https://{0}/", apiHost);
        }

        #endregion

        /// <summary>
        /// A new wrapper has no credentials and uses BASE_ADDRESS until SetUpApiCredentials
        /// replaces it.
        /// </summary>
        protected AbstractAPIWrapper()
        {
            webClient = new WebClient();
            webClient.BaseAddress = BASE_ADDRESS;
        }

        private PreMakeRequestEventHandler preMakeRequest;
        protected WebClient webClient;
    }
}
