internal partial class ElementFactory
{
	/// <summary>
	/// Returns a PlotContext for ElementKind.Plot and a SheetPreview for every other kind, each
	/// built from the given font and color.
	/// </summary>
	public static ElementBase Create(ElementKind kind, System.Drawing.Font font, System.Drawing.Color color)
	{
		if (kind == ElementKind.Plot)
		{
			return new PlotContext(font, color);
		}
		return new SheetPreview(font, color);
	}
}
