/// <summary>
/// Rotates hue halfway around the HSL circle and wraps past 1, so 0.7 becomes 0.2, then converts
/// back to ARGB.
/// </summary>
internal class ComplementaryHueTransform : HueTransform{ 
	 public override ArgbColor Process(ArgbColor color) {

		 HslColor hsl = new HslColor(color); double hue = hsl.GetHue() + 0.5; if(hue > 1d) { hue--; } hsl.SetHue(hue);return hsl.ToArgb();
	}public override ColorTransform Clone() { return new ComplementaryHueTransform();}}
