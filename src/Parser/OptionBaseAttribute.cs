/*
 * Abstract base for option attributes, carrying each option's names and help text and the flags
 * and lists that describe when an option is required, optional or displayed. Only ShortName checks
 * its input; the other members are plain storage. Their defaults are false or null, except
 * DisplayOnCLI, which starts true.
 */
using System;

namespace Parser
{
    abstract class OptionBaseAttribute : Attribute
    {
        private string _shortName;
        internal string ShortName
        {
            get { return _shortName; }
            // Null and one-character names are accepted, but "ab" throws a ParseException wrapping
            // an ArgumentException. An empty string is also accepted, yet HasShortName still
            // reports it as no short name.
            set
            {
                if (value != null && value.Length > 1)
                {
                    throw new ParseException(new ArgumentException("ShortName length must be 1 character or null."));
                }
                _shortName = value;
            }
        }

        private string _longName;
        internal string LongName
        {
            get { return _longName; }
            set { _longName = value; }
        }

        private bool _required;
        public bool Required
        {
            get { return _required; }
            set { _required = value; }
        }

        private object[] _requiredBy;
        public object[] RequiredBy
        {
            get { return _requiredBy; }
            // Untyped object arrays; the shown code places no limit on what they hold.
            set { _requiredBy = value; }
        }

        private bool _notSupported;
        public bool NotSupported
        {
            get { return _notSupported; }
            set { _notSupported = value; }
        }

        private object[] _optionalBy;
        public object[] OptionalBy
        {
            get { return _optionalBy; }
            set { _optionalBy = value; }
        }

        private bool _inputPath;
        public bool InputPath
        {
            get { return _inputPath; }
            set { _inputPath = value; }
        }

        private bool _outputPath;
        public bool OutputPath
        {
            get { return _outputPath; }
            set { _outputPath = value; }
        }

        private bool _parseOnce;
        public bool ParseOnce
        {
            get { return _parseOnce; }
            set { _parseOnce = value; }
        }

        private bool _overridesRules;
        public bool OverridesRules
        {
            get { return _overridesRules; }
            set { _overridesRules = value; }
        }


        private string _helpText;
        public string HelpText
        {
            get { return _helpText; }
            set { _helpText = value; }
        }

        private bool _displayEnumOptions;
        public bool DisplayEnumOptions
        {
            get { return _displayEnumOptions; }
            set { _displayEnumOptions = value; }
        }

        private object _customDefaultValue;
        public object CustomDefaultValue
        {
            get { return _customDefaultValue; }
            set { _customDefaultValue = value; }
        }

        /// <summary>
        /// Starts true, so an option is displayed unless its attribute sets this to false.
        /// </summary>
        private bool _displayOnCLI = true;
        public bool DisplayOnCLI
        {
            get { return _displayOnCLI; }
            set { _displayOnCLI = value; }
        }

        /// <summary>
        /// Reads the field directly; both null and "" give false.
        /// </summary>
        internal bool HasShortName
        {
            get
            {
                return !String.IsNullOrEmpty(_shortName);
            }
        }

        /// <summary>
        /// Goes through the LongName property; null or empty gives false.
        /// </summary>
        internal bool HasLongName
        {
            get
            {
                return !String.IsNullOrEmpty(LongName);
            }
        }

        /// <summary>
        /// Sets nothing, so every member keeps its field default until it is assigned.
        /// </summary>
        protected OptionBaseAttribute()
        {
        }
    }
}
