namespace Parser
{
    /// <summary>
    /// Marks a field or property as a command-line option. Options that name the same set in
    /// MutuallyExclusiveSet can't be given together; those that name the same set in
    /// MutuallyInclusiveSet must be given together. Both take comma-separated set names.
    /// </summary>
    class OptionAttribute : OptionBaseAttribute
    {
        private string _mutuallyExclusiveSet;
        public string MutuallyExclusiveSet
        {
            get { return _mutuallyExclusiveSet; }
            set { _mutuallyExclusiveSet = value; }
        }

        private string _mutuallyInclusiveSet;
        public string MutuallyInclusiveSet
        {
            get { return _mutuallyInclusiveSet; }
            set { _mutuallyInclusiveSet = value; }
        }

        internal OptionAttribute(string shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public OptionAttribute(string longName)
            : this(null, longName)
        {
        }
    }
}
