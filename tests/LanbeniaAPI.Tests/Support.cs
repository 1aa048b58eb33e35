using System;
using System.IO;
using System.Runtime.CompilerServices;
using com.lanbenia.apiwrapper.cli;
using Stubs.Platform;
using Xunit;

// The tests share the console, the environment and static state of the wrappers.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LanbeniaAPI.Tests
{
    static class Support
    {
        internal const string ID = "ABC123";
        internal const string KEY = "0123abcd";

        private static PlatformServer platform;

        /// <summary>
        /// HOME is a new folder for the whole run: the credentials service reads it once.
        /// </summary>
        [ModuleInitializer]
        internal static void SetHome()
        {
            string home = Directory.CreateTempSubdirectory("lanbenia-home").FullName;
            Environment.SetEnvironmentVariable("HOME", home);
            Directory.CreateDirectory(home + "\\.lanbenia");
        }

        /// <summary>
        /// The credentials file where the code looks for it on Linux.
        /// </summary>
        internal static string CredentialsFile
        {
            get { return Environment.GetEnvironmentVariable("HOME") + "\\.lanbenia\\credentials"; }
        }

        /// <summary>
        /// The platform stand-in, reached through HTTPS_PROXY, which requests read once.
        /// </summary>
        internal static PlatformServer Platform
        {
            get
            {
                if (platform == null)
                {
                    platform = new PlatformServer(0, ID, KEY);
                    Environment.SetEnvironmentVariable("HTTPS_PROXY", "http://127.0.0.1:" + platform.Port);
                }
                return platform;
            }
        }

        internal static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateTempSubdirectory("lanbenia").FullName, name);
        }

        /// <summary>
        /// Runs the program with its output captured: exit code, standard output, standard error.
        /// </summary>
        internal static Tuple<int, string, string> Run(params string[] args)
        {
            TextWriter output = Console.Out, error = Console.Error;
            StringWriter capturedOutput = new StringWriter(), capturedError = new StringWriter();
            Console.SetOut(capturedOutput);
            Console.SetError(capturedError);
            try
            {
                return Tuple.Create(LanneRelommand.Main(args), capturedOutput.ToString(), capturedError.ToString());
            }
            finally
            {
                Console.SetOut(output);
                Console.SetError(error);
            }
        }

        /// <summary>
        /// Runs an action against the platform stand-in with the test's API ID and key.
        /// </summary>
        internal static Tuple<int, string, string> RunAction(string action, params string[] args)
        {
            Assert.NotNull(Platform);
            string[] all = new string[args.Length + 6];
            new[] { "-action", action, "-vid", ID, "-vkey", KEY }.CopyTo(all, 0);
            args.CopyTo(all, 6);
            return Run(all);
        }
    }
}
