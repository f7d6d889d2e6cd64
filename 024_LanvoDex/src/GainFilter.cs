/// <summary>
/// Scales a color's lightness by the filter parameter's value and clamps it, keeping hue,
/// saturation and alpha; CreateEmpty returns a new GainFilter.
/// </summary>
internal class GainFilter : ColorFilter
{
      public override FilterColor Scale(FilterColor A_0)
    {
        return new FilterColor(A_0.GetHue(), A_0.GetSaturation(), ColorConvert.Clamp(A_0.GetLightness() * this.GetParameter().GetValue()), A_0.GetAlpha());
    }


      protected override ColorFilter CreateEmpty()
    {
        return new GainFilter();
    }
}
