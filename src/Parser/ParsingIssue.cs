/*
 * Holds one error or info entry that TextBuilder turns into a line of text, with value equality so
 * entries can be compared and hashed by content.
 */
namespace Parser
{
    /// <summary>
    /// One error or info entry about an option. Entries are equal when their names and type are.
    /// </summary>
    sealed class ParsingIssue
    {
        private string _shortName;
        internal string ShortName
        {
            get { return _shortName; }
        }

        private string _longName;
        internal string LongName
        {
            get { return _longName; }
        }

        private ParsingIssueType _parsingIssueType;
        internal ParsingIssueType ParsingIssueType
        {
            get { return _parsingIssueType; }
            set { _parsingIssueType = value; }
        }

        internal ParsingIssue(string shortName, string longName)
        {
            _shortName = shortName;
            _longName = longName;
        }

        public override bool Equals(object obj)
        {
            ParsingIssue other = obj as ParsingIssue;
            return other != null &&
                   ShortName == other.ShortName &&
                   LongName == other.LongName &&
                   ParsingIssueType == other.ParsingIssueType;
        }

        public override int GetHashCode()
        {
            // The "\0" keeps the names ("ab","c") and ("a","bc") apart; null and empty names hash
            // alike but are not Equal. Setting ParsingIssueType changes the hash, so an entry must
            // not change while it sits in a hash set.
            return (ShortName + "\0" + LongName).GetHashCode() ^ (int)ParsingIssueType;
        }
    }
}
