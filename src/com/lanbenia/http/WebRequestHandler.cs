using System;
using System.IO;
using System.Collections.Generic;
using com.lanbenia.http.events;
using com.lanbenia.http.proxy;
using System.Net;
using System.Text;

namespace com.lanbenia.http
{
    /// <summary>
    /// WebRequest handler interface
    /// </summary>
    public abstract class WebRequestHandler
    {
        /// <summary>
        /// Each multipart part opens with "--" + boundary + CRLF. The body closes with "--" +
        /// boundary + "--" + CRLF. A part read by the server ends where the next boundary line
        /// begins.
        /// </summary>
        private const string DELIMITER = "--";
        private const string CRLF = "\r\n";
        /// <summary>
        /// WriteFile copies 65536 bytes (64 KiB) per read and write, so progress is checked at most
        /// once per chunk.
        /// </summary>
        protected const int CHUNK_SIZE = 65536;

        /// <summary>
        /// InfoWriteLine writes only while this is true. It starts false, so nothing reaches the
        /// console until SetVerboseMode(true).
        /// </summary>
        private bool verbose;

        /// <summary>
        ///Perform an HTTP POST using the form urlencoded content type.
        /// </summary>
        /// <param name="encodedQueryString">the form encoded input for the POST request</param>
        /// <param name="encoding">the encoding of the encodedQueryString (default is UTF-8).</param>
        /// <exception cref="WebException">the api call is not successful</exception>
        /// <exception cref="ArgumentNullException">could not connect to the given host</exception>
        /// <exception cref="ArgumentException">could not find the given host</exception>
        /// <exception cref="UnsupportedEncodingException"> the given encoding is not supported.</exception>
        public abstract void MakeFormUrlEncodedPostRequest(string encodedQueryString, string encoding);

        /// <summary>
        ///Perform an HTTP POST using the octet stream content type.
        /// </summary>
        /// <param name="binaryFile">to be sent in the POST request</param>
        /// <exception cref="WebException">the api call is not successful</exception>
        /// <exception cref="ArgumentNullException">could not connect to the given host</exception>
        /// <exception cref="ArgumentException">could not find the given host</exception>
        /// <exception cref="FileNotFoundException">could not find the given file.</exception>
        public abstract void MakeOctetStreamPostRequest(FileInfo binaryFile, bool useStreamingMode, 
                                                                    UploadProgressChangedEventHandler listener);

        /// <summary>
        ///Perform an HTTP POST using the given parameters as posted form parameters in a multipart/form-data submission.
        /// </summary>
        /// <param name="formParameters">The map of strings and objects.</param>
        /// <param name="boundaryString">The boundary string to use in the multipart request.</param>
        /// <param name="encoding">The encoding to use in the multipart request.</param>
        /// <param name="useStreamingMode">turns on the setChunkedStreamingMode on the HttpUrlConnection object if set to true.</param>
        /// <param name="listener">The listener to use with upload notifications.</param>
        /// <exception cref="WebException">the api call is not successful</exception>
        /// <exception cref="ArgumentNullException">could not connect to the given host</exception>
        /// <exception cref="ArgumentException">could not find the given host</exception>
        /// <exception cref="FileNotFoundException">could not find the file in the given map</exception>
        public abstract void MakeMultiPartPostRequest(Dictionary<string, Object> formParameters, string boundaryString, 
                                                            string encoding, bool useStreamingMode, 
                                                            UploadProgressChangedEventHandler listener);

        /// <summary>
        /// Initializes the web request handler
        /// </summary>
        /// <param name="url">the base url of the application or service endpoint</param>
        /// <param name="proxyData">the HTTP proxy data for the given endpoint (optional)</param>
        /// <param name="credentials">the user's credentials.</param>
        public abstract void Init(Uri url, ProxyData proxyData, ICredentials credentials);

        /// <summary>
        /// Sets the connect timeout for the web request in milliseconds
        /// </summary>
        /// <param name="timeout">The connect timeout for the web request in milliseconds.</param>
        public abstract void SetConnectTimeout(int timeout);

        /// <summary>
        /// Sets the read timeout for the web request in milliseconds
        /// </summary>
        /// <param name="timeout">The read timeout for the web request in milliseconds.</param>
        public abstract void SetReadTimeout(int timeout);

	    /// <summary>
	    /// AddHeaders calls this only for entries whose name and value are both non-null.
	    /// </summary>
	    public abstract void AddHeader(string name, string value);

        public abstract void AddUserAgentHeader(string userAgentValue);

        public abstract String GetDefaultUserAgentHeaderValue();

        /// <summary>
        /// A helper method to copy the response body in bytes
        /// </summary>
        /// <returns>the response data in bytes.</returns>
        public abstract Byte[] GetResponse();

        /// <summary>
        /// A helper method to get the response's status code
        /// </summary>
        /// <returns>The response's status code.</returns>
        public abstract int GetResponseCode();

