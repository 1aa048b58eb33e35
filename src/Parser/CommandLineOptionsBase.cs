/*
 * Base for option objects handed to the parser: holds the switch prefixes that the parser joins to
 * keywords such as help, plus the error and info issue lists. The constructor sets all four, so
 * none of them starts null. Subclasses may override the two virtual hooks, which return null by
 * default.
 */
using System.Collections.Generic;

namespace Parser
{
    abstract class CommandLineOptionsBase
    {
        private string _shortSwitch;
        internal string ShortSwitch
        {
            get { return _shortSwitch; }
            set { _shortSwitch = value; }
        }

        private string _longSwitch;
        internal string LongSwitch
        {
            get { return _longSwitch; }
            set { _longSwitch = value; }
        }

        private List<ParsingIssue> _parsingErrorList;
        internal List<ParsingIssue> ParsingErrorList
        {
            get
            {
                return _parsingErrorList;
            }
            private set
            {
                _parsingErrorList = value;
            }
        }

        private List<ParsingIssue> _parsingInfoList;
        internal List<ParsingIssue> ParsingInfoList
        {
            get
            {
                return _parsingInfoList;
            }
            private set
            {
                _parsingInfoList = value;
            }
        }



        /// <summary>
        /// The default heading is null; a subclass supplies text if it wants one.
        /// </summary>
        internal virtual string CreateHeading()
        {
            return null;
        }

        internal virtual IList<string> OptionsWithIncompatibleArguments()
        {
            return null;
        }

        /// <summary>
        /// Both prefixes start as "-", so the parser builds "-help" from LongSwitch plus the
        /// keyword.
        /// </summary>
        protected CommandLineOptionsBase()
        {
            ShortSwitch = "-"; // char seems much more appropriate, but there are no chars in attributes
            LongSwitch = "-";
            ParsingErrorList = new List<ParsingIssue>();
            ParsingInfoList = new List<ParsingIssue>();
        }
    }
}
