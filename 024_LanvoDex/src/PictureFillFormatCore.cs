/// <summary>
/// Replaces a colour's blue component with the filter parameter times 255, rounded, and keeps
/// alpha, red and green.
/// </summary>
internal class PictureFillFormatCore : ColorFilter2
{
	public override BrushCore Apply(BrushCore color)
	{
		return new BrushCore(color.GetAlpha(), color.GetRed(), color.GetGreen(), MathUtil.Round(255d * GetParameter().GetValue()));
	}

	protected override ColorFilter2 CreateNew()
	{
		return new PictureFillFormatCore();
	}
}
