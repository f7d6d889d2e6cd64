class ColorOrCurrentColor : CssExpression
	{
        private readonly ColorValue cssColor;

        private readonly bool isCurrentColor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorOrCurrentColor"/> class with a pre-defined color.
        /// </summary>
        /// <param name="source">The source.</param>
        /// <param name="color">The initial value.</param>
        internal ColorOrCurrentColor(Token source, ColorValue color)
            : base(source)
        {
            isCurrentColor = false;
            cssColor = color;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ColorOrCurrentColor"/> class with the current color.
        /// </summary>
        /// <param name="source">The source.</param>
        internal ColorOrCurrentColor(Token source)
            : base(source)
        {
            isCurrentColor = true;
        }

        public bool IsCurrentColor()
        {
            return isCurrentColor;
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
            return IsCurrentColor() ? "CurrentColor"
                    : this.Source().Value;
        }
	}
