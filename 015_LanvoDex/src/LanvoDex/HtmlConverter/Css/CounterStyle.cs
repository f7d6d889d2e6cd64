/*
 * Holds one counter style definition: its system type, symbols, additive levels, prefix and
 * suffix, range limits and fallback name. Symbols and level names pass through an escape-decoding
 * helper as they are added. A style sheet is attached afterwards through SetStyleSheet, and
 * ResolveFallback needs it, because it looks up the fallback style there. Clone copies the lists
 * so that the copy and the original never share the symbol list or the level objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LanvoDex.HtmlConverter.Css
{
    internal class CounterStyle
    {
        #region types

        /// <summary>
        /// One additive level: a numeric weight paired with the text shown for it.
        /// </summary>
        internal class CounterLevel
        {
            private int index;
            private string name;

            public CounterLevel(int A_0, string A_1)
            {
                index = A_0;
                name = A_1;
            }

            public int Value
            { get { return index; } }

            public string Name
            { get { return name; } }

            /// <summary>
            /// Returns a new level with the same weight and text, so Clone never shares level
            /// objects between styles.
            /// </summary>
            internal CounterStyle.CounterLevel Clone()
            {
                return new CounterLevel(index, name);
            }
        }

        internal enum CounterStyleType
        {
            Repeating,
            Numeric,
            Alphabetic,
            Symbolic,
            Additive,
            NonRepeating,
            Override,
        }

        #endregion

        #region fields

        private string name;
        private CounterStyleType type;
        private int spacing;
        private List<string> symbols;
        private string prefix;
        private string suffix;
        private float min;
        private float max;
        private List<CounterLevel> levels; // it is needed the same order as defined!
        private string fallback;
        /// <summary>
        /// Left null until SetStyleSheet is called; ResolveFallback reads it without checking.
        /// </summary>
        private bqc sStyleSheet;

        /// <summary>
        /// Matches a backslash followed by 2 to 6 hex digits, but only after a character that is
        /// not a backslash, so an escape at the very start of the text is not matched.
        /// </summary>
        private static Regex unicodeRegex =
            new Regex(@"[^\\](\\[0-9a-fA-F]{2,6})", RegexOptions.Compiled);

        #endregion

        #region properties

        public CounterStyle(string counter_Name)
        {
            name = counter_Name;
            // Spacing starts at 1, and Min and Max start at negative and positive infinity, so a
            // new style has no range limit until one is set.
            spacing = 1;
            Symbols = new List<string>();
            min = Single.NegativeInfinity;
            max = Single.PositiveInfinity;
            levels = new List<CounterLevel>();
        }

        internal void SetStyleSheet(bqc styleSheet)
        {
            sStyleSheet = styleSheet;
        }

        public string Name
        {
            get { return name; }
        }

        internal bqc GetStyleSheet()
        {
            return this.sStyleSheet;
        }

        public CounterStyleType System
        {
            get { return type; }
            set { type = value; }
        }

        public int Spacing
        {
            get { return spacing; }
            set { spacing = value; }
        }

        internal void AddSymbols(params string[] asymbol)
        {
            for (int i = 0; i < asymbol.Length; i++)
            {
                var symbol = asymbol[i];
                symbols.Add(RemoveUnicodeControlChars(symbol));
            }
        }

        /// <summary>
        /// Builds the result only from regex matches: each match's text after its first character
        /// is parsed as hex and appended as one char. Text between matches is not copied, and input
        /// with no match gives an empty string.
        /// </summary>
        private static string RemoveUnicodeControlChars(string text)
        {
            StringBuilder copy = new StringBuilder();

            // remove unicode
            foreach (Match m in unicodeRegex.Matches(text))
            {
                copy.Append((char)Int32.Parse(m.Value.Substring(1),
                    NumberStyles.HexNumber));
            }
            return copy.ToString();
        }

        public List<string> Symbols
        {
            get { return symbols; }
            set { symbols = value; }
        }

        public string Prefix
        {
            get { return prefix; }
            set { prefix = value; }
        }

        public string Suffix
        {
            get { return suffix; }
            set { suffix = value; }
        }

        public float Min
        {
            get { return min; }
            set { min = value; }
        }

        public float Max
        {
            get { return max; }
            set { max = value; }
        }

        /// <summary>
        /// Expects the arguments as alternating pairs, an int weight then a string name, for
        /// example (1000, "M", 900, "CM"). Each pair becomes one level, in the order given.
        /// </summary>
        internal void AddLevels(params object[] alevels)
        {
            IEnumerator e = alevels.GetEnumerator();

            while (e.MoveNext())
            {
                int index = (int)e.Current;

                // Moves to the name half of the pair; the outer MoveNext then lands on the next
                // weight.
                e.MoveNext();
                string name = (string)e.Current;
                name = RemoveUnicodeControlChars(name);
                levels.Add(new CounterLevel(index, name));
            }
        }

        public List<CounterLevel> Levels
        {
            get { return levels; }
        }

        public string Fallback
        {
            get { return fallback; }
            set { fallback = value; }
        }

        #endregion

        #region functions

        internal CounterStyle Clone()
        {
            CounterStyle copy = new CounterStyle(this.name);

            copy.type = this.type;
            copy.spacing = this.spacing;

            // create new list with strings
            string[] ss = new string[symbols.Count];
            symbols.CopyTo(ss);
            copy.symbols.AddRange(ss);

            copy.prefix = this.prefix;
            copy.suffix = this.suffix;
            copy.min = this.min;
            copy.max = this.max;
            foreach (var level in levels)
            {
                copy.levels.Add(level.Clone());
            }

            copy.fallback = this.fallback;

            return copy;
        }

        public xb Fallback_Associated_Counter_Style
        {
            get { return xb.ᜀ(this); }
        }


        /// <summary>
        /// Uses the style sheet entry named by fallback, unless fallback is null or empty or the
        /// sheet's ᜁ check on it returns true. In those cases it uses the entry named by the
        /// computed default. Either way it returns that entry's Fallback_Associated_Counter_Style.
        /// </summary>
        public xb ResolveFallback()
        {
            int ea_mod = 14;
            return
            string.IsNullOrEmpty(fallback) || this.GetStyleSheet().ᜁ(fallback) ?
                this.GetStyleSheet().ᜀ(LanvoDex.Actions.PdfNamedAction.b("", ea_mod)).Fallback_Associated_Counter_Style
            :
                this.GetStyleSheet().ᜀ(fallback).Fallback_Associated_Counter_Style;
        }

        #endregion

    }
}
