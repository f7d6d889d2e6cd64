/*
 * Holds the orphans property as a number. Token lists are parsed into a NumberProperty that wraps
 * a unitless CssLength. CreateDefault builds the value used when nothing is declared, and
 * CreateInstance gives the base class an empty instance of this type.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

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

        /// <summary>
        /// An integer; any other token is rejected.
        /// </summary>
        internal override NumberProperty ParseValue(IList<Token> tokens)
        {
            // Validate runs before FirstValue is read, and only that first value is examined after
            // this point.
            DeclarationValues values = new DeclarationValues(Reader(), tokens);
            values.Validate();
            if (values.FirstValue.Kind != TokenType.Integer)
            {
                throw new UnexpectedTokenException(values.FirstValue);
            }
            int value;
            // An Integer token can still fail here if it does not fit in Int32, for example a
            // value too large for int, so overflow is reported as the same unexpected-token error.
            if (!int.TryParse(values.FirstValue.RawValue, out value))
            {
                throw new UnexpectedTokenException(values.FirstValue);
            }
            return new NumberProperty(values.FirstValue, new CssLength(value, CssUnitType.Number));
        }

        protected override CssPropertyValue<NumberProperty> CreateInstance()
        {
            return new OrphansProperty();
        }

        public static OrphansProperty CreateDefault()
        {
            // The default is 2 unitless lines, and it carries an empty token because it does not
            // come from parsed source.
            return new OrphansProperty(new NumberProperty(Token.CreateEmpty(), new CssLength(2, CssUnitType.Number)));
        }
}
