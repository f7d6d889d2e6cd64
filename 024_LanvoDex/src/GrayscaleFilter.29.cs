    /// <summary>
    /// Represents an Black And White Component correction.
    /// </summary>
    internal class GrayscaleFilter : ColorFilter
    {
        public override Argb Apply(Argb A_0)
        {
            double luminance = 0.299 * A_0.ᜃ() + 0.587 * A_0.ᜆ() + 0.114 * A_0.ᜄ();
            return new Argb(A_0.ᜁ(), (int)luminance, (int)luminance, (int)luminance);
        }

        public override IFilter Copy()
        {
            return new GrayscaleFilter();
        }
    }
