using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

    /// <summary>
    /// CSS orphans, holding a plain number.
    /// </summary>
    internal class OrphansProperty : CssPropertyValue<NumberProperty>
    {
        internal OrphansProperty(Token item, IList<Token> tokens)
            : base(PropertyType.Orphans, item, tokens)
        {
        }
        internal OrphansProperty(NumberProperty item)
            : base(PropertyType.Orphans, item)
        {
        }

        private OrphansProperty()
        {
        }

        protected override CssPropertyValue<NumberProperty> CreateInstance64()
        {
            return new OrphansProperty();
        }

        /// <summary>
        /// The default is 2, a unitless number with an empty source token.
        /// </summary>
        public static OrphansProperty CreateDefault()
        {
            return new OrphansProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(2, CssUnitType.Number)));
        }
}
