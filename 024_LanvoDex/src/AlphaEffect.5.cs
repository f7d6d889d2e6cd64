/// <summary>
/// Replaces a colour's green component with the filter parameter times 255, rounded, and keeps its
/// alpha, red and blue.
/// </summary>
internal class AlphaEffect : ColorFilter2
{
	public override BrushCore Apply(BrushCore color)
	{
		return new BrushCore(color.GetAlpha(), color.GetRed(), MathUtil.Round(255d * GetParameter().GetValue()), color.GetBlue());
	}

	protected override ColorFilter2 CreateNew()
	{
		return new AlphaEffect();
	}
}
