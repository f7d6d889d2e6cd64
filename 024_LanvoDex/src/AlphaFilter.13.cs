    /// <summary>
    /// Represents a transparency correction.
    /// </summary>
    internal class AlphaFilter : ColorTransform
    {
        public override Argb Apply(Argb A_0)
        {
            // Adds sprṌ.ᜂ of 255 times ᜂ().ᜀ() to A_0.ᜁ(), and passes A_0 itself as the second
            // constructor argument.
            return new Argb(A_0.ᜁ() +
                sprṌ.ᜂ(255 * ᜂ().ᜀ()), A_0);
        }
        protected override ColorTransform Clone()
        {
            // The class has no fields, so there is no state to copy.
            return new AlphaFilter();
            
        }
    }
