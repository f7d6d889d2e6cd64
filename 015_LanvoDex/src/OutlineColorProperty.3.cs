    /// <summary>
    /// Holds the outline color as an InheritableColor, created from name and value tokens or from a
    /// ready color, with CreateBlank giving an empty instance.
    /// </summary>
    internal class OutlineColorProperty : PropertyBase<InheritableColor>
    {
        internal OutlineColorProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor, nameToken, valueTokens)
        {
        }

        internal OutlineColorProperty(InheritableColor value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineColor, value)
        {
        }

        private OutlineColorProperty()
        {
        }

        protected override PropertyBase<InheritableColor> CreateBlank()
        {
            return new OutlineColorProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static OutlineColorProperty CreateDefault()
        {
            // The default color is an InheritableColor built over an empty token from
            // CssToken.CreateEmpty.
            return new OutlineColorProperty(new InheritableColor(CssToken.CreateEmpty()));
        }
    }
