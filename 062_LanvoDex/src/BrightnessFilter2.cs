// The DrawingML shade colour step (a darker version of the colour: each channel scaled toward black in linear light),
// written from its callers: the colour-transform reader (015 PdfActionParser, the step after satOff, before tint =
// GammaTransform), RenderNode's darken fill modes ("darken modes dim by brightness") and ThemeColorPalette.CreateDarkerColor.
// It sits beside GammaTransform (the tint step) on the same ThickPathBase and uses the same linear-light conversions.
internal class BrightnessFilter2 : ThickPathBase
{
	public BrightnessFilter2()
	{
	}

	public BrightnessFilter2(ScaledValue thickness)
	{
		SetThickness(thickness);
	}

	public override ArgbColor Modify(ArgbColor color)
	{
		int red = ModifyComponent(color.Red);
		int green = ModifyComponent(color.Green);
		int blue = ModifyComponent(color.Blue);

		return new ArgbColor(color.Alpha, red, green, blue);
	}

	private int ModifyComponent(int component)
	{
		double converted = GammaCorrection.ToLinearComponent(component) * GetThickness().Value();

		return GammaCorrection.ToGammaByte(converted);
	}

	protected override ThickPathBase CreateInstance()
	{
		return new BrightnessFilter2();
	}
}
