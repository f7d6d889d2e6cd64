/// <summary>
/// Sets a colour's alpha to the filter parameter times 255, rounded, and leaves its colour
/// components unchanged.
/// </summary>
internal class TransparentPaintCore : ColorFilter2
{
	public override BrushCore Apply(BrushCore color)
	{
		return new BrushCore(MathUtil.Round(255d * GetParameter().GetValue()), color);
	}

	protected override ColorFilter2 CreateNew()
	{
		return new TransparentPaintCore();
	}
}
