/*
 * Returns a copy of the color whose fourth component is raised by MathUtil.ᜂ of 255 times the
 * factor from ᜂ().ᜀ().
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class AlphaTransform : sprᮭ
{
	public override ArgbColor Transform(ArgbColor color)
	{
		return new ArgbColor(color.ᜁ(), color.ᜃ(), color.ᜆ(), color.ᜄ() + MathUtil.ᜂ((255 * ᜂ().ᜀ())));
	}

	protected override sprᮭ Create()
	{
		return new AlphaTransform();
	}
}
