class ColorPropertyValue : CssExpression
	{
        private ColorValue cssColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyValue"/> class with specified color.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="color">The CSS color.</param>
        internal ColorPropertyValue(Token source, System.Drawing.Color color)
            : this(source, new ColorValue(color))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorPropertyValue"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        internal ColorPropertyValue(Token source, ColorValue color)
            : base(source)
        {
            cssColor = color;
        }

        public System.Drawing.Color Color()
        {
            return cssColor.GetEffectiveColor();
        }

        internal ColorValue ColorValue()
        {
            return cssColor;
        }

        protected override string BuildText()
        {
            return this.Source().Value;
        }
	}
