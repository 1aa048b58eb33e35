using System;
using System.Collections.Specialized;
using com.lanbenia.apiwrapper.wrappers;
using com.lanbenia.http.util;

namespace com.lanbenia.apiwrapper
{
    /// <summary>
    /// Wraps the shared report calls, which live under the api/3.0 paths unlike the api/5.0 paths
    /// in UploadAPIWrapper; each call replaces the shared webClient's query string before its
    /// request.
    /// </summary>
    public sealed class VastAPIWrapper : AbstractAPIWrapper
    {
        public const string GET_SHARED_REPORT_INFO_URI = "api/3.0/getsharedreportinfo.do";
        public const string GET_SHARED_REPORT_LIST_URI = "api/3.0/getsharedreportlist.do";
        public const string SHARED_REPORT_URI = "api/3.0/sharedreport.do";
        public const string SHARED_REPORT_PDF_URI = "api/3.0/sharedreportpdf.do";

        /// <summary>
        /// Wrapper implementation of the GetSharedReportInfo API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetSharedReportInfo(string app_id)
        {
            // Passing null for shared_report_id omits it from the query, so the request asks about
            // all shared reports for the application.
            return GetSharedReportInfo(app_id, null);
        }

        /// <summary>
        /// Wrapper implementation of the GetSharedReportInfo API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <param name="shared_report_id">The numeric Lanbenia report id; OPTIONAL - if not supplied will return info for all reports</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetSharedReportInfo(string app_id, string shared_report_id)
        {
            NameValueCollection queryParams = new NameValueCollection();
            
            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (shared_report_id != null)
            {
                queryParams.Add("shared_report_id", HttpUtility.UrlEncode(shared_report_id));
            }

            // Replacing the query collection clears any parameters left by an earlier call on the
            // same client.
            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_SHARED_REPORT_INFO_URI);
        }

        /// <summary>
        /// Wrapper implementation of the GetSharedReportList API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetSharedReportList(string app_id)
        {
            NameValueCollection queryParams = new NameValueCollection();
            
            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_SHARED_REPORT_LIST_URI);
        }

        /// <summary>
        /// Wrapper implementation of the SharedReport API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <param name="shared_report_id">The numeric Lanbenia report id; REQUIRED</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string SharedReport(string app_id, string shared_report_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (shared_report_id != null)
            {
                queryParams.Add("shared_report_id", HttpUtility.UrlEncode(shared_report_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(SHARED_REPORT_URI);
        }

        /// <summary>
        /// Wrapper implementation of the SharedReportPdf API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <param name="shared_report_id">The numeric Lanbenia report id; REQUIRED</param>
        /// <returns>byte[] data from the response stream</returns>
        public byte[] SharedReportPdf(string app_id, string shared_report_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (shared_report_id != null)
            {
                queryParams.Add("shared_report_id", HttpUtility.UrlEncode(shared_report_id));
            }

            webClient.QueryString = queryParams;

            // DownloadData returns the raw response bytes without decoding them as text, which is
            // what keeps PDF content intact; an error body from the server would also come back as
            // bytes rather than as an exception.
            return webClient.DownloadData(SHARED_REPORT_PDF_URI);
        }

    }
}
