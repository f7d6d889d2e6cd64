/*
 * Holds the speak property as a Speak value wrapped by CssStructValue, which supplies the parsing.
 * The default is Normal, and CreateInstance returns a blank instance of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class SpeakProperty : CssStructValue<Speak>
    {
        internal SpeakProperty(Token item, IList<Token> tokens)
            : base(PropertyType.Speak, item, tokens)
        {
        }
        internal SpeakProperty(Speak item)
            : base(PropertyType.Speak, item)
        {
        }

        private SpeakProperty()
        {
        }

        protected override CssPropertyValue<StructValue<Speak>> CreateInstance()
        {
            return new SpeakProperty();
        }

        public static SpeakProperty CreateDefault()
        {
            return new SpeakProperty(Speak.Normal);
        }
}
