/*
 * Turns the tokens of a box-shadow CSS declaration into a BoxShadowValue through the PropertyBase2
 * base, which is given either the raw tokens or an already built value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.EntityFactory
{
    internal class BoxShadowParser : PropertyBase2<BoxShadowValue>
    {
        internal BoxShadowParser(CssToken provider, IList<CssToken> tokens)
            : base(PropertyType.BoxShadow, provider, tokens)
        { }

        internal BoxShadowParser(BoxShadowValue value)
            : base(PropertyType.BoxShadow, value)
        { }

        private BoxShadowParser()
            : base()
        { }

        internal override BoxShadowValue BuildValue(IList<CssToken> tokens)
        {
            // An empty token list is rejected with a CssParseException instead of yielding an
            // empty shadow.
            if (tokens.Count == 0)
            {
                throw new CssParseException(GetUnParsablePropertyException());
            }

            return new BoxShadowValue(tokens);
        }

        /// <summary>
        /// Gives the base class a blank instance through the private parameterless constructor.
        /// </summary>
        protected override PropertyBase2<BoxShadowValue> CreateEmpty()
        {
            return new BoxShadowParser();
        }

        public static BoxShadowParser CreateDefault()
        {
            // The default box-shadow is the BoxShadowNone value, not a parse of tokens.
            return new BoxShadowParser(BoxShadowValue.BoxShadowNone);
        }
    }
}
