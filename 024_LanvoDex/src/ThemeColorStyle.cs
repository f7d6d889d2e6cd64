internal partial class ThemeColorStyle : BaseStyle
{
	[System.Runtime.CompilerServices.SpecialName]
	public LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor GetPaletteColor()
	{
		return paletteColor;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void SetPaletteColor(LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor color)
	{
		paletteColor = color;
	}

	protected override AlignmentMode ResolveStyle(StyleContext context)
	{
		// The context picks a visitor for the stored theme color, and that visitor's Process
		// result, called with no value copy, becomes the resolved alignment.
		IShapeVisitor visitor = context.GetVisitor(GetPaletteColor());
		return visitor.Process(context, (ICssValueCopy)null);
	}

	public override IShapeVisitor Clone()
	{
		ThemeColorStyle copy = new ThemeColorStyle();
		// The clone gets the same theme color first, and then the base properties are copied onto
		// it.
		copy.SetPaletteColor(GetPaletteColor());
		CopyBaseProperties(copy);
		return copy;
	}
}
