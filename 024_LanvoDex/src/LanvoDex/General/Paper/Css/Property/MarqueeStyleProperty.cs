/*
 * Represents the marquee-style property as a MarqueeStyle enumeration value, built either from
 * parsed tokens or from a given value, with Scroll as its default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

namespace LanvoDex.General.Paper.Css.Property
{
    /// <summary>
    /// Defines the "marquee-style" CSS property.
    /// </summary>
    internal class MarqueeStyleProperty : EnumPropertyBase<MarqueeStyle>
    {
        internal MarqueeStyleProperty(CssToken2 source, IList<CssToken2> terms)
            : base(PropertyType.MarqueeStyle, source, terms)
        {
        }

        internal MarqueeStyleProperty(MarqueeStyle value)
            : base(PropertyType.MarqueeStyle, value)
        {
        }

        private MarqueeStyleProperty()
        {
        }

        /// <summary>
        /// Returns a blank instance made through the private constructor, so no property type or
        /// value is passed to the base.
        /// </summary>
        protected override CssPropertyBase<EnumValue<MarqueeStyle>> __n6b86b273ff34fce19d6b804e()
        {
            return new MarqueeStyleProperty();
        }

        public static MarqueeStyleProperty afiz()
        {
            return new MarqueeStyleProperty(MarqueeStyle.Scroll);
        }
    }
}
