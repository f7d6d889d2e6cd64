    /// <summary>
    /// Holds the resize setting as an enum-backed property whose stored value is a
    /// StructValueNode&lt;Resize&gt;, as the return type of CreateBlank shows.
    /// </summary>
    internal class ResizeProperty : EnumPropertyBase<LanvoDex.General.Paper.Css.Model.Resize>
    {
        internal ResizeProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Resize, nameToken, valueTokens)
        {
        }

        /// <summary>
        /// Takes the enum value directly, so CreateDefault needs no token parsing.
        /// </summary>
        internal ResizeProperty(LanvoDex.General.Paper.Css.Model.Resize value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Resize, value)
        {
        }

        private ResizeProperty()
        {
        }

        protected override PropertyBase<StructValueNode<LanvoDex.General.Paper.Css.Model.Resize>> CreateBlank()
        {
            return new ResizeProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static ResizeProperty CreateDefault()
        {
            // The default is Resize.None, passed through the enum-value constructor and tagged
            // PropertyType.Resize.
            return new ResizeProperty(LanvoDex.General.Paper.Css.Model.Resize.None);
        }
    }
