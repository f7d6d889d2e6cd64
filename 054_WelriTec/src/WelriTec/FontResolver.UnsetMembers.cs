// Written from their callers: members the built renderer (FontResolver) reads that nothing in any rendering sets,
// kept as plain values with their type's default, and the hidden-string constant of the justified-line drawer.
using System.Drawing;

internal partial class FontResolver
{
	// Read by FontResolver.CropImage (resample the drawn image) and FontResolver.RenderPicture (shape drawing flag); the renderings keep it as
	// ParagraphLayouter.cs Suspended (IsSuspended at both statements, ParagraphLayouter.15/.13), whose SetSuspended nothing calls.
	private bool suspended;

	internal bool emh()
	{
		return suspended;
	}
}

internal partial class LayoutContainer2
{
	// Read by FontResolver.RenderPicture (twins FontResolver.9.3 IsInTableCell, ParagraphLayouter.14/spr_.4.4 hashed); nothing sets it.
	private bool inTableCell;

	internal bool IsInTableCell()
	{
		return inTableCell;
	}
}

// The text FontResolver.DrawDistributedText trims from a field's text, as its twin spr_.5 (149/162/177) calls the host.
internal static class ControlChar
{
	internal static readonly string AnsiCharMovie = WelriTec.BookmarkStart.b("⨉", 3);
}

namespace WelriTec
{
	public partial class TableCell
	{
		// Read by FontResolver.CalculateParagraphBounds/.RenderTextRange/.DrawParagraphBorder (the cell's drawn box); only the out painter DocumentPainter.15 DrawCell sets it.
		internal RectangleF Bounds { get; set; }
	}
}

namespace WelriTec.Fields
{
	public partial class TextRange
	{
		// Read by FontResolver.RenderTextRange (twins FontResolver.6.3/.9.2, DocumentPainter.8, ParagraphLayouter.11); nothing sets it.
		internal bool IsAddForEmptyPara { get; set; }
	}

	public partial class DocPicture
	{
		// The crop as insets (fractions of the image's width and height), which FontResolver.RenderShape CreateShapeImage tests and
		// applies to the image bounds (twins FontResolver.8.3 GetCropMargins/Margins2, ParagraphLayouter.13); as CropRectangle cuts.
		internal RectInsets GetCropMargins()
		{
			return new RectInsets(CropFromLeft, CropFromRight, CropFromTop, CropFromBottom);
		}
	}
}

namespace WelriTec.Formatting
{
	public partial class Border
	{
		// Which side of its borders a border is (Borders sets it as it hands the side out). FontResolver.DrawCellBorders draws a
		// vertically merged cell's right border on every row when it is the borders' inside vertical line (twins FontResolver.21.3,
		// FontResolver.23.2 Border.ef.Vertical, ParagraphLayouter.24, DocumentPainter.17 BorderPositions.Vertical).
		internal enum ef
		{
			Left,
			Top,
			Bottom,
			Right,
			Horizontal,
			Vertical,
			DiagonalDown,
			DiagonalUp
		}

		internal ef BorderPosition { get; set; }
	}
}
