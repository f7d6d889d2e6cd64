// Document item as the layout files see it (owner of a LayoutBlock), written from its callers.

/// <summary>
/// An item that is laid out into <see cref="LayoutBlock"/>s: it keeps its layout data and draws the
/// background and decorations of the blocks it owns.
/// </summary>
internal interface LayoutElement2
{
	/// <summary>
	/// The layout data of the item; callers test it against the kind they expect (paragraph,
	/// tab, cell layout data ...).
	/// </summary>
	object GetLayoutInfo();

	void RenderBackground(FontResolver layouter, LayoutBlock block);

	void RenderDecorations(FontResolver layouter, LayoutBlock block);
}
