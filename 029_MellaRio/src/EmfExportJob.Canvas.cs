// Written from its callers: EmfExportJob as the object a canvas registers with and renders (RangeImageExporter, EmfExportFactory;
// as its twin ExportJob); the merged areas and horizontal alignment of the sheet-to-image renderer (SheetImageRenderer.2.cs DrawSheet/DrawCellContent).
// GlyphInfo: the glyph metrics TextMetrics.ComputeGlyphMetrics and TextMeasurer.RenderGlyph return (TextLayout.2 reads its Width).
using System.Drawing;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;

#if MELLARIO_RANGEIMAGE_A
internal partial class EmfExportJob
{
	void IObjectReference.Register(Canvas canvas)
	{
		SetContext(canvas);
	}

	void IObjectReference.Render()
	{
		Export();
	}
}
#endif

internal partial class WorksheetImageRenderer
{
	// Calls the drawer once for each merged area of the sheet that overlaps the drawn block; row/column are the block's
	// first row and column (the origin the drawer places the area against).
	private void ForEachMergedRange(XlsWorksheet sheet, int firstRow, int firstColumn, int lastRow, int lastColumn, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths, PictureDrawer drawer)
	{
		MergedCellsCollection mergedCells = sheet.MergeCells;
		if (mergedCells == null)
		{
			return;
		}
		foreach (Rectangle area in mergedCells.GetMergedRectangles())
		{
			// The areas are kept 0-based with Right/Bottom the last column/row.
			if (area.Y + 1 > lastRow || area.Bottom + 1 < firstRow || area.X + 1 > lastColumn || area.Right + 1 < firstColumn)
			{
				continue;
			}
			drawer(sheet, mergedCells.ToCellRange(area), firstRow, firstColumn, graphics, rowHeights, columnWidths);
		}
	}

	// The merged area's first cell fills the whole area.
	private void DrawMergedRangeBackground(XlsWorksheet sheet, MergeCellsRecord.CellRange2 range, int row, int column, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		MigratedRange cell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
		cell.ResetRowColumn(range.GetTop() + 1, range.GetLeft() + 1);
		DrawCellBackground(cell, GetMergedBounds(range, row, column, rowHeights, columnWidths), graphics);
	}

	// The merged area's first cell draws its text and borders over the whole area.
	private void DrawMergedRangeContent(XlsWorksheet sheet, MergeCellsRecord.CellRange2 range, int row, int column, Graphics graphics, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		MigratedRange cell = new MigratedRange((AppHost)sheet.AppImplementation, sheet);
		cell.ResetRowColumn(range.GetTop() + 1, range.GetLeft() + 1);
		Rectangle bounds = GetMergedBounds(range, row, column, rowHeights, columnWidths);
		DrawCell(cell, bounds, bounds, graphics);
	}

	// The area's bounds in the image whose top left cell is (firstRow, firstColumn); an area starting above or left of
	// the block gets a negative offset.
	private static Rectangle GetMergedBounds(MergeCellsRecord.CellRange2 range, int firstRow, int firstColumn, PrefixSumTable rowHeights, PrefixSumTable columnWidths)
	{
		int top = range.GetTop() + 1;
		int bottom = range.GetBottom() + 1;
		int left = range.GetLeft() + 1;
		int right = range.GetRight() + 1;
		int x = left >= firstColumn ? columnWidths.RangeSum(firstColumn, left - 1) : -columnWidths.RangeSum(left, firstColumn - 1);
		int y = top >= firstRow ? rowHeights.RangeSum(firstRow, top - 1) : -rowHeights.RangeSum(top, firstRow - 1);
		return new Rectangle(x, y, columnWidths.RangeSum(left, right), rowHeights.RangeSum(top, bottom));
	}

	// General alignment: rotated-vertical text centred, numbers (not text-formatted) right, the rest left.
	private StringAlignment GetHorizontalAlignment(IExtendedFormat format, IXLSRange cell)
	{
		switch (format.HorizontalAlignment)
		{
		case HorizontalAlignType.General:
			if (format.Rotation == 255)
			{
				return StringAlignment.Center;
			}
			if (!cell.HasNumber && (!cell.HasFormula || cell.FormulaStringValue != null || cell.HasFormulaErrorValue || cell.HasFormulaBoolValue))
			{
				return StringAlignment.Near;
			}
			CellNumberFormat numberFormat = (cell.Worksheet.Workbook as XlsWorkbook).InnerFormats[format.NumberFormatIndex];
			return numberFormat.GetFormatType(cell.NumberValue) == CellFormatType.Text ? StringAlignment.Near : StringAlignment.Far;
		case HorizontalAlignType.Center:
		case HorizontalAlignType.CenterAcrossSelection:
			return StringAlignment.Center;
		case HorizontalAlignType.Right:
			return StringAlignment.Far;
		default:
			return StringAlignment.Near;
		}
	}
}

// The metrics of one glyph at a pixel size, as TextMetrics.ComputeGlyphMetrics and TextMeasurer.RenderGlyph fill them (26.6 fixed point except the
// pixels-per-em and the advance).
internal struct GlyphInfo
{
	internal ushort audb; // x pixels per em

	internal ushort audc; // y pixels per em

	internal int audd; // x scale

	internal int aude; // y scale

	internal int audf; // ascender

	internal int audg; // descender

	internal int audh; // line height

	internal int audi; // maximum advance

	internal int audj; // advance width in pixels

	// The advance width in pixels (the digit-width measure of the text layouts).
	internal int Width
	{
		get { return audj; }
	}
}

internal partial class TextMeasurer
{
	// The backing field of Cursor (the font's character-map segment table the loader sets), declared nowhere.
	private RecordTable5 ydk;
}
