using System;
using System.Collections.Generic;
using System.Reflection;

namespace Parser
{
    /// <summary>
    /// The options of an options object, found by short or long name. Names match ignoring case
    /// unless the settings are case-sensitive.
    /// </summary>
    sealed class OptionInfoMap
    {
        private readonly Dictionary<string, OptionInfo> _shortNameMap;
        private readonly Dictionary<string, OptionInfo> _nameOptionInfoMap;

        /// <summary>
        /// Every option by its long name (its short name when it has none), in declaration order.
        /// </summary>
        internal Dictionary<string, OptionInfo> NameOptionInfoMap
        {
            get { return _nameOptionInfoMap; }
        }

        /// <summary>
        /// Null when no option has that name.
        /// </summary>
        internal OptionInfo this[string name]
        {
            get
            {
                OptionInfo option;
                if (_nameOptionInfoMap.TryGetValue(name, out option) || _shortNameMap.TryGetValue(name, out option))
                {
                    return option;
                }
                return null;
            }
        }

        private OptionInfoMap(bool caseSensitive)
        {
            StringComparer comparer = caseSensitive ? StringComparer.Ordinal : StringComparer.OrdinalIgnoreCase;
            _shortNameMap = new Dictionary<string, OptionInfo>(comparer);
            _nameOptionInfoMap = new Dictionary<string, OptionInfo>(comparer);
        }

        /// <summary>
        /// Collects every field and property of the options object's type that carries an
        /// OptionAttribute or one of its subclasses.
        /// </summary>
        internal static OptionInfoMap CreateMap(CommandLineOptionsBase options, CommandLineParserSettings settings)
        {
            OptionInfoMap map = new OptionInfoMap(settings.CaseSensitive);
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

            foreach (MemberInfo member in options.GetType().GetMembers(flags))
            {
                if (!(member is FieldInfo || member is PropertyInfo))
                {
                    continue;
                }
                OptionAttribute attribute = (OptionAttribute)System.Attribute.GetCustomAttribute(member, typeof(OptionAttribute), true);
                if (attribute != null)
                {
                    OptionInfo option = new OptionInfo(attribute, member, options);
                    map._nameOptionInfoMap.Add(attribute.HasLongName ? attribute.LongName : attribute.ShortName, option);
                    if (attribute.HasShortName)
                    {
                        map._shortNameMap.Add(attribute.ShortName, option);
                    }
                }
            }
            return map;
        }
    }
}
