/*
 * Drives each wrapper action through the command-line entry point via Support, against a local
 * PlatformServer that answers and logs requests, and checks the XML, files, exit codes and log
 * lines the program produces. Most tests go through Call, which demands exit code zero and parses
 * the printed XML root. A few reach lower-level pieces directly: the multipart body writer, the
 * retry counter on WebClient, proxy setup on UploadAPIWrapper and XmlUtils decoding. Tests that
 * change shared static state, such as the retry count, the console or Environment.ExitCode,
 * restore it in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using com.lanbenia.apiwrapper;
using com.lanbenia.http;
using com.lanbenia.http.util;
using Stubs.Platform;
using Xunit;
using WebClient = com.lanbenia.http.WebClient;

namespace LanbeniaAPI.Tests
{
    /// <summary>
    /// The wrapper calls, run through the program against the platform stand-in.
    /// </summary>
    public class PlatformTests
    {
        /// <summary>
        /// Host that every response root must name in its host attribute; log lines are expected as
        /// the status, this host and the request path.
        /// </summary>
        private const string HOST = "analysiscenter.lanbenia.com";

        /// <summary>
        /// Runs the action and gives the XML it printed, after any progress lines.
        /// </summary>
        private static XElement Call(string action, params string[] args)
        {
            // Item1 is the exit code, Item2 standard output and Item3 standard error; on a
            // non-zero exit the assert message shows the error text.
            Tuple<int, string, string> run = Support.RunAction(action, args);
            Assert.True(run.Item1 == 0, run.Item3);
            // Progress lines may come before the XML, so parsing starts at the first "<?xml"; if
            // none is printed, IndexOf gives -1 and Substring throws.
            XElement root = XDocument.Parse(run.Item2.Substring(run.Item2.IndexOf("<?xml"))).Root;
            Assert.Equal(HOST, (string)root.Attribute("host"));
            return root;
        }

        [Fact]
        public void Applications()
        {
            // Values are expected back unchanged in the response elements, for example
            // -deploymenttype Hosted comes back as deployment_method.
            XElement created = Call("CreateApp", "-appname", "App One", "-businesscriticality", "Very High", "-teams", "a,b", "-deploymenttype", "Hosted");
            Assert.Equal("createapp", created.Name);
            Assert.Equal("App One", (string)created.Element("app_name"));
            Assert.Equal("Very High", (string)created.Element("business_criticality"));
            Assert.Equal("a,b", (string)created.Element("teams"));
            Assert.Equal("Hosted", (string)created.Element("deployment_method"));
            // The request's user agent is reported back and must begin with "LanbeniaAPI/".
            Assert.StartsWith("LanbeniaAPI/", (string)created.Attribute("useragent"));

            Assert.Equal("5", (string)Call("GetAppInfo", "-appid", "5").Element("app_id"));
        }

        [Fact]
        public void BuildsAndScans()
        {
            XElement build = Call("CreateBuild", "-appid", "5", "-version", "v1");
            Assert.Equal("createbuild", build.Name);
            Assert.Equal("v1", (string)build.Element("version"));

            XElement preScan = Call("BeginPreScan", "-appid", "5", "-autoscan", "true");
            Assert.Equal("beginprescan", preScan.Name);
            Assert.Equal("true", (string)preScan.Element("auto_scan"));
        }

        [Fact]
        public void UploadFileReportsProgress()
        {
            string file = Support.TempFile("app.zip");
            // 200000 zero bytes give a known size for the progress line and the bytes attribute.
            File.WriteAllBytes(file, new byte[200000]);
            Tuple<int, string, string> run = Support.RunAction("UploadFile", "-appid", "5", "-file", file);
            Assert.Equal(0, run.Item1);
            Assert.Contains("Uploading " + file, run.Item2);
            // The last progress line must reach 100% with both counts equal to the file size.
            Assert.Contains("100% (200000 / 200000 bytes)", run.Item2);

            XElement upload = XDocument.Parse(run.Item2.Substring(run.Item2.IndexOf("<?xml"))).Root;
            // The UploadFile action is answered with an uploadlargefile root.
            Assert.Equal("uploadlargefile", upload.Name);
            Assert.Equal("200000", (string)upload.Attribute("bytes"));
            Assert.Equal("5", (string)upload.Element("app_id"));
            // Only the file name is sent, not the temporary folder path.
            Assert.Equal("app.zip", (string)upload.Element("filename"));
        }

        /// <summary>
        /// Gives the body that MakeMultiPartPostRequest writes to the request.
        /// </summary>
        private class MultiPartBody : WebRequestHandlerImpl
        {
            /// <summary>
            /// Writes the multipart body for the given form fields with boundary "b0" into memory
            /// and decodes it as UTF-8 text so it can be checked with string asserts.
            /// </summary>
            internal string Write(Dictionary<string, object> formParameters)
            {
                MemoryStream body = new MemoryStream();
                WriteMultiPartPostRequestBody(body, "b0", formParameters, "UTF-8", null);
                return Encoding.UTF8.GetString(body.ToArray());
            }
        }

        [Fact]
        public void MultiPartFilePartCarriesTheFileNameOnly()
        {
            string file = Support.TempFile("app.zip");
            File.WriteAllText(file, "zip");
            string body = new MultiPartBody().Write(new Dictionary<string, object> { { "file", new FileInfo(file) } });
            // A FileInfo value becomes a file part whose filename is just the name, opened by "--"
            // plus the boundary, with lines ended by CRLF.
            Assert.StartsWith("--b0\r\nContent-Disposition: form-data; name=\"file\"; filename=\"app.zip\"\r\n", body);
        }

        [Fact]
        public void Sandboxes()
        {
            XElement sandbox = Call("CreateSandbox", "-appid", "5", "-sandboxname", "dev");
            Assert.Equal("createsandbox", sandbox.Name);
            Assert.Equal("dev", (string)sandbox.Element("sandbox_name"));
            Assert.Equal("7", (string)Call("PromoteSandbox", "-buildid", "7").Element("build_id"));
        }

        [Fact]
        public void ResultsAndPdfReports()
        {
            Assert.Equal("detailedreport", Call("DetailedReport", "-buildid", "9").Name);

            string pdf = Support.TempFile("summary.pdf");
            // The PDF is written to -outputfilepath and that path is printed; the saved bytes must
            // start with the PDF signature and carry the action and build id as text.
            Tuple<int, string, string> run = Support.RunAction("SummaryReportPdf", "-buildid", "9", "-outputfilepath", pdf);
            Assert.Equal(0, run.Item1);
            Assert.Contains(pdf, run.Item2);
            string saved = File.ReadAllText(pdf);
            Assert.StartsWith("%PDF-", saved);
            Assert.Contains("summaryreportpdf build_id=9", saved);
        }

        [Fact]
        public void Mitigations()
        {
            XElement update = Call("UpdateMitigationInfo", "-buildid", "9", "-mitigationaction", "Accepted", "-comment", "fine", "-flawidlist", "1,2");
            Assert.Equal("Accepted", (string)update.Element("action"));
            Assert.Equal("1,2", (string)update.Element("flaw_id_list"));
        }

        [Fact]
        public void Administration()
        {
            XElement user = Call("CreateUser", "-firstname", "Ann", "-lastname", "Lee", "-emailaddress", "ann@example.com", "-roles", "Reviewer");
            Assert.Equal("createuser", user.Name);
            Assert.Equal("ann@example.com", (string)user.Element("email_address"));

            XElement team = Call("UpdateTeam", "-teamid", "4", "-teamname", "Blue");
            Assert.Equal("4", (string)team.Element("team_id"));
            Assert.Equal("Blue", (string)team.Element("team_name"));
        }

        [Fact]
        public void ArcherAndFlawReports()
        {
            XElement flaws = Call("GenerateFlawReport", "-appidlist", "1,2", "-scantype", "static");
            Assert.Equal("generateflawreport", flaws.Name);
            Assert.Equal("1,2", (string)flaws.Element("app_id_list"));
            Assert.Equal("t1", (string)Call("DownloadArcherReport", "-token", "t1").Element("token"));
        }

        [Fact]
        public void SharedReports()
        {
            XElement info = Call("GetSharedReportInfo", "-appid", "5", "-sharedreportid", "6");
            Assert.Equal("getsharedreportinfo", info.Name);
            Assert.Equal("6", (string)info.Element("shared_report_id"));
        }

        [Fact]
        public void RequestsAreSignedAndARefusedSignatureIsRetried()
        {
            Call("GetVendorList");
            Assert.Contains("200 " + HOST + " /api/5.0/getvendorlist.do", Support.Platform.Log);

            // Two retries on a 401 mean three requests in all, which the log count at the end
            // checks.
            WebClient.numberOfRetriesOn401 = 2;
            try
            {
                // Support.Run is used so that -vkey can differ from Support.KEY; the refused
                // signature ends the run with exit code 1 and the 401 in standard error.
                Tuple<int, string, string> run = Support.Run("-action", "GetPolicyList", "-vid", Support.ID, "-vkey", "0123abce");
                Assert.Equal(1, run.Item1);
                Assert.Contains("(401) Unauthorized", run.Item3);
            }
            finally
            {
                // The retry count is static, so it goes back to zero even if an assert fails,
                // keeping later tests at a single attempt.
                WebClient.numberOfRetriesOn401 = 0;
            }
            Assert.Equal(3, Support.Platform.Log.Count(l => l == "401 " + HOST + " /api/5.0/getpolicylist.do"));
        }

        [Fact]
        public void HostFromTheEnvironmentOverridesTheRegion()
        {
            // Starting the shared server first sets HTTPS_PROXY in this process; the child process
            // inherits that environment and so reaches the same server.
            Assert.NotNull(Support.Platform);
            ProcessStartInfo start = new ProcessStartInfo("dotnet");
            // The assembly runs as a separate dotnet process, so the host variable affects only
            // that run.
            foreach (string arg in new[] { typeof(AbstractAPIWrapper).Assembly.Location, "-action", "GetTeamList", "-vid", Support.ID, "-vkey", Support.KEY })
            {
                start.ArgumentList.Add(arg);
            }
            start.Environment["LANBENIA_XML_API_HOST"] = "other.lanbenia.com";
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
                // No progress lines come before the XML here, so the whole output parses; the host
                // attribute shows that the variable took precedence.
                Assert.Equal("other.lanbenia.com", (string)XDocument.Parse(output).Root.Attribute("host"));
            }
        }

        [Fact]
        public void SetUpProxyRoutesThroughTheNamedProxy()
        {
            Assert.NotNull(Support.Platform);
            // Port 0 lets this second server take any free port; its own log then shows which
            // requests passed through it.
            using (PlatformServer proxy = new PlatformServer(0, Support.ID, Support.KEY))
            {
                UploadAPIWrapper wrapper = new UploadAPIWrapper();
                wrapper.SetUpApiCredentials(Support.ID, Support.KEY);
                wrapper.SetUpProxy("127.0.0.1", proxy.Port.ToString());
                Assert.Contains("<getapplist", wrapper.GetAppList());
                // The WebProxy overload is checked as well as the overload that takes host and
                // port strings.
                wrapper.SetUpProxy(new WebProxy("127.0.0.1", proxy.Port));
                Assert.Contains("<getpolicylist", wrapper.GetPolicyList());
                Assert.Equal(new[] { "200 " + HOST + " /api/5.0/getapplist.do", "200 " + HOST + " /api/5.0/getpolicylist.do" }, proxy.Log);

                // Once this proxy is gone the next call fails with WebException, which shows the
                // wrapper keeps using the named proxy rather than falling back.
                proxy.Dispose();
                Assert.Throws<WebException>(() => wrapper.GetAppList());
            }
        }

        [Fact]
        public void ResponseThatIsNotXmlGivesExitCodeTwo()
        {
            TextWriter output = Console.Out;
            StringWriter captured = new StringWriter();
            Console.SetOut(captured);
            try
            {
                // Text that is not XML gives an empty string, sets the process exit code to 2 and
                // prints a message to the captured console.
                Assert.Equal("", XmlUtils.GetDecodedXmlResponse("%PDF-1.4 not xml", true));
                Assert.Equal(2, Environment.ExitCode);
                Assert.StartsWith("Unable to decode response.", captured.ToString());
            }
            finally
            {
                Console.SetOut(output);
                // The exit code is reset so it does not carry into later tests.
                Environment.ExitCode = 0;
            }
        }
    }
}
