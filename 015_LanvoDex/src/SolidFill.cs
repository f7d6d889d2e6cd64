/*
 * Holds a ThemeColor that Resolve turns into a Color2 by looking it up through settings.ᜀ and then
 * resolving the returned CssValue against the same settings.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class SolidFill : sprᷭ
{
	public ThemeColor Color()
	{
		return color;
	}

	public void SetColor(ThemeColor value)
	{
		color = value;
	}

	protected override Color2 Resolve(ChartSourceSettings settings)
	{
		CssValue cssValue = settings.ᜀ(Color());
		return cssValue.ᜀ(settings, null);
	}

	public override CssValue Duplicate()
	{
		SolidFill copy = new SolidFill();
		copy.SetColor(Color());
		// The copy already has the color; ᜀ then receives the copy.
		ᜀ(copy);
		return copy;
	}
}
