    /// <summary>
    /// Multiplies only the second color component by the settings factor and clamps it, passing the
    /// other three through unchanged.
    /// </summary>
    internal class ScaledCopier : CopierBase
    {
        public override ColorComponents Scale(ColorComponents value)
        {
            return new ColorComponents(value.GetFirst(), ColorMath.Clamp(value.GetSecond() * GetSettings().GetFactor()), value.GetThird(), value.GetFourth());
        }
        protected override CopierBase CreateCopier()
        {
            // Returns a new instance of this same subclass, so copies keep the scaling behavior.
            return new ScaledCopier();
        }
    }
