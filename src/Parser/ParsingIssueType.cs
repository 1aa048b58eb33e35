namespace Parser
{
    /// <summary>
    /// What is wrong with an option, or, for OptionalBy, what may be added to it.
    /// </summary>
    enum ParsingIssueType
    {
        Unknown,
        MissingArgument,
        InvalidArgument,
        IncompatibleArgument,
        Required,
        RequiredBy,
        OptionalBy,
        MutualExclusiveness,
        MutualInclusiveness,
        InvalidPath
    }
}
