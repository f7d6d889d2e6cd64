/*
 * Holds the overflow-x property as an Overflow value wrapped by CssStructValue, which supplies the
 * parsing. The default is Visible.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;


    internal class OverflowXProperty2 : CssStructValue<Overflow>
    {
        internal OverflowXProperty2(Token item, IList<Token> tokens)
            : base(PropertyType.OverflowX, item, tokens)
        {
        }
        internal OverflowXProperty2(Overflow item)
            : base(PropertyType.OverflowX, item)
        {
        }

        private OverflowXProperty2()
        {
        }

        /// <summary>
        /// Returns a blank instance of this concrete type, built with the private constructor.
        /// </summary>
        protected override CssPropertyValue<StructValue<Overflow>> CreateInstance()
        {
            return new OverflowXProperty2();
        }

        public static OverflowXProperty2 CreateDefault()
        {
            return new OverflowXProperty2(Overflow.Visible);
        }
}
