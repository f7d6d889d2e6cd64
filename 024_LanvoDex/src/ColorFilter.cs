/*
 * Keeps the input alpha and takes the other channels from a ColorTransform of the input set to the
 * current settings level.
 */
using LanvoDex.General.Render.ViewLayer;

internal class ColorFilter : ColorEffectBase
{
	public override Color Apply(Color color)
	{
		ColorTransform transform = new ColorTransform(color);
		transform.SetLevel(this.Settings().Level());
		return new Color(color.Alpha(), transform.Result());
	}

	protected override ColorEffectBase Clone()
	{
		return new ColorFilter();
	}

	public ColorFilter()
	{
	}
}
