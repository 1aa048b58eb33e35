/*
 * Turns an array of command-line tokens into option values and then checks the rules declared
 * between options. Callers move the CLineEnumerator cursor with MoveNext and call
 * ParseCurrentItem. It classifies the token by its long or short switch prefix, looks the name up
 * in the OptionInfoMap and assigns a boolean, scalar or array value, sometimes consuming following
 * tokens itself. Each OptionInfo keeps flags such as IsDefined, IsMissingArgument and
 * HasInvalidArgument, which EnforceRules later reads to apply the exclusive, inclusive, required,
 * incompatible, RequiredBy, OptionalBy and path rules. Input problems are appended to the options
 * object's error and info lists, while badly declared rules raise ParseException.
 */
#region Using Directives

using System;
using System.Collections.Generic;

using System.Diagnostics;
using System.IO;

#endregion

namespace Parser
{
    [DebuggerDisplay("Current = {Current}, Next = {Next}")]
    internal sealed class CLineParser
    {
        #region Private Fields


        /// <summary>
        /// Supplies the ShortSwitch and LongSwitch prefixes and receives issues through
        /// ParsingErrorList and ParsingInfoList.
        /// </summary>
        private CommandLineOptionsBase _options     = null;
        /// <summary>
        /// Only IgnoreUnknownCommands is read here; the whole object is also passed to
        /// OptionInfoMap.CreateMap.
        /// </summary>
        private CommandLineParserSettings _settings = null;

        /// <summary>
        /// Built once in the constructor. The parameter paths look names up through its indexer,
        /// which the code treats as returning null for unknown names. The rule checks iterate
        /// NameOptionInfoMap.
        /// </summary>
        private OptionInfoMap    _optionInfoMap        = null;
        /// <summary>
        /// Shared cursor: ParseNextArguments moves it, so where the caller stands after
        /// ParseCurrentItem depends on the state returned.
        /// </summary>
        private CLineEnumerator     _commandLineEnumerator   = null;
        /// <summary>
        /// Set when an option with OverridesRules receives a value; it makes EnforceRequiredByRule
        /// pass despite RequiredBy failures, and Reset clears it.
        /// </summary>
        private bool                _ignoreCustomRules       = false;


        #endregion


        #region Private Properties

        private CommandLineOptionsBase Options
        {
            get
            {
                return _options;
            }
            set
            {
                _options = value;
            }
        }
        private CommandLineParserSettings Settings
        {
            get
            {
                return _settings;
            }
            set
            {
                _settings = value;
            }
        }

        private OptionInfoMap OptionInfoMap
        {
            get
            {
                return _optionInfoMap;
            }
            set
            {
                _optionInfoMap = value;
            }
        }
        private CLineEnumerator CommandLineEnumerator
        {
            get
            {
                return _commandLineEnumerator;
            }
            set
            {
                _commandLineEnumerator = value;
            }
        }
        private bool IgnoreCustomRules
        {
            get
            {
                return _ignoreCustomRules;
            }
            set
            {
                _ignoreCustomRules = value;
            }
        }


        #endregion


        #region Internal Properties

        /// <summary>
        /// Throws ParseException before the first MoveNext or after MoveNext has run past the end.
        /// </summary>
        internal string Current
        {
            get
            {
                return CommandLineEnumerator.Current;
            }
        }
        /// <summary>
        /// Null when the cursor is on the last token.
        /// </summary>
        internal string Next
        {
            get
            {
                return CommandLineEnumerator.Next;
            }
        }
        internal bool IsLast
        {
            get
            {
                return CommandLineEnumerator.IsLast;
            }
        }


        #endregion


        #region Internal Methods

        internal bool MoveNext()
        {
            return CommandLineEnumerator.MoveNext();
        }
        internal bool MovePrevious()
        {
            return CommandLineEnumerator.MovePrevious();
        }
        /// <summary>
        /// Also clears IgnoreCustomRules, so an override from an earlier pass does not carry over;
        /// OptionInfo flags are not reset here.
        /// </summary>
        internal void Reset()
        {
            CommandLineEnumerator.Reset();
            IgnoreCustomRules = false;
        }

        /// <summary>
        /// Requires the cursor to be on a token. Plain arguments, bare switches and empty tokens
        /// are not handled here and come back as NotAParameter for the caller.
        /// </summary>
        internal ParserState ParseCurrentItem()
        {
            ItemKind itemKind = GetItemKind(Current);

            if (itemKind == ItemKind.Parameter)
            {
                return ProcessParameter(Current);
            }
            else
            {
                return ParserState.NotAParameter;
            }
        }
        #endregion


