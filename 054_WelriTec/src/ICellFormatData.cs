/*
 * Cell layout contract with settable bounds, region, offsets, width and row and column indices,
 * plus read-only links to the surrounding boxes, the group and the document host.
 */
using System.Drawing;

internal interface ICellFormatData
{
	RectangleF Bounds { get; set; }

	RectangleF Region { get; set; }

	BoundsBox Owner { get; }

	BoundsBox Parent { get; }

	IElementHost Document { get; }

	BoundsBox Container { get; }

	BoundsGroup Range { get; }

	sprㄴ Shading { get; set; }

	float Top { get; set; }

	float Left { get; set; }

	float Width { get; set; }

	int ColumnIndex { get; set; }

	int RowIndex { get; set; }
}
