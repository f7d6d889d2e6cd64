/// <summary>
/// Keeps ltn, lto and ltq and replaces the third component with ColorMath.giw of ltp times
/// fqs().urz(). The protected override returns a new instance.
/// </summary>
internal class ThirdChannelScaler : ColorTransform
{
	public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor color)
	{
		return new ArgbColor(color.ltn(), color.lto(), ColorMath.giw(color.ltp() * fqs().urz()), color.ltq());
	}

	protected override ColorTransform __n4e07408562bedb8b60ce05c1()
	{
		return new ThirdChannelScaler();
	}
}
