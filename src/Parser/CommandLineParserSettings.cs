/*
 * Holds what steers CommandLineParser: where text goes, whether only errors are printed, whether
 * switch matching is case-sensitive, and whether unknown commands are ignored. It also holds
 * ReturnSuccess, which the parser resets and sets during each Parse. Every constructor chains to
 * the parameterless one, so any value it does not take keeps the default set there.
 */
using System;
using System.IO;

namespace Parser
{
    sealed class CommandLineParserSettings
    {
        private TextWriter _writer;
        /// <summary>
        /// A null writer disables all output and the help and version handling in Parse.
        /// </summary>
        internal TextWriter Writer
        {
            get { return _writer; }
            set { _writer = value; }
        }

        private bool _writeErrorsOnly;
        internal bool WriteErrorsOnly
        {
            get { return _writeErrorsOnly; }
            set { _writeErrorsOnly = value; }
        }

        private bool _caseSensitive;
        /// <summary>
        /// False makes the parser compare with ignoreCase, so "-HELP" matches "-help".
        /// </summary>
        internal bool CaseSensitive
        {
            get { return _caseSensitive; }
            set { _caseSensitive = value; }
        }

        private bool _ignoreUnknownCommands;
        internal bool IgnoreUnknownCommands
        {
            get { return _ignoreUnknownCommands; }
            set { _ignoreUnknownCommands = value; }
        }

        /// <summary>
        /// Per-parse state rather than configuration: Parse clears it first and the help and
        /// version checks set it.
        /// </summary>
        internal bool ReturnSuccess { get; set;}

        /// <summary>
        /// Defaults: Console.Out, full text rather than errors only, case-sensitive matching,
        /// unknown commands not ignored.
        /// </summary>
        internal CommandLineParserSettings()
        {
            Writer = Console.Out;
            WriteErrorsOnly = false;
            CaseSensitive = true;
            IgnoreUnknownCommands = false;
            ReturnSuccess = false;
        }

        internal CommandLineParserSettings(bool writeErrorsOnly)
            : this()
        {
            WriteErrorsOnly = writeErrorsOnly;
        }

        internal CommandLineParserSettings(TextWriter writer)
            : this()
        {
            Writer = writer;
        }

        internal CommandLineParserSettings(TextWriter writer, bool writeErrorsOnly)
            : this()
        {
            Writer = writer;
            WriteErrorsOnly = writeErrorsOnly;
        }

        internal CommandLineParserSettings(bool writeErrorsOnly, bool caseSensitive)
            : this()
        {
            WriteErrorsOnly = writeErrorsOnly;
            CaseSensitive = caseSensitive;
        }

        internal CommandLineParserSettings(TextWriter writer, bool writeErrorsOnly, bool caseSensitive)
            : this()
        {
            Writer = writer;
            WriteErrorsOnly = writeErrorsOnly;
            CaseSensitive = caseSensitive;
        }

        internal CommandLineParserSettings(TextWriter writer, bool writeErrorsOnly, bool caseSensitive, bool ignoreUnknownCommands)
            : this()
        {
            Writer = writer;
            WriteErrorsOnly = writeErrorsOnly;
            CaseSensitive = caseSensitive;
            IgnoreUnknownCommands = ignoreUnknownCommands;
        }
    }
}
