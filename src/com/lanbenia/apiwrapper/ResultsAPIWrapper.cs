using System.Collections.Specialized;

namespace com.lanbenia.apiwrapper
{
	/// <summary>
	/// A wrapper for the essential methods Lanbenia offers in the Results
	/// API
	/// </summary>
	/// <remarks>
	/// <para>This class defines an C# API for performing the Lanbenia Results API
	/// calls that retrieve the builds, reports and call stacks of the applications in a Lanbenia account.
	/// The requests and responses are all Form Post/HTTP GET messages with xml payloads.
	/// See the <see cref="AbstractAPIWrapper"/> for a base URL which
	/// is prepended to all the request URIs here.</para>
	/// </remarks>
	public sealed class ResultsAPIWrapper : AbstractAPIWrapper
	{
		/// <summary>
		/// The endpoints mix API versions 4.0 and 5.0 per call, so the version in each path belongs
		/// to that call alone.
		/// </summary>
		public const string DETAILED_REPORT_URI = "api/5.0/detailedreport.do";
		public const string DETAILED_REPORT_PDF_URI = "api/4.0/detailedreportpdf.do";
		public const string GET_APP_BUILDS_URI = "api/4.0/getappbuilds.do";
		public const string GET_CALL_STACKS_URI = "api/5.0/getcallstacks.do";
		public const string SUMMARY_REPORT_URI = "api/4.0/summaryreport.do";
		public const string SUMMARY_REPORT_PDF_URI = "api/4.0/summaryreportpdf.do";
		public const string THIRD_PARTY_REPORT_PDF_URI = "api/4.0/thirdpartyreportpdf.do";

		/// <summary>
		/// This call provides a detailed report of the application's attack surface. The report is similar to the Detailed Report PDF, which is available for download in the Lanbenia Platform. This report is supported only by build-specific IDs. (The call returns an annotated report for the most recent build and does not accept annotations for an application without providing a specific build ID.)
		/// </summary>
		/// <remarks>
		/// <para>New to API version 5.0 Responses from this call include an annotations for each flaw (for changes other than Accepted or Resolved statuses), mitigation items explaining the justification for the change (for Accepted and Resolved), a correctly formatted description for each flaw type, and comments from the Lanbenia auditor that provide information to help with remediation.</para>
		/// </remarks>
		/// <param name="build_id">The build id of the build for which you want a report. You can get build id by calling <c>getappbuilds.do</c>.
		/// This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails, (the server does not send XML if it cannot accept the
		/// request (HTTP 401 or 404 error codes)). It may be necessary to trap the
		/// <c>WebException</c> thrown from this method and
		/// read the content of the <c>WebException</c> to see why the call to the server could not
		/// be completed.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string DetailedReport(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			// A null build_id sends the request without any parameter.
			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(DETAILED_REPORT_URI);
		}

		/// <summary>
		/// This call provides a detailed report of the application's attack surface. The report is similar to the Detailed Report PDF, which is available for download in the Lanbenia Platform. This report is supported only by build-specific IDs. (The call returns a report for the most recent build and does not accept annotations for an application without providing a specific build ID.)
		/// </summary>
		/// <param name="build_id">The build id of the build for which you want a report. You can get build id by calling <c>getappbuilds.do</c>.
		/// This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>byte[]</c>.
		///  <para>This byte array should be streamed into a PDF and saved.</para>
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public byte[] DetailedReportPdf(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				// DownloadData returns the raw bytes so the PDF is not damaged by text decoding.
				// An XML reply in place of a PDF also arrives as bytes, and the caller has to tell
				// the two apart.
				return webClient.DownloadData(DETAILED_REPORT_PDF_URI);
		}

		/// <summary>
		/// This method returns an XML list of builds for which results are available. Results are available only for applications for which the user has permission to view by Team membership.
		/// </summary>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails, (the server does not send XML if it cannot accept the
		/// request (HTTP 401 or 404 error codes)). It may be necessary to trap the
		/// <c>WebException</c> thrown from this method and
		/// read the content of the <c>WebException</c> to see why the call to the server could not
		/// be completed.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string GetAppBuilds()
		{
			// All three filters are null, so the request carries no parameters.
			return GetAppBuilds(null, null, null);
		}

