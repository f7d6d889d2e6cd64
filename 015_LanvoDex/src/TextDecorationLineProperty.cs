/*
 * Holds the text-decoration-line property as a TextDecoration value. Parsing comes from
 * FlagPropertyBase rather than CssStructValue, which the neighboring enum properties use. The
 * default is None, and CreateInstance returns a blank instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class TextDecorationLineProperty : FlagPropertyBase<TextDecoration>
    {
        internal TextDecorationLineProperty(Token item, IList<Token> tokens)
            : base(PropertyType.TextDecorationLine, item, tokens)
        {
        }
        internal TextDecorationLineProperty(TextDecoration item)
            : base(PropertyType.TextDecorationLine, item)
        {
        }

        private TextDecorationLineProperty()
        {
        }

        protected override CssPropertyValue<StructValue<TextDecoration>> CreateInstance()
        {
            return new TextDecorationLineProperty();
        }

        public static TextDecorationLineProperty CreateDefault()
        {
            return new TextDecorationLineProperty(TextDecoration.None);
        }
}
