/*
 * Multiplies one value of the color's ColorComponents form by the factor from ᜂ().ᜀ(), then
 * rebuilds the color, keeping its first part unchanged.
 */
using System.Drawing.Drawing2D;

internal class ComponentScaleTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		ColorComponents components = new ColorComponents(color);
		components.ᜂ(components.ᜂ() * ᜂ().ᜀ());
		return new ArgbColor(color.ᜁ(), components.ᜁ());
	}

	protected override sprᮭ Create()
	{
		return new ComponentScaleTransform();
	}
}
