/*
 * Typed Size property holding a PageProperty built from the token list. CreateInstance uses the
 * private constructor to make an empty instance.
 */
using System.Drawing;
using Microsoft.Win32;

namespace FenteRa
{
    internal class SizeProperty : TypedProperty<PageProperty>
    {
        
        internal SizeProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Size, token, values)
        {
        }

        internal SizeProperty(PageProperty value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Size, value)
        {
        }

        private SizeProperty()
        {
        }

        internal override PageProperty CreateValue(System.Collections.Generic.IList<TokenReader> values)
        {
            // Any token list, an empty one included, is passed straight to PageProperty.
            return new PageProperty(values);
        }

        protected override TypedProperty<PageProperty> CreateInstance()
        {
            return new SizeProperty();
        }

        public static SizeProperty Default
        {
            get
            {
                // A new property is built on each read, starting from
                // PageProperty.CreateDefault().
                return new SizeProperty(PageProperty.CreateDefault());
            }
        }
    }
}