        #region Private Methods
        /// <summary>
        /// Marks a known option as defined before its value is parsed, so rule checks see it as
        /// given even when assignment fails. An unknown name records an Unknown error.
        /// </summary>
        private ParserState ProcessParameter(string currentParameter)
        {
            // parse the parameter for name and argument
            string currentParameterArgument;

            // Example with LongSwitch "--": "--out=a.txt" becomes name "out" and argument "a.txt".
            // "--out" alone or "--out=" leave the argument null and go through one-part
            // processing, which may consume the next token.
            SplitParameter(ref currentParameter, out currentParameterArgument);

            // find option info for the parameter
            OptionInfo optionInfo = OptionInfoMap[currentParameter];

            if (optionInfo != null)
            {
                // parameter match found
                Assert.OptionArrayAttributeIsNotBoundToScalar(optionInfo);

                // set the IsDefined flag
                optionInfo.IsDefined = true;

                // set the parser state and process as a two part option if an
                // argument was detected after the '=',  otherwise handle the
                // argument as a possible argument to a scalar or vector option
                if (!String.IsNullOrEmpty(currentParameterArgument))
                {
                    // we have a '=' separated parameter and argument
                    return ProcessTwoPartParameter(optionInfo, currentParameterArgument);
                }
                else
                {
                    // only the parameter
                    return ProcessOnePartParameter(optionInfo);
                }
            }

            //
            // SPECIAL CASES
            //
            // we've found an unknown command

            // am defining an option at the call below -- a hack but it works for now
            OptionInfo info = new OptionInfo(Options, currentParameter);
            AddParsingError(info, ParsingIssueType.Unknown);
            // MoveOnNextElement without Success lets the caller skip the token, while the Unknown
            // error stays recorded.
            if (Settings.IgnoreUnknownCommands)
            {
                return ParserState.MoveOnNextElement;
            }
            else
            {
                return ParserState.Failure;
            }
        }

        /// <summary>
        /// Leaves currentParameter as the name with its switch prefix removed. Only the first '='
        /// splits, so "--define=a=b" gives name "define" and argument "a=b".
        /// </summary>
        private void SplitParameter(ref string currentParameter, out string currentParameterArgument)
        {
            string[] s = GetParameterAndArgument(currentParameter, '=');

            if (s.Length == 2 && !String.IsNullOrEmpty(s[1]))
            {
                currentParameterArgument = s[1];
            }
            else
            {
                currentParameterArgument = null;
            }
            currentParameter = s[0];
        }

        private string[] GetParameterAndArgument(string currentParameter, char separator)
        {
            // create an array of strings by splitting the
            // current argument to get the parameter name

            string parameterSwitch = GetItemSwitch(currentParameter);

            // Only tokens classified as Parameter reach this path, so the switch is non-null. The
            // long switch is tested first, so a long prefix that begins with the short one is
            // stripped whole.
            string parameter = currentParameter.Substring(parameterSwitch.Length);

            // A count of 2 keeps any later '=' inside the argument.
            string[] parameterAndArgument = parameter.Split(new char[] { separator }, 2);

            return parameterAndArgument;
        }

        private ParserState ProcessTwoPartParameter(OptionInfo option, string parameterArgument)
        {
            // A boolean option cannot take an inline value, so a token like "--verbose=true"
            // fails; no parsing error is recorded for this case here.
            if (option.IsBoolean)
            {
                return ParserState.Failure;
            }

            bool valueAssigned = false;

            if (option.IsArray)
            {
                Assert.OptionAttributeIsArrayCompatible(option);

                // Collects the tokens after the current one: for "--files=a b c" this returns [b,
                // c], and inserting the inline value first gives [a, b, c].
                IList<string> arguments = ParseNextArguments();

                arguments.Insert(0, parameterArgument);

                valueAssigned = option.SetArrayValue(arguments);
            }
            else
            {
                valueAssigned = option.SetValue(parameterArgument);
            }

            ProcessAssignableOption(option, valueAssigned);

            // No MoveOnNextElement is needed: for arrays ParseNextArguments already left the
            // cursor on the last token consumed, and a scalar's value was inside the same token.
            return GetParserState(valueAssigned, false);
        }

        /// <summary>
        /// Handles an option with no inline value. Booleans are switched on by being present; other
        /// options take their value from the following tokens when the next one is a plain
        /// argument.
        /// </summary>
        private ParserState ProcessOnePartParameter(OptionInfo option)
        {
            if (option.IsBoolean)
            {
                bool booleanAssigned = option.SetBooleanValue(true);

                ProcessAssignableOption(option, booleanAssigned);

                return GetParserState(booleanAssigned, false);
            }

            // Next is null on the last token and GetItemKind maps null to Neither, so a trailing
            // non-boolean option falls through to the missing-argument error. A following token
            // that starts with a switch prefix is never taken as a value.
            if (GetItemKind(Next) == ItemKind.Argument && !IsLast)
            {
                bool valueAssigned = false;

                if (option.IsArray)
                {
                    Assert.OptionAttributeIsArrayCompatible(option);

                    IList<string> arguments = ParseNextArguments();

                    valueAssigned = option.SetArrayValue(arguments);

                    ProcessAssignableOption(option, valueAssigned);

                    return GetParserState(valueAssigned, false);
                }
                else
                {
                    valueAssigned = option.SetValue(Next);

                    ProcessAssignableOption(option, valueAssigned);

                    // The value came from the next token without moving the cursor, so
                    // MoveOnNextElement tells the caller to skip that token.
                    return GetParserState(valueAssigned, true);
                }
            }

            // Reached when no usable value follows; the flag keeps later rule checks from counting
            // this option as validly supplied.
            option.IsMissingArgument = true;
            AddParsingError(option, ParsingIssueType.MissingArgument);

            return ParserState.Failure;
        }

