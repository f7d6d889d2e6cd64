/// <summary>
/// Multiplies the saturation read from ColorChannels by the effect value and rebuilds the color
/// with the source alpha, so a value of 0 leaves no saturation.
/// </summary>
internal class SaturationModulation : ColorEffect
   {
       public override Argb Apply(Argb color)
       {
           ColorChannels channels = new ColorChannels(color);
           channels.SetSaturation(channels.GetSaturation() * this.GetValue().ToDouble());
           return new Argb(color.Alpha(), channels.ToColor());
       }
   
       protected override ColorEffect CreateInstance()
       {
           return new SaturationModulation();
       }
   }
