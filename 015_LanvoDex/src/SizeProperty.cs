/*
 * Holds the size property as a PageDescriptor. The default is the PageDescriptor.CreateAuto value,
 * and CreateInstance returns an empty instance of this type.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;



    internal class SizeProperty : CssPropertyValue<PageDescriptor>
    {
        internal SizeProperty(Token item, IList<Token> tokens)
            : base(PropertyType.Size, item, tokens)
        {
        }
        internal SizeProperty(PageDescriptor item)
            : base(PropertyType.Size, item)
        {
        }

        private SizeProperty()
        {
        }

        internal override PageDescriptor ParseValue(IList<Token> tokens)
        {
            // The whole token list goes straight to PageDescriptor without a DeclarationValues
            // validation step, so reading every token is left to that type.
            return new PageDescriptor(tokens);
        }

        protected override CssPropertyValue<PageDescriptor> CreateInstance()
        {
            return new SizeProperty();
        }

        public static SizeProperty CreateDefault()
        {
            return new SizeProperty(PageDescriptor.CreateAuto);
        }
}
