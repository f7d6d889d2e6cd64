// The HSL colour (062 HslColor) under the accessor names its callers in the other renderings use (colour filters and transforms: hsl.SetHue(hsl.GetHue() + x), new ArgbColor(alpha, hsl.ToColor()), components.Luminance(components.Luminance() * x)).
internal partial class HslColor
{
    public ArgbColor ToColor() { return ToRgb(); }
    public double GetHue() { return Hue; }
    public void SetHue(double value) { Hue = value; }
    public double GetSaturation() { return Saturation; }
    public void SetSaturation(double value) { Saturation = value; }
    public double GetLightness() { return Lightness; }
    public void SetLightness(double value) { Lightness = value; }

    // Luminance and brightness modulation/offset (GainFilter.2, _.2.cs, BrightnessFilter.4, OffsetFilter.2) act on the lightness.
    public double GetLuminance() { return Lightness; }
    public void SetLuminance(double value) { Lightness = value; }
    public double Luminance() { return Lightness; }
    public void Luminance(double value) { Lightness = value; }
    public double GetBrightness() { return Lightness; }
    public void SetBrightness(double value) { Lightness = value; }
}
