/// <summary>
/// Wraps a FontSizeAdjustValue as a CSS property tagged PropertyType.MinWidth, built either from
/// parsed CSS terms or from a ready value.
/// </summary>
internal class MinWidthProperty : CssPropertyBase<FontSizeAdjustValue> {

        // Methods
        internal MinWidthProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth, term, terms)
        {
        }

        internal MinWidthProperty(FontSizeAdjustValue value)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.MinWidth, value)
        {
        }

        private MinWidthProperty()
        {
        }

        /// <summary>
        /// Returns a new instance from the parameterless private constructor, which passes no
        /// property type or value to the base.
        /// </summary>
        protected override CssPropertyBase<FontSizeAdjustValue> CreateInstance()
        {
            return new MinWidthProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static MinWidthProperty CreateDefault()   {
            // The default instance wraps whatever FontSizeAdjustValue.ixb returns.
            return new MinWidthProperty(FontSizeAdjustValue.ixb());
        }
}
