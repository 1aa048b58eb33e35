using System;
using com.lanbenia.http.util;
using System.Collections.Specialized;

namespace com.lanbenia.apiwrapper
{	
	/// <summary>
	/// A mitigation API wrapper class for .NET
	/// </summary>
	public sealed class MitigationAPIWrapper : AbstractAPIWrapper
	{
		public const string GET_MITIGATION_INFO_URI = "api/getmitigationinfo.do";
		public const string UPDATE_MITIGATION_INFO_URI = "api/updatemitigationinfo.do";

		/// <summary>
		/// Get information about a mitigation.
		/// </summary>
		/// <param name="build_id">the build for which to query mitigation activities</param>
		/// <param name="flaw_id_list">a comma-separated list of flaws for which to return mitigations</param>
        /// <exception cref="Exception">Could not fulfill request, various causes.</exception>
		public string GetMitigationInfo(string build_id, string flaw_id_list)
        {
            // Null arguments are left out of the query. Empty strings are still sent.
            NameValueCollection parameters = new NameValueCollection();
            if (null != build_id) {
                parameters.Add("build_id", HttpUtility.UrlEncode(build_id));
            }            
            if (null != flaw_id_list) {
                parameters.Add("flaw_id_list", HttpUtility.UrlEncode(flaw_id_list));
            }
            // Assigning a new collection drops parameters from any earlier call on this wrapper.
            webClient.QueryString = parameters;
            // The Authorization header comes only from the handler that SetUpApiCredentials
            // attaches.
            return webClient.DownloadString(GET_MITIGATION_INFO_URI);
        }

		/// <summary>
		/// Update mitigation information for a build.
		/// </summary>
		/// <param name="build_id">the build for which to update mitigation activities</param>
		/// <param name="action">
		/// Valid actions are Potential, Accepted, Applied, Comment, Rejected.
		/// Adding each mitigation updates the MitigationInfoTotalMitigations count by 1. If a build has too
		/// many mitigation actions, Lanbenia return an error.
		/// </param>
		/// <param name="comment">a comment to explain the mitigation action</param>
		/// <param name="flaw_id_list">the flaws to update with the mitigation activity - comma separated list of flaw ids</param>
        /// <exception cref="Exception">Could not fulfill request, various causes.</exception>
		public string UpdateMitigationInfo(string build_id, string action, string comment, string flaw_id_list)
        {
            // Same pattern as GetMitigationInfo. The update also goes through DownloadString, with
            // every field in the query string.
            NameValueCollection parameters = new NameValueCollection();
            if (null != build_id) {
                parameters.Add("build_id", HttpUtility.UrlEncode(build_id));
            }
            if (null != action) {
                parameters.Add("action", HttpUtility.UrlEncode(action));
            }
            if (null != comment) {
                parameters.Add("comment", HttpUtility.UrlEncode(comment));
            }
            if (null != flaw_id_list) {
                parameters.Add("flaw_id_list", HttpUtility.UrlEncode(flaw_id_list));
            }
            webClient.QueryString = parameters;
            return webClient.DownloadString(UPDATE_MITIGATION_INFO_URI);
        }
	} //end MitigationWrapper
}
