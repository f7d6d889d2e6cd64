/// <summary>
/// Converts to HSL, replaces the level outright with the adjustment value, and keeps the original
/// alpha.
/// </summary>
internal class ScaleAdjuster : ColorAdjuster
{
	public override Color Transform(Color A_0)
	{
		HslColor hslColor = new HslColor(A_0);
		hslColor.SetLevel(Adjustment().Value());
		return new Color(A_0.Alpha(), hslColor.ToColor());
	}

	protected override ColorAdjuster Create()
	{
		return new ScaleAdjuster();
	}
}
