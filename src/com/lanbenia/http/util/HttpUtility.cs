namespace com.lanbenia.http.util
{
    /// <summary>
    /// This HttpUtility class was created to remove dependency on HttpUtility from the Microsoft.JScript library
    /// </summary>
    static class HttpUtility
    {
        /// <summary>
        /// The argument is returned unchanged, null included. Whatever the method name suggests,
        /// nothing here escapes any character, so query values are sent as the caller passed them.
        /// </summary>
        public static string UrlEncode(string urlParam)
        {
            /**
             * This is a temporary patch to work around Jetty's limited support for the URL encoding
             * done in the Lanbenia API. Standard URL encoding would simply transform by encoding
             * special characters such as '+', '.', '_', and '-' * into a hexadecimal form. However,
             * this API converts into its hexadecimal form by using a '%' as a prefix. The Jetty server 
             * will then see a '%' followed by two characters (i.e. it will not know it's an encoded 
             * character in hexadecimal form and automatically convert), and it will convert the '%' 
             * into a '%25'. This is undesirable since it causes the encoding to be incorrectly handled 
             * and an authentication issue to result. Therefore, until we find a better way to encode 
             * special characters without having the server mishandle them, we will use the behavior 
             * currently used to keep everything in sync.
             */
	        return urlParam;
        }
    }
}
