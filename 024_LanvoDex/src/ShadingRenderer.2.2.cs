/// <summary>
/// Adds ColorMath.giw(255 × fqs().urz()) to a color's ltn value; the parameterless overload returns
/// a new instance.
/// </summary>
internal class ShadingRenderer : ColorTransform
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.ltn() + ColorMath.giw(255.0 * fqs().urz()), color);
	}

	protected override ColorTransform __n4e07408562bedb8b60ce05c1()
	{
		return new ShadingRenderer();
	}
}
