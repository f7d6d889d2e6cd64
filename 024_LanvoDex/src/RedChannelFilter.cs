/*
 * Keeps alpha, green and blue, and sets red to 255 times the settings level, converted to a byte
 * by ColorMath.ToByte.
 */
using LanvoDex.General.Render.ViewLayer;

internal class RedChannelFilter : ColorEffectBase
{
	public override Color Apply(Color color)
	{
		return new Color(color.Alpha(), ColorMath.ToByte(255.0 * this.Settings().Level()), color.Green(), color.Blue());
	}

	protected override ColorEffectBase Clone()
	{
		return new RedChannelFilter();
	}

	public RedChannelFilter()
	{
	}
}
