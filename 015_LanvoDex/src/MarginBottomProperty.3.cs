    /// <summary>
    /// Holds the bottom-margin value as a BoxEdgeValue, built either from the raw name and value
    /// tokens or from a ready value, both tagged PropertyType.MarginBottom.
    /// </summary>
    internal class MarginBottomProperty : PropertyBase<BoxEdgeValue>
    {
        internal MarginBottomProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, nameToken, valueTokens)
        {
        }

        internal MarginBottomProperty(BoxEdgeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginBottom, value)
        {
        }

        private MarginBottomProperty()
        {
        }

        protected override PropertyBase<BoxEdgeValue> CreateBlank()
        {
            return new MarginBottomProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        public static MarginBottomProperty CreateDefault()
        {
            // The default wraps BoxEdgeValue.nps() through the value constructor, and
            // MarginProperty uses it for its default items.
            return new MarginBottomProperty(BoxEdgeValue.nps());
        }
    }
