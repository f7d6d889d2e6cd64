internal partial class ThemeColorStyle : ud
{
	public global::LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor ThemeColor
	{
		get { return this.kbw; }
		set { this.kbw = value; }
	}

	protected override TextStyle ᜀ(sprᷴ context)
	{
		// The style is produced by the object that the context resolves this theme color to.
		uc resolved = context.ᜀ(this.ThemeColor);
		return resolved.ᜀ(context, (sprᯅ)null);
	}

	public override uc ᜀ()
	{
		ThemeColorStyle copy = new ThemeColorStyle();
		// The copy gets the theme color before this.ᜀ receives it.
		copy.ThemeColor = this.ThemeColor;
		this.ᜀ((ud)copy);
		return copy;
	}
}
