/*
 * Marks an option that takes an array value; it adds nothing to OptionAttribute and only passes
 * the names through.
 */
namespace Parser
{
    sealed class OptionArrayAttribute : OptionAttribute
    {
        internal OptionArrayAttribute(string shortName, string longName)
            : base(shortName, longName)
        {
        }

        public OptionArrayAttribute(string longName)
            : base(longName)
        {
        }
    }
}
