/*
 * Stores a ThemeColor and renders it by letting the ColorContext resolve it, then rendering the
 * resolved value against the same context with a null second argument. Copy carries the ThemeColor
 * over and passes the copy to the inherited ᜀ.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal partial class ThemeColorFill : ColorValueBase
{
	public ThemeColor FillColor()
	{
		return this.fillColor;
	}

	public void SetFillColor(ThemeColor value)
	{
		this.fillColor = value;
	}

	protected override Argb Render(ColorContext context)
	{
		sprᵼ resolved = context.ᜀ(this.FillColor());
		return resolved.ᜀ(context, (sprᤢ)null);
	}

	public override sprᵼ Copy()
	{
		ThemeColorFill copy = new ThemeColorFill();
		copy.SetFillColor(this.FillColor());
		this.ᜀ(copy);
		return copy;
	}
}
