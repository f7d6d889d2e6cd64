    /// <summary>
    /// Holds the nav-up value as a NavDirection, parsed from tokens or, only inside this class,
    /// built from a ready value.
    /// </summary>
    internal class NavUpProperty : PropertyBase<NavDirection>
    {
        internal NavUpProperty(CssToken nameToken, System.Collections.Generic.IList<CssToken> valueTokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, nameToken, valueTokens)
        {
        }

        private NavUpProperty(NavDirection value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, value)
        {
        }

        private NavUpProperty()
        {
        }

        /// <summary>
        /// Only the first value the ValueReader yields is wrapped, and it is passed to NavDirection
        /// with no type check here.
        /// </summary>
        internal override NavDirection ParseItems(System.Collections.Generic.IList<CssToken> tokens)
        {
            ValueReader reader = new ValueReader(GetOwner(), tokens);
            return new NavDirection(reader.FirstValue());
        }

        protected override PropertyBase<NavDirection> CreateBlank()
        {
            return new NavUpProperty();
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal static NavUpProperty CreateDefault()
        {
            // The default is NavDirection.npm(), passed through the private value constructor.
            return new NavUpProperty(NavDirection.npm());
        }
    }
