using System;

namespace Parser
{
    /// <summary>
    /// Argument and option-declaration checks shared by the parser classes.
    /// </summary>
    static class Assert
    {
        internal static void NotNull<T>(T value, string paramName) where T : class
        {
            if (value == null)
            {
                throw new ArgumentNullException(paramName);
            }
        }

        /// <summary>
        /// An OptionArray attribute belongs on an array member only.
        /// </summary>
        internal static void OptionArrayAttributeIsNotBoundToScalar(OptionInfo option)
        {
            if (option.Attribute is OptionArrayAttribute && !option.IsArray)
            {
                throw new ParseException(String.Format("The OptionArray attribute of '{0}' is bound to a member that is not an array.", option.LongName));
            }
        }

        /// <summary>
        /// An array member must be marked OptionArray.
        /// </summary>
        internal static void OptionAttributeIsArrayCompatible(OptionInfo option)
        {
            if (option.IsArray && !(option.Attribute is OptionArrayAttribute))
            {
                throw new ParseException(String.Format("The array member of '{0}' must be marked with the OptionArray attribute.", option.LongName));
            }
        }
    }
}
