using System;
using System.Collections.Specialized;

namespace com.lanbenia.apiwrapper
{
	/// <summary>
	/// A wrapper for the essential methods Lanbenia offers in the Admin
	/// API
	/// </summary>
	/// <remarks>
	/// <para>This class defines an C# API for performing the Lanbenia Admin API
	/// calls that allow you to manage the users and teams in a Lanbenia account.
	/// The requests and responses are all Form Post/HTTP GET messages with xml payloads.
	/// See the <see cref="AbstractAPIWrapper"/> for a base URL which
	/// is prepended to all the request URIs here.</para>
	/// </remarks>
	public sealed class AdminAPIWrapper : AbstractAPIWrapper
	{
		/// <summary>
		/// Each path is relative and is resolved against the base address that AbstractAPIWrapper
		/// gives the shared webClient, so it must not start with a slash or a scheme.
		/// </summary>
		public const string CREATE_TEAM_URI = "api/3.0/createteam.do";
		public const string CREATE_USER_URI = "api/3.0/createuser.do";
		public const string DELETE_TEAM_URI = "api/3.0/deleteteam.do";
		public const string DELETE_USER_URI = "api/3.0/deleteuser.do";
		public const string GET_CURRICULUM_LIST_URI = "api/3.0/getcurriculumlist.do";
		public const string GET_TEAM_LIST_URI = "api/3.0/getteamlist.do";
		public const string GET_TRACK_LIST_URI = "api/3.0/gettracklist.do";
		public const string GET_USER_INFO_URI = "api/3.0/getuserinfo.do";
		public const string GET_USER_LIST_URI = "api/3.0/getuserlist.do";
		public const string UPDATE_TEAM_URI = "api/3.0/updateteam.do";
		public const string UPDATE_USER_URI = "api/3.0/updateuser.do";
		public const string GET_TEAM_INFO_URI = "api/3.0/getteaminfo.do";

		/// <summary>
		/// This method creates a new team within a Lanbenia account without adding any members.
		/// </summary>
		/// <param name="team_name">The name of the team. A team name cannot begin with a number or special character.
		/// 	This parameter is required.
		/// </param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string CreateTeam(string team_name)
		{
			// Passes null for members so the overload below leaves the members parameter out of
			// the request entirely.
			return CreateTeam(team_name, null);
		}

		/// <summary>
		/// This method creates a new team within a Lanbenia account. It does not move an existing
		///  user to this team.
		/// </summary>
		/// <param name="team_name">The name of the team. A team name cannot begin with a number or special character.
		/// 	This parameter is required.
		/// </param>
		/// <param name="members">A comma-separated list of usernames who you want to add to the team.
		/// 	This parameter is optional.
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
		public string CreateTeam(string team_name, string members)
		{
			// A fresh collection per call, so no parameter from an earlier request on this
			// instance is carried over.
			NameValueCollection nvc = new NameValueCollection();

			// Only null means "omit". An empty string is still added and sent as an empty
			// team_name value. Each value goes through http.util.HttpUtility.UrlEncode before it
			// is stored, so it is sent already encoded.
			if (team_name != null) nvc.Add("team_name", http.util.HttpUtility.UrlEncode(team_name));
			if (members != null) nvc.Add("members", http.util.HttpUtility.UrlEncode(members));

				// Assigning QueryString replaces whatever the previous call on this shared
				// webClient left there. Between this assignment and the download the instance
				// holds per-call state, so one instance should run one request at a time.
				webClient.QueryString = nvc;
				// DownloadString decodes the body as text. If the server answers with an error
				// status, WebClient throws WebException rather than returning the body.
				return webClient.DownloadString(CREATE_TEAM_URI);
		}