        /// <summary>
        /// A failed assignment is flagged and recorded as InvalidArgument; a successful one on an
        /// option marked OverridesRules switches on IgnoreCustomRules.
        /// </summary>
        private void ProcessAssignableOption(OptionInfo option, bool valueAssigned)
        {
            if (!valueAssigned)
            {
                option.HasInvalidArgument = true;
                AddParsingError(option, ParsingIssueType.InvalidArgument);
            }
            else if (option.OverridesRules)
            {
                IgnoreCustomRules = true;
            }
        }

        /// <summary>
        /// ParserState values combine with |, so Success and MoveOnNextElement are returned
        /// together when the caller must skip the consumed value token.
        /// </summary>
        private ParserState GetParserState(bool valueAssigned, bool moveNext)
        {
            if (!valueAssigned)
            {
                return ParserState.Failure;
            }

            if (moveNext)
            {
                return ParserState.Success | ParserState.MoveOnNextElement;
            }
            else
            {
                return ParserState.Success;
            }
        }

        /// <summary>
        /// Advances over consecutive plain-argument tokens, then steps back once so the cursor
        /// rests on the last token consumed, or on the option token itself if none followed.
        /// Example: ["--files", "a", "b", "--x"] from index 0 collects a and b, stops at "--x" and
        /// steps back to "b". At the end of the array MoveNext leaves the index one past the end
        /// and MovePrevious returns to the last token.
        /// </summary>
        private IList<string> ParseNextArguments()
        {
            IList<string> arguments = new List<string>();

            while (MoveNext())
            {
                if (GetItemKind(Current) != ItemKind.Argument)
                {
                    break;
                }

                arguments.Add(Current);
            }

            if (!MovePrevious())
            {
                throw new ParseException("Move Previous failed.");
            }

            return arguments;
        }

        /// <summary>
        /// Null, empty and bare-switch tokens are Neither, anything starting with a switch prefix
        /// plus at least one more character is a Parameter, and every other token is an Argument.
        /// </summary>
        private ItemKind GetItemKind(string currentItem)
        {
            if (ItemIsInvalid(currentItem))
            {
                return ItemKind.Neither;
            }

            if (ItemHasLongSwitch(currentItem))
            {
                return ItemKind.Parameter;
            }

            if (ItemHasShortSwitch(currentItem))
            {
                return ItemKind.Parameter;
            }

            return ItemKind.Argument;
        }

        /// <summary>
        /// Returns null when the item carries neither prefix; callers use it only on Parameter
        /// items.
        /// </summary>
        private string GetItemSwitch(string currentItem)
        {
            string itemSwitch = null;

            if (ItemHasLongSwitch(currentItem))
            {
                itemSwitch = Options.LongSwitch;
            }
            else if (ItemHasShortSwitch(currentItem))
            {
                itemSwitch = Options.ShortSwitch;
            }

            return itemSwitch;
        }

        /// <summary>
        /// Runs before the prefix checks, which would throw on a null item.
        /// </summary>
        private bool ItemIsInvalid(string currentItem)
        {
            return String.IsNullOrEmpty(currentItem) ||
                   currentItem.Equals(Options.ShortSwitch) ||
                   currentItem.Equals(Options.LongSwitch);
        }

        private bool ItemHasLongSwitch(string currentItem)
        {
            // The strict length test keeps the bare prefix itself from counting as a long switch.
            return currentItem.Length > Options.LongSwitch.Length &&
                   currentItem.Substring(0, Options.LongSwitch.Length).Equals(Options.LongSwitch);
        }

        private bool ItemHasShortSwitch(string currentItem)
        {
            return currentItem.Length > Options.ShortSwitch.Length &&
                   currentItem.Substring(0, Options.ShortSwitch.Length).Equals(Options.ShortSwitch);
        }

        /// <summary>
        /// The first three rules are joined with &amp;&amp;, so if the mutually exclusive rule
        /// fails, the inclusive and required rules are skipped. The rest use non-short-circuit
        /// &amp;, so each runs and records its errors. Order matters: the exclusive and inclusive
        /// passes clear IsRequired and RequiredBy on undefined members before the required and
        /// RequiredBy checks read them. The incompatible pass sets HasIncompatibleArgument before
        /// the RequiredBy and path checks test it.
        /// </summary>
        internal bool EnforceRules()
        {
            return (EnforceMutuallyExclusiveRule() &&
                    EnforceMutuallyInclusiveRule() &&
                    EnforceRequiredRule()) &
                   EnforceIncompatibleArgumentRules() &
                   EnforceRequiredByRule() &
                   EnforceOptionalByRule() &
                   EnforceValidFilePathRule();
        }

