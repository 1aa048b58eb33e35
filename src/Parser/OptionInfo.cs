/*
 * Wraps one option member for the parser. The constructor copies the names, Required and
 * RequiredBy out of the attribute, while most other properties read the attribute or the member on
 * each call. The setters turn command-line text into the member's type and store it in the options
 * object by reflection, going through SetValue, SetArrayValue or SetBooleanValue, then TryConvert
 * where needed, then SetMemberValue. The settable flags start false and are left for the parsing
 * code to record what it found, so one OptionInfo must serve a whole parse.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Parser
{
    /// <summary>
    /// One option: its attribute, the field or property it marks, and the options object holding
    /// that member. The flags record what parsing found, for the rule checks and the error text.
    /// </summary>
    sealed class OptionInfo
    {
        private readonly OptionAttribute _attribute;
        private readonly MemberInfo _member;
        private readonly CommandLineOptionsBase _options;
        private readonly string _shortName;
        private readonly string _longName;

        internal OptionAttribute Attribute
        {
            get { return _attribute; }
        }

        internal string ShortName
        {
            get { return _shortName; }
        }

        internal string LongName
        {
            get { return _longName; }
        }

        /// <summary>
        /// Starts as the attribute's Required but is settable, so it can differ from the attribute;
        /// TextBuilder's help row reads the attribute's flag, not this one.
        /// </summary>
        internal bool IsRequired { get; set; }

        /// <summary>
        /// Copied once and settable, unlike OptionalBy, which is read from the attribute on every
        /// call.
        /// </summary>
        internal object[] RequiredBy { get; set; }

        internal bool HasRequiredBy
        {
            get { return RequiredBy != null; }
        }

        internal object[] OptionalBy
        {
            get { return _attribute.OptionalBy; }
        }

        internal bool HasOptionalBy
        {
            get { return OptionalBy != null; }
        }

        internal bool IsInputPath
        {
            get { return _attribute.InputPath; }
        }

        internal bool IsOutputPath
        {
            get { return _attribute.OutputPath; }
        }

        internal bool OverridesRules
        {
            get { return _attribute.OverridesRules; }
        }

        internal string MutuallyExclusiveSet
        {
            get { return _attribute.MutuallyExclusiveSet; }
        }

        internal string MutuallyInclusiveSet
        {
            get { return _attribute.MutuallyInclusiveSet; }
        }

        /// <summary>
        /// CreateMap admits only fields and properties, so any member that is not a FieldInfo is
        /// treated as a PropertyInfo.
        /// </summary>
        internal Type MemberType
        {
            get
            {
                if (_member is FieldInfo)
                {
                    return ((FieldInfo)_member).FieldType;
                }
                return ((PropertyInfo)_member).PropertyType;
            }
        }

        internal object MemberValue
        {
            get
            {
                if (_member is FieldInfo)
                {
                    return ((FieldInfo)_member).GetValue(_options);
                }
                return ((PropertyInfo)_member).GetValue(_options, null);
            }
        }

        internal bool IsBoolean
        {
            get { return MemberType == typeof(bool); }
        }

        internal bool IsArray
        {
            get { return MemberType.IsArray; }
        }

        internal bool IsDefined { get; set; }

        internal bool IsMissingArgument { get; set; }

        internal bool HasInvalidArgument { get; set; }

        internal bool HasIncompatibleArgument { get; set; }

        internal bool HasInvalidPath { get; set; }

        internal OptionInfo(OptionAttribute attribute, MemberInfo member, CommandLineOptionsBase options)
        {
            _attribute = attribute;
            _member = member;
            _options = options;
            _shortName = attribute.ShortName;
            _longName = attribute.LongName;
            IsRequired = attribute.Required;
            RequiredBy = attribute.RequiredBy;
        }

        /// <summary>
        /// An option that the options object does not declare. It only carries the name as typed,
        /// so that the error can name it.
        /// </summary>
        internal OptionInfo(CommandLineOptionsBase options, string name)
        {
            _options = options;
            _longName = name;
        }

        /// <summary>
        /// Converts the text to the member's type and stores it. False when it does not convert.
        /// </summary>
        internal bool SetValue(string value)
        {
            OptionListAttribute listAttribute = _attribute as OptionListAttribute;
            if (listAttribute != null)
            {
                // A list option is split at the attribute's separator and stored as a List<string>
                // with no per-item conversion; with a comma separator, "a,b,,c" gives four items,
                // one of them empty.
                return SetMemberValue(new List<string>(value.Split(listAttribute.Separator)));
            }

            object converted;
            // The && means the member is written only after conversion succeeds, so failed text
            // leaves the previous value in place.
            return TryConvert(value, MemberType, out converted) && SetMemberValue(converted);
        }

        internal bool SetArrayValue(IList<string> values)
        {
            Type elementType = MemberType.GetElementType();
            // The array gets one slot per input string, so an empty list stores a zero-length
            // array.
            Array array = Array.CreateInstance(elementType, values.Count);
            for (int i = 0; i < values.Count; i++)
            {
                object converted;
                // The first string that fails returns before anything is stored; for an int[]
                // member and the values "1" and "x", the result is false and the member keeps its
                // old array.
                if (!TryConvert(values[i], elementType, out converted))
                {
                    return false;
                }
                array.SetValue(converted, i);
            }
            return SetMemberValue(array);
        }

        internal bool SetBooleanValue(bool value)
        {
            return SetMemberValue(value);
        }

        private static bool TryConvert(string value, Type type, out object converted)
        {
            converted = null;
            if (type == typeof(string))
            {
                converted = value;
                return true;
            }
            if (type.IsEnum)
            {
                // Names match in any case, then IsDefined rejects numbers that no member carries:
                // "getapplist" gives GetAppList, while "999" parses but fails for an enum without
                // that value.
                return Enum.TryParse(type, value, true, out converted) && Enum.IsDefined(type, converted);
            }
            try
            {
                // The invariant culture reads "1.5" as 1.5 whatever the machine's locale; text
                // that does not convert throws and is reported as false.
                converted = Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private bool SetMemberValue(object value)
        {
            try
            {
                // A value of the wrong type makes reflection throw ArgumentException, which
                // becomes false; other exceptions are not caught here.
                if (_member is FieldInfo)
                {
                    ((FieldInfo)_member).SetValue(_options, value);
                }
                else
                {
                    ((PropertyInfo)_member).SetValue(_options, value, null);
                }
                return true;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }
    }
}
