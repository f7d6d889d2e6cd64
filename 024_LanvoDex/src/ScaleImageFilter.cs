    /// <summary>
    /// Represents a brightness correction.
    /// </summary>
    internal class ScaleImageFilter : ColorTransform
    {
        public override Argb Apply(Argb A_0)
        {
            HslColor Pixel = new HslColor(A_0);
            // Multiplies Pixel.ᜃ() by ᜂ().ᜀ() and stores the product through Pixel.ᜀ, so 0.4 with
            // a factor of 1.5 gives 0.6.
            Pixel.ᜀ(Pixel.ᜃ() * ᜂ().ᜀ());
            return new Argb(A_0.ᜁ(), Pixel.ᜁ());
        }

        protected override ColorTransform Clone()
        {
            // There is no state to carry over.
            return new ScaleImageFilter();
        }
    }
