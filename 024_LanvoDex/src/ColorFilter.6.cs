/*
 * Tints a color by replacing one channel with a value scaled from the current level.
 */
using Idl;

internal class ColorFilter : ChartPlaneBase
{
	public ColorFilter()
	{
	}

	public override Color Tint(Color A_0)
	{
		// Alpha, red and blue pass through; the third argument becomes 255 times the level, so
		// level 0.2 gives 51.
		return new Color(A_0.GetAlpha(), A_0.GetRed(), MathHelper.RoundToInt(255.0 * GetLevel().GetValue()), A_0.GetBlue());
	}

	protected override ChartPlaneBase CreateInstance()
	{
		return new ColorFilter();
	}
}
