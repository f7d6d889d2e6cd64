/*
 * Holds the text-decoration-skip property as a TextDecorationSkip value wrapped by CssStructValue,
 * which supplies the parsing. The default is Objects, and CreateInstance supplies a blank instance
 * of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class TextDecorationSkipProperty : CssStructValue<TextDecorationSkip>
    {
        internal TextDecorationSkipProperty(Token item, IList<Token> tokens)
            : base(PropertyType.TextDecorationSkip, item, tokens)
        {
        }
        internal TextDecorationSkipProperty(TextDecorationSkip item)
            : base(PropertyType.TextDecorationSkip, item)
        {
        }

        private TextDecorationSkipProperty()
        {
        }

        protected override CssPropertyValue<StructValue<TextDecorationSkip>> CreateInstance()
        {
            return new TextDecorationSkipProperty();
        }

        public static TextDecorationSkipProperty CreateDefault()
        {
            return new TextDecorationSkipProperty(TextDecorationSkip.Objects);
        }
}
