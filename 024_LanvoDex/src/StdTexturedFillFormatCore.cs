/// <summary>
/// Multiplies the luminance reported by Deflater by the filter parameter and keeps the original
/// alpha; for example, a parameter of 0.5 halves the luminance.
/// </summary>
internal class StdTexturedFillFormatCore : ColorFilter2
{
	public override BrushCore Apply(BrushCore color)
	{
		Deflater foreColor = new Deflater(color);
		foreColor.ChangeLuminance(foreColor.GetLuminance() * GetParameter().GetValue());
		return new BrushCore(color.GetAlpha(), foreColor.GetColor());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new StdTexturedFillFormatCore();
	}
}
