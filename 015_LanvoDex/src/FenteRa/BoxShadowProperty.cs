/*
 * Typed style property whose value is an rn built from a token list. CreateValue turns the tokens
 * into that value, CreateInstance supplies an empty object of this type, and Default wraps the
 * value returned by rn.ᜁ().
 */
using System.Windows;
using Microsoft.Win32;

namespace FenteRa
{
    internal class BoxShadowProperty : TypedProperty<rn>
    {
        internal BoxShadowProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopLeftRadius, token, values)
        {
        }

        internal BoxShadowProperty(rn value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BoxShadow, value)
        {
        }

        private BoxShadowProperty()
        {
        }

        internal override rn CreateValue(System.Collections.Generic.IList<TokenReader> values)
        {
            // An empty token list is rejected by throwing apy instead of producing a value.
            if (values.Count == 0)
            {
                throw new apy(ᜊ());
            }
            return new rn(values);
        }

        protected override TypedProperty<rn> CreateInstance()
        {
            return new BoxShadowProperty();
        }

        public static BoxShadowProperty Default
        {
            get
            {
                // Each read builds a new property and value rather than handing out a shared one.
                return new BoxShadowProperty(rn.ᜁ());
            }
        }
    }
}
