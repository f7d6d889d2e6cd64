/*
 * Gets the sprᮙ that context.ᜀ returns for Color, then resolves it with the same context and a
 * null sprᡬ.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : hs
{
	public ThemeColor Color
	{
		get
		{
			return gcs;
		}
		set
		{
			gcs = value;
		}
	}

	protected override sprẮ Resolve(spr᱄ context)
	{
		sprᮙ fill = context.ᜀ(Color);
		return fill.ᜀ(context, (sprᡬ)null);
	}

	public override sprᮙ Clone()
	{
		ThemeColorFill copy = new ThemeColorFill();
		copy.Color = Color;
		ᜀ(copy);
		return copy;
	}
}
