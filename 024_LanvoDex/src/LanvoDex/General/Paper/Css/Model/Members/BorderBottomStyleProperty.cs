/*
 * Represents the border-bottom-style CSS property, whose value is a BorderStyle. Every constructor
 * that calls the base passes PropertyType.BorderBottomStyle, together with either CSS values or a
 * BorderStyle, and Default starts the property at None.
 */
using System.Collections.Generic;
namespace LanvoDex.General.Paper.Css.Model.Members
{
    internal class BorderBottomStyleProperty : LanvoDex.General.Paper.Css.Model.Members.CssProperty<LanvoDex.General.Paper.Css.Model.BorderStyle>
    {
        /// <summary>
        /// Builds the property from one CssValue plus a list of further CssValue entries.
        /// </summary>
        internal BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.Members.CssValue A_0, System.Collections.Generic.IList<LanvoDex.General.Paper.Css.Model.Members.CssValue> A_1)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, A_0, A_1)
        {
        }
        /// <summary>
        /// Private, so only this class can call it; here that is CreateInstance.
        /// </summary>
        private BorderBottomStyleProperty()
        {
        }
        internal BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle A_0)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderBottomStyle, A_0)
        {
        }
        /// <summary>
        /// Returns an empty instance of this exact type, typed as CssProperty2 over
        /// ValueBox&lt;BorderStyle&gt;.
        /// </summary>
        protected override LanvoDex.General.Paper.Css.Model.Members.CssProperty2<LanvoDex.General.Paper.Css.Model.Members.ValueBox<LanvoDex.General.Paper.Css.Model.BorderStyle>> CreateInstance()
        {
            return new LanvoDex.General.Paper.Css.Model.Members.BorderBottomStyleProperty();
        }
        [System.Runtime.CompilerServices.SpecialName]
        public static LanvoDex.General.Paper.Css.Model.Members.BorderBottomStyleProperty Default()
        {
            // The default border style is None.
            return new LanvoDex.General.Paper.Css.Model.Members.BorderBottomStyleProperty(LanvoDex.General.Paper.Css.Model.BorderStyle.None);
        }
    }
}