		/// <summary>
		/// This method creates a new user within a Lanbenia account, without teams, SAML setting or custom ID.
		/// </summary>
		/// <param name="first_name">The user's first name. This parameter is required.</param>
		/// <param name="last_name">The user's last name. This parameter is required.</param>
		/// <param name="email_address">The user's email address. This parameter is required.</param>
		/// <param name="roles">One or more roles that you want to give the user account. This parameter is required.</param>
		/// <returns>
		/// The API response as a <c>string</c>. The full body of the http response, which is all that
		/// is useful for XML payloads.
		/// </returns>
		/// <exception cref="System.Net.WebException">Thrown if the HTTP messge fails. This
		/// includes cases where the server refuses the uploaded information.</exception>
		public string CreateUser(string first_name, string last_name, string email_address, string roles)
		{
			// The three nulls fill teams, is_saml_user and custom_id, in that positional order, so
			// none of them is sent.
			return CreateUser(first_name, last_name, email_address, roles, null, null, null);
		}

		/// <summary>
		/// This method creates a new user within a Lanbenia account.
		/// </summary>
		/// <param name="first_name">The user's first name. This parameter is required.</param>
		/// <param name="last_name">The user's last name. This parameter is required.</param>
		/// <param name="email_address">The user's email address. This parameter is required.</param>
		/// <param name="roles">One or more roles that you want to either add to or remove from the user account.
		/// 	Valid values are:
		///	  <para>create_sandbox</para>
		///	  <para>create_policy_sandbox</para>
		///	  <para>create_policy_sandbox_limit</para>
		///	  <para>extended_sandbox</para>
		///	  <para>greenlight_ide</para>
		///	  <para>identify_applications</para>
		///	  <para>identify_policy_applications</para>
		///	  <para>manage_teams</para>
		///	  <para>mitigation_approver</para>
		///	  <para>scaninfo</para>
		///	  <para>submit_any_app</para>
		///	  <para>submit_appinfo</para>
		///	  
		/// 	This parameter is required.
		/// </param>
		/// <param name="is_saml_user">Created user account is to be a SAML user account (true) or not (false). This parameter is optional.</param>
		/// <param name="teams">A comma-separated list of team names that you want to add the user to. This parameter is optional.</param>
		/// <param name="custom_id">The custom ID you want to use for visual identification purposes in the Lanbenia custom_id-scan, as well as
		/// to provide custom field value matching in SAML mapping for highly customized enterprise organizations.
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
		public string CreateUser(string first_name, string last_name, string email_address, string roles, 
			string teams, string is_saml_user, string custom_id)
		{
			// Starts empty so only the arguments given to this call are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Null arguments are skipped one by one, so any subset can be sent. The required
			// fields are not checked here; a missing one only shows up in the server's response.
			if (first_name != null) nvc.Add("first_name", http.util.HttpUtility.UrlEncode(first_name));
			if (last_name != null) nvc.Add("last_name", http.util.HttpUtility.UrlEncode(last_name));
			if (email_address != null) nvc.Add("email_address", http.util.HttpUtility.UrlEncode(email_address));
			if (roles != null) nvc.Add("roles", http.util.HttpUtility.UrlEncode(roles));
			if (teams != null) nvc.Add("teams", http.util.HttpUtility.UrlEncode(teams));
			// is_saml_user is a string and is passed on verbatim, so the caller chooses the
			// literal spelling of the Boolean.
			if (is_saml_user != null) nvc.Add("is_saml_user", http.util.HttpUtility.UrlEncode(is_saml_user));
			if (custom_id != null) nvc.Add("custom_id", http.util.HttpUtility.UrlEncode(custom_id));

				// Replaces the parameters of any previous request on this webClient.
				webClient.QueryString = nvc;
				return webClient.DownloadString(CREATE_USER_URI);
		}

