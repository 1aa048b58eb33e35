using System;
using System.Collections.Specialized;

namespace com.lanbenia.apiwrapper
{
	/// <summary>
	/// A wrapper for the essential methods Lanbenia offers in the Archer
	/// API
	/// </summary>
	/// <remarks>
	/// <para>This class defines an C# API for performing the Lanbenia Archer API
	/// calls that generate and download the scan and flaw reports of a Lanbenia account.
	/// The requests and responses are all Form Post/HTTP GET messages with xml payloads.
	/// See the <see cref="AbstractAPIWrapper"/> for a base URL which
	/// is prepended to all the request URIs here.</para>
	/// </remarks>
	public sealed class ArcherAPIWrapper : AbstractAPIWrapper
	{
		/// <summary>
		/// Unlike the other paths this one has no version segment. It is resolved against the same
		/// base address as the others.
		/// </summary>
		public const string ARCHER_URI = "api/archer.do";
		public const string GENERATE_ARCHER_REPORT_URI = "api/3.0/generatearcherreport.do";
		public const string DOWNLOAD_ARCHER_REPORT_URI = "api/3.0/downloadarcherreport.do";
		public const string GENERATE_FLAW_REPORT_URI = "api/3.0/generateflawreport.do";
		public const string DOWNLOAD_FLAW_REPORT_URI = "api/3.0/downloadflawreport.do";

		/// <summary>
		/// This method lists the scanning activity, by team and application, over a specified period of time.
		///  The response includes a count of all scan types performed, along with the Score (average number of flaws found per module).
		///  You must call the Generate Archer Report method before calling this method.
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
		public string Archer()
		{
			// All five filters are null, so the request carries no parameters.
			return Archer(null, null, null, null, null);
		}

		/// <summary>
		/// This method lists the scanning activity, by team and application, over a specified period of time.
		///  The response includes a count of all scan types performed, along with the Score (average number of flaws found per module).
		///  You must call the Generate Archer Report method before calling this method.
		/// </summary>
		/// <param name="app_id">The optional ID to download the report for a single application. If
		/// omitted, Lanbenia returns the Archer report for all the applications viewable by the user</param>
		/// <param name="period">Specifies the period of time the resulting XML should cover: This parameter is optional.</param>
		/// <param name="scan_type">Specifies type of scan for which you want the report. This parameter is optional:</param>
		/// <param name="from_date">Reports activity on or after this date. Format is "YYYY-MM-DD". This parameter is optional.</param>
		/// <param name="to_date">Reports activity on or before this date. Format is "YYYY-MM-DD". This parameter is optional.</param>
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
		public string Archer(string app_id, string period, string from_date, string to_date, string scan_type)
		{
			// Starts empty so only the filters given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// The argument order is app_id, period, from_date, to_date, scan_type, with scan_type
			// last. All are strings, so callers must follow this order.
			if (app_id != null) nvc.Add("app_id", http.util.HttpUtility.UrlEncode(app_id));
			if (period != null) nvc.Add("period", http.util.HttpUtility.UrlEncode(period));
			// The dates are passed through as text; their format is not checked here.
			if (from_date != null) nvc.Add("from_date", http.util.HttpUtility.UrlEncode(from_date));
			if (to_date != null) nvc.Add("to_date", http.util.HttpUtility.UrlEncode(to_date));
			if (scan_type != null) nvc.Add("scan_type", http.util.HttpUtility.UrlEncode(scan_type));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(ARCHER_URI);
		}

		/// <summary>
		/// This method generates a scanning report of application scans over a specified period of time.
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
		public string GenerateArcherReport()
		{
			// All five filters are null, so the report request carries no parameters.
			return GenerateArcherReport(null, null, null, null, null);
		}

