/// <summary>
/// Returns a copy of a color with its saturation multiplied by the parameter's value and passed
/// through ClampComponent, keeping hue, lightness and alpha unchanged, while CreateCopy returns a
/// new ScaleTransform.
/// </summary>
internal class ScaleTransform : ChartPlaneBase
{
    public ScaleTransform()
    {
    }

    public override Color Scale(Color color)
    {
        return new Color(color.GetHue(), LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.Renderers.DmlChartUtils.ClampComponent(color.GetSaturation() * GetParameter().GetValue()), color.GetLightness(), color.GetAlpha());
    }

    protected override ChartPlaneBase CreateCopy()
    {
        return new ScaleTransform();
    }
}
