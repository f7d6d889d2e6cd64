/// <summary>
/// Brightens a colour by adding the thickness value to its HSL lightness, keeping the original
/// alpha.
/// </summary>
internal class OffsetLayout : ThickPathBase {
	public override ArgbColor Modify(ArgbColor color)
	{
		HslColor hsl = new HslColor(color);
		hsl.SetLightness(hsl.Lightness + GetThickness().Value());
		return new ArgbColor(color.Alpha, hsl.ToRgb());
	}

	protected override ThickPathBase CreateInstance()
	{
		return new OffsetLayout();
	}

	public OffsetLayout()
	{
	}
}
