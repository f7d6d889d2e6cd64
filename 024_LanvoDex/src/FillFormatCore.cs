/// <summary>
/// Adds the filter parameter to the value Deflater reports as alpha, then rebuilds the colour from
/// Deflater while keeping the original alpha.
/// </summary>
internal class FillFormatCore : ColorFilter2
{
	public override BrushCore Apply(BrushCore color)
	{
		Deflater foreColor = new Deflater(color);
		foreColor.ChangeAlpha(foreColor.GetAlpha() + GetParameter().GetValue());
		return new BrushCore(color.GetAlpha(), foreColor.GetColor());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new FillFormatCore();
	}
}
