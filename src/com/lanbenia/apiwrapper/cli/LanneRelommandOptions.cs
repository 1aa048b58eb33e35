/*
 * Declares the actions the program can run and the options object the parser fills. Each ApiAction
 * name is looked up as a wrapper method name, and each parameter field is named as a wrapper
 * parameter, so Main can find the method and pass every parameter the field of the same name by
 * reflection. The option's long name is that field name without underscores, which
 * OptionsWithIncompatibleArguments relies on when it names the fields it reports. CreateHeading
 * supplies the help heading and OptionsWithIncompatibleArguments checks that the options given fit
 * the chosen action.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Parser;

namespace com.lanbenia.apiwrapper.cli
{
    /// <summary>
    /// The calls of the API wrappers, each named as its wrapper method.
    /// </summary>
    enum ApiAction
    {
        /// <summary>
        /// GetActionMethod looks for a wrapper method named exactly as the member, except that
        /// UploadFile maps to UploadFileAsync; a member with no such method makes its First call
        /// throw InvalidOperationException, both when the action runs and during the
        /// incompatibility check.
        /// </summary>
        GetAppList, CreateApp, GetAppInfo, UpdateApp, DeleteApp, GetPolicyList, GetVendorList,
        CreateBuild, GetBuildList, GetBuildInfo, UpdateBuild, DeleteBuild, UploadFile, GetFileList, RemoveFile,
        BeginPreScan, GetPreScanResults, BeginScan,
        CreateSandbox, GetSandboxList, UpdateSandbox, PromoteSandbox,
        DetailedReport, DetailedReportPdf, SummaryReport, SummaryReportPdf, ThirdPartyReportPdf, GetAppBuilds, GetCallStacks,
        GetMitigationInfo, UpdateMitigationInfo,
        CreateTeam, GetTeamList, GetTeamInfo, UpdateTeam, DeleteTeam,
        CreateUser, GetUserList, GetUserInfo, UpdateUser, DeleteUser, GetCurriculumList, GetTrackList,
        Archer, GenerateArcherReport, DownloadArcherReport, GenerateFlawReport, DownloadFlawReport,
        GetSharedReportInfo, GetSharedReportList, SharedReport, SharedReportPdf
    }

    /// <summary>
    /// The program's options: the action, the credentials, and one option for each parameter of
    /// the wrapper calls, in a field named as that parameter.
    /// </summary>
    sealed class LanneRelommandOptions : CommandLineOptionsBase
    {
        /// <summary>
        /// The options that are not a parameter of a wrapper call.
        /// </summary>
        private static readonly string[] NON_PARAMETER_FIELDS = { "vid", "vkey", "profile", "outputfilepath" };

        /// <summary>
        /// The value converts by name in any case, so getapplist selects GetAppList, and numeric
        /// text works for any defined value, so 0 selects GetAppList too; anything else fails
        /// conversion. DisplayEnumOptions adds a help row that lists every action name.
        /// </summary>
        [Option("action", Required = true, DisplayEnumOptions = true, HelpText = "The API call to make.")]
        internal ApiAction action;
        /// <summary>
        /// vid and vkey share the inclusive set credentials, so one without the other is an error.
        /// Their exclusive sets differ, so they do not clash with each other, while profile names
        /// both sets and clashes with either.
        /// </summary>
        [Option("vid", MutuallyInclusiveSet = "credentials", MutuallyExclusiveSet = "vid", HelpText = "The API ID.")]
        internal string vid;
        [Option("vkey", MutuallyInclusiveSet = "credentials", MutuallyExclusiveSet = "vkey", HelpText = "The API key.")]
        internal string vkey;
        /// <summary>
        /// Main passes the profile, null or not, whenever vid was not given.
        /// </summary>
        [Option("profile", MutuallyExclusiveSet = "vid,vkey", HelpText = "The profile of the credentials file to use.")]
        internal string profile;
        /// <summary>
        /// Main writes a byte[] result to this path; the RequiredBy array lists the action option
        /// followed by the PDF actions. It is in NON_PARAMETER_FIELDS, so it is never reported as
        /// incompatible.
        /// </summary>
        [Option("outputfilepath", OutputPath = true, HelpText = "The file to save a PDF report to.",
                RequiredBy = new object[] { "action", ApiAction.DetailedReportPdf, ApiAction.SummaryReportPdf, ApiAction.ThirdPartyReportPdf, ApiAction.SharedReportPdf })]
        internal string outputfilepath;
        /// <summary>
        /// help and wrapperversion are bool, so the string-only filter in
        /// OptionsWithIncompatibleArguments never reports them.
        /// </summary>
        [Option("help", HelpText = "Prints this help.")]
        internal bool help;
        [Option("wrapperversion", HelpText = "Prints the version.")]
        internal bool wrapperversion;
        /// <summary>
        /// From here on, each field is named as a wrapper parameter and its long name is that name
        /// without underscores, so app_id becomes appid. The field must match the parameter name
        /// exactly, since GetField here is case-sensitive; it must stay internal for the NonPublic
        /// lookup and stay a string, or the incompatibility check skips it.
        /// </summary>
        [Option("appid", HelpText = "The numeric application id.")]
        internal string app_id;
        [Option("sandboxid", HelpText = "The numeric sandbox id.")]
        internal string sandbox_id;
        /// <summary>
        /// Yes/no values such as true stay strings and go to the wrapper as typed, with no
        /// conversion here.
        /// </summary>
        [Option("autoscan", HelpText = "true to start the scan when the pre-scan ends.")]
        internal string auto_scan;
        [Option("scanallnonfataltoplevelmodules", HelpText = "true to scan every top-level module without fatal errors.")]
        internal string scan_all_nonfatal_top_level_modules;
        /// <summary>
        /// Lists go on as one comma-separated string; nothing here splits them.
        /// </summary>
        [Option("modules", HelpText = "A comma-separated list of module ids to scan.")]
        internal string modules;
        [Option("scanalltoplevelmodules", HelpText = "true to scan all top-level modules.")]
        internal string scan_all_top_level_modules;
        [Option("scanselectedmodules", HelpText = "true to scan the modules selected in the pre-scan.")]
        internal string scan_selected_modules;
        [Option("scanpreviouslyselectedmodules", HelpText = "true to scan the modules selected in the last scan.")]
        internal string scan_previously_selected_modules;
        [Option("appname", HelpText = "The application profile name.")]
        internal string app_name;
        [Option("businesscriticality", HelpText = "The business criticality, for example Very High, High, Medium, Low or Very Low.")]
        internal string business_criticality;
        [Option("description", HelpText = "A description of the application.")]
        internal string description;
        [Option("vendorid", HelpText = "The numeric vendor id.")]
        internal string vendor_id;
        [Option("policy", HelpText = "The name of the policy to assign.")]
        internal string policy;
        [Option("businessunit", HelpText = "The name of the business unit.")]
        internal string business_unit;
        [Option("businessowner", HelpText = "The name of the business owner.")]
        internal string business_owner;
        [Option("businessowneremail", HelpText = "The email address of the business owner.")]
        internal string business_owner_email;
        [Option("teams", HelpText = "A comma-separated list of team names.")]
        internal string teams;
        [Option("origin", HelpText = "The origin of the application.")]
        internal string origin;
        [Option("industry", HelpText = "The industry of the application.")]
        internal string industry;
        [Option("apptype", HelpText = "The type of application.")]
        internal string app_type;
        [Option("deploymenttype", HelpText = "The deployment method.")]
        internal string deployment_type;
        [Option("webapplication", HelpText = "true when the application is a web application.")]
        internal string web_application;
        [Option("archerappname", HelpText = "The unique external id of the application.")]
        internal string archer_app_name;
        [Option("tags", HelpText = "Tags that identify the application.")]
        internal string tags;
        [Option("nextdayschedulingenabled", HelpText = "true to allow next-day scan scheduling.")]
        internal string next_day_scheduling_enabled;
        /// <summary>
        /// Names a build version and is unrelated to wrapperversion, which prints the program's own
        /// version.
        /// </summary>
        [Option("version", HelpText = "The build version name.")]
        internal string version;
        [Option("platform", HelpText = "The platform name.")]
        internal string platform;
        [Option("platformid", HelpText = "The numeric platform id.")]
        internal string platform_id;
        [Option("lifecyclestage", HelpText = "The lifecycle stage name.")]
        internal string lifecycle_stage;
        [Option("lifecyclestageid", HelpText = "The numeric lifecycle stage id.")]
        internal string lifecycle_stage_id;
        /// <summary>
        /// Dates go on as typed; nothing here checks the format.
        /// </summary>
        [Option("launchdate", HelpText = "The launch date, as MM/dd/yyyy.")]
        internal string launch_date;
        [Option("legacyscanengine", HelpText = "true to scan with the legacy engine.")]
        internal string legacy_scan_engine;
        [Option("includeuserinfo", HelpText = "true to include user and UI state information.")]
        internal string include_user_info;
        [Option("buildid", HelpText = "The numeric build id.")]
        internal string build_id;
        [Option("fileid", HelpText = "The numeric file id.")]
        internal string file_id;
        [Option("customfieldname", HelpText = "The name of the custom field.")]
        internal string custom_field_name;
        [Option("customfieldvalue", HelpText = "The value of the custom field.")]
        internal string custom_field_value;
        [Option("file", InputPath = true, HelpText = "The path of the file to upload.")]
        internal string file;
        [Option("saveas", HelpText = "The name to store the uploaded file under.")]
        internal string save_as;
        [Option("sandboxname", HelpText = "The sandbox name.")]
        internal string sandbox_name;
        [Option("reportchangedsince", HelpText = "Only builds whose reports changed since this UTC date, as 2011-01-01T01:01:01.")]
        internal string report_changed_since;
        [Option("onlylatest", HelpText = "true for the most recent build of each application only.")]
        internal string only_latest;
        [Option("includeinprogress", HelpText = "true to include builds that are in progress.")]
        internal string include_in_progress;
        [Option("flawid", HelpText = "The numeric flaw id.")]
        internal string flaw_id;
        [Option("flawidlist", HelpText = "A comma-separated list of flaw ids.")]
        internal string flaw_id_list;
        /// <summary>
        /// GetOptionField sends a parameter named action here, because the field action holds the
        /// ApiAction, so UpdateMitigationInfo's action parameter receives this string.
        /// </summary>
        [Option("mitigationaction", HelpText = "The mitigation action: Potential, Accepted, Applied, Comment or Rejected.")]
        internal string mitigationaction;
        [Option("comment", HelpText = "A comment on the mitigation action.")]
        internal string comment;
        [Option("sharedreportid", HelpText = "The numeric shared report id.")]
        internal string shared_report_id;
        [Option("period", HelpText = "The report period.")]
        internal string period;
        [Option("fromdate", HelpText = "The first date of the report.")]
        internal string from_date;
        [Option("todate", HelpText = "The last date of the report.")]
        internal string to_date;
        [Option("scantype", HelpText = "The scan type.")]
        internal string scan_type;
        [Option("token", HelpText = "The token returned by the report generation call.")]
        internal string token;
        [Option("appidlist", HelpText = "A comma-separated list of application ids.")]
        internal string app_id_list;
        [Option("teamname", HelpText = "The team name.")]
        internal string team_name;
        [Option("members", HelpText = "A comma-separated list of user names.")]
        internal string members;
        [Option("firstname", HelpText = "The user's first name.")]
        internal string first_name;
        [Option("lastname", HelpText = "The user's last name.")]
        internal string last_name;
        [Option("emailaddress", HelpText = "The user's email address.")]
        internal string email_address;
        [Option("roles", HelpText = "A comma-separated list of role names.")]
        internal string roles;
        [Option("issamluser", HelpText = "true when the user signs on with SAML.")]
        internal string is_saml_user;
        [Option("customid", HelpText = "The user's custom id.")]
        internal string custom_id;
        [Option("teamid", HelpText = "The numeric team id.")]
        internal string team_id;
        [Option("username", HelpText = "The user name.")]
        internal string username;
        [Option("includeusers", HelpText = "true to include the team members.")]
        internal string include_users;
        [Option("includeapplications", HelpText = "true to include the team's applications.")]
        internal string include_applications;
        [Option("loginaccounttype", HelpText = "NORMAL or ADMIN.")]
        internal string login_account_type;
        [Option("phone", HelpText = "The user's phone number.")]
        internal string phone;
        [Option("loginenabled", HelpText = "true when the user can log in.")]
        internal string login_enabled;
        [Option("requirestoken", HelpText = "true when the user must sign API calls.")]
        internal string requires_token;
        [Option("iselearningmanager", HelpText = "true when the user can assign eLearning.")]
        internal string is_elearning_manager;
        [Option("elearningmanager", HelpText = "The email address of the eLearning manager.")]
        internal string elearning_manager;
        [Option("elearningtrack", HelpText = "The eLearning track name.")]
        internal string elearning_track;
        [Option("elearningcurriculum", HelpText = "The eLearning curriculum name.")]
        internal string elearning_curriculum;
        [Option("keepelearningactive", HelpText = "true to keep eLearning active when its materials are done.")]
        internal string keep_elearning_active;
        [Option("customone", HelpText = "Custom user field one.")]
        internal string custom_one;
        [Option("customtwo", HelpText = "Custom user field two.")]
        internal string custom_two;
        [Option("customthree", HelpText = "Custom user field three.")]
        internal string custom_three;
        [Option("customfour", HelpText = "Custom user field four.")]
        internal string custom_four;
        [Option("customfive", HelpText = "Custom user field five.")]
        internal string custom_five;
        [Option("position", HelpText = "The user's job title.")]
        internal string position;
        [Option("newcustomid", HelpText = "The user's new custom id.")]
        internal string new_custom_id;

        /// <summary>
        /// Gives the executing assembly's name and version separated by a space, which TextBuilder
        /// prints above the usage line.
        /// </summary>
        internal override string CreateHeading()
        {
            return LanneRelommand.GetUserAgentName() + " " + LanneRelommand.GetUserAgentVersion();
        }

        /// <summary>
        /// The parameter options given that the chosen action does not take; none while the
        /// action itself is missing or not valid.
        /// </summary>
        internal override IList<string> OptionsWithIncompatibleArguments()
        {
            // An error entry for action means the field may still hold its default, GetAppList, so
            // checking against that method would report the wrong options; null is returned
            // instead of a list.
            if (ParsingErrorList.Exists(e => e.LongName == "action"))
            {
                return null;
            }
            // Collects the option field of each parameter of the chosen method; for a method
            // taking only app_id, the list holds just the app_id field.
            List<FieldInfo> taken = LanneRelommand.GetActionMethod(action).GetParameters().Select(p => LanneRelommand.GetOptionField(p.Name)).ToList();
            // A field is reported when it is a string, was given (not null, so an empty value
            // counts), is not in NON_PARAMETER_FIELDS and is not taken. For that one-parameter
            // method, giving sandboxid as well reports sandboxid, the field name without
            // underscores, which matches the option's long name. A new string option that is no
            // wrapper parameter must be added to NON_PARAMETER_FIELDS, or it is reported whenever
            // it is given.
            return GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(string) && f.GetValue(this) != null && !NON_PARAMETER_FIELDS.Contains(f.Name) && !taken.Contains(f))
                .Select(f => f.Name.Replace("_", ""))
                .ToList();
        }
    }
}
