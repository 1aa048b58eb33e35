/*
 * Runs the program's Main through Support.Run and checks help, version and option handling by the
 * exit code and the printed text.
 */
using System;
using Xunit;

namespace LanbeniaAPI.Tests
{
    public class ProgramTests
    {
        [Fact]
        public void HelpListsEveryOptionAndAction()
        {
            // With no arguments and with -help alike, usage lists the options and actions and
            // exits with 0.
            foreach (string[] args in new[] { new string[0], new[] { "-help" } })
            {
                Tuple<int, string, string> run = Support.Run(args);
                Assert.Equal(0, run.Item1);
                Assert.Contains("Usage: LanbeniaAPI", run.Item2);
                Assert.Contains("-mitigationaction", run.Item2);
                Assert.Contains("GetAppList, CreateApp", run.Item2);
                Assert.Contains("SharedReportPdf", run.Item2);
            }
        }

        [Fact]
        public void VersionAndDeprecationNotice()
        {
            Tuple<int, string, string> run = Support.Run("-wrapperversion");
            Assert.Equal(0, run.Item1);
            // -wrapperversion prints only the name and the assembly version.
            Assert.Equal("LanbeniaAPI " + typeof(com.lanbenia.apiwrapper.AbstractAPIWrapper).Assembly.GetName().Version, run.Item2.Trim());

            // -vuser without -vid and -vkey ends with exit code 1 and a notice naming those
            // options.
            run = Support.Run("-action", "GetAppList", "-vuser", "me");
            Assert.Equal(1, run.Item1);
            Assert.Contains("-vid and -vkey", run.Item2);
        }

        [Fact]
        public void OptionErrorsEndWithExitCodeOne()
        {
            Tuple<int, string, string> run = Support.Run("-action", "NoSuchCall");
            Assert.Equal(1, run.Item1);
            Assert.Contains("-action has a value that is not valid.", run.Item2);

            // Even with valid credentials, an option that the chosen action does not take is
            // rejected with exit code 1.
            run = Support.Run("-action", "GetAppList", "-appid", "3", "-vid", Support.ID, "-vkey", Support.KEY);
            Assert.Equal(1, run.Item1);
            Assert.Contains("-appid does not apply to the chosen action.", run.Item2);
        }
    }
}
