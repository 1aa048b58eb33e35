/*
 * Parses a string array into an options object and, when a writer is set, prints help, version,
 * deprecation or error text. Parse checks in order for the user and password switches, then help,
 * then the version switch, and only then parses every item. The help and version checks set
 * Settings.ReturnSuccess, and Parse reads that flag afterwards to choose its output, so the flag
 * is state shared between the helpers and Parse. Any failure that is not already a ParseException
 * is wrapped in one.
 */
using System;

namespace Parser
{
    sealed class CommandLineParser
    {
        private CommandLineParserSettings _settings;
        internal CommandLineParserSettings Settings
        {
            get { return _settings; }
            set { _settings = value; }
        }


        /// <summary>
        /// With a null Writer the special switches are not looked for at all and the result is just
        /// that of ParseItems.
        /// </summary>
        public bool Parse(CommandLineOptionsBase options, string[] arguments)
        {
            try
            {
                Assert.NotNull(options, "options");
                Assert.NotNull(arguments, "arguments");
                // A flag left by an earlier help or version call must not mark this parse a success.
                Settings.ReturnSuccess = false;

                if (Settings.Writer != null)
                {
                    var builder = TextBuilder.CreateInstance(options);
                    // A -vuser or -vpassword argument ends the call at once with a deprecation
                    // notice and a false result.
                    if (ParseUsernamePassword(options, arguments))
                    {
                        Settings.Writer.Write(builder.GetUsernamePasswordDeprecationText());
                        return false;
                    }
                    bool bHelp = false;
                    // Short-circuit order matters: once help is found, neither the version check
                    // nor ParseItems runs, and ParseItems runs only when neither special switch is
                    // present.
                    if ((bHelp = ParseHelp(options, arguments)) || ParseWrapperVersionCommand(options, arguments) || !ParseItems(options, arguments))
                    {
                        if (builder != null)
                        {
                            if (bHelp)
                            {
                                Settings.Writer.Write(builder.GetAllText());
                                // An empty argument list also counts as help and returns true,
                                // while an explicit -help returns false, e.g. {"-help"} has length
                                // 1.
                                return arguments.Length == 0;
                            }

                            else if (Settings.ReturnSuccess)
                            {
                                // The version switch sets ReturnSuccess and is reported as
                                // success.
                                Settings.Writer.Write(builder.GetWrapperVersionText());
                                return true;
                            }

                            else if (Settings.WriteErrorsOnly)
                            {
                                Settings.Writer.Write(builder.GetOnlyErrorText());
                            }

                            else
                            {
                                Settings.Writer.Write(builder.GetAllTextSansOptions());

                            }

                        }
                        // Also reached when the builder is null, so nothing is written and even
                        // help yields false.
                        return false;
                    }

                    return true;
                }

                return ParseItems(options, arguments);
            }
            catch (ParseException pe)
            {
                throw pe;
            }
            catch (Exception e)
            {
                // Any other exception is wrapped, so Parse lets only ParseException escape.
                throw new ParseException("Generic Parse Exception", e);
            }
        }

        /// <summary>
        /// Matches whole arguments only: with LongSwitch "-", "-vuser" matches but "-vuser=x" does
        /// not; letter case follows CaseSensitive.
        /// </summary>
        private bool ParseUsernamePassword(CommandLineOptionsBase options, string[] arguments)
        {
            bool ignoreCase = !_settings.CaseSensitive;
            if (arguments.Length == 0)
            {
                return false;
            }
            for (int i = 0; i < arguments.Length; i++)
            {
                if ((string.Compare(arguments[i], options.LongSwitch + "vuser", ignoreCase) == 0) || (string.Compare(arguments[i], options.LongSwitch + "vpassword", ignoreCase) == 0))
                {
                    return true;
                }
            }

            return false;
        }

        private bool ParseHelp(CommandLineOptionsBase options, string[] arguments)
        {
            bool ignoreCase = !_settings.CaseSensitive;
            // An empty array counts as a help request but, unlike -help, leaves ReturnSuccess
            // false.
            if (arguments.Length == 0)
            {
                return true;
            }
            for (int i = 0; i < arguments.Length; i++)
            {
                if (string.Compare(arguments[i], options.LongSwitch + "help", ignoreCase) == 0)
                {
                    Settings.ReturnSuccess = true;
                    return true;
                }
            }

            return false;
        }

        private bool ParseItems(CommandLineOptionsBase options, string[] arguments)
        {
            bool hasError = false;

            // A failed item does not stop later items from being parsed; null or empty items are
            // skipped.
            var enumerator = new CLineParser(options, Settings, arguments);
            while (enumerator.MoveNext())
            {
                if (!String.IsNullOrEmpty(enumerator.Current) && enumerator.ParseCurrentItem() == ParserState.Failure)
                {
                    hasError = true;
                }
            }

            // Rule checks run after all items, and their failure alone fails the parse.
            hasError |= !enumerator.EnforceRules();


            return !hasError;
        }


        private bool ParseWrapperVersionCommand(CommandLineOptionsBase options, string[] arguments)
        {
            bool ignoreCase = !_settings.CaseSensitive;
            for (int i = 0; i < arguments.Length; i++)
            {
                if (string.Compare(arguments[i], options.LongSwitch + "wrapperversion", ignoreCase) == 0)
                {
                    Settings.ReturnSuccess = true;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With more than one argument and help or the version switch among them, runs ParseItems
        /// on an empty list, discarding its result, and returns true.
        /// </summary>
        private bool CheckHelpOrWrapperVersionExistenceWithOtherArgs(CommandLineOptionsBase options, string[] arguments)
        {
            bool ignoreCase = !_settings.CaseSensitive;
            if (arguments.Length > 1)
            {
                for (int i = 0; i < arguments.Length; i++)
                {
                    if ((string.Compare(arguments[i], options.LongSwitch + "help", ignoreCase) == 0) || (string.Compare(arguments[i], options.LongSwitch + "wrapperversion", ignoreCase) == 0))
                    {
                       ParseItems(options, new string[] { });
                       return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Starts from the default settings, which write to Console.Out.
        /// </summary>
        internal CommandLineParser()
        {
            Settings = new CommandLineParserSettings();
        }

        internal CommandLineParser(CommandLineParserSettings settings)
        {
            Settings = settings;
        }
    }
}
