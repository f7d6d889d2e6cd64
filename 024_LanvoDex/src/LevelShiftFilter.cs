/// <summary>
/// Adds the source's value to a color's level through ColorChannel and rebuilds the color, keeping
/// the original alpha.
/// </summary>
internal class LevelShiftFilter : ColorFilter
{
	protected override ColorFilter Create()
	{
		return new LevelShiftFilter();
	}

	public override ColorValue Apply(ColorValue A_0)
	{
		ColorChannel ƈ = new ColorChannel(A_0);
		double num = ƈ.GetLevel() + GetSource().GetValue();
		ƈ.SetLevel(num);
		return new ColorValue(A_0.GetAlpha(), ƈ.ToColor());
	}
}
