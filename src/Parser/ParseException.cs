/*
 * The parser's exception type. The parameterless and inner-only constructors use the fixed message
 * "Generic Parse Exception.", and the serialization constructor pairs with [Serializable].
 */
using System;
using System.Runtime.Serialization;

namespace Parser
{
    [Serializable]
    sealed class ParseException : Exception
    {
        internal ParseException()
            : base("Generic Parse Exception.")
        {
        }

        internal ParseException(string message)
            : base(message)
        {
        }

        internal ParseException(Exception innerException)
            : base("Generic Parse Exception.", innerException)
        {
        }

        internal ParseException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        internal ParseException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

    }
}
