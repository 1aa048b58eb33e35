/*
 * Walks a fixed array of command-line tokens with one index that starts before the first element
 * and can stop one past the last. MoveNext, MovePrevious and Reset change that index, bounded by
 * the array length captured at construction. Current and Next read the array at and after the
 * index. Both throw a ParseException wrapping InvalidOperationException when the index is before
 * the start or past the end. MovePrevious lets a caller step back onto the last element after
 * MoveNext has run off the end.
 */
#region Using Directives

using System;

#endregion


namespace Parser
{
    internal sealed class CLineEnumerator
    {
        #region Private member fields


        /// <summary>
        /// Held by reference; nothing in this class writes to its elements.
        /// </summary>
        private string[]    _arguments = null;

        /// <summary>
        /// -1 means before the first element; reads are valid only while 0 &lt;= _index &lt;
        /// _endIndex.
        /// </summary>
        private int         _index     = -1;
        /// <summary>
        /// Fixed to the array length at construction; the index can reach this value (one past the
        /// end) but MoveNext never pushes it further.
        /// </summary>
        private int         _endIndex  =  0;


        #endregion


        #region Private Properties


        private string[] Arguments
        {
            get
            {
                return _arguments;
            }
            set
            {
                _arguments = value;
            }
        }

        private int Index
        {
            get
            {
                return _index;
            }
            set
            {
                _index = value;
            }
        }
        private int EndIndex
        {
            get
            {
                return _endIndex;
            }
            set
            {
                _endIndex = value;
            }
        }


        #endregion


        #region Public Properties

        internal string Current
        {
            get
            {
                if (Index == -1)
                {
                    throw new ParseException(new InvalidOperationException());
                }

                if (Index >= EndIndex)
                {
                    throw new ParseException(new InvalidOperationException());
                }


                return Arguments[Index];
            }
        }

        internal string Next
        {
            get
            {
                if (Index == -1)
                {
                    throw new ParseException(new InvalidOperationException());
                }

                // Once past the end, Next throws like Current.
                if (Index >= EndIndex)
                {
                    throw new ParseException(new InvalidOperationException());
                }


                // On the last element there is no following token, so null is returned instead of
                // reading past the array.
                if (IsLast)
                {
                    return null;
                }
                else
                {
                    return Arguments[Index + 1];
                }
            }
        }

        internal bool IsLast
        {
            get
            {
                // For an empty array EndIndex - 1 is -1, so this is already true before any
                // MoveNext.
                if (Index == (EndIndex - 1))
                {
                    return true;
                }

                return false;
            }
        }


        #endregion


        #region Public Methods

        internal bool MovePrevious()
        {
            // Stepping back from the first element or from before the start throws, so a caller
            // can only step back after moving beyond index 0.
            if (Index <= 0)
            {
                throw new ParseException(new InvalidOperationException());
            }

            // From one past the end (Index == EndIndex) this steps back onto the last element and
            // returns true; ParseNextArguments relies on this after MoveNext has returned false.
            if (Index <= EndIndex)
            {
                --Index;

                if (Index > EndIndex)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        internal bool MoveNext()
        {
            // Example with two tokens: calls move the index from -1 to 0 (true), 0 to 1 (true) and
            // 1 to 2 (false); further calls leave it at 2 and return false.
            if (Index < EndIndex)
            {
                ++Index;

                if (Index >= EndIndex)
                {
                    return false;
                }

                return true;
            }

            return false;
        }

        internal void Reset()
        {
            // Only the index is rewound; the array and EndIndex stay as set by the constructor.
            Index = -1;
        }

        #endregion


        #region Constructors
        internal CLineEnumerator(string[] arguments)
        {
            // Checked before arguments.Length is read below, which would throw on null.
            Assert.NotNull<string[]>(arguments, "value");

            Index    = -1;
            EndIndex = arguments.Length;
            Arguments = arguments;
        }
        #endregion
    }
}
