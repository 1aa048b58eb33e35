/*
 * Wraps a set of versioned HTTP endpoints for applications, builds, sandboxes, files and scans,
 * turning each method's optional string arguments into query parameters and returning the raw
 * response. Each request method follows the same path: it builds a fresh NameValueCollection, adds
 * each non-null argument under its wire name after passing it through HttpUtility.UrlEncode,
 * assigns the collection to the inherited webClient.QueryString, and then sends one request to one
 * of the relative URI constants. Shorter overloads fill the missing arguments with null and
 * delegate to the longest overload, so a null argument means the parameter is left out. Every
 * request overwrites the QueryString of the same webClient, so calls on one instance must not
 * overlap. The internal UploadFileAsync path blocks on a wait handle that the completion handler
 * signals, and the result or error comes back through a shared object array.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using com.lanbenia.apiwrapper.wrappers;
using com.lanbenia.http;
using com.lanbenia.http.events;
using com.lanbenia.http.util;

namespace com.lanbenia.apiwrapper
{
    /// <summary>
    /// The webClient used by every method comes from AbstractAPIWrapper. Each request reconfigures
    /// that single client, so an instance carries its request state from one call to the next.
    /// </summary>
    public sealed class UploadAPIWrapper : AbstractAPIWrapper
    {
        /// <summary>
        /// Raised from webClient_UploadProgressChanged with the percentage, bytes sent, total bytes
        /// and a significance flag. Because the event is internal, only code in the same assembly
        /// can subscribe. It fires only for uploads made through this instance's webClient.
        /// </summary>
        internal event ProgressChangedAsyncDelegate ProgressChangedAsync;

        /// <summary>
        /// Raised synchronously by UploadFileAsync, with its file argument, after the query string
        /// is set and before the asynchronous upload starts. If a subscriber throws, the upload is
        /// never started and no wait handle is waited on.
        /// </summary>
        internal event PreUploadAsyncDelegate PreUploadAsync;

        /// <summary>
        /// These are relative endpoint paths with no host part. Each request method below sends
        /// exactly one request to one of them.
        /// </summary>
        public const string BEGIN_PRE_SCAN_URI = "api/5.0/beginprescan.do";
        public const string BEGIN_SCAN_URI = "api/5.0/beginscan.do";
        public const string CREATE_APP_URI = "api/5.0/createapp.do";
        public const string CREATE_BUILD_URI = "api/5.0/createbuild.do";
        public const string CREATE_SANDBOX_URI = "api/5.0/createsandbox.do";
        public const string DELETE_APP_URI = "api/5.0/deleteapp.do";
        public const string DELETE_BUILD_URI = "api/5.0/deletebuild.do";
        public const string GET_APP_INFO_URI = "api/5.0/getappinfo.do";
        public const string GET_APP_LIST_URI = "api/5.0/getapplist.do";
        public const string GET_BUILD_INFO_URI = "api/5.0/getbuildinfo.do";
        public const string GET_BUILD_LIST_URI = "api/5.0/getbuildlist.do";
        public const string GET_FILE_LIST_URI = "api/5.0/getfilelist.do";
        public const string GET_POLICY_LIST_URI = "api/5.0/getpolicylist.do";
        public const string GET_PRE_SCAN_RESULTS_URI = "api/5.0/getprescanresults.do";
        public const string GET_SANDBOX_LIST_URI = "api/5.0/getsandboxlist.do";
        public const string GET_VENDOR_LIST_URI = "api/5.0/getvendorlist.do";
        public const string REMOVE_FILE_URI = "api/5.0/removefile.do";
        public const string UPDATE_APP_URI = "api/5.0/updateapp.do";
        public const string UPDATE_BUILD_URI = "api/5.0/updatebuild.do";
        /// <summary>
        /// Both the synchronous UploadFile and the blocking UploadFileAsync post to this endpoint.
        /// </summary>
        public const string UPLOAD_FILE_URI = "api/5.0/uploadlargefile.do";

        /// <summary>
        /// Upload wrapper constructor that adds upload event functionality.
        /// </summary>
        public UploadAPIWrapper()
        {
            // The handlers stay subscribed for the instance's lifetime.
            // webClient_UploadFileCompleted assumes that every asynchronous upload on this client
            // carries the two-slot array built in UploadFileAsync as its user state.
            webClient.UploadFileCompleted += webClient_UploadFileCompleted;
            webClient.UploadProgressChanged += webClient_UploadProgressChanged;
        }

        /// <summary>
        /// Override the setting of user credentials.
        /// </summary>
        /// <param name="apiID">user ID string</param>
        /// <param name="apiKey">user API key string</param>
        public void SetUpApiCredentials(string apiID, string apiKey)
        {
            // Passes both values to the base class unchanged. No credential handling happens in
            // this class.
            base.SetUpApiCredentials(apiID, apiKey);
        }

        /// <summary>
        /// Override the setting of user credentials from a credentials profile
        /// </summary>
        /// <param name="profile">the name of the profile to use</param>
        public void SetUpApiCredentials(string profile)
        {
            // Passes the profile name to the base class unchanged.
            base.SetUpApiCredentials(profile);
        }

        /// <summary>
        /// Sends only app_id. The other three parameters are passed as null and so are left out of
        /// the request.
        /// </summary>
        public string BeginPreScan(string app_id)
        {
            return BeginPreScan(app_id, null, null, null);
        }

        public string BeginPreScan(string app_id, string sandbox_id)
        {
            return BeginPreScan(app_id, sandbox_id, null, null);
        }

        public string BeginPreScan(string app_id, string sandbox_id, string auto_scan)
        {
            return BeginPreScan(app_id, sandbox_id, auto_scan, null);
        }

		/// <summary>
		/// Every argument is optional at this level. A null value is skipped entirely, but an empty
		/// string passes the null check and is still added as a parameter.
		/// </summary>
		public string BeginPreScan(string app_id, string sandbox_id, string auto_scan, string scan_all_nonfatal_top_level_modules)
		{
            // A new collection is created on every call. Once it is assigned to QueryString,
            // parameters from an earlier request cannot carry over into this one.
            NameValueCollection queryParams = new NameValueCollection();
			
			if (app_id != null)
            {
                // The value is stored after HttpUtility.UrlEncode has processed it, so the
                // collection holds the encoded text rather than the raw argument.
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
			if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }
			if (auto_scan != null)
            {
                queryParams.Add("auto_scan", HttpUtility.UrlEncode(auto_scan));
            }
			if (scan_all_nonfatal_top_level_modules != null)
            {
                queryParams.Add("scan_all_nonfatal_top_level_modules", HttpUtility.UrlEncode(scan_all_nonfatal_top_level_modules));
            }

            // This replaces whatever query string the previous request left on the shared client.
            // It must be assigned before the DownloadString call below.
            webClient.QueryString = queryParams;
            // The response text is returned as it arrives, with no parsing or status check here.
            // Callers must inspect the string themselves.
            return webClient.DownloadString(BEGIN_PRE_SCAN_URI);
		}

        /// <summary>
        /// sandbox_id is the last parameter of the six-argument overload, and all three shorter
        /// BeginScan overloads pass null for it, so none of them can target a sandbox.
        /// </summary>
        public string BeginScan(string app_id, string modules, string scan_all_top_level_modules)
        {
            return BeginScan(app_id, modules, scan_all_top_level_modules, null);
        }

        public string BeginScan(string app_id, string modules, string scan_all_top_level_modules, string scan_selected_modules)
        {
            return BeginScan(app_id, modules, scan_all_top_level_modules, scan_selected_modules, null);
        }

        /// <summary>
        /// The fourth argument is forwarded by position into scan_selected_modules of the
        /// six-argument overload. Only sandbox_id is added as null.
        /// </summary>
        public string BeginScan(string app_id, string modules, string scan_all_top_level_modules, string scan_scan_selected_modules, string scan_previously_selected_modules)
        {
            return BeginScan(app_id, modules, scan_all_top_level_modules, scan_scan_selected_modules, scan_previously_selected_modules, null);
        }

        /// <summary>
        /// Query keys are added in a different order from the parameters, with sandbox_id fourth.
        /// This changes only where each key appears in the query string, not which values are sent.
        /// </summary>
        public string BeginScan(
            string app_id,
            string modules,
            string scan_all_top_level_modules,
            string scan_selected_modules,
            string scan_previously_selected_modules,
            string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (modules != null)
            {
                queryParams.Add("modules", HttpUtility.UrlEncode(modules));
            }
            if (scan_all_top_level_modules != null)
            {
                queryParams.Add("scan_all_top_level_modules", HttpUtility.UrlEncode(scan_all_top_level_modules));
            }
			if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }
            if (scan_selected_modules != null)
            {
                queryParams.Add("scan_selected_modules", HttpUtility.UrlEncode(scan_selected_modules));
            }
            if (scan_previously_selected_modules != null)
            {
                queryParams.Add("scan_previously_selected_modules", HttpUtility.UrlEncode(scan_previously_selected_modules));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(BEGIN_SCAN_URI);
        }

        /// <summary>
        /// Only the name and criticality are supplied. The fourteen other fields of the
        /// sixteen-argument overload are passed as null, and that overload then adds null for
        /// next_day_scheduling_enabled, so only two parameters are sent.
        /// </summary>
        public string CreateApp(string app_name, string business_criticality)
        {
            return CreateApp(app_name, null, null, business_criticality, null, null, null, null, null, null, null, null, null, null, null, null);
        }

        public string CreateApp(
            string app_name,
            string description,
            string vendor_id,
            string business_criticality,
            string policy,
            string business_unit,
            string business_owner,
            string business_owner_email,
            string teams,
            string origin,
            string industry,
            string app_type,
            string deployment_type,
            string web_application,
            string archer_app_name,
            string tags)
        {
            // Appends null for next_day_scheduling_enabled, so this overload never sends that
            // setting.
            return CreateApp(app_name, description, vendor_id, business_criticality, policy, business_unit, business_owner, business_owner_email, teams, origin, industry, app_type, deployment_type, web_application, archer_app_name, tags, null);
        }

        /// <summary>
        /// Wrapper class implementation of the CreateApp API
        /// </summary>
        /// <param name="app_name">Required; The application profile name. App names can be up to 64 characters</param>
        /// <param name="description">Provides additional, human-consumable information about the application. Description can be up to 265 characters</param>
        /// <param name="vendor_id">The numeric vendor id associated with the application; can be optional if this is not an MSSP profile or login is done by a vendor account</param>
        /// <param name="business_criticality">Required; One of XLow, Very Low, Low, Medium, High or VeryHigh, indicating the criticality of this application. Business Criticality available values can be found by using the GetAppInfo.  These string values differ from the defaults of (Very Low, Low, Medium, High, Very High) as a customer can use own values this valid values can be found by doing an api info to get the policy list which will return the string values you need to use for business criticality </param>
        /// <param name="policy">The name of a policy plan to assign to the application; Policy names can be up to 100 characters</param>
        /// <param name="business_unit">The name of the business unit to associated with the application profile; Business units can be up to 50 characters</param>
        /// <param name="business_owner">The name of the business owner of the application; Business owner names can be up to 255 characters</param>
        /// <param name="business_owner_email">The email of the business owner of the application; Business owner emails can be up to 100 characters</param>
        /// <param name="teams">A comma-separated list of team names to associate with the profile. These must be team names that already exist in the system.</param>
        /// <param name="origin">The origin of the application: COTS, Custom, Open Source Software, Outsourced, Internally Developed</param>
        /// <param name="industry">The industry of the application: Automotive, Chemical, Education, Electronics, Financial, Government, Healthcare, Services, Media and Entertainment, Technology, Telecommunications, Retail, Energy, Manufacturing, Transportation, Insurance, Aerospace</param>
        /// <param name="app_type">The type of application: Public, Private, Internal, Partner</param>
        /// <param name="deployment_type">The Deployment Method:  Packaged, Hosted as a Service, Mobile, Static Website, SaaS, Internally Developed</param>
        /// <param name="archer_app_name">The unique external ID of the application</param>
        /// <param name="tags">Tags used to identify the app</param>
        /// <param name="next_day_scheduling_enabled">Enable the ability to schedule the next scan on the profile; One of true or false</param>
        /// <returns>The XML string returned by the VAST REST / XML Service</returns>
        public string CreateApp(
            string app_name,
            string description,
            string vendor_id,
            string business_criticality,
            string policy,
            string business_unit,
            string business_owner,
            string business_owner_email,
            string teams,
            string origin,
            string industry,
            string app_type,
            string deployment_type,
            string web_application,
            string archer_app_name,
            string tags,
            string next_day_scheduling_enabled)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_name != null)
            {
                queryParams.Add("app_name", HttpUtility.UrlEncode(app_name));
            }
            if (description != null)
            {
                queryParams.Add("description", HttpUtility.UrlEncode(description));
            }
            if (vendor_id != null)
            {
                queryParams.Add("vendor_id", HttpUtility.UrlEncode(vendor_id));
            }
            if (business_criticality != null)
            {
                queryParams.Add("business_criticality", HttpUtility.UrlEncode(business_criticality));
            }
            if (policy != null)
            {
                queryParams.Add("policy", HttpUtility.UrlEncode(policy));
            }
            if (business_unit != null)
            {
                queryParams.Add("business_unit", HttpUtility.UrlEncode(business_unit));
            }
            if (business_owner != null)
            {
                queryParams.Add("business_owner", HttpUtility.UrlEncode(business_owner));
            }
            if (business_owner_email != null)
            {
                queryParams.Add("business_owner_email", HttpUtility.UrlEncode(business_owner_email));
            }
            if (teams != null)
            {
                queryParams.Add("teams", HttpUtility.UrlEncode(teams));
            }
            if (origin != null)
            {
                queryParams.Add("origin", HttpUtility.UrlEncode(origin));
            }
            if (industry != null)
            {
                queryParams.Add("industry", HttpUtility.UrlEncode(industry));
            }
            if (app_type != null)
            {
                queryParams.Add("app_type", HttpUtility.UrlEncode(app_type));
            }
            if (deployment_type != null)
            {
                // The argument is named deployment_type but is sent under the key
                // deployment_method. Renaming either side must keep this mapping, and UpdateApp
                // uses the same mapping.
                queryParams.Add("deployment_method", HttpUtility.UrlEncode(deployment_type));
            }
            if (web_application != null)
            {
                // No value checking happens here. Any non-null string, including one the service
                // may reject, is encoded and sent as given.
                queryParams.Add("web_application", HttpUtility.UrlEncode(web_application));
            }
            if (archer_app_name != null)
            {
                queryParams.Add("archer_app_name", HttpUtility.UrlEncode(archer_app_name));
            }
            if (tags != null)
            {
                queryParams.Add("tags", HttpUtility.UrlEncode(tags));
            }
            if (next_day_scheduling_enabled != null)
            {
                queryParams.Add("next_day_scheduling_enabled", HttpUtility.UrlEncode(next_day_scheduling_enabled));
            }

            // This assignment must follow all the Add calls. Parameters added to queryParams after
            // the request is sent would not reach it.
            webClient.QueryString = queryParams;
            return webClient.DownloadString(CREATE_APP_URI);
        }

        /// <summary>
        /// Six trailing nulls leave out platform, platform_id, lifecycle_stage, lifecycle_stage_id,
        /// launch_date and sandbox_id. The eight-argument overload then adds null for
        /// legacy_scan_engine.
        /// </summary>
        public string CreateBuild(string app_id, string version)
        {
            return CreateBuild(app_id, version, null, null, null, null, null, null);
        }

        public string CreateBuild(string app_id, string version, string platform, string platform_id, string lifecycle_stage, string lifecycle_stage_id, string launch_date)
        {
            return CreateBuild(app_id, version, platform, platform_id, lifecycle_stage, lifecycle_stage_id, launch_date, null);
        }

        public string CreateBuild(string app_id, string version, string platform, string platform_id, string lifecycle_stage, string lifecycle_stage_id, string launch_date, string sandbox_id)
        {
            return CreateBuild(app_id, version, platform, platform_id, lifecycle_stage, lifecycle_stage_id, launch_date, sandbox_id, null);
        }

        /// <summary>
        /// Platform and lifecycle stage can each be given by name or by id. Every non-null one is
        /// sent, including both forms at once, and nothing here checks that they agree.
        /// </summary>
        public string CreateBuild(string app_id, string version, string platform, string platform_id, string lifecycle_stage, string lifecycle_stage_id, string launch_date,
            string sandbox_id, string legacy_scan_engine)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (version != null)
            {
                queryParams.Add("version", HttpUtility.UrlEncode(version));
            }
            if (platform != null)
            {
                queryParams.Add("platform", HttpUtility.UrlEncode(platform));
            }
            if (platform_id != null)
            {
                queryParams.Add("platform_id", HttpUtility.UrlEncode(platform_id));
            }
            if (lifecycle_stage != null)
            {
                queryParams.Add("lifecycle_stage", HttpUtility.UrlEncode(lifecycle_stage));
            }
            if (lifecycle_stage_id != null)
            {
                queryParams.Add("lifecycle_stage_id", HttpUtility.UrlEncode(lifecycle_stage_id));
            }
            if (launch_date != null)
            {
                queryParams.Add("launch_date", HttpUtility.UrlEncode(launch_date));
            }
            // legacy_scan_engine is added before sandbox_id, the reverse of the parameter order.
            // Only the position of the two keys in the query string is affected.
            if (legacy_scan_engine != null)
            {
                queryParams.Add("legacy_scan_engine", HttpUtility.UrlEncode(legacy_scan_engine));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(CREATE_BUILD_URI);
        }
        /// <summary>
        /// The attribute only flags call sites with a warning. The method still builds the query
        /// and sends the request.
        /// </summary>
        [Obsolete("UploadAPIWrapper.CreateSandbox method is obsolete. Please use SandboxAPIWrapper.CreateSandbox")]
        public string CreateSandbox(string app_id, string sandbox_name)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (sandbox_name != null)
            {
                queryParams.Add("sandbox_name", HttpUtility.UrlEncode(sandbox_name));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(CREATE_SANDBOX_URI);
        }

        /// <summary>
        /// A null app_id still sends the request, with an empty query string, because the empty
        /// collection is assigned regardless.
        /// </summary>
        public string DeleteApp(string app_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(DELETE_APP_URI);
        }

        /// <summary>
        /// Without a sandbox_id, the request carries only app_id.
        /// </summary>
        public string DeleteBuild(string app_id)
        {
            return DeleteBuild(app_id, null);
        }

        public string DeleteBuild(string app_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(DELETE_BUILD_URI);
        }

        public string GetAppInfo(string app_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_APP_INFO_URI);
        }

        /// <summary>
        /// Passes null, so include_user_info is left out of the request entirely.
        /// </summary>
        public string GetAppList()
        {
            return GetAppList(null);
        }

        /// <summary>
        /// Wrapper implementation of the GetAppList API call
        /// </summary>
        /// <param name="include_user_info">Indicates whether or not you should include user and UI state information for the requesting user. Note: This should be set to false for all API clients.</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetAppList(string include_user_info)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (include_user_info != null)
            {
                queryParams.Add("include_user_info", HttpUtility.UrlEncode(include_user_info));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_APP_LIST_URI);
        }

        /// <summary>
        /// build_id and sandbox_id are both passed as null and left out. The three-argument
        /// overload's doc comment describes what that means for the result.
        /// </summary>
        public string GetBuildInfo(string app_id)
        {
            return GetBuildInfo(app_id, null, null);
        }

        public string GetBuildInfo(string app_id, string build_id)
        {
            return GetBuildInfo(app_id, build_id, null);
        }

        /// <summary>
        /// Wrapper implementation of the GetBuildInfo API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <param name="build_id">The numeric Lanbenia build id; OPTIONAL - if not supplied will return info for the most recent build</param>
        /// <param name="sandbox_id">Optional - The numeric Lanbenia sandbox id</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetBuildInfo(string app_id, string build_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();
          
            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (build_id != null)
            {
                queryParams.Add("build_id", HttpUtility.UrlEncode(build_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_BUILD_INFO_URI);
        }

        public string GetBuildList(string app_id)
        {
            return GetBuildList(app_id, null);
        }

        /// <summary>
        /// app_id and sandbox_id are checked independently, so the request can carry either one,
        /// both, or neither.
        /// </summary>
        public string GetBuildList(string app_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

             if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if( sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_BUILD_LIST_URI);
        }

        /// <summary>
        /// The same null-filling pattern as GetBuildInfo: first sandbox_id, then build_id, is
        /// defaulted to null.
        /// </summary>
        public string GetFileList(string app_id)
        {
            return GetFileList(app_id, null, null);
        }

        public string GetFileList(string app_id, string build_id)
        {
            return GetFileList(app_id, build_id, null);
        }

        /// <summary>
        /// Wrapper method for the GetFileList API call
        /// </summary>
        /// <param name="app_id">The numeric Lanbenia application id; REQUIRED</param>
        /// <param name="build_id">The numeric Lanbenia build id</param>
        /// <param name="sandbox_id">Optional - The numeric Lanbenia sandbox id</param>
        /// <returns>String The string returned from the platform; Errors are returned IN THE STRING, not exceptioned.</returns>
        public string GetFileList(string app_id, string build_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (build_id != null)
            {
                queryParams.Add("build_id", HttpUtility.UrlEncode(build_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_FILE_LIST_URI);
        }

        /// <summary>
        /// The empty collection is still assigned so that parameters left on the shared client by
        /// the previous call are cleared before this request. Without this line, the last method's
        /// parameters would be sent again.
        /// </summary>
        public string GetPolicyList()
        {
            NameValueCollection queryParams = new NameValueCollection();

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_POLICY_LIST_URI);
        }

        /// <summary>
        /// The shorter overloads default build_id and then sandbox_id to null, following the same
        /// pattern as GetBuildInfo and GetFileList.
        /// </summary>
        public string GetPreScanResults(string app_id)
        {
            return GetPreScanResults(app_id, null, null);
        }

        public string GetPreScanResults(string app_id, string build_id)
        {
            return GetPreScanResults(app_id, build_id, null);
        }

		/// <summary>
		/// Wrapper method for PreScan results
		/// </summary>
        public string GetPreScanResults(string app_id, string build_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();
            
            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (build_id != null)
            {
                queryParams.Add("build_id", HttpUtility.UrlEncode(build_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_PRE_SCAN_RESULTS_URI);
        }

        /// <summary>
        /// Sends the same single app_id query as GetAppInfo, to the sandbox list endpoint. The
        /// attribute does not stop the request.
        /// </summary>
        [Obsolete("UploadAPIWrapper.GetSandboxList() method is obsolete. Please use SandboxAPIWrapper.GetSandboxList()")]
        public string GetSandboxList(string app_id)
        {
            NameValueCollection queryParams = new NameValueCollection();
            
            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_SANDBOX_LIST_URI);
        }

        /// <summary>
        /// Like GetPolicyList, this assigns an empty collection so that no stale parameters from
        /// the previous call go out with this request.
        /// </summary>
        public string GetVendorList()
        {
            NameValueCollection queryParams = new NameValueCollection();

            webClient.QueryString = queryParams;
            return webClient.DownloadString(GET_VENDOR_LIST_URI);
        }

        /// <summary>
        /// Without a sandbox_id, only app_id and file_id are sent.
        /// </summary>
        public string RemoveFile(string app_id, string file_id)
        {
            return RemoveFile(app_id, file_id, null);
        }

        /// <summary>
        /// None of the three arguments is checked for presence. A null one is simply left out, and
        /// the request is still sent.
        /// </summary>
        public string RemoveFile(string app_id, string file_id, string sandbox_id)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (file_id != null)
            {
                queryParams.Add("file_id", HttpUtility.UrlEncode(file_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(REMOVE_FILE_URI);
        }

        /// <summary>
        /// Fifteen nulls surround business_criticality and fill the seventeen-argument overload,
        /// which then adds null for next_day_scheduling_enabled. The result is a request that
        /// changes only criticality for the given app_id.
        /// </summary>
        public string UpdateApp(string app_id, string business_criticality)
        {
            return UpdateApp(app_id, null, null, business_criticality, null, null, null, null, null, null, null, null, null, null, null, null, null);
        }

        public string UpdateApp(
            string app_id,
            string app_name,
            string description,
            string business_criticality,
            string policy,
            string business_unit,
            string business_owner,
            string business_owner_email,
            string teams,
            string origin,
            string industry,
            string app_type,
            string deployment_type,
            string archer_app_name,
            string tags,
            string custom_field_name,
            string custom_field_value)
        {
            // Inserts null for next_day_scheduling_enabled between tags and custom_field_name,
            // because the eighteen-argument overload places that parameter before the custom field
            // pair. Every parameter is a string, so a misplaced argument would still compile and
            // silently send a value under the wrong key.
            return UpdateApp(app_id, app_name, description, business_criticality, policy, business_unit, business_owner, business_owner_email, teams, origin, industry, app_type, deployment_type, archer_app_name, tags, null, custom_field_name, custom_field_value);
        }

        /// <summary>
        /// Unlike CreateApp, this has no vendor_id or web_application parameter. custom_field_name
        /// and custom_field_value are checked separately, so either one can be sent without the
        /// other.
        /// </summary>
        public string UpdateApp(
            string app_id,
            string app_name,
            string description,
            string business_criticality,
            string policy,
            string business_unit,
            string business_owner,
            string business_owner_email,
            string teams,
            string origin,
            string industry,
            string app_type,
            string deployment_type,
            string archer_app_name,
            string tags,
            string next_day_scheduling_enabled,
            string custom_field_name,
            string custom_field_value)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (app_name != null)
            {
                queryParams.Add("app_name", HttpUtility.UrlEncode(app_name));
            }
            if (description != null)
            {
                queryParams.Add("description", HttpUtility.UrlEncode(description));
            }
            if (business_criticality != null)
            {
                queryParams.Add("business_criticality", HttpUtility.UrlEncode(business_criticality));
            }
            if (policy != null)
            {
                queryParams.Add("policy", HttpUtility.UrlEncode(policy));
            }
            if (business_unit != null)
            {
                queryParams.Add("business_unit", HttpUtility.UrlEncode(business_unit));
            }
            if (business_owner != null)
            {
                queryParams.Add("business_owner", HttpUtility.UrlEncode(business_owner));
            }
            if (business_owner_email != null)
            {
                queryParams.Add("business_owner_email", HttpUtility.UrlEncode(business_owner_email));
            }
            if (teams != null)
            {
                queryParams.Add("teams", HttpUtility.UrlEncode(teams));
            }
            if (origin != null)
            {
                queryParams.Add("origin", HttpUtility.UrlEncode(origin));
            }
            if (industry != null)
            {
                queryParams.Add("industry", HttpUtility.UrlEncode(industry));
            }
            if (app_type != null)
            {
                queryParams.Add("app_type", HttpUtility.UrlEncode(app_type));
            }
            if (deployment_type != null)
            {
                // The same deployment_type to deployment_method key mapping as in CreateApp. The
                // two methods must be kept in step.
                queryParams.Add("deployment_method", HttpUtility.UrlEncode(deployment_type));
            }
            if (archer_app_name != null)
            {
                queryParams.Add("archer_app_name", HttpUtility.UrlEncode(archer_app_name));
            }
            if (tags != null)
            {
                queryParams.Add("tags", HttpUtility.UrlEncode(tags));
            }
            if (next_day_scheduling_enabled != null)
            {
                queryParams.Add("next_day_scheduling_enabled", HttpUtility.UrlEncode(next_day_scheduling_enabled));
            }
            if (custom_field_name != null)
            {
                queryParams.Add("custom_field_name", HttpUtility.UrlEncode(custom_field_name));
            }
            if (custom_field_value != null)
            {
                queryParams.Add("custom_field_value", HttpUtility.UrlEncode(custom_field_value));
            }

            webClient.QueryString = queryParams;
            return webClient.DownloadString(UPDATE_APP_URI);
        }

        /// <summary>
        /// Passes null for every field except app_id, so the request carries only app_id.
        /// </summary>
        public string UpdateBuild(string app_id)
        {
            return UpdateBuild(app_id, null, null, null, null, null);
        }

        public string UpdateBuild(string app_id, string build_id, string version, string lifecycle_stage, string launch_date)
        {
            return UpdateBuild(app_id, build_id, version, lifecycle_stage, launch_date, null);
        }

        /// <summary>
        /// build_id is optional here as well. When it is null, only the remaining non-null fields
        /// are sent.
        /// </summary>
        public string UpdateBuild(string app_id, string build_id, string version, string lifecycle_stage, string launch_date, string sandbox_id)
        {

            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (build_id != null)
            {
                queryParams.Add("build_id", HttpUtility.UrlEncode(build_id));
            }
            if (version != null)
            {
                queryParams.Add("version", HttpUtility.UrlEncode(version));
            }
            if (lifecycle_stage != null)
            {
                queryParams.Add("lifecycle_stage", HttpUtility.UrlEncode(lifecycle_stage));
            }
            if (launch_date != null)
            {
                queryParams.Add("launch_date", HttpUtility.UrlEncode(launch_date));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }


            webClient.QueryString = queryParams;
            return webClient.DownloadString(UPDATE_BUILD_URI);
        }

        /// <summary>
        /// This is the synchronous upload path. Unlike UploadFileAsync, it raises no PreUploadAsync
        /// event.
        /// </summary>
        public string UploadFile(string app_id, string file)
        {
            return UploadFile(app_id, file, null, null);
        }

        public string UploadFile(string app_id, string file, string sandbox_id)
        {
            return UploadFile(app_id, file, sandbox_id, null);
        }

        /// <summary>
        /// file is not added to the query string. It is handed to webClient.UploadFile as the
        /// content to send, while save_as, if given, travels as a query parameter.
        /// </summary>
        public string UploadFile(string app_id, string file, string sandbox_id, string save_as)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }
            if (save_as != null)
            {
                queryParams.Add("save_as", HttpUtility.UrlEncode(save_as));
            }

            webClient.QueryString = queryParams;
            // Blocks the calling thread until the client's UploadFile call returns, and returns
            // its response as a string.
            return webClient.UploadFile(UPLOAD_FILE_URI, file);
        }

        /// <summary>
        /// These are internal overloads. Despite the name, each returns only after the upload has
        /// finished, because the four-argument version waits on a handle.
        /// </summary>
        internal string UploadFileAsync(string app_id, string file)
        {
            return UploadFileAsync(app_id, file, null, null);
        }

        internal string UploadFileAsync(string app_id, string file, string sandbox_id)
        {
            return UploadFileAsync(app_id, file, sandbox_id, null);
        }

        /// <summary>
        /// Builds the query exactly as UploadFile does, then starts the client's asynchronous
        /// upload and blocks the calling thread until webClient_UploadFileCompleted signals.
        /// Results travel through userData: slot 0 receives either the response or the error, and
        /// slot 1 holds the wait handle that the handler sets.
        /// </summary>
        internal string UploadFileAsync(string app_id, string file, string sandbox_id, string save_as)
        {
            NameValueCollection queryParams = new NameValueCollection();

            if (app_id != null)
            {
                queryParams.Add("app_id", HttpUtility.UrlEncode(app_id));
            }
            if (sandbox_id != null)
            {
                queryParams.Add("sandbox_id", HttpUtility.UrlEncode(sandbox_id));
            }
            if (save_as != null)
            {
                queryParams.Add("save_as", HttpUtility.UrlEncode(save_as));
            }

            // QueryString is assigned before the event is raised, so PreUploadAsync subscribers
            // run with the query already in place.
            webClient.QueryString = queryParams;
            
            // The event is raised only when at least one subscriber exists, and it passes only the
            // file argument.
            if (PreUploadAsync != null)
            {
                PreUploadAsync(file);
            }
            // The AutoResetEvent starts unsignalled, so the wait below blocks until the completion
            // handler calls Set. Each call creates its own handle, but concurrent calls would
            // still share the client's QueryString.
            EventWaitHandle wh = new AutoResetEvent(false);
            // Slot 0 starts as null and is overwritten by the completion handler, and slot 1
            // carries the wait handle. The handler relies on this exact two-slot shape and casts
            // to it without checking.
            Object[] userData = new Object[]{null, wh };
            // The array is sent as the user state and comes back as e.UserState in
            // webClient_UploadFileCompleted. That is how the handler finds both the result slot
            // and the handle.
            webClient.UploadFileAsync(UPLOAD_FILE_URI, file, userData);     

            // wait for our uploadasync to finish
            wh.WaitOne();
            // Each call creates its own handle and never reuses it, so it is closed once the wait
            // returns. After that, an Exception in slot 0 is rethrown; anything else is returned
            // with an as string cast, so a non-string result would come back as null.
            wh.Close();

            // check for an exception from the request.
            if (userData[0] is Exception)
                throw userData[0] as Exception;

            // return the result of the UploadFile call.
            return userData[0] as string;
        }

        /// <summary>
        /// Forwards the client's four progress values unchanged to ProgressChangedAsync. With no
        /// subscribers, the progress report is dropped.
        /// </summary>
        private void webClient_UploadProgressChanged(UploadProgressChangedEventArgs e)
        {
            if (ProgressChangedAsync != null)
            {
                ProgressChangedAsync(e.ProgressPercentage, e.BytesSent, e.TotalBytesToSend, e.IsSignificant);
            }
        }

        /// <summary>
        /// Writes the error if there is one, otherwise the result, into slot 0 of the user-state
        /// array, then signals slot 1 to release the thread blocked in UploadFileAsync. For
        /// example, a failed upload with e.Error set leaves that Exception in slot 0, so
        /// UploadFileAsync throws it instead of returning. An upload started on this client with
        /// any other user state would fail the casts here.
        /// </summary>
        private void webClient_UploadFileCompleted(UploadFileCompletedEventArgs e)
        {
            // Checking Error first means an error always takes precedence: e.Result is stored only
            // when no error was reported.
            if (e.Error != null)
            {
                ((Object[])e.UserState)[0] = e.Error;
            }
            else {
                ((Object[])e.UserState)[0] = e.Result;
            }
            ((EventWaitHandle)((Object[])e.UserState)[1]).Set();
        }
    }
}
