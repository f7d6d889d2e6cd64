    /// <summary>
    /// Represents a hue correction.
    /// </summary>
    internal class HueFilter : ColorFilter
    {
        private aac hue;

        /// <summary>
        /// Gets or sets the hue.
        /// </summary>
        public aac Hue
        {
            get
            {
                return hue;
            }
            set
            {
                hue = value;
            }
        }

        /// <summary>
        /// Converts the pixel to HslColor, changes it, then rebuilds an Argb.
        /// </summary>
        public override Argb Apply(Argb A_0)
        {
            HslColor Pixel = new HslColor(A_0);
            // Hue.ᜂ() is divided by 360.0 before it reaches Pixel.ᜂ, so 90 becomes 0.25 and 180
            // becomes 0.5.
            Pixel.ᜂ(Hue.ᜂ() / 360.0);
            // A_0.ᜁ() is taken from the input, and the rest comes from the adjusted HslColor.
            return new Argb(A_0.ᜁ(), Pixel.ᜁ());
        }

        public override IFilter Copy()
        {
            HueFilter di = new HueFilter();
            // The copy is given the same Hue value.
            di.Hue = Hue;
            return di;
        }
    }
