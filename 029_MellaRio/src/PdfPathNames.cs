// Written from its callers (the workbook-to-PDF path): the sheet's hyperlink list under its callers' names
// (PageLayoutBuilder, PropertySet2, PackageWriter4, SheetXmlWriter5, RecordParser, Hyperlink4), the picture compression
// and the print drawing PageImageExporter asks for, the picture flips, format font and font-name setter the page renderer
// (ImageRenderer, PageSectionStack, AxisScale) calls.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

// The sheet's hyperlink list (RangeCollection.cs): its items under the names its callers use.
internal partial class RangeCollection
{
	internal Hyperlink GetHyperlink(int index)
	{
		return this[index];
	}

	internal Hyperlink GetItem(int index)
	{
		return this[index];
	}

	internal Hyperlink GetLink(int index)
	{
		return this[index];
	}

	internal Hyperlink ItemAt(int index)
	{
		return this[index];
	}

	// The book of the sheet that owns the list (null for a list without a sheet).
	internal WorkbookContext GetSheet()
	{
		Worksheet2 sheet = OwnerSheet;
		if (sheet == null)
		{
			return null;
		}
		return sheet.GetWorkbook();
	}
}

// The compression of the pictures of a PDF (the order of LanvoDex's internal PdfImageCompressionCore, whose 3, Flate, the
// exporter's twin passes).
internal enum PdfImageCompressionCore
{
	None,
	Rle,
	Lzw,
	Flate,
	Jpeg,
	Ccitt3,
	Ccitt4
}

internal partial class PdfWriterSettings
{
	internal PdfImageCompressionCore ImageCompression = PdfImageCompressionCore.Flate;

	public void SetCompression(PdfImageCompressionCore value)
	{
		ImageCompression = value;
	}
}

// The shape record (MS-ODRAW OfficeArtFSP) of a drawing's properties under the name the page renderer's picture
// pass calls it (ImageRenderer.BuildScaledPicture: get_Context().GetFlip()).
internal partial class ModelSerializer
{
	internal BorderFormat2 GetFlip() => Buffer();
}

// OfficeArtFSP's fFlipH (0x40) and fFlipV (0x80) bits of the record's flags.
internal partial class BorderFormat2
{
	internal bool IsFlippedHorizontally()
	{
		return (OptionFlags & 0x40) != 0;
	}

	internal bool IsFlippedVertically()
	{
		return (OptionFlags & 0x80) != 0;
	}
}

// The format's font under the two hashed names of CellFormat7.cs's adjacent ExistingRules() (the font held, amjl: the page
// renderer, the page-section stack) and Rules() (created from the workbook's default font when missing, amjm: AxisScale).
internal partial class CellFormat7
{
	internal FontInfo2 amjl() => ExistingRules();

	internal FontInfo2 amjm() => Rules();
}

// The GDI+ page painter as the print pass drives it (PageImageExporter.PrintPage, RenderPageBitmap): smooth output on
// request, and a page drawn into a rectangle of the printer's surface, scaled from its size in points.
internal partial class ChartPainter2
{
	internal bool HighQuality;

	private void ApplyQuality(Graphics graphics)
	{
		if (!HighQuality)
		{
			return;
		}
		graphics.SmoothingMode = SmoothingMode.AntiAlias;
		graphics.TextRenderingHint = TextRenderingHint.AntiAliasGridFit;
	}

	public void Draw(CanvasTarget page, SizeF pageSize, Graphics graphics, float x, float y, float width, float height)
	{
		GraphicsState state = graphics.Save();
		graphics.TranslateTransform(x, y);
		if (pageSize.Width > 0 && pageSize.Height > 0)
		{
			graphics.ScaleTransform(width / pageSize.Width, height / pageSize.Height);
		}
		Render(page, graphics);
		Complete();
		graphics.Restore(state);
	}
}

// The font name setter (FontInfo2.SetFontName) under the getter's name, as the page renderers call it.
internal partial class FontInfo2
{
	internal void FontName(string value) => SetFontName(value);

	// The page renderer's one-run cell (ImageRenderer.BuildCellLayout): the name read with vja() is kept, the cell format's font copied
	// over the run's (viv), its colour set, and the name put back (vja(name)).
	internal void vja(string value) => SetFontName(value);

	internal void viv(FontInfo2 source) => CopyFrom(source);
}