		/// <summary>
		/// This method returns an XML list of builds for which results are available. Results are available only for applications for which the user has permission to view by Team membership.
		/// </summary>
		/// <param name="report_changed_since">Date format in UTC: 2011-01-01T01:01:01.
		/// 	This parameter is optional but a value greater than 0 must be included if you choose not to provide an app_id.
		///  
		/// <para>Specify this if:</para>
		/// <para>You only want to know about applications that have changed, and</para>
		/// <para>You do not want information about reports and builds but just app_ids that have changed.</para>
		/// <para>If you specify report_changed_since 0,  or do not pass in an app_id, all applications are returned.</para>
		/// </param>
		/// <param name="only_latest">If true, only the data for the most recent build is returned for each application, including the build id, date created, display name, file name, and status.
		/// This parameter is optional but a value greater than 0 must be included if you choose not to provide an app_id.</param>
		/// <param name="include_in_progress">If true, the data returned includes completed, in progress, failed, and unknown builds.
		/// This parameter is optional but a value greater than 0 must be included if you choose not to provide an app_id.</param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails, (the server does not send XML if it cannot accept the
		/// request (HTTP 401 or 404 error codes)). It may be necessary to trap the
		/// <c>WebException</c> thrown from this method and
		/// read the content of the <c>WebException</c> to see why the call to the server could not
		/// be completed.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string GetAppBuilds(string report_changed_since, string only_latest, string include_in_progress)
		{
			// Starts empty so only the filters given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// The timestamp is forwarded as the caller's text, for example 2011-01-01T01:01:01,
			// and is not parsed or converted to UTC here.
			if (report_changed_since != null) nvc.Add("report_changed_since", http.util.HttpUtility.UrlEncode(report_changed_since));
			// The flags are forwarded as literal strings.
			if (only_latest != null) nvc.Add("only_latest", http.util.HttpUtility.UrlEncode(only_latest));
			if (include_in_progress != null) nvc.Add("include_in_progress", http.util.HttpUtility.UrlEncode(include_in_progress));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_APP_BUILDS_URI);
		}

		/// <summary>
		/// This method returns call stack information for a flaw in an enterprise-type application that uses any .NET platform.
		/// </summary>
		/// <param name="build_id">The build id of the application you want information about. This parameter is required.</param>
		/// <param name="flaw_id">The ID of the flaw you want information about. Refer to the Lanbenia Detailed Report for information about the flaw ID. This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails, (the server does not send XML if it cannot accept the
		/// request (HTTP 401 or 404 error codes)). It may be necessary to trap the
		/// <c>WebException</c> thrown from this method and
		/// read the content of the <c>WebException</c> to see why the call to the server could not
		/// be completed.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string GetCallStacks(string build_id, string flaw_id)
		{
			// Starts empty so only the two identifiers are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Both identifiers are needed for a meaningful request, but each is added
			// independently when non-null, so a missing one is left to the server to reject.
			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));
			if (flaw_id != null) nvc.Add("flaw_id", http.util.HttpUtility.UrlEncode(flaw_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_CALL_STACKS_URI);
		}

		/// <summary>
		/// This call provides information about the total number of flaws and types of flaws and their severity. The report includes the flaw entries. The report is similar to the Summary Report PDF, which is available for download in the Lanbenia Platform.
		/// </summary>
		/// <param name="build_id">The build id of the build for which you want a report. You can get build id by calling <c>getappbuilds.do</c>. This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails, (the server does not send XML if it cannot accept the
		/// request (HTTP 401 or 404 error codes)). It may be necessary to trap the
		/// <c>WebException</c> thrown from this method and
		/// read the content of the <c>WebException</c> to see why the call to the server could not
		/// be completed.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string SummaryReport(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(SUMMARY_REPORT_URI);
		}

		/// <summary>
		/// This call provides information about the total number of flaws and types of flaws and their severity. The report includes the flaw entries. The report is similar to the Summary Report PDF, which is available for download in the Lanbenia Platform.
		/// </summary>
		/// <param name="build_id">The build id of the build for which you want a report. You can get build id by calling <c>getappbuilds.do</c>. This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>byte[]</c>.
		///  <para>This byte array should be streamed into a PDF and saved.</para>
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public byte[] SummaryReportPdf(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				// Raw bytes for the PDF; an XML reply in its place also arrives as bytes.
				return webClient.DownloadData(SUMMARY_REPORT_PDF_URI);
		}

		/// <summary>
		/// This call provides information about security scans performed on third-party libraries
		/// across the release life cycle. The report includes flaws found and
		/// aggregates metrics per scan that are useful for evaluating security-related behavior of
		/// libraries. The report is similar to the annotated Summary Report, which is available for
		/// download in the Lanbenia Platform.
		/// </summary>
		/// <param name="build_id">The build id of the build for which you want a report. You can get build id by calling <c>getappbuilds.do</c>. This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>byte[]</c>.
		///  <para>This byte array should be streamed into a PDF and saved.</para>
		///  <para>Note that XML is returned whether the
		/// response succeeds or fails.</para>
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public byte[] ThirdPartyReportPdf(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				// Raw bytes, so the PDF content is kept intact; the caller has to check whether
				// the bytes are a PDF or an XML reply.
				return webClient.DownloadData(THIRD_PARTY_REPORT_PDF_URI);
		}
	}
}