		/// <summary>
		/// This method deletes an existing team from a Lanbenia account.
		/// </summary>
		/// <param name="team_id">The ID of the team you wish to delete. This parameter is required.</param>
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
		public string DeleteTeam(string team_id)
		{
			// Starts empty so only team_id is sent.
			NameValueCollection nvc = new NameValueCollection();

			// With a null team_id the request goes out with no parameters, and the server decides
			// the outcome.
			if (team_id != null) nvc.Add("team_id", http.util.HttpUtility.UrlEncode(team_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(DELETE_TEAM_URI);
		}

		/// <summary>
		/// This method deletes a user from your Lanbenia account. You must have sufficient privileges to modify users.
		/// The call fails if the user you are trying to delete is the owner of any applications, at least one
		/// of which is associated with a policy. If the user owns an application that
		/// has not been scanned or is associated with the Sandbox policy, the method reassigns the
		/// application to the owner specified in the call.
		/// </summary>
		/// <param name="username">The username of the user you wish to delete. This parameter is optional.</param>
		/// <param name="custom_id">The custom ID of the user you wish to delete. This parameter is optional.
		/// <para>Either the Username or Custom_ID must be provided, but not both, to delete a user.</para>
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
		public string DeleteUser(string username, string custom_id)
		{
			// Starts empty so only the identifiers given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Both identifiers are added independently when non-null. Nothing here enforces
			// sending exactly one of them, so passing both sends both.
			if (username != null) nvc.Add("username", http.util.HttpUtility.UrlEncode(username));
			if (custom_id != null) nvc.Add("custom_id", http.util.HttpUtility.UrlEncode(custom_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(DELETE_USER_URI);
		}

		/// <summary>
		/// This method returns the list of learning curricula available in the account.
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
		public string GetCurriculumList()
		{
			// An empty collection is still assigned so that parameters from an earlier call on
			// this webClient are cleared rather than re-sent.
			NameValueCollection nvc = new NameValueCollection();

				// Must be assigned even though the collection is empty; skipping it would repeat
				// the previous request's query on this endpoint.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_CURRICULUM_LIST_URI);
		}

		/// <summary>
		/// This method lists all the teams in a Lanbenia account.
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
		public string GetTeamList()
		{
			// Empty on purpose: the assignment below clears any leftover query from a previous
			// call.
			NameValueCollection nvc = new NameValueCollection();

				// Clears any earlier parameters; this endpoint is called with none.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_TEAM_LIST_URI);
		}
		
		/// <summary>
		/// This method gets information about a team.
		///  The response includes a list of the users on the team and the applications owned by team members.
		/// </summary>
		/// <param name="team_id">The ID of the team you want information about. This parameter is required.</param>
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
		public string GetTeamInfo(string team_id)
		{
			// Both optional flags are null, so neither include_users nor include_applications is
			// sent.
			return GetTeamInfo(team_id, null, null);
		}
		
		/// <summary>
		/// This method gets information about a team.
		///  The response includes a list of the users on the team and the applications owned by team members.
		/// </summary>
		/// <param name="team_id">The ID of the team you want information about. This parameter is required.</param>
		/// <param name="include_users">Indicates whether to include users in the response. You can specify:
		/// <para><c>true</c> – includes users.</para> 
		/// <para><c>false</c> – omits users.</para> 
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
		public string GetTeamInfo(string team_id, string include_users)
		{
			// include_applications is null and is therefore omitted from the request.
			return GetTeamInfo(team_id, include_users, null);
		}

		/// <summary>
		/// This method gets information about a team.
		///  The response includes a list of the users on the team and the applications owned by team members.
		/// </summary>
		/// <param name="team_id">The ID of the team you want information about. This parameter is required.</param>
		/// <param name="include_users">Indicates whether to include users in the response. You can specify:
		/// <para><c>true</c> – includes users.</para> 
		/// <para><c>false</c> – omits users.</para> 
		/// </param>
		/// <param name="include_applications">Indicates filtering behavior for applications in the response. Applications are
		/// included or excluded according to the include_users parameter .You can specify:
		/// <para><c>true</c> – includes applications for the initial team and any of the users whose applications you requested in include_users.</para>
		/// <para><c>false</c> – omits application lists. </para> 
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
		public string GetTeamInfo(string team_id, string include_users, string include_applications)
		{
			// Starts empty so only the non-null arguments below are sent.
			NameValueCollection nvc = new NameValueCollection();

			if (team_id != null) nvc.Add("team_id", http.util.HttpUtility.UrlEncode(team_id));
			// include_users and include_applications are forwarded as the caller's literal
			// strings, for example "true" or "false", and are not parsed here.
			if (include_users != null) nvc.Add("include_users", http.util.HttpUtility.UrlEncode(include_users));
			if (include_applications != null) nvc.Add("include_applications", http.util.HttpUtility.UrlEncode(include_applications));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_TEAM_INFO_URI);
		}

		/// <summary>
		/// This method returns the list of learning tracks in the account.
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
		public string GetTrackList()
		{
			// Empty on purpose: it clears any leftover query before this parameterless call.
			NameValueCollection nvc = new NameValueCollection();

				// Must still be assigned, or the previous request's parameters would be sent here.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_TRACK_LIST_URI);
		}

		/// <summary>
		/// This method returns information about a user with a Lanbenia account.
		/// </summary>
		/// <param name="username">The user's username. This parameter is optional.</param>
		/// <param name="custom_id">The ID of the user. This parameter is optional.</param>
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
		public string GetUserInfo(string username, string custom_id)
		{
			// Starts empty so only the identifiers given are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Either identifier, both, or neither may be sent; only null leaves one out.
			if (username != null) nvc.Add("username", http.util.HttpUtility.UrlEncode(username));
			if (custom_id != null) nvc.Add("custom_id", http.util.HttpUtility.UrlEncode(custom_id));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_USER_INFO_URI);
		}

		/// <summary>
		/// This method lists users of the team searched by user attributes.
		/// If there are more than 500 users that match your search criteria, the response data is paginated.
		/// To fetch one page at a time, click on the NEXT / PREVIOUS buttons.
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
		public string GetUserList()
		{
			// Twenty-one nulls, one per filter of the overload below, so the request carries no
			// filter at all. Adding a parameter to that overload means adding a null here in the
			// same position.
			return GetUserList(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
		}

		/// <summary>
		/// This method lists users of the team searched by user attributes.
		/// <para>This is the overload without the "position" parameter</para>
		/// <para>If there are more than 500 users that match your search criteria, the response data is paginated.
		/// To fetch one page at a time, click on the NEXT / PREVIOUS buttons.</para>
		/// </summary>
		/// <param name="first_name">User's first name. This parameter is optional.</param>
		/// <param name="last_name">User's last name. This parameter is optional.</param>
		/// <param name="custom_id">The user's custom id. This parameter is optional.</param>
		/// <param name="email_address">The user's email address. This parameter is optional.</param>
		/// <param name="login_account_type">Indicates whether the user is a normal user (<c>NORMAL</c>) or an admin user (<c>ADMIN</c>).
		/// Normal users have restricted access to the account, including viewing results and scan information.
		/// Admin users have access to additional information, such as user account data.
		/// This parameter is optional.</param>
		/// <param name="phone">The user's phone number. This parameter is optional.</param>
		/// <param name="teams">A commas-separated list of team names the user belongs to. This parameter is optional.</param>
		/// <param name="roles">A commas-separated list of role names the user belongs to. This parameter is optional.</param>
		/// <param name="is_saml_user">A Boolean value indicating whether the user is set-up for SAML sign-on (<c>True</c>|<c>False</c>). This parameter is optional.</param>
		/// <param name="login_enabled">A Boolean value indicating whether the user can log into the Lanbenia Platform (<c>True</c>|<c>False</c>). The default is true.
		/// This parameter is optional.</param>
		/// <param name="requires_token">A Boolean value indicating whether the user must provide an API authentication header with all xml-request API calls (<c>True</c>|<c>False</c>).
		/// The default is true. This parameter is optional.</param>
		/// <param name="is_elearning_manager">A Boolean value indicating whether the user can assign eLearning materials to others (<c>True</c>|<c>False</c>). The default is false.
		/// This parameter is optional.</param>
		/// <param name="elearning_manager">The email address of a user designated as elearning manager. This parameter is optional.</param>
		/// <param name="elearning_track">The name of the track to which the user is subscribed. This parameter is optional.</param>
		/// <param name="elearning_curriculum">The name of the curriculum to which the user is subscribed. This parameter is optional.</param>
		/// <param name="keep_elearning_active">A Boolean value indicating whether eLearning remains active after eLearning materials have been exhausted (<c>True</c>|<c>False</c>).
		/// The default is false. This parameter is optional.</param>
		/// <param name="custom_one">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_two">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_three">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_four">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_five">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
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
		public string GetUserList(string first_name, string last_name, string custom_id, string email_address, string login_account_type, string phone, string teams, string roles, string is_saml_user, 
			string login_enabled, string requires_token, string is_elearning_manager, string elearning_manager, string elearning_track, string elearning_curriculum, string keep_elearning_active, 
			string custom_one, string custom_two, string custom_three, string custom_four, string custom_five)
		{
			// Forwards every filter unchanged and appends null for position, so no title parameter
			// is sent. Argument order must match the full overload exactly, because all the
			// parameters are strings and a swap would still compile.
			return GetUserList(first_name, last_name, custom_id, email_address, login_account_type, phone, teams, roles, is_saml_user, login_enabled, requires_token, is_elearning_manager, elearning_manager, 
				elearning_track, elearning_curriculum, keep_elearning_active, custom_one, custom_two, custom_three, custom_four, custom_five, null);
		}


		/// <summary>
		/// This method lists users of the team searched by user attributes.
		/// <para>If there are more than 500 users that match your search criteria, the response data is paginated.
		/// To fetch one page at a time, click on the NEXT / PREVIOUS buttons.</para>
		/// </summary>
		/// <param name="first_name">User's first name. This parameter is optional.</param>
		/// <param name="last_name">User's last name. This parameter is optional.</param>
		/// <param name="custom_id">The user's custom id. This parameter is optional.</param>
		/// <param name="email_address">The user's email address. This parameter is optional.</param>
		/// <param name="login_account_type">Indicates whether the user is a normal user (<c>NORMAL</c>) or an admin user (<c>ADMIN</c>).
		/// Normal users have restricted access to the account, including viewing results and scan information.
		/// Admin users have access to additional information, such as user account data.
		/// This parameter is optional.</param>
		/// <param name="phone">The user's phone number. This parameter is optional.</param>
		/// <param name="teams">A commas-separated list of team names the user belongs to. This parameter is optional.</param>
		/// <param name="roles">A commas-separated list of role names the user belongs to. This parameter is optional.</param>
		/// <param name="is_saml_user">A Boolean value indicating whether the user is set-up for SAML sign-on (<c>True</c>|<c>False</c>). This parameter is optional.</param>
		/// <param name="login_enabled">A Boolean value indicating whether the user can log into the Lanbenia Platform (<c>True</c>|<c>False</c>). The default is true.
		/// This parameter is optional.</param>
		/// <param name="requires_token">A Boolean value indicating whether the user must provide an API authentication header with all xml-request API calls (<c>True</c>|<c>False</c>).
		/// The default is true. This parameter is optional.</param>
		/// <param name="is_elearning_manager">A Boolean value indicating whether the user can assign eLearning materials to others (<c>True</c>|<c>False</c>). The default is false.
		/// This parameter is optional.</param>
		/// <param name="elearning_manager">The email address of a user designated as elearning manager. This parameter is optional.</param>
		/// <param name="elearning_track">The name of the track to which the user is subscribed. This parameter is optional.</param>
		/// <param name="elearning_curriculum">The name of the curriculum to which the user is subscribed. This parameter is optional.</param>
		/// <param name="keep_elearning_active">A Boolean value indicating whether eLearning remains active after eLearning materials have been exhausted (<c>True</c>|<c>False</c>).
		/// The default is false. This parameter is optional.</param>
		/// <param name="custom_one">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_two">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_three">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_four">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_five">Additional user information in the user's profile, which can also be viewed in the platform when custom fields option is enabled.
		/// This field can be used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="position">User's job title within the organization. This field can be used as a mapping field in SAML configurations. This parameter is optional.</param>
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
		public string GetUserList(string first_name, string last_name, string custom_id, string email_address, string login_account_type, string phone, string teams, string roles, string is_saml_user, 
			string login_enabled, string requires_token, string is_elearning_manager, string elearning_manager, string elearning_track, string elearning_curriculum, string keep_elearning_active,
			string custom_one, string custom_two, string custom_three, string custom_four, string custom_five, string position)
		{
			// Starts empty so only the non-null filters are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Each filter is added only when non-null; an empty string is still sent as an empty
			// filter value.
			if (first_name != null) nvc.Add("first_name", http.util.HttpUtility.UrlEncode(first_name));
			if (last_name != null) nvc.Add("last_name", http.util.HttpUtility.UrlEncode(last_name));
			if (custom_id != null) nvc.Add("custom_id", http.util.HttpUtility.UrlEncode(custom_id));
			if (email_address != null) nvc.Add("email_address", http.util.HttpUtility.UrlEncode(email_address));
			if (login_account_type != null) nvc.Add("login_account_type", http.util.HttpUtility.UrlEncode(login_account_type));
			if (phone != null) nvc.Add("phone", http.util.HttpUtility.UrlEncode(phone));
			if (teams != null) nvc.Add("teams", http.util.HttpUtility.UrlEncode(teams));
			if (roles != null) nvc.Add("roles", http.util.HttpUtility.UrlEncode(roles));
			// The Boolean-like filters (is_saml_user through keep_elearning_active) are sent as
			// the caller's literal text and are never converted here.
			if (is_saml_user != null) nvc.Add("is_saml_user", http.util.HttpUtility.UrlEncode(is_saml_user));
			if (login_enabled != null) nvc.Add("login_enabled", http.util.HttpUtility.UrlEncode(login_enabled));
			if (requires_token != null) nvc.Add("requires_token", http.util.HttpUtility.UrlEncode(requires_token));
			if (is_elearning_manager != null) nvc.Add("is_elearning_manager", http.util.HttpUtility.UrlEncode(is_elearning_manager));
			if (elearning_manager != null) nvc.Add("elearning_manager", http.util.HttpUtility.UrlEncode(elearning_manager));
			if (elearning_track != null) nvc.Add("elearning_track", http.util.HttpUtility.UrlEncode(elearning_track));
			if (elearning_curriculum != null) nvc.Add("elearning_curriculum", http.util.HttpUtility.UrlEncode(elearning_curriculum));
			if (keep_elearning_active != null) nvc.Add("keep_elearning_active", http.util.HttpUtility.UrlEncode(keep_elearning_active));
			if (custom_one != null) nvc.Add("custom_one", http.util.HttpUtility.UrlEncode(custom_one));
			if (custom_two != null) nvc.Add("custom_two", http.util.HttpUtility.UrlEncode(custom_two));
			if (custom_three != null) nvc.Add("custom_three", http.util.HttpUtility.UrlEncode(custom_three));
			if (custom_four != null) nvc.Add("custom_four", http.util.HttpUtility.UrlEncode(custom_four));
			if (custom_five != null) nvc.Add("custom_five", http.util.HttpUtility.UrlEncode(custom_five));
			// The position argument is sent under the key "title", not "position", so renaming the
			// key would change what the server receives.
			if (position != null) nvc.Add("title", http.util.HttpUtility.UrlEncode(position));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(GET_USER_LIST_URI);
		}


		/// <summary>
		/// This method renames a team within a Lanbenia account as well as modifying the membership of a team.
		/// </summary>
		/// <param name="team_id">The ID of the team you want to update. This parameter is required.</param>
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
		public string UpdateTeam(string team_id)
		{
			// The argument order is members, team_id, team_name, so team_id goes in the middle
			// slot. Members and team_name are null and are omitted.
			return UpdateTeam(null, team_id, null);
		}

		/// <summary>
		/// This method renames a team within a Lanbenia account as well as modifying the membership of a team.
		/// </summary>
		/// <param name="members">A comma-separated list of usernames who you want to add to the team.
		/// 	This parameter is optional.
		/// </param>
		/// <param name="team_id">The ID of the team you want to update. This parameter is required.</param>
		/// <param name="team_name">The new name of the team. A team name cannot begin with a number or
		/// special character. This parameter is optional.</param>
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
		public string UpdateTeam(string members, string team_id, string team_name)
		{
			// Starts empty so only the fields the caller wants changed are sent.
			NameValueCollection nvc = new NameValueCollection();

			// Members, team_id and team_name are each added only when non-null, so a rename
			// without a membership change, or the reverse, is possible.
			if (members != null) nvc.Add("members", http.util.HttpUtility.UrlEncode(members));
			if (team_id != null) nvc.Add("team_id", http.util.HttpUtility.UrlEncode(team_id));
			if (team_name != null) nvc.Add("team_name", http.util.HttpUtility.UrlEncode(team_name));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(UPDATE_TEAM_URI);
		}

		/// <summary>
		/// This method updates account information for an existing user, move the user to a different team, change the user's roles, update their contact information, enter mapping information for SAML, etc. 
		/// The method matches on username and updates any other parameters you include in the call.
		/// </summary>
		/// <param name="username">Username of the user you want to update. This parameter is optional.</param>
		/// <param name="custom_id">The ID of the user you want to update. This parameter is optional.</param>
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
		public string UpdateUser(string username, string custom_id)
		{
			// After username and custom_id come twenty-one nulls, one per updatable field, so only
			// the identifiers are sent. Positional order must match the overload below, because
			// every parameter is a string.
			return UpdateUser(username, custom_id, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null);
		}

		/// <summary>
		/// This method updates account information for an existing user, move the user to a different team, change the user's roles, update their contact information, enter mapping information for SAML, etc. 
		/// The method matches on username and updates any other parameters you include in the call.
		/// </summary>
		/// <param name="username">Username of the user you want to update. This parameter is optional.</param>
		/// <param name="custom_id">The ID of the user you want to update. This parameter is optional.</param>
		/// <param name="first_name">The user's first name. This parameter is optional.</param>
		/// <param name="last_name">The user's last name. This parameter is optional.</param>
		/// <param name="email_address">The user's email address.. This parameter is optional.</param>
		/// <param name="new_custom_id">The user's custom ID. This parameter is optional.</param>
		/// <param name="login_account_type">Indicates whether the user is a normal user (<c>NORMAL</c>) or an admin user (<c>ADMIN</c>)</param>
		/// <param name="phone">The user's phone number. This parameter is optional.</param>
		/// <param name="teams">A comma-separated list of team names the user belongs to. This parameter is optional.</param>
		/// <param name="roles">A comma-separated list of role names the user belongs to. This parameter is optional.</param>
		/// <param name="is_saml_user">
		/// A Boolean value indicating whether the user is setup for SAML sign-on (<c>True</c>|<c>False</c>).
		///  This parameter is optional. 
		/// </param>
		/// <param name="login_enabled">
		/// A Boolean value indicating whether the user can log into the Lanbenia Platform (<c>True</c>|<c>False</c>).
		/// The default is true. This parameter is optional.
		/// </param>
		/// <param name="requires_token">
		/// A Boolean value indicating whether the user must provide an API authentication header with all
		///  XML Request API calls (<c>True</c>|<c>False</c>).
		/// The default is true. This parameter is optional.
		/// </param>
		/// <param name="is_elearning_manager">
		/// A Boolean value indicating whether the user can assign eLearning materials to others (<c>True</c>|<c>False</c>).
		/// The default is false. This parameter is optional.
		/// </param>
		/// <param name="elearning_manager">The email address of a user designated as the eLearning manager. This parameter is optional.</param>
		/// <param name="elearning_track">The name of the learning track to which the user is subscribed.
		/// This parameter is optional.</param>
		/// <param name="elearning_curriculum">The name of the curriculum to which the user is subscribed. This parameter is optional.</param>
		/// <param name="keep_elearning_active">
		/// A Boolean value indicating whether eLearning remains active after eLearning materials
		/// have been exhausted (<c>True</c>|<c>False</c>). The default is false. This parameter is optional.
		/// </param>
		/// <param name="custom_one">Additional user information in the user's profile, which can also be
		/// viewed in the Lanbenia Platform when custom fields option is enabled. This field can be
		/// used to display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_two">Additional user information in the user's profile, which can also be
		/// viewed in the platform when custom fields option is enabled. This field can be used to
		/// display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_three">Additional user information in the user's profile, which can also be
		/// viewed in the platform when custom fields option is enabled. This field can be used to
		/// display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_four">Additional user information in the user's profile, which can also be
		/// viewed in the platform when custom fields option is enabled. This field can be used to
		/// display your organization's unique identifier. This parameter is optional.</param>
		/// <param name="custom_five">Additional user information in the user's profile, which can also be
		/// viewed in the platform when custom fields option is enabled. This field can be used to
		/// display your organization's unique identifier. This parameter is optional.</param>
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
		public string UpdateUser(string username, string custom_id, string first_name, string last_name, string email_address, string new_custom_id, string login_account_type, string phone, 
			string teams, string roles, string is_saml_user, string login_enabled, string requires_token, string is_elearning_manager, string elearning_manager, string elearning_track, 
			string elearning_curriculum, string keep_elearning_active, string custom_one, string custom_two, string custom_three, string custom_four, string custom_five)
		{
			// Starts empty so only the identifiers and the fields being changed are sent; omitted
			// fields are left out of the request rather than sent blank.
			NameValueCollection nvc = new NameValueCollection();

			// Username and custom_id identify the user, while new_custom_id carries the
			// replacement ID. Mixing up custom_id and new_custom_id would target a different user.
			if (username != null) nvc.Add("username", http.util.HttpUtility.UrlEncode(username));
			if (custom_id != null) nvc.Add("custom_id", http.util.HttpUtility.UrlEncode(custom_id));
			if (first_name != null) nvc.Add("first_name", http.util.HttpUtility.UrlEncode(first_name));
			if (last_name != null) nvc.Add("last_name", http.util.HttpUtility.UrlEncode(last_name));
			if (email_address != null) nvc.Add("email_address", http.util.HttpUtility.UrlEncode(email_address));
			if (new_custom_id != null) nvc.Add("new_custom_id", http.util.HttpUtility.UrlEncode(new_custom_id));
			if (login_account_type != null) nvc.Add("login_account_type", http.util.HttpUtility.UrlEncode(login_account_type));
			if (phone != null) nvc.Add("phone", http.util.HttpUtility.UrlEncode(phone));
			if (teams != null) nvc.Add("teams", http.util.HttpUtility.UrlEncode(teams));
			if (roles != null) nvc.Add("roles", http.util.HttpUtility.UrlEncode(roles));
			// The Boolean-like fields are forwarded as literal strings without parsing.
			if (is_saml_user != null) nvc.Add("is_saml_user", http.util.HttpUtility.UrlEncode(is_saml_user));
			if (login_enabled != null) nvc.Add("login_enabled", http.util.HttpUtility.UrlEncode(login_enabled));
			if (requires_token != null) nvc.Add("requires_token", http.util.HttpUtility.UrlEncode(requires_token));
			if (is_elearning_manager != null) nvc.Add("is_elearning_manager", http.util.HttpUtility.UrlEncode(is_elearning_manager));
			if (elearning_manager != null) nvc.Add("elearning_manager", http.util.HttpUtility.UrlEncode(elearning_manager));
			if (elearning_track != null) nvc.Add("elearning_track", http.util.HttpUtility.UrlEncode(elearning_track));
			if (elearning_curriculum != null) nvc.Add("elearning_curriculum", http.util.HttpUtility.UrlEncode(elearning_curriculum));
			if (keep_elearning_active != null) nvc.Add("keep_elearning_active", http.util.HttpUtility.UrlEncode(keep_elearning_active));
			if (custom_one != null) nvc.Add("custom_one", http.util.HttpUtility.UrlEncode(custom_one));
			if (custom_two != null) nvc.Add("custom_two", http.util.HttpUtility.UrlEncode(custom_two));
			if (custom_three != null) nvc.Add("custom_three", http.util.HttpUtility.UrlEncode(custom_three));
			if (custom_four != null) nvc.Add("custom_four", http.util.HttpUtility.UrlEncode(custom_four));
			if (custom_five != null) nvc.Add("custom_five", http.util.HttpUtility.UrlEncode(custom_five));

				// Overwrites the query left by the previous call on this instance.
				webClient.QueryString = nvc;
				return webClient.DownloadString(UPDATE_USER_URI);
		}
	}
}
