/// <summary>
/// Multiplies the fourth channel by fqs.urz through ColorMath.giw, keeps the other three channels,
/// and clones itself as a new instance.
/// </summary>
internal class AlphaColorTransform : ColorTransform
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.ltn, color.lto, color.ltp, ColorMath.giw((double)color.ltq * this.fqs.urz));
	}

	protected override ColorTransform __n4e07408562bedb8b60ce05c1()
	{
		return new AlphaColorTransform();
	}
}
