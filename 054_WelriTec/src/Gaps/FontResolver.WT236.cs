// Written from its callers (TableLayoutEngine.14.2, the cell's minimum and line widths) for WT236 (session 28): the size a shape group
// takes, as the out renderer rendering DocumentPainter.9 MeasureObject(ShapeItem) gives it (its width and height; the twin
// TableCellLayout.r358 calls it rqy).
using System.Drawing;

internal partial class FontResolver
{
	internal SizeF MeasureObject(ShapeGroup2 shape)
	{
		return new SizeF(shape.Width(), shape.Height());
	}
}
