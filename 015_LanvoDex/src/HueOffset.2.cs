/// <summary>
/// Shifts the hue by adding the effect value to the hue read from ColorChannels, then rebuilds the
/// color while keeping the source alpha.
/// </summary>
internal class HueOffset : ColorEffect
    {
        public override Argb Apply(Argb color)
        {
            ColorChannels channels = new ColorChannels(color);
            channels.SetHue(channels.GetHue() + this.GetValue().ToDouble());
            return new Argb(color.Alpha(), channels.ToColor());
        }
    
        protected override ColorEffect CreateInstance()
        {
            return new HueOffset();
        }
    }
