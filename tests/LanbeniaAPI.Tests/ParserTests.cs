/*
 * Runs CommandLineParser over the program's LanneRelommandOptions and over RuleOptions, which
 * carries array, list, numeric and rule attributes. Each parse gets a fresh options object. The
 * test then checks the boolean result and, through Errors, which options the parser recorded under
 * which ParsingIssueType.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.lanbenia.apiwrapper.cli;
using Parser;
using Xunit;
using Assert = Xunit.Assert;

namespace LanbeniaAPI.Tests
{
#pragma warning disable CS0649 // set by the parser
    /// <summary>
    /// Rules the program's options don't use.
    /// </summary>
    sealed class RuleOptions : CommandLineOptionsBase
    {
        [OptionArray("files")]
        internal string[] files;
        [OptionList("tags", ',')]
        internal List<string> tags;
        [Option("count")]
        internal int count;
        [Option("mode")]
        internal string mode;
        [Option("target", RequiredBy = new object[] { "!mode", "dry" })]
        internal string target;
        [Option("level", OptionalBy = new object[] { "mode" })]
        internal string level;
        [Option("force", OverridesRules = true)]
        internal bool force;
    }
#pragma warning restore CS0649

    public class ParserTests
    {
        /// <summary>
        /// The third settings argument false keeps names case-insensitive;
        /// NamesMatchIgnoringCaseUnlessCaseSensitive passes true to make them case-sensitive, and a
        /// fourth argument true ignores unknown switches.
        /// </summary>
        private static bool Parse(CommandLineOptionsBase options, params string[] args)
        {
            return new CommandLineParser(new CommandLineParserSettings(null, false, false)).Parse(options, args);
        }

        private static string[] Errors(CommandLineOptionsBase options, ParsingIssueType type)
        {
            // Long names come back in the order the parser recorded them, so the array comparisons
            // also check that order; an unknown switch is named as typed, without its dash.
            return options.ParsingErrorList.Where(e => e.ParsingIssueType == type).Select(e => e.LongName).ToArray();
        }

        [Fact]
        public void RequiredMissingAndInvalidArguments()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            Assert.False(Parse(options, "-vid", "a", "-vkey", "b"));
            Assert.Equal(new[] { "action" }, Errors(options, ParsingIssueType.Required));

            options = new LanneRelommandOptions();
            // A switch at the end with no value is MissingArgument, while an action name that
            // matches no ApiAction member is InvalidArgument.
            Assert.False(Parse(options, "-action", "GetAppInfo", "-appid"));
            Assert.Equal(new[] { "appid" }, Errors(options, ParsingIssueType.MissingArgument));

            options = new LanneRelommandOptions();
            Assert.False(Parse(options, "-action", "NoSuchCall"));
            Assert.Equal(new[] { "action" }, Errors(options, ParsingIssueType.InvalidArgument));
        }

        [Fact]
        public void UnknownSwitchFailsUnlessIgnored()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            Assert.False(Parse(options, "-action", "GetAppList", "-bogus"));
            Assert.Equal(new[] { "bogus" }, Errors(options, ParsingIssueType.Unknown));

            options = new LanneRelommandOptions();
            // The unknown switch is skipped and the known switches before it still set their
            // fields.
            Assert.True(new CommandLineParser(new CommandLineParserSettings(null, false, false, true)).Parse(options, new[] { "-action", "GetAppList", "-bogus" }));
            Assert.Equal(ApiAction.GetAppList, options.action);
        }

        [Fact]
        public void CredentialOptionsAreExclusiveWithProfileAndInclusiveTogether()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            Assert.False(Parse(options, "-action", "GetAppList", "-vid", "a", "-vkey", "b", "-profile", "p"));
            // -profile excludes both credential switches and every option in the clash is listed;
            // -vid and -vkey go together, so -vid alone reports vkey as MutualInclusiveness.
            Assert.Equal(new[] { "vid", "profile", "vkey" }, Errors(options, ParsingIssueType.MutualExclusiveness));

            options = new LanneRelommandOptions();
            Assert.False(Parse(options, "-action", "GetAppList", "-vid", "a"));
            Assert.Equal(new[] { "vkey" }, Errors(options, ParsingIssueType.MutualInclusiveness));

            Assert.True(Parse(new LanneRelommandOptions(), "-action", "GetAppList", "-profile", "p"));
        }

        [Fact]
        public void RequiredByFollowsTheReferencedValue()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            // outputfilepath is required by SummaryReportPdf but not by SummaryReport.
            Assert.False(Parse(options, "-action", "SummaryReportPdf", "-buildid", "1"));
            Assert.Equal(new[] { "outputfilepath" }, Errors(options, ParsingIssueType.RequiredBy));
            Assert.True(Parse(new LanneRelommandOptions(), "-action", "SummaryReport", "-buildid", "1"));

            // "!mode", "dry": target is required unless mode is dry.
            RuleOptions rules = new RuleOptions();
            Assert.False(Parse(rules, "-mode", "live"));
            Assert.Equal(new[] { "target" }, Errors(rules, ParsingIssueType.RequiredBy));
            Assert.True(Parse(new RuleOptions(), "-mode", "dry"));

            // An option that overrides rules lets the parse pass, with the error still listed.
            rules = new RuleOptions();
            Assert.True(Parse(rules, "-mode", "live", "-force"));
            Assert.Equal(new[] { "target" }, Errors(rules, ParsingIssueType.RequiredBy));
        }

        [Fact]
        public void OptionalByAddsInfoOnly()
        {
            RuleOptions rules = new RuleOptions();
            Assert.True(Parse(rules, "-mode", "dry"));
            // OptionalBy entries go to ParsingInfoList, not ParsingErrorList, so the parse still
            // returns true; level is listed because mode was given without it.
            Assert.Equal(new[] { "level" }, rules.ParsingInfoList.Where(i => i.ParsingIssueType == ParsingIssueType.OptionalBy).Select(i => i.LongName));
        }

        [Fact]
        public void InputPathMustExistAndOutputPathsFolder()
        {
            string existing = Path.GetTempFileName();
            LanneRelommandOptions options = new LanneRelommandOptions();
            // For -file the path itself must exist: GetTempFileName has created the file, and the
            // ".missing" suffix names one that doesn't exist.
            Assert.False(Parse(options, "-action", "UploadFile", "-appid", "1", "-file", existing + ".missing"));
            Assert.Equal(new[] { "file" }, Errors(options, ParsingIssueType.InvalidPath));
            Assert.True(Parse(new LanneRelommandOptions(), "-action", "UploadFile", "-appid", "1", "-file", existing));

            options = new LanneRelommandOptions();
            // For -outputfilepath only the folder must exist: a file inside the nonexistent folder
            // "existing.missing" fails, while "existing.pdf" in the temp folder passes though no
            // such file exists.
            Assert.False(Parse(options, "-action", "DetailedReportPdf", "-buildid", "1", "-outputfilepath", existing + ".missing/report.pdf"));
            Assert.Equal(new[] { "outputfilepath" }, Errors(options, ParsingIssueType.InvalidPath));
            Assert.True(Parse(new LanneRelommandOptions(), "-action", "DetailedReportPdf", "-buildid", "1", "-outputfilepath", existing + ".pdf"));
        }

        [Fact]
        public void NamesMatchIgnoringCaseUnlessCaseSensitive()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            // Both the switch name and the enum value match ignoring case, so "-ACTION getapplist"
            // gives ApiAction.GetAppList.
            Assert.True(Parse(options, "-ACTION", "getapplist"));
            Assert.Equal(ApiAction.GetAppList, options.action);

            options = new LanneRelommandOptions();
            Assert.False(new CommandLineParser(new CommandLineParserSettings(null, false, true)).Parse(options, new[] { "-ACTION", "GetAppList" }));
            Assert.Equal(new[] { "ACTION" }, Errors(options, ParsingIssueType.Unknown));
        }

        [Fact]
        public void ValuesAfterEqualsArraysListsAndNumbers()
        {
            LanneRelommandOptions options = new LanneRelommandOptions();
            // The switch is cut at its first '=' only, so "-appid=a=b" sets app_id to "a=b".
            Assert.True(Parse(options, "-action=GetAppInfo", "-appid=a=b"));
            Assert.Equal("a=b", options.app_id);

            RuleOptions rules = new RuleOptions();
            // The array option takes its '=' value and each following argument up to the next
            // switch, giving a, b, c; the list splits "x,y" on ','; count is parsed as an int, and
            // "three" below is InvalidArgument.
            Assert.True(Parse(rules, "-files=a", "b", "c", "-tags", "x,y", "-count", "3", "-mode", "dry"));
            Assert.Equal(new[] { "a", "b", "c" }, rules.files);
            Assert.Equal(new[] { "x", "y" }, rules.tags);
            Assert.Equal(3, rules.count);

            rules = new RuleOptions();
            Assert.False(Parse(rules, "-count", "three"));
            Assert.Equal(new[] { "count" }, Errors(rules, ParsingIssueType.InvalidArgument));
        }

        [Fact]
        public void ErrorTextNamesTheFailingOption()
        {
            StringWriter writer = new StringWriter();
            LanneRelommandOptions options = new LanneRelommandOptions();
            // This parser gets a writer; the error text written to it names the switch with its
            // dash.
            Assert.False(new CommandLineParser(new CommandLineParserSettings(writer, true, false)).Parse(options, new[] { "-action", "GetAppList", "-appid", "3" }));
            Assert.Equal(new[] { "appid" }, Errors(options, ParsingIssueType.IncompatibleArgument));
            Assert.Equal("-appid does not apply to the chosen action.", writer.ToString().Trim());
        }
    }
}
