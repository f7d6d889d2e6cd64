/*
 * Holds the word-break property as a WordBreak value wrapped by CssStructValue, which supplies the
 * parsing. The default is Normal, and CreateInstance returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class WordBreakProperty : CssStructValue<WordBreak>
    {
        internal WordBreakProperty(Token item, IList<Token> tokens)
            : base(PropertyType.WordBreak, item, tokens)
        {
        }
        internal WordBreakProperty(WordBreak item)
            : base(PropertyType.WordBreak, item)
        {
        }

        private WordBreakProperty()
        {
        }

        protected override CssPropertyValue<StructValue<WordBreak>> CreateInstance()
        {
            return new WordBreakProperty();
        }

        public static WordBreakProperty CreateDefault()
        {
            return new WordBreakProperty(WordBreak.Normal);
        }
}