		/// <summary>
		/// This method generates a scanning report of application scans over a specified period of time.
		/// </summary>
		/// <param name="app_id">The optional ID to download the report for a single application. If
		/// omitted, Lanbenia returns the Archer report for all the applications viewable by the user. This parameter is optional.</param>
		/// <param name="period">Specifies the period of time the resulting XML should cover. If you specify values for to_date and from_date, the code ignores this parameter. This parameter is optional.</param>
		/// <param name="scan_type">Specifies type of scan for which you want the report. This parameter is optional:</param>
		/// <param name="from_date">The date from which you want to include applications scanned. Format is "MM/DD/YYYY". This parameter is optional.</param>
		/// <param name="to_date">The recent date through which you want to include application scanned. Format is "MM/DD/YYYY". This parameter is optional.</param>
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
		public string GenerateArcherReport(string app_id, string period, string from_date, string to_date, string scan_type)
		{
			// Starts empty so only the filters given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// The same positional order as Archer: app_id, period, from_date, to_date, then
			// scan_type.
			if (app_id != null) nvc.Add("app_id", http.util.HttpUtility.UrlEncode(app_id));
			if (period != null) nvc.Add("period", http.util.HttpUtility.UrlEncode(period));
			if (from_date != null) nvc.Add("from_date", http.util.HttpUtility.UrlEncode(from_date));
			if (to_date != null) nvc.Add("to_date", http.util.HttpUtility.UrlEncode(to_date));
			if (scan_type != null) nvc.Add("scan_type", http.util.HttpUtility.UrlEncode(scan_type));

				// Overwrites the query left by the previous call on this instance. The returned
				// body is the server's response to the generate request, not the report itself.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GENERATE_ARCHER_REPORT_URI);
		}

		/// <summary>
		/// This method downloads the status of an Archer report, given the token. The response includes status of generateArcherReport.do: 
		/// 		Completed, Failed or In Progress.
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
		public string DownloadArcherReport()
		{
			// With a null token, no token parameter is sent at all.
			return DownloadArcherReport(null);
		}

		/// <summary>
		/// This method downloads the status of an Archer report, given the token. The response includes status of generateArcherReport.do: 
		/// 		Completed, Failed or In Progress.
		/// </summary>
		/// <param name="token">The token from generateArcherReport.do. This parameter is optional.</param>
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
		public string DownloadArcherReport(string token)
		{
			// Starts empty so only the token, if any, is sent.
			NameValueCollection nvc = new NameValueCollection();

			// The token should be the one taken from the GenerateArcherReport response. A null
			// token is omitted and is not turned into an empty value.
			if (token != null) nvc.Add("token", http.util.HttpUtility.UrlEncode(token));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(DOWNLOAD_ARCHER_REPORT_URI);
		}

		/// <summary>
		/// This method generates an Archer report from flaw activity that occurred over the applicable portion of current, past, or past and current calendar years. 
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
		public string GenerateFlawReport()
		{
			// Both filters are null, so neither app_id_list nor scan_type is sent.
			return GenerateFlawReport(null, null);
		}

		/// <summary>
		/// This method generates an Archer report from flaw activity that occurred over the applicable portion of current, past, or past and current calendar years. 
		/// </summary>
		/// <param name="app_id_list">A comma-separated list of application IDS.This parameter is optional.</param>
		/// <param name="scan_type">Specifies type of scan for which you want the report. This parameter is optional:</param>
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
		public string GenerateFlawReport(string app_id_list, string scan_type)
		{
			// Starts empty so only the filters given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// The comma-separated list is encoded as one value, so the commas travel inside the
			// single app_id_list parameter.
			if (app_id_list != null) nvc.Add("app_id_list", http.util.HttpUtility.UrlEncode(app_id_list));
			if (scan_type != null) nvc.Add("scan_type", http.util.HttpUtility.UrlEncode(scan_type));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GENERATE_FLAW_REPORT_URI);
		}

		/// <summary>
		/// This method downloads the results of a flaw report, given a report token. The flaw report itself is a file in CSV format. 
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
		public string DownloadFlawReport()
		{
			// With a null token, no token parameter is sent.
			return DownloadFlawReport(null);
		}

		/// <summary>
		/// This method downloads the results of a flaw report, given a report token. The flaw report itself is a file in CSV format. 
		/// </summary>
		/// <param name="token">The token from <c>generateFlawReport</c>. This parameter is optional.</param>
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
		public string DownloadFlawReport(string token)
		{
			// Starts empty so only the token, if any, is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (token != null) nvc.Add("token", http.util.HttpUtility.UrlEncode(token));

				// Overwrites the query left by the previous call on this instance. The body is
				// returned as a string through DownloadString, whether it is CSV or XML.
				webClient.QueryString = nvc;
				return webClient.DownloadString(DOWNLOAD_FLAW_REPORT_URI);
		}
	}
}
