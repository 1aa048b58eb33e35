using System;

namespace Parser
{
    /// <summary>
    /// The outcome of parsing one item. Success and MoveOnNextElement may be combined.
    /// </summary>
    [Flags]
    enum ParserState
    {
        Success = 1,
        Failure = 2,
        MoveOnNextElement = 4,
        NotAParameter = 8
    }
}
