namespace LanvoDex
{
    /// <summary>
    /// Adjusts the color channels of a color by the factor of its color source.
    /// </summary>
    internal class TintColorFunction : ColorFunction
    {
        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public TintColorFunction()
        {

        }

        /// <summary>
        /// Constructor. Parameter holds the source of the adjustment factor.
        /// </summary>
        /// <param name="declaration"></param>
        public TintColorFunction(ColorSource declaration)//Set the declaration.
        {
            this.SetSource(declaration);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Method. Applies the adjustment to the specified color.
        /// </summary>
        /// <param name="input">the specified color.</param>
        /// <returns>the calculated result.</returns>
        public override Color ApplyToColor(Color input)
        {
            int r = this.ApplyToComponent(input.GetR());//R value
            int g = this.ApplyToComponent(input.GetG());//G value
            int b = this.ApplyToComponent(input.GetB());//B value

            //The alpha value is kept.
            return new Color(input.GetA(), r, g, b);

        }

        private int ApplyToComponent(int i)
        {
            // The blend math works on a unit value, not a byte.
            double d = ColorConvert.ToUnit(i);
            // The factor is read again for each channel, once per call.
            double VAL = this.GetSource().GetValue();

            #region
            // Zero and below take the darkening branch, and so does NaN, since the comparison is
            // false for it. For example, VAL = -0.5 halves the channel (0.8 becomes 0.4), VAL = -1
            // gives 0, and VAL = 0 leaves it unchanged.
            if (!(VAL > 0))
            {
                d *= 1 + VAL;
            }
            else
            {
                // This blends the channel toward 1. For example, VAL = 0.25 and d = 0.2 give 0.05
                // + 0.75 = 0.8.
                d = d * VAL + (1 - VAL);
            }
            #endregion


            return ColorConvert.ToByte(d);

        }

        #endregion

        #region override
        protected override ColorFunction Clone()
        {
            return new TintColorFunction();
        }
        #endregion
    }
}
