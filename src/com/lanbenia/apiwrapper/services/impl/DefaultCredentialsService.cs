/*
 * Supplies API credentials from environment variables or from an INI-style credentials file.
 * CreateInstance locates and loads the file, but when the folder or file is missing or the file is
 * empty it does not throw; it stores the message in error instead. That message is raised as an
 * ArgumentException only when file credentials are requested later. Environment variables are read
 * once, at creation, and GetCredentials() returns them ahead of the file when both are set.
 */
using System;
using System.IO;
using com.lanbenia.http;

namespace com.lanbenia.apiwrapper.services.impl
{
    public class DefaultCredentialsService : ICredentialsService
    {
        /// <summary>
        /// Joined with backslashes, giving &lt;user profile&gt;\.lanbenia\credentials.
        /// </summary>
        private static string FOLDER_PATH = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile) + "\\.lanbenia";
        private static string DEFAULT_CREDENTIALS_FILE_PATH = FOLDER_PATH + "\\credentials";

        private static string ID_PROPERTY_NAME = "lanbenia_api_key_id";
        private static string KEY_PROPERTY_NAME = "lanbenia_api_key_secret";
        private static string DEFAULT_SECTION = "default";

        private static string API_ID_ENV_VAR = "LANBENIA_API_KEY_ID";
        private static string API_KEY_ENV_VAR = "LANBENIA_API_KEY_SECRET";

        /// <summary>
        /// Null whenever the file was not loaded; GetCredentials(profile) then checks error.
        /// </summary>
        private Ini credentialsSections;
        private Credentials environmentVariableCreds;
        private string error;

        public static ICredentialsService CreateInstance(string credentialsFile = null)
        {
            var instance = new DefaultCredentialsService();
            try
            {
                if (string.IsNullOrEmpty(credentialsFile) && string.IsNullOrEmpty(DEFAULT_CREDENTIALS_FILE_PATH))
                {
                    throw new ArgumentException("Cannot determine the credentials file path.");
                }

                // The folder must exist only when the default path is used; an explicit file skips
                // this check.
                if (string.IsNullOrEmpty(credentialsFile) && !Directory.Exists(FOLDER_PATH))
                {
                    throw new ArgumentException("The Folder '.lanbenia' does not exist.");
                }

                string path = string.IsNullOrEmpty(credentialsFile) ? DEFAULT_CREDENTIALS_FILE_PATH : credentialsFile;

                if (!File.Exists(path))
                {
                    throw new ArgumentException(string.Format("The credentials file '{0}' does not exist.", path));
                }

                // A zero-byte file is rejected here rather than passed to the INI reader.
                if (new FileInfo(path).Length == 0)
                {
                    throw new ArgumentException(string.Format("The credentials file '{0}' does not contain any credentials.", path));
                }

                instance.credentialsSections = new Ini(path);
            }
            catch (ArgumentException ex)
            {
                // Only ArgumentException is captured; other exceptions from the file checks or the
                // Ini constructor leave CreateInstance.
                instance.error = ex.Message;
            }

            // Runs whether or not the file loaded, so environment credentials work without any
            // file.
            instance.environmentVariableCreds = GetCredentialsFromEnvironmentVariable();

            return instance;
        }

        public Credentials GetDefaultCredentials()
        {
            return GetCredentials(null);
        }

        /// <summary>
        /// Environment credentials win; the file is read only when either variable is missing or
        /// empty.
        /// </summary>
        public Credentials GetCredentials()
        {
            return environmentVariableCreds ?? GetDefaultCredentials();
        }

        public Credentials GetCredentials(string profile)
        {
            if (credentialsSections == null)
            {
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ArgumentException(string.Format("There was an error when reading the credentials file: {0}", error));
                }
                return null;
            }

            if (string.IsNullOrEmpty(profile))
            {
                // With no profile named, a file holding a single profile uses that one whatever
                // its name, e.g. only [work]; with two or more, the "default" section is used.
                string[] names = credentialsSections.GetAllProfileNames();

                return names.Length == 1 ? ReadCredentialsFromFile(names[0]) : ReadCredentialsFromFile(DEFAULT_SECTION);
            }
            return ReadCredentialsFromFile(profile);
        }

        private Credentials ReadCredentialsFromFile(string profile)
        {
            // A missing section gives null rather than credentials with empty values.
            if (!credentialsSections.ReadConfigSection(profile))
            {
                return null;
            }
            return new Credentials(credentialsSections.IniReadValue(profile, ID_PROPERTY_NAME),
                credentialsSections.IniReadValue(profile, KEY_PROPERTY_NAME));
        }

        private static Credentials GetCredentialsFromEnvironmentVariable()
        {
            Credentials credentials = null;
            try
            {
                string apiID = GetEnvironmentVariable(API_ID_ENV_VAR);
                string apiKey = GetEnvironmentVariable(API_KEY_ENV_VAR);
                // Both values must be non-empty, otherwise the result is null; any exception while
                // reading is also swallowed to null.
                if (!string.IsNullOrEmpty(apiID) && !string.IsNullOrEmpty(apiKey))
                {
                    credentials = new Credentials(apiID, apiKey);
                }
            }
            catch (Exception)
            {
            }
            return credentials;
        }

        /// <summary>
        /// Looks in the process scope first, then the user scope, then the machine scope, and takes
        /// the first non-null value.
        /// </summary>
        private static String GetEnvironmentVariable(String variableName)
        {
            return Environment.GetEnvironmentVariable(variableName) ??
              Environment.GetEnvironmentVariable(variableName, EnvironmentVariableTarget.User) ??
              Environment.GetEnvironmentVariable(variableName, EnvironmentVariableTarget.Machine);
        }
    }
}
