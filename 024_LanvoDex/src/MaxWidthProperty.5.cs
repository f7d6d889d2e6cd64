    /// <summary>
    /// Models the MaxWidth CSS property holding a CssLengthValue, created from tokens, from a ready
    /// value, or as a blank instance returned by a protected override.
    /// </summary>
    internal class MaxWidthProperty: CssPropertyBase2<CssLengthValue>
    {
        #region Constructors
        /// <summary>
        /// Hands the element type token and declaration tokens to the base with
        /// PropertyType.MaxWidth, so every instance carries that kind.
        /// </summary>
        internal MaxWidthProperty(CssToken hElementType, System.Collections.Generic.IList<CssToken> hStyleDeclarations)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, hElementType, hStyleDeclarations)
        {
        }
        internal MaxWidthProperty(CssLengthValue hValue)
            : base(LanvoDex.General.Paper.Css.Model.PropertyType.MaxWidth, hValue)
        {
        }
        /// <summary>
        /// Within this class, only the override below calls this constructor.
        /// </summary>
        private MaxWidthProperty()
        {
        }
        #endregion

        #region Properties
        protected override  CssPropertyBase2<CssLengthValue> __n6b86b273ff34fce19d6b804e()
        {
            return new MaxWidthProperty();
        }
        /// <summary>
        /// Static helper that wraps the value returned by CssLengthValue.ysp() in a new
        /// MaxWidthProperty.
        /// </summary>
        static public MaxWidthProperty ahis()
        {
            return new MaxWidthProperty(CssLengthValue.ysp());
        }
        #endregion
    }
