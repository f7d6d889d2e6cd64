// The element (widget) interface of the layout: a document item the FontResolver page renderer draws and measures.
using System.Drawing;

/// <summary>
/// A document item that the layout places and the page renderer draws: XmlParagraphItem2 and the shape class rendering ShapeItem.cs
/// implemented it (both out of the build), ITextRenderer extends it, the line fitters split text runs into pieces of it.
/// </summary>
internal interface DocElement
{
	/// <summary>
	/// Draws the item into the given laid-out block (ShapeItem.cs: painter.DrawObject(this, block)).
	/// </summary>
	void __n5feceb66ffc86f38d952786c(FontResolver painter, LayoutBlock block);

	/// <summary>
	/// Drawing step after the item's own drawing (empty in the items that implement it).
	/// </summary>
	void __n6b86b273ff34fce19d6b804e(FontResolver painter, LayoutBlock block);

	/// <summary>
	/// The size the item takes (ShapeItem.cs: painter.MeasureObject(this)).
	/// </summary>
	SizeF __nd4735e3a265e16eee03f5971(FontResolver painter);
}
