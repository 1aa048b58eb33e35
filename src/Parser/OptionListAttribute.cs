/*
 * Option whose value is a list split by Separator.
 */
namespace Parser
{
    sealed class OptionListAttribute : OptionAttribute
    {
        private char _separator;
        public char Separator
        {
            get { return _separator; }
            set { _separator = value; }
        }

        /// <summary>
        /// The space default is set only here. The longName-only constructor chains through this
        /// one and gets it too, while the (longName, separator) one goes straight to the base.
        /// </summary>
        internal OptionListAttribute(string shortName, string longName)
            : base(shortName, longName)
        {
            //Default separator
            Separator = ' ';
        }

        public OptionListAttribute(string longName)
            : this(null, longName)
        {
        }

        public OptionListAttribute(string longName, char separator)
            : base(longName)
        {
            this.Separator = separator;
        }
    }
}
