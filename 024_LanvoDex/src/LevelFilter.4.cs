/// <summary>
/// Replaces a color's level with the source's value through ColorChannel, keeping the original
/// alpha.
/// </summary>
internal class LevelFilter : ColorFilter
{
	protected override ColorFilter Create()
	{
		return new LevelFilter();
	}

	public override ColorValue Apply(ColorValue A_0)
	{
		ColorChannel ƈ = new ColorChannel(A_0);
		ƈ.SetLevel(GetSource().GetValue());
		return new ColorValue(A_0.GetAlpha(), ƈ.ToColor());
	}
}
