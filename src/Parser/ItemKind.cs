namespace Parser
{
    /// <summary>
    /// A command-line item is a switch with its name (Parameter), a plain value (Argument), or a
    /// lone switch or empty item (Neither).
    /// </summary>
    enum ItemKind
    {
        Neither,
        Parameter,
        Argument
    }
}
