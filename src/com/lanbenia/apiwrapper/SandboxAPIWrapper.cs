using System.Collections.Specialized;

namespace com.lanbenia.apiwrapper
{
	/// <summary>
	/// A wrapper for the essential methods Lanbenia offers in the Sandbox
	/// API
	/// </summary>
	/// <remarks>
	/// <para>This class defines an C# API for performing the Lanbenia Sandbox API
	/// calls that allow you to create, list, update and promote the sandboxes of applications in a Lanbenia account.
	/// The requests and responses are all Form Post/HTTP GET messages with xml payloads.
	/// See the <see cref="AbstractAPIWrapper"/> for a base URL which
	/// is prepended to all the request URIs here.</para>
	/// </remarks>
	public sealed class SandboxAPIWrapper : AbstractAPIWrapper
	{
		/// <summary>
		/// The sandbox calls all use API version 5.0 paths, relative to the base address.
		/// </summary>
		public const string CREATE_SANDBOX_URI = "api/5.0/createsandbox.do";
		public const string PROMOTE_SANDBOX_URI = "api/5.0/promotesandbox.do";
		public const string GET_SANDBOX_LIST_URI = "api/5.0/getsandboxlist.do";
		public const string UPDATE_SANDBOX_URI = "api/5.0/updatesandbox.do";

		/// <summary>
		/// This call creates a sandbox in an application in which a user can test code, run policy scans, or run vendor scans. Sandboxes encompass pre-submission activities in the software lifecycle. You create a sandbox off the application profile page in order to find out if an application passes a scan or in order to make sure remediations work. You download, submit and promote the .zip file to non-sandbox status when you are ready to post results to the Lanbenia Platform.
		/// </summary>
		/// <param name="app_id">The ID associated with an Application Profile. This parameter is required.</param>
		/// <param name="sandbox_name">The sandbox name associated with a sandbox in an Application Profile. This parameter is required.</param>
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
		public string CreateSandbox(string app_id, string sandbox_name)
		{
			// Starts empty so only the given arguments are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Both values are required by the call but are added only when non-null, so a missing
			// one is left to the server to report.
			if (app_id != null) nvc.Add("app_id", http.util.HttpUtility.UrlEncode(app_id));
			if (sandbox_name != null) nvc.Add("sandbox_name", http.util.HttpUtility.UrlEncode(sandbox_name));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(CREATE_SANDBOX_URI);
		}

		/// <summary>
		/// This call promotes a sandbox build to non-sandbox status, thus changing it to policy
		/// status when you promote it to release status. It is the Sandbox analog to uploadfile.
		/// Code scanned in a sandbox is scanned as a static application.
		/// Once promoted, you can run policy, vendor and Discovery scans. 
		/// </summary>
		/// <param name="build_id">The build ID associated with a Sandbox. This parameter is required.</param>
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
		public string PromoteSandbox(string build_id)
		{
			// Starts empty so only build_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			// The build_id must be a sandbox build ID. A null value sends the request with no
			// parameters.
			if (build_id != null) nvc.Add("build_id", http.util.HttpUtility.UrlEncode(build_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(PROMOTE_SANDBOX_URI);
		}

		/// <summary>
		/// This call returns a list of sandboxes in an application.
		/// </summary>
		/// <param name="app_id">The ID associated with an Application Profile. This parameter is required.</param>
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
		public string GetSandboxList(string app_id)
		{
			// Starts empty so only app_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			if (app_id != null) nvc.Add("app_id", http.util.HttpUtility.UrlEncode(app_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_SANDBOX_LIST_URI);
		}

		/// <summary>
		/// This call sets a custom field name and value for a sandbox.
		/// Updating the customer field can help the user better describe, filter, and search for a particular sandbox.You could, for example, name a sandbox customer field Week or Day to designate the timestamp for the snapshots you can create off a development build. 
		/// </summary>
		/// <param name="sandbox_id">The sandbox ID. This field is required.</param>
		/// <param name="custom_field_name">The name you wish to assign to the custom field.
		///  	This parameter is required.
		/// </param>
		/// <param name="custom_field_value">The value you want to give the custom_field_name.
		///  	This parameter is required.
		/// </param>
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
		public string UpdateSandbox(string sandbox_id, string custom_field_name, string custom_field_value)
		{
			// Starts empty so only the given arguments are sent.
			NameValueCollection nvc = new NameValueCollection();

			if (sandbox_id != null) nvc.Add("sandbox_id", http.util.HttpUtility.UrlEncode(sandbox_id));
			// The name and the value are sent as separate parameters; each is omitted
			// independently when null.
			if (custom_field_name != null) nvc.Add("custom_field_name", http.util.HttpUtility.UrlEncode(custom_field_name));
			if (custom_field_value != null) nvc.Add("custom_field_value", http.util.HttpUtility.UrlEncode(custom_field_value));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(UPDATE_SANDBOX_URI);
		}
	}
}