        /// <summary>
        /// Adds an OptionalBy info entry, never an error, for each option that was not given and is
        /// not required. The option's OptionalBy condition must hold, and the referenced option
        /// must be defined or boolean with a usable argument. Always returns true, so it never
        /// fails EnforceRules.
        /// </summary>
        private bool EnforceOptionalByRule()
        {
            foreach(OptionInfo parameterOptionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                if (parameterOptionInfo.HasOptionalBy &&
                    parameterOptionInfo.OptionalBy.Length > 0)
                {
                    try
                    {
                        OptionInfo referencedOptionInfo;
                        bool check = GetReferencedOptionInfo(parameterOptionInfo.OptionalBy, out referencedOptionInfo);

                        // rule is verified when the target parameter exists and it is NOT required and it is NOT defined.
                        if (check && 
                            !parameterOptionInfo.IsRequired &&
                            !parameterOptionInfo.IsDefined)
                        {
                            if (referencedOptionInfo.IsDefined ||
                                 referencedOptionInfo.IsBoolean)
                            {
                                if (!referencedOptionInfo.IsMissingArgument &&
                                     !referencedOptionInfo.HasInvalidArgument)
                                {
                                    AddParsingInfo(parameterOptionInfo, ParsingIssueType.OptionalBy);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any problem evaluating the rule array, such as a bad name, a type
                        // mismatch or a lookup failure, is rethrown as ParseException naming the
                        // declaring option.
                        throw new ParseException(
                            String.Format("OptionAttribute '{0}' has an OptionalBy argument with invalid elements.", parameterOptionInfo.LongName), ex);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Applies the OptionalBy test with two extra conditions on the referenced option: it has
        /// no incompatible argument, and IsReqByOptByCompatible finds no conflicting OptionalBy
        /// rule. A match records a RequiredBy error.
        /// </summary>
        private bool EnforceRequiredByRule()
        {
            bool allRBRulesMet = true;

            foreach (var parameterOptionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                if (parameterOptionInfo.HasRequiredBy &&
                    parameterOptionInfo.RequiredBy.Length > 0)
                {
                    try
                    {
                        OptionInfo referencedOptionInfo;
                        bool check = GetReferencedOptionInfo(parameterOptionInfo.RequiredBy, out referencedOptionInfo);

                        if (check &&
                            !parameterOptionInfo.IsRequired &&
                            !parameterOptionInfo.IsDefined)
                        {
                            if (referencedOptionInfo.IsDefined ||
                                referencedOptionInfo.IsBoolean)
                            {
                                if (!referencedOptionInfo.IsMissingArgument &&
                                    !referencedOptionInfo.HasInvalidArgument &&
                                    !referencedOptionInfo.HasIncompatibleArgument &&
                                    IsReqByOptByCompatible(parameterOptionInfo, referencedOptionInfo))
                                {
                                    AddParsingError(parameterOptionInfo, ParsingIssueType.RequiredBy);
                                    allRBRulesMet = false;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw new ParseException(
                            String.Format("OptionAttribute '{0}' has a RequiredBy argument with invalid elements.", parameterOptionInfo.LongName), ex);
                    }
                }
            }
            // An option marked OverridesRules that received a value makes this rule pass even when
            // errors were recorded above.
            return IgnoreCustomRules | allRBRulesMet;
        }

        /// <summary>
        /// Evaluates a rule array of the form { name, value1, value2, ... }. With only a name the
        /// condition holds; with values it holds when any value equals the referenced option's
        /// current member value. A leading '~' or '!' on the name inverts the result. Example: {
        /// "!mode", 2 } against an int mode of 3 finds no match, then negation makes it true.
        /// </summary>
        private bool GetReferencedOptionInfo(object[] optionNamePlusArgsArray, out OptionInfo refOptionInfo)
        {
            string refName = GetReferencedOptionName(optionNamePlusArgsArray);

            bool negated = FixReferencedOptionName(ref refName);

            refOptionInfo = GetReferencedOptionInfo(refName);

            bool conditionMet = true;

            if (optionNamePlusArgsArray.Length > 1)
            {
                conditionMet = false;

                object refOptionValue = refOptionInfo.MemberValue;
                Type refOptionType = refOptionInfo.MemberType;

                for (int i = 1; i < optionNamePlusArgsArray.Length; i++)
                {
                    object argValue = optionNamePlusArgsArray[i];
                    Type argType = argValue.GetType();

                    // Types must match exactly: an int rule value against a long member throws
                    // rather than converting. A mismatch on any element throws even if an earlier
                    // element matched.
                    if (argType.Equals(refOptionType))
                    {
                        if (argValue.Equals(refOptionValue))
                        {
                            conditionMet = true;
                        }
                    }
                    else
                    {
                        throw new ArgumentException(String.Format("Type mismatch: {0} [{1}] vs {2} [{3}]",
                                                                  refName,
                                                                  refOptionType,
                                                                  argValue,
                                                                  argType));
                    }
                }
            }

            if (negated)
            {
                conditionMet = !conditionMet;
            }

            return conditionMet;
        }

        /// <summary>
        /// Element 0 must exist and be a string; an empty array or another type is rethrown with a
        /// message describing the expected shape.
        /// </summary>
        private string GetReferencedOptionName(object[] optionNamePlusArgsArray)
        {
            object refName = null;

            try
            {
                refName = optionNamePlusArgsArray[0];
            }
            catch
            {
                throw new Exception("OptionAttribute's named parameter has an invalid object[] arg.");
            }

            string optName = null;

            try
            {
                optName = (string)refName;
            }
            catch (InvalidCastException)
            {
                throw new InvalidCastException("The first element must be of type System.String.");
            }

            return optName;
        }

        /// <summary>
        /// Strips one leading '~' or '!' and reports negation; only the first character is checked,
        /// so "!!x" leaves "!x".
        /// </summary>
        private bool FixReferencedOptionName(ref string refName)
        {
            bool negated = false;

            if (refName.Length > 0)
            {
                if (refName[0] == '~' || refName[0] == '!')
                {
                    try
                    {
                        refName = refName.Substring(1);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        throw new ArgumentOutOfRangeException(
                            String.Format("The first element references an OptionAttribute with an invalid name: {0}", refName));
                    }

                    negated = true;
                }
            }

            return negated;
        }

        /// <summary>
        /// Looks the name up in NameOptionInfoMap. An ArgumentNullException is rethrown with the
        /// name in its message; other lookup failures propagate to the rule's catch block.
        /// </summary>
        private OptionInfo GetReferencedOptionInfo(string refName)
        {
            OptionInfo refOptionInfo = null;

            try
            {
                refOptionInfo = OptionInfoMap.NameOptionInfoMap[refName];
            }
            catch (ArgumentNullException)
            {
                throw new ArgumentNullException(
                       String.Format("The first element references a non-existent OptionAttribute: {0}", refName));
            }

            return refOptionInfo;
        }

        /// <summary>
        /// Returns false, which suppresses a RequiredBy error, when all of these hold: this option
        /// also has an OptionalBy rule whose condition is not met, that rule's source differs from
        /// the RequiredBy source, and that source is defined or boolean with a usable argument.
        /// This option must also be neither required nor given.
        /// </summary>
        private bool IsReqByOptByCompatible(OptionInfo optionInfo, OptionInfo reqOptionInfo)
        {
            bool compatible = true;

            if (optionInfo.HasOptionalBy && optionInfo.OptionalBy.Length > 0)
            {
                OptionInfo optBySourceOInfo;
                bool check = GetReferencedOptionInfo(optionInfo.OptionalBy, out optBySourceOInfo);

                if (reqOptionInfo.LongName != optBySourceOInfo.LongName &&
                    !check &&
                    !optionInfo.IsRequired &&
                    !optionInfo.IsDefined)
                {
                    if (optBySourceOInfo.IsDefined || optBySourceOInfo.IsBoolean)
                    {
                        if (!optBySourceOInfo.IsMissingArgument &&
                            !optBySourceOInfo.HasInvalidArgument)
                        {
                            compatible = false;
                        }
                    }
                }
            }

            return compatible;
        }

        /// <summary>
        /// Each name listed by OptionsWithIncompatibleArguments must map to an option. A defined
        /// option with a usable value is flagged HasIncompatibleArgument, which the later
        /// RequiredBy and path checks exclude. A null list means no checks.
        /// </summary>
        private bool EnforceIncompatibleArgumentRules()
        {
            bool allIARulesMet = true;

            IList<string> incompatibleArguments = Options.OptionsWithIncompatibleArguments();

            if (incompatibleArguments != null)
            {
                foreach (string incompatibleArgument in incompatibleArguments)
                {
                    OptionInfo incompatibleArgInfo = OptionInfoMap[incompatibleArgument];

                    if (incompatibleArgInfo != null)
                    {
                        if (incompatibleArgInfo.IsDefined &&
                            !incompatibleArgInfo.IsMissingArgument &&
                            !incompatibleArgInfo.HasInvalidArgument)
                        {
                            incompatibleArgInfo.HasIncompatibleArgument = true;
                            AddParsingError(incompatibleArgInfo, ParsingIssueType.IncompatibleArgument);
                            allIARulesMet = false;
                        }
                    }
                    else
                    {
                        // An unmapped name is a declaration problem, so it is thrown rather than
                        // recorded as a parsing error.
                        throw new ParseException(new ArgumentException("Invalid Member Name: " + incompatibleArgument));
                    }
                }
            }

            return allIARulesMet;
        }

        /// <summary>
        /// Runs after the exclusive and inclusive passes, which may already have cleared IsRequired
        /// on options that another set member made unnecessary.
        /// </summary>
        private bool EnforceRequiredRule()
        {
            bool allRMRulesMet = true;

            foreach (OptionInfo optionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                if (optionInfo.IsRequired)
                {
                    if (!optionInfo.IsDefined)
                    {
                        AddParsingError(optionInfo, ParsingIssueType.Required);
                        allRMRulesMet = false;
                    }
                }
            }

            return allRMRulesMet;
        }

        private bool EnforceMutuallyExclusiveRule()
        {
            bool allMERulesMet = true;

            Dictionary<string, List<OptionInfo>> MEDict = GetMutuallyExclusiveDict();

            ProcessMutuallyExclusiveDict(MEDict, ref allMERulesMet);

            return allMERulesMet;
        }

        /// <summary>
        /// Groups options by the set names listed in their comma-separated MutuallyExclusiveSet, so
        /// one option can belong to several sets. Example: A with "g1, g2" and B with "g1" give g1
        /// -&gt; [A, B] and g2 -&gt; [A].
        /// </summary>
        private Dictionary<string, List<OptionInfo>> GetMutuallyExclusiveDict()
        {
            Dictionary<string, List<OptionInfo>> meDict =
                                                new Dictionary<string, List<OptionInfo>>();

            foreach (OptionInfo optionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                string meSet = optionInfo.MutuallyExclusiveSet;

                if (!String.IsNullOrEmpty(meSet))
                {
                    string[] memberArray
                                     = meSet.Split(new Char[] { ',' },
                                                   StringSplitOptions.RemoveEmptyEntries);

                    foreach (string parsedMember in memberArray)
                    {
                        if (!String.IsNullOrEmpty(parsedMember))
                        {
                            // trim the white space off the member name, then continue.
                            // Handles user-defined spaces like this: "one, two, three ,  four"
                            // Particularly useful as a user may use spaces to line up code.
                            string cleanParsedMember = parsedMember.Trim();

                            if (!(meDict.ContainsKey(cleanParsedMember)))
                            {
                                List<OptionInfo> meNewMember
                                                 = new List<OptionInfo>();

                                meNewMember.Add(optionInfo);

                                meDict.Add(cleanParsedMember, meNewMember);
                            }
                            else
                            {
                                List<OptionInfo> meExistingMember =
                                                            meDict[cleanParsedMember];

                                // add the existing optionInfo member to the dictionary list
                                meExistingMember.Add(optionInfo);
                            }
                        }
                    }
                }
            }

            return meDict;
        }

        /// <summary>
        /// allMERulesMet is only ever set to false here, so the caller's initial true survives when
        /// no conflict is found.
        /// </summary>
        private void ProcessMutuallyExclusiveDict(Dictionary<string, List<OptionInfo>> meDict, ref bool allMERulesMet)
        {
            foreach (List<OptionInfo> optionList in meDict.Values)
            {
                // A set with a single member cannot conflict and is skipped.
                if (optionList.Count > 1)
                {
                    int countDefinedOptions = 0;

                    foreach (OptionInfo optionInfo in optionList)
                    {
                        // Only options given with a usable value count towards a conflict.
                        if (optionInfo.IsDefined &&
                           !optionInfo.IsMissingArgument &&
                           !optionInfo.HasInvalidArgument)
                        {
                            countDefinedOptions++;
                        }

                        if (countDefinedOptions > 1)
                        {
                            // we have two, no need to continue counting.
                            break;
                        }
                    }

                    // Once any member is given, the others stop being required. With set {A, B, C}
                    // and A and B given, the count is 2: C loses IsRequired and RequiredBy, and
                    // both A and B get a MutualExclusiveness error.
                    if (countDefinedOptions > 0)
                    {
                        foreach (OptionInfo optionInfo in optionList)
                        {
                            if (!optionInfo.IsDefined)
                            {
                                if (optionInfo.IsRequired)
                                {
                                    optionInfo.IsRequired = false;
                                }
                                if (optionInfo.HasRequiredBy)
                                {
                                    optionInfo.RequiredBy = null;
                                }
                            }

                            // This test uses IsDefined alone, so a member given with a bad value
                            // is also reported once two valid members were counted.
                            if ((countDefinedOptions > 1) && optionInfo.IsDefined)
                            {
                                AddParsingError(optionInfo, ParsingIssueType.MutualExclusiveness);
                                allMERulesMet = false;
                            }
                        }
                    }
                }
            }
        }


        private bool EnforceMutuallyInclusiveRule()
        {
            bool allMIRulesMet = true;

            Dictionary<string, List<OptionInfo>> MIDict = GetMutuallyInclusiveDict();

            ProcessMutuallyInclusiveDict(MIDict, ref allMIRulesMet);

            return allMIRulesMet;
        }

        /// <summary>
        /// Built the same way as the exclusive dictionary, from MutuallyInclusiveSet.
        /// </summary>
        private Dictionary<string, List<OptionInfo>> GetMutuallyInclusiveDict()
        {
            Dictionary<string, List<OptionInfo>> miDict =
                                                new Dictionary<string, List<OptionInfo>>();

            foreach (OptionInfo optionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                string miSet = optionInfo.MutuallyInclusiveSet;

                if (!String.IsNullOrEmpty(miSet))
                {
                    string[] memberArray =
                                    miSet.Split(new Char[] { ',' },
                                                StringSplitOptions.RemoveEmptyEntries);

                    foreach (string parsedMember in memberArray)
                    {
                        if (!String.IsNullOrEmpty(parsedMember))
                        {
                            string cleanParsedMember = parsedMember.Trim();

                            if (!miDict.ContainsKey(cleanParsedMember))
                            {
                                List<OptionInfo> miNewMember =
                                                        new List<OptionInfo>();

                                miNewMember.Add(optionInfo);

                                miDict.Add(cleanParsedMember, miNewMember);
                            }
                            else
                            {
                                List<OptionInfo> miExistingMember =
                                                            miDict[cleanParsedMember];

                                miExistingMember.Add(optionInfo);
                            }
                        }
                    }
                }
            }

            return miDict;
        }

        private void ProcessMutuallyInclusiveDict(
            Dictionary<string, List<OptionInfo>> miDict, ref bool allMIRulesMet)
        {
            foreach (List<OptionInfo> optionList in miDict.Values)
            {
                if (optionList.Count > 1)
                {
                    int countDefinedOptions = 0;

                    foreach (OptionInfo optionInfo in optionList)
                    {
                        // Here any given option counts, whether or not its value was valid.
                        if (optionInfo.IsDefined)
                        {
                            countDefinedOptions++;
                        }
                    }

                    // Only a partly given set is an error. With {A, B, C} and only A given, B and
                    // C lose their required flags and each gets a MutualInclusiveness error. A set
                    // with none or all members given passes.
                    if (countDefinedOptions > 0 &&
                        countDefinedOptions < optionList.Count)
                    {
                        foreach (OptionInfo optionInfo in optionList)
                        {
                            if (!optionInfo.IsDefined)
                            {
                                if (optionInfo.IsRequired)
                                {
                                    optionInfo.IsRequired = false;
                                }
                                if (optionInfo.HasRequiredBy)
                                {
                                    optionInfo.RequiredBy = null;
                                }

                                AddParsingError(optionInfo, ParsingIssueType.MutualInclusiveness);
                                allMIRulesMet = false;
                            }
                        }
                    }
                }
            }
        }

        //input paths must exist; where as the output path can and probably do not exist.
        private bool EnforceValidFilePathRule()
        {
            // Only options given with a usable, compatible value are checked. IsInputPath is
            // tested first, so an option marked both input and output gets only the existence
            // check.
            bool allVPRulesMet = true;

            foreach (OptionInfo optionInfo in OptionInfoMap.NameOptionInfoMap.Values)
            {
                if (optionInfo.IsInputPath)
                {
                    if (optionInfo.IsDefined && 
                        !optionInfo.IsMissingArgument &&
                        !optionInfo.HasInvalidArgument && 
                        !optionInfo.HasIncompatibleArgument)
                    {
                        if (!InputPathExists(optionInfo.MemberValue))
                        {
                            optionInfo.HasInvalidPath = true;
                            AddParsingError(optionInfo, ParsingIssueType.InvalidPath);
                            allVPRulesMet = false;
                        }
                    }
                }
                else if (optionInfo.IsOutputPath)
                {
                    if (optionInfo.IsDefined && 
                        !optionInfo.IsMissingArgument &&
                        !optionInfo.HasInvalidArgument && 
                        !optionInfo.HasIncompatibleArgument)
                    {
                        if (!OutputPathAppearsValid(optionInfo.MemberValue))
                        {
                            optionInfo.HasInvalidPath = true;
                            AddParsingError(optionInfo, ParsingIssueType.InvalidPath);
                            allVPRulesMet = false;
                        }
                    }
                }
            }

            return allVPRulesMet;
        }

        /// <summary>
        /// Null values and member types other than string, string[] and List&lt;string&gt; pass
        /// unchecked. In a collection one missing entry fails the whole option, and an empty
        /// collection passes.
        /// </summary>
        private bool InputPathExists(object memberValue)
        {
            bool pathExists = true;

            if (memberValue != null)
            {
                if (memberValue is string)
                {
                    string path = memberValue as string;

                    if (!PathExists(path))
                    {
                        pathExists = false;
                    }
                }
                else if (memberValue is string[])
                {
                    string[] pathArray = memberValue as string[];

                    foreach (string path in pathArray)
                    {
                        if (!PathExists(path))
                        {
                            pathExists = false;
                            break;
                        }
                    }
                }
                else if (memberValue is List<string>)
                {
                    List<string> pathList = memberValue as List<string>;

                    foreach (string path in pathList)
                    {
                        if (!PathExists(path))
                        {
                            pathExists = false;
                            break;
                        }
                    }
                }
            }
            return pathExists;
        }

        /// <summary>
        /// A path passes when it names an existing file or directory; any exception from the checks
        /// counts as not existing.
        /// </summary>
        private bool PathExists(string filepath)
        {
            bool pathExists = true;

            try
            {
                if (!(File.Exists(filepath) || Directory.Exists(filepath)))
                {
                    pathExists = false;
                }
            }
            catch
            {
                pathExists = false;
            }

            return pathExists;
        }

        /// <summary>
        /// Handles the same value shapes as InputPathExists, testing each path with
        /// PathAppearsValid instead of requiring it to exist.
        /// </summary>
        private bool OutputPathAppearsValid(object memberValue)
        {
            bool pathAppearsValid = true;

            if (memberValue != null)
            {
                if (memberValue is string)
                {
                    string path = memberValue as string;

                    if (!PathAppearsValid(path))
                    {
                        pathAppearsValid = false;
                    }
                }
                else if (memberValue is string[])
                {
                    string[] pathArray = memberValue as string[];

                    foreach (string path in pathArray)
                    {
                        if (!PathAppearsValid(path))
                        {
                            pathAppearsValid = false;
                            break;
                        }
                    }
                }
                else if (memberValue is List<string>)
                {
                    List<string> pathList = memberValue as List<string>;

                    foreach (string path in pathList)
                    {
                        if (!PathAppearsValid(path))
                        {
                            pathAppearsValid = false;
                            break;
                        }
                    }
                }
            }
            return pathAppearsValid;
        }

        /// <summary>
        /// Decides whether a path could be written to, whether or not it exists yet.
        /// </summary>
        private static bool PathAppearsValid(string filepath)
        {
            bool pathOK = true;

            try
            {
                FileSystemInfo info;

                // A missing path is treated as a directory when it has no extension and as a file
                // otherwise: "out/report.txt" is a file, "out/logs" a directory.
                if (!File.Exists(filepath))
                {
                    if (!Directory.Exists(filepath))
                    {
                        if (!Path.HasExtension(filepath))
                        {
                            info = new DirectoryInfo(filepath);
                        }
                        else
                        {
                            info = new FileInfo(filepath);
                        }
                    }
                    else
                    {
                        info = new DirectoryInfo(filepath);
                    }
                }
                else
                {
                    info = new FileInfo(filepath);
                }

                if (info.Exists)
                {
                    // Masking ReadOnly and Directory and comparing with ReadOnly fails only
                    // read-only files; a read-only directory still passes.
                    if ((info.Attributes & (FileAttributes.ReadOnly | FileAttributes.Directory))
                                                                       == FileAttributes.ReadOnly)
                    {
                        pathOK = false;
                    }
                }
                else
                {
                    // For a missing target the containing directory must already exist: both
                    // "out/report.txt" and "out/logs" need "out". A missing path with no parent
                    // fails.
                    DirectoryInfo dirInfo = info is FileInfo ? (info as FileInfo).Directory :
                                                                      (info as DirectoryInfo).Parent;
                    if (dirInfo == null || !dirInfo.Exists)
                    {
                        pathOK = false;
                    }
                }
            }
            catch
            {
                // A null or malformed path throws from the FileInfo or DirectoryInfo calls and is
                // reported as invalid.
                pathOK = false;
            }

            return pathOK;
        }

        /// <summary>
        /// Does nothing when Options is null. It adds an issue only when ParsingErrorList.Contains
        /// finds no equal entry, so repeated rule passes do not pile up the same error.
        /// </summary>
        private void AddParsingError(OptionInfo optionWithError, ParsingIssueType parsingIssueType)
        {
            if (Options != null)
            {
                ParsingIssue pe = new ParsingIssue(optionWithError.ShortName, optionWithError.LongName)
                {
                    ParsingIssueType = parsingIssueType
                };
                if (!Options.ParsingErrorList.Contains(pe))
                {
                    Options.ParsingErrorList.Add(pe);
                }
            }
        }

        /// <summary>
        /// Unlike AddParsingError, adds the entry without checking for an existing one.
        /// </summary>
        private void AddParsingInfo(OptionInfo optionWithInfo, ParsingIssueType parsingIssueType)
        {
            if (Options != null)
            {
                ParsingIssue pi = new ParsingIssue(optionWithInfo.ShortName, optionWithInfo.LongName)
                {
                    ParsingIssueType = parsingIssueType
                };
                Options.ParsingInfoList.Add(pi);
            }
        }
        #endregion


        #region Constructor

        /// <summary>
        /// Builds the option map from the options and settings once; args must be non-null because
        /// the enumerator asserts it, and the cursor starts before the first token.
        /// </summary>
        internal CLineParser(
            CommandLineOptionsBase options,
            CommandLineParserSettings settings,
            string[] args)
        {
            Options = options;
            Settings = settings;

            OptionInfoMap = Parser.OptionInfoMap.CreateMap(options, settings);

            CommandLineEnumerator = new CLineEnumerator(args);
        }


        #endregion
    }
}
