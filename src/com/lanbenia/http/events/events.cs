/*
 * Immutable argument objects passed to request and upload callbacks. Each one stores its
 * constructor values in private fields and exposes them through get-only properties. The request
 * details are read by the API wrapper's handler, which builds an HMAC-SHA256 Authorization header
 * just before each request. The progress details are raised by the upload writer as a file's bytes
 * are sent.
 */
using System;

namespace com.lanbenia.http.events
{
    /// <summary>
    /// Provides all of the details for a web request that is about to be made.
    /// </summary>
    public sealed class PreMakeRequestEventArgs
    {
        public string HostName
        {
            get { return hostName; }
        }
        public string UriString
        {
            get { return uriString; }
        }
        public string UrlParams
        {
            get { return urlParams; }
        }
        public string HttpMethod
        {
            get { return httpMethod; }
        }

        private string hostName;
        private string uriString;
        private string urlParams;
        private string httpMethod;

        /// <summary>
        /// The wrapper's handler passes these four values, with the credential id and key, to
        /// HmacAuthHeader.HmacSha256.CalculateAuthorizationHeader.
        /// </summary>
        public PreMakeRequestEventArgs(string hostName, string uriString, string urlParams, string httpMethod)
        {
            this.hostName = hostName;
            this.uriString = uriString;
            this.urlParams = urlParams;
            this.httpMethod = httpMethod;
        }
    }

    /// <summary>
    /// Provides notifications for when a file upload has completed
    /// </summary>
    public sealed class UploadFileCompletedEventArgs
    {
        public Exception Error
        {
            get { return error; }
        }
        public object UserState
        {
            get { return userState; }
        }
        public string Result 
        {         
            get { return result; }
        }

        private Exception error = null;
        private object userState = null;
        private string result = null;

        public UploadFileCompletedEventArgs(Exception error, object userState, string result)
        {
		    this.error = error;
		    this.userState = userState;
		    this.result = result;
	    }
    }

    /// <summary>
    /// Provides notifications for the progress of an file upload.
    /// </summary>
    public sealed class UploadProgressChangedEventArgs
    {
        /// <summary>
        /// Whole percent, truncated. The writer raises an event only when this value rises, so
        /// several chunks within the same percent produce one event.
        /// </summary>
        public int ProgressPercentage 
        {
            get { return progressPercentage; }
        }    
        public long BytesSent 
        {
            get { return bytesSent; }
        }
        public long TotalBytesToSend 
        {
		    get { return totalBytesToSend; }
	    }
        /// <summary>
        /// True for the opening 0% event and whenever the writer also logged a line: at least 5
        /// points past the last logged value, or exactly 100. For example, chunks reaching 3, 6, 9
        /// and 11% mark only 6 and 11 as significant.
        /// </summary>
        public bool IsSignificant
        {
            get { return isSignificant; }
        }

        private int progressPercentage;
        private long bytesSent;
        private long totalBytesToSend;
        private bool isSignificant;

        public UploadProgressChangedEventArgs(int progressPercentage, long bytesSent, long totalBytesToSend, bool isSignificant) 
        {
            this.progressPercentage = progressPercentage;
            this.bytesSent = bytesSent;
            this.totalBytesToSend = totalBytesToSend;
            this.isSignificant = isSignificant;
		}
	} 
}
