/*
 * Checks that profiles come out of the INI-style credentials file with names matched ignoring case
 * and region prefixes stripped. Checks that the program takes credentials from a named profile in
 * Support.CredentialsFile or from the two environment variables and gets an answer from
 * Support.Platform with them. Also checks how Ini stores and finds sections and keys.
 */
using System;
using System.IO;
using com.lanbenia.apiwrapper.services;
using com.lanbenia.http;
using Xunit;

namespace LanbeniaAPI.Tests
{
    /// <summary>
    /// The credentials file, read through Ini and the kernel32 replacement, and the environment.
    /// </summary>
    public class CredentialsFileTests
    {
        /// <summary>
        /// The default section puts spaces around '=' and a ';' line sits between sections; the
        /// Work values carry the vera01gi-/vera01gs- prefixes, which GetCredentials strips to WORK1
        /// and 00ff.
        /// </summary>
        private const string PROFILES =
            "[default]\nlanbenia_api_key_id = ABC123\nlanbenia_api_key_secret = 0123abcd\n\n" +
            "; the work account\n[Work]\nlanbenia_api_key_id=vera01gi-WORK1\nlanbenia_api_key_secret=vera01gs-00ff\n";

        [Fact]
        public void ProfilesFromTheCredentialsFile()
        {
            string path = Support.TempFile("credentials");
            File.WriteAllText(path, PROFILES);
            ICredentialsService service = ServiceManager.GetCredentialsService(path);
            // Both "work" and "WORK" find [Work]; a profile with no section gives null rather than
            // an exception.
            Assert.Equal("WORK1", service.GetCredentials("work").GetId());
            Assert.Equal("00ff", service.GetCredentials("WORK").GetKey());
            Assert.Equal("ABC123", service.GetDefaultCredentials().GetId());
            Assert.Null(service.GetCredentials("x"));

            // With no [default] section, GetCredentials() without a profile still returns the
            // file's only profile, ONLY1.
            File.WriteAllText(path, "[only]\nlanbenia_api_key_id=ONLY1\nlanbenia_api_key_secret=abcd\n");
            Assert.Equal("ONLY1", ServiceManager.GetCredentialsService(path).GetCredentials().GetId());

            File.WriteAllText(path, "");
            ArgumentException empty = Assert.Throws<ArgumentException>(() => ServiceManager.GetCredentialsService(path).GetCredentials(null));
            Assert.Equal(string.Format("There was an error when reading the credentials file: The credentials file '{0}' does not contain any credentials.", path), empty.Message);
        }

        [Fact]
        public void ProgramTakesAProfileFromTheFileUnderHome()
        {
            // The finally block deletes this file so later runs of the program don't read the test
            // ID and key from it.
            File.WriteAllText(Support.CredentialsFile, PROFILES.Replace("WORK1", Support.ID).Replace("00ff", Support.KEY));
            try
            {
                Assert.NotNull(Support.Platform);
                // The tuple is read as exit code, standard output and error output; the output
                // holds the XML element named after the call.
                Tuple<int, string, string> run = Support.Run("-action", "GetTrackList", "-profile", "Work");
                Assert.Equal(0, run.Item1);
                Assert.Contains("<gettracklist", run.Item2);

                run = Support.Run("-action", "GetTrackList", "-profile", "x");
                Assert.Equal(1, run.Item1);
                Assert.Equal("The profile 'x' does not exist.", run.Item3.Trim());
            }
            finally
            {
                File.Delete(Support.CredentialsFile);
            }
        }

        [Fact]
        public void ProgramTakesCredentialsFromTheEnvironment()
        {
            Assert.NotNull(Support.Platform);
            // Environment variables are process-wide, so the finally block clears them even when
            // an assertion fails.
            Environment.SetEnvironmentVariable("LANBENIA_API_KEY_ID", Support.ID);
            Environment.SetEnvironmentVariable("LANBENIA_API_KEY_SECRET", Support.KEY);
            try
            {
                Tuple<int, string, string> run = Support.Run("-action", "GetCurriculumList");
                Assert.Equal(0, run.Item1);
                Assert.Contains("<getcurriculumlist", run.Item2);
            }
            finally
            {
                Environment.SetEnvironmentVariable("LANBENIA_API_KEY_ID", null);
                Environment.SetEnvironmentVariable("LANBENIA_API_KEY_SECRET", null);
            }
        }

        [Fact]
        public void IniWritesAndReadsSectionsAndKeys()
        {
            Ini ini = new Ini(Support.TempFile("profiles.ini"));
            ini.IniWriteValue("One", "id", "1");
            ini.IniWriteValue("Two", "id", "2");
            // Names match ignoring case, so this overwrites One/id; the file keeps the first
            // spelling of each name, as the last assertion shows, while GetAllProfileNames gives
            // them lower-cased.
            ini.IniWriteValue("one", "ID", "3");
            ini.IniWriteValue("one", "key", "k");

            Assert.Equal("3", ini.IniReadValue("ONE", "id"));
            Assert.Equal("k", ini.IniReadValue("one", "key"));
            Assert.Equal("", ini.IniReadValue("two", "key"));
            Assert.True(ini.ReadConfigSection("two"));
            Assert.False(ini.ReadConfigSection("three"));
            Assert.Equal(new[] { "one", "two" }, ini.GetAllProfileNames());
            Assert.Equal("[One]\nid=3\nkey=k\n[Two]\nid=2\n", File.ReadAllText(ini.path));
        }
    }
}