        /// <summary>
        /// A Helper method to get the constant value used to check for a 401 response.
        /// </summary>
        public abstract int GetUnauthorizedResponseCodeConstant();

        /// <summary>
        /// Clears the resources uses by this object.
        /// </summary>
        public abstract bool ReleaseResources();

       /// <summary>
        /// Provides common implementation for writing streams.
       /// </summary>
       /// <param name="requestOutputStream">The request output stream.</param>
       /// <param name="fileInputStream">The file input stream.</param>
       /// <param name="totalBytesToSend">The total amount of bytes to send.</param>
       /// <param name="listener">The listener.</param>
       /// <exception cref="WebException">API call was not successful.</exception>
        protected virtual void WriteFile(Stream requestOutputStream, Stream fileInputStream, long totalBytesToSend, UploadProgressChangedEventHandler listener)
        {
            // If either stream is missing, nothing is copied, no progress event is raised and
            // nothing is thrown.
            if (null == requestOutputStream || null == fileInputStream)
            {
                return;
            }

            int bytesRead = -1;
            long totalBytesSent = 0;
            int currentProgress = 0;
            int lastLoggedProgress = 0;

            // A total of zero or less skips the opening 0% report and all later progress, but the
            // bytes are still copied.
            if (totalBytesToSend > 0){
                InfoWriteLine(string.Format("{0} / {1} [{2}%]", 0, totalBytesToSend, 0));
                if (listener != null){
                    // The opening event reports 0 bytes sent and is marked significant, so
                    // listeners always see the start.
                    listener.Invoke(new com.lanbenia.http.events.UploadProgressChangedEventArgs(0, 0, totalBytesToSend, true));
                }
            }

            var buffer = new byte[CHUNK_SIZE];
            // Read returns 0 only at end of stream. A short read is written as is, so the last
            // chunk may be smaller than the buffer.
            while ((bytesRead = fileInputStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                requestOutputStream.Write(buffer, 0, bytesRead);
                // Each chunk is flushed before progress for it is counted.
                requestOutputStream.Flush();
                if (totalBytesToSend > 0)
                {
                        // Example: 100,000 of 300,000 bytes gives 33.33, which is truncated to 33.
                        // The double arithmetic avoids integer division rounding every partial
                        // chunk to 0.
                        totalBytesSent += bytesRead;
                    //send out a progress every five percent 
                    int progress = (int)((1.0 * totalBytesSent / totalBytesToSend * 100));
                    // Only a rise in the whole percentage is reported, so chunks that do not move
                    // it raise no event. Values over 100, from a stream longer than
                    // totalBytesToSend, are dropped.
                    if ((progress > currentProgress) && (progress <= 100))
                    {
                        // Console output is thinned to steps of at least 5 points from the last
                        // logged value, plus 100. After 5 is logged, 7 and 9 are skipped and 10 is
                        // logged.
                        if (progress >= (lastLoggedProgress+5) || progress == 100) {
                            InfoWriteLine(string.Format("{0} / {1} [{2}%]", totalBytesSent, totalBytesToSend, progress));
                            lastLoggedProgress = progress;
                        }                            
                        currentProgress = progress;

                        if (listener != null)
                        {
                            // The listener gets every percent rise. IsSignificant is true only for
                            // the rises that were also logged.
                            listener.Invoke(new com.lanbenia.http.events.UploadProgressChangedEventArgs(progress, totalBytesSent, totalBytesToSend, lastLoggedProgress == progress));
                        }
                    }
                }
            }
        }

        /// <summary>
        ///Provides common implementation for writing text into the request.
        /// </summary>
        /// <param name="requestOutputStream">THe request output stream.</param>
        /// <param name="text">the text</param>
        /// <param name="charset">the char set</param>
        protected virtual void WriteText(Stream requestOutputStream, String text, String encoding)
        {
            // A null stream or null text writes nothing and does not throw.
            if (null == requestOutputStream || null == text)
            {
                return;
            }

            // The encoding name is resolved on every call. A null name throws
            // ArgumentNullException and an unknown name throws ArgumentException.
            byte[] textBytes = Encoding.GetEncoding(encoding).GetBytes(text);
            if (null != textBytes)
            {
                requestOutputStream.Write(textBytes, 0, textBytes.Length);
            }
        }

        /// <summary>
        ///Provides common implementation for writing multi part data.
        /// </summary>
        /// <param name="requestOutputStream">The request output stream.</param>
        /// <param name="boundaryString">The boundary String to use.</param>
        /// <param name="formParameters">The form parameters to write.</param>
        /// <param name="encoding">The encoding to use when writing the multipart data.</param>
        /// <param name="listener">The UploadProgressChangedEventHandler to use during sending content.</param>
        /// <exception cref="WebException">API call was not successful.</exception>
        protected virtual void WriteMultiPartPostRequestBody(Stream requestOutputStream,
                                                              string boundaryString,
                                                              Dictionary<String, Object> formParameters,
                                                              string encoding,
                                                              UploadProgressChangedEventHandler listener)
        {
            // With null or empty parameters, only the closing boundary line is written.
            if (null != formParameters && formParameters.Count > 0)
            {

                foreach (KeyValuePair<String, Object> formParameter in formParameters)
                {
                    if (!formParameter.Equals(default(KeyValuePair<String, Object>)))
                    {
                        String key = formParameter.Key;
                        Object value = formParameter.Value;

                        // A null value leaves the parameter out of the body without any error.
                        if ((null != key) && (null != value))
                        {
                            // Check the param value to see that it's a File.
                            if (value is FileInfo)
                            {
                                // FileInfo values become file parts and every other value is sent
                                // as text through ToString(). The filename header carries the
                                // file's name without its folder. Progress is reported per file,
                                // from 0 to 100 against that file's own length.
                                FileInfo file = (FileInfo)value;
                                // Every file part is sent as application/octet-stream, whatever
                                // the file holds.
                                String fileContentType="application/octet-stream";
                                // The file is opened before its boundary is written. A missing
                                // file throws before this part starts, but earlier parts are
                                // already on the stream.
                                using (Stream fileInputStream = new FileStream(file.FullName, FileMode.Open, FileAccess.Read))
                                {
                                    // Write the Boundary.
                                    WriteText(requestOutputStream, DELIMITER + boundaryString + CRLF, encoding);

                                    // Write the Content Disposition to post the filename.
                                    WriteText(requestOutputStream, String.Format("Content-Disposition: form-data; name=\"{0}\"; filename=\"{1}\"", key, file.Name) + CRLF, encoding);

                                    // Write the Content Type.
                                    WriteText(requestOutputStream, String.Format("Content-Type: {0}", null != fileContentType ? fileContentType : "application/octet-stream") + CRLF + CRLF, encoding);

                                    // write out the file contents
                                    WriteFile(requestOutputStream, fileInputStream, file.Length, listener);

                                    // CRLF - so we can have the next MIME segment.
                                    WriteText(requestOutputStream, CRLF, encoding);
                                }
                            }
                            else
                            {
                                // Write the Boundary.
                                WriteText(requestOutputStream, DELIMITER + boundaryString + CRLF, encoding);
                                // Write the content-disposition to say what the param is.
                                WriteText(requestOutputStream, String.Format("Content-Disposition: form-data; name=\"{0}\"", key) + CRLF + CRLF, encoding);
                                // Write the string value.
                                WriteText(requestOutputStream, value.ToString(), encoding);
                                // CRLF - so we can have the next MIME segment.
                                WriteText(requestOutputStream, CRLF, encoding);
                            }
                        }
                    }
                }

            }

            // Write the ending boundary.
            WriteText(requestOutputStream, DELIMITER + boundaryString + DELIMITER, encoding);
            // The closing boundary line ends with CRLF like every other line.
            WriteText(requestOutputStream, CRLF, encoding);
        }

        /// <summary>A helper method to convert the stream into a byte array
        /// </summary>
        protected virtual byte[] GetBytes(Stream responseInputStream)
        {
            // Reads until end of stream in 16 KiB pieces and keeps the whole body in memory. The
            // input stream is left open for the caller.
            MemoryStream outputStream = new MemoryStream();
            byte[] data = new byte[16 * 1024];
            int count = 0;
            while((count = responseInputStream.Read(data, 0, data.Length)) > 0) {
                outputStream.Write(data, 0, count);
            }
            outputStream.Flush();
            return outputStream.ToArray();
        }

        /// <summary>
        /// Lines are prefixed with local time in brackets: two-digit year, month, day, then 24-hour
        /// time.
        /// </summary>
        protected virtual void InfoWriteLine(string message)
        {
            if (verbose)
                Console.WriteLine(NewFormattedDate() + " " + message);
        }

        public virtual void SetVerboseMode(bool verboseMode)
        {
            this.verbose = verboseMode;
        }

        public virtual void AddHeaders(Dictionary<string, string> headers)
        {
            if (null != headers && headers.Count > 0)
            {
                foreach (KeyValuePair<String, String> header in headers)
                {
                    if (!header.Equals(default(KeyValuePair<String, String>)))
                    {

                        String name = header.Key;
                        String value = header.Value;
                        // Headers with a null name or value are skipped instead of being passed to
                        // AddHeader.
                        if ((name != null) && (value != null))
                        {
                            AddHeader(name, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// This reads the response code, so it is only meaningful after a request has been made.
        /// The comparison uses the subclass's constant, not a fixed number.
        /// </summary>
        public virtual bool IsUnauthorized()
        {
            InfoWriteLine("Reading the response code");
            int code = GetResponseCode();
            InfoWriteLine("Response code: " + code);
            return code == GetUnauthorizedResponseCodeConstant();
        }

        private static string NewFormattedDate()
        {
            return DateTime.Now.ToString("[yy.MM.dd HH:mm:ss]");
        }
    }
}
