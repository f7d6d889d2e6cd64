/*
 * Parses and holds the opacity property as a number value. The parse method accepts only a single
 * number token, clamps its value into the range 0 to 1, and throws CssSyntaxException for any
 * other token type or for a number that fails to parse. The static default holds 1.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

namespace LanvoDex.General.Paper.Css.Property
{
    /// <summary>
    /// Defines the "opacity" CSS property.
    /// </summary>
    internal class OpacityProperty : CssPropertyBase<CssNumberValue>
    {
        internal OpacityProperty(CssToken2 source, IList<CssToken2> terms)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, source, terms)
        {
        }

        internal OpacityProperty(CssNumberValue value)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.Opacity, value)
        {
        }

        private OpacityProperty()
        {
        }

        /// <summary>
        /// Reads the current token of the parser built over the terms and turns it into a clamped
        /// number value.
        /// </summary>
        internal override CssNumberValue __n6b86b273ff34fce19d6b804e(IList<CssToken2> terms)
        {
            CssLength3 number = default(CssLength3);
            var listIterator = new CssValueParser(jtl(), terms);
            listIterator.adxq();
            jtm(listIterator.adxp());

            switch (listIterator.adxo().zdu())
            {
                case TokenType.Number:
                    if (new NumberValueParser(true).__n5feceb66ffc86f38d952786c(listIterator.adxo(), out number))
                    {
                        // Out-of-range values are clamped rather than rejected: 1.5 becomes 1 and
                        // -0.2 becomes 0, both stored as plain numbers.
                        if (number.kdt() < 0f)
                        {
                            number = new CssLength3(0f, CssUnitType.Number);
                        }
                        else if (number.kdt() > 1f)
                        {
                            number = new CssLength3(1f, CssUnitType.Number);
                        }
                    }
                    else
                    {
                        throw new CssSyntaxException(listIterator.adxo());
                    }

                    break;
                default:
                    // Any token type other than Number is rejected, and the exception carries the
                    // offending token.
                    throw new CssSyntaxException(listIterator.adxo());
            }
            return new CssNumberValue(listIterator.adxo(), number);
        }

        protected override CssPropertyBase<CssNumberValue> __n6b86b273ff34fce19d6b804e()
        {
            return new OpacityProperty();
        }

        public static OpacityProperty afix()
        {
            // The default is 1, the upper end of the clamped range.
            return new OpacityProperty(new CssNumberValue(CssToken2.zdw(), new CssLength3(1f, CssUnitType.Number)));
        }
    }
}
