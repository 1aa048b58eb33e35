/*
 * Turns an options object and its error and info lists into console text, building every text
 * fresh on each call. GetHeadingAndUsage starts the help texts, a new OptionInfoMap supplies the
 * option rows, and GetIssueText fills each entry's message with the switch from GetSwitch. Only
 * the deprecation and version texts leave the options object unused, so only they work on the
 * instance from the parameterless CreateInstance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace Parser
{
    /// <summary>
    /// Builds the help, version, deprecation and error texts for an options object.
    /// </summary>
    sealed class TextBuilder
    {
        /// <summary>
        /// Holds a message for each ParsingIssueType value, so the lookup in GetIssueText finds
        /// every defined type; {0} receives the option's switch.
        /// </summary>
        private static readonly Dictionary<ParsingIssueType, string> ISSUE_TEXTS = new Dictionary<ParsingIssueType, string>
        {
            { ParsingIssueType.Unknown, "{0} is not a known option." },
            { ParsingIssueType.MissingArgument, "{0} needs a value." },
            { ParsingIssueType.InvalidArgument, "{0} has a value that is not valid." },
            { ParsingIssueType.IncompatibleArgument, "{0} does not apply to the chosen action." },
            { ParsingIssueType.Required, "{0} is required." },
            { ParsingIssueType.RequiredBy, "{0} is required by the options given." },
            { ParsingIssueType.OptionalBy, "{0} may also be given with the options given." },
            { ParsingIssueType.MutualExclusiveness, "{0} can't be given together with another option of its set." },
            { ParsingIssueType.MutualInclusiveness, "{0} must be given together with the other options of its set." },
            { ParsingIssueType.InvalidPath, "{0} names a path that is not valid." }
        };

        private readonly CommandLineOptionsBase _options;

        private TextBuilder(CommandLineOptionsBase options)
        {
            _options = options;
        }

        internal static TextBuilder CreateInstance(CommandLineOptionsBase options)
        {
            return new TextBuilder(options);
        }

        /// <summary>
        /// A builder with no options object, for the texts that need none.
        /// </summary>
        internal static TextBuilder CreateInstance()
        {
            return new TextBuilder(null);
        }

        internal string GetUsernamePasswordDeprecationText()
        {
            return "The -vuser and -vpassword options (user name and password) are no longer supported. " +
                   "Use API ID and key credentials instead: -vid and -vkey." + Environment.NewLine;
        }

        internal string GetWrapperVersionText()
        {
            AssemblyName name = typeof(TextBuilder).Assembly.GetName();
            // Uses the assembly that holds TextBuilder: its name, a space, then its version.
            return String.Format("{0} {1}", name.Name, name.Version) + Environment.NewLine;
        }

        /// <summary>
        /// The heading, the usage line, every option shown on the command line, then the errors.
        /// </summary>
        internal string GetAllText()
        {
            StringBuilder text = GetHeadingAndUsage();
            text.AppendLine("Options:");
            // A new map with default settings is built on each call only to list the options; just
            // its values are read, so name case does not matter here.
            foreach (OptionInfo option in OptionInfoMap.CreateMap(_options, new CommandLineParserSettings()).NameOptionInfoMap.Values)
            {
                OptionAttribute attribute = option.Attribute;
                if (!attribute.DisplayOnCLI)
                {
                    continue;
                }
                // The switch is padded to 36 characters so the help texts line up, and a longer
                // switch pushes its text right. The required mark comes from the attribute's flag,
                // not from OptionInfo.IsRequired.
                text.AppendFormat("  {0,-36} {1}{2}", GetSwitch(option.ShortName, option.LongName), attribute.Required ? "(required) " : "", attribute.HelpText);
                if (attribute.DisplayEnumOptions && option.MemberType.IsEnum)
                {
                    text.AppendLine();
                    // A second row with a blank switch column lists the enum's names, such as
                    // every action for the action option.
                    text.AppendFormat("  {0,-36} Values: {1}", "", String.Join(", ", Enum.GetNames(option.MemberType)));
                }
                text.AppendLine();
            }
            // Errors come last, after all option rows.
            return text.Append(GetOnlyErrorText()).ToString();
        }

        /// <summary>
        /// The heading, the usage line, the errors and the info entries.
        /// </summary>
        internal string GetAllTextSansOptions()
        {
            StringBuilder text = GetHeadingAndUsage().Append(GetOnlyErrorText());
            foreach (ParsingIssue info in _options.ParsingInfoList)
            {
                // Info entries, such as OptionalBy hints, follow the errors.
                text.AppendLine(GetIssueText(info));
            }
            return text.ToString();
        }

        internal string GetOnlyErrorText()
        {
            StringBuilder text = new StringBuilder();
            foreach (ParsingIssue error in _options.ParsingErrorList)
            {
                text.AppendLine(GetIssueText(error));
            }
            return text.ToString();
        }

        private StringBuilder GetHeadingAndUsage()
        {
            StringBuilder text = new StringBuilder();
            string heading = _options.CreateHeading();
            // An options object whose CreateHeading returns null gets no heading line.
            if (heading != null)
            {
                text.AppendLine(heading);
            }
            text.AppendFormat("Usage: {0} [options]", typeof(TextBuilder).Assembly.GetName().Name).AppendLine();
            return text;
        }

        private string GetSwitch(string shortName, string longName)
        {
            // The long name wins; the short switch is used only when the long name is null or
            // empty, as for an option declared with a short name alone.
            return String.IsNullOrEmpty(longName) ? _options.ShortSwitch + shortName : _options.LongSwitch + longName;
        }

        private string GetIssueText(ParsingIssue issue)
        {
            return String.Format(ISSUE_TEXTS[issue.ParsingIssueType], GetSwitch(issue.ShortName, issue.LongName));
        }
    }
}
