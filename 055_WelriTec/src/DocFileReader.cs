/*
 * Writes table-cell formatting as XML through the shared xmlWriter: shading colors and texture,
 * horizontal and vertical merge markers, a grid span and a cell width. WriteCellProperties writes
 * the span either from an explicit GridSpan above 1 or, for tables whose DocxTableFormat has no
 * format, from ComputeCellGridIndex. That method measures the cell's width against differences
 * between TableGrid entries and stores the span in cell.tn, which later sibling cells read. Each
 * writer closes every element it opens.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class sprọ : IDisposable
{
	private void WriteCellShading(TableCell cell, RowFormat rowFormat, RowFormat tableRowFormat)
	{
		CellFormat cellFormat = cell.CellFormat;
		// Nothing is written unless at least one of the format values 4, 5 or 7 is present.
		if (!cellFormat.HasValue(4) && !cellFormat.HasValue(5) && !cellFormat.HasValue(7))
		{
			return;
		}
		this.xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		// An empty back color with key 4 set writes a fixed attribute value. Any non-empty color
		// is written as RGB whatever the key. An empty color without the key writes no attribute.
		if (cellFormat.BackColor == Color.Empty && cellFormat.HasKey(4))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		}
		else if (cellFormat.BackColor != Color.Empty)
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), this.ToRgbString(cellFormat.BackColor));
		}
		// The same rule applies to the fore color, which is read from the cell and checked against
		// key 5.
		if (cell.ForeColor == Color.Empty && cell.CellFormat.HasKey(5))
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		}
		else if (cell.ForeColor != Color.Empty)
		{
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), this.ToRgbString(cell.ForeColor));
		}
		// The texture attribute is always written, even when only a color caused the element to be
		// opened.
		string value = this.ToTextureName(cell.TextureStyle);
		this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), value);
		this.xmlWriter.WriteEndElement();
	}

	private void WriteCellMerge(CellFormat cellFormat)
	{
		// Only Start and Continue add an attribute, so any other non-None value writes an empty
		// element.
		if (cellFormat.HorizontalMerge != CellMerge.None)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			CellMerge horizontalMerge = cellFormat.HorizontalMerge;
			if (horizontalMerge == CellMerge.Start)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			else if (horizontalMerge == CellMerge.Continue)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			this.xmlWriter.WriteEndElement();
		}
		// Vertical merge follows the same rule, independently of the horizontal one.
		if (cellFormat.VerticalMerge != CellMerge.None)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			CellMerge verticalMerge = cellFormat.VerticalMerge;
			if (verticalMerge == CellMerge.Start)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			else if (verticalMerge == CellMerge.Continue)
			{
				this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18), BookmarkStart.b("", 18));
			}
			this.xmlWriter.WriteEndElement();
		}
	}

	private void WriteCellProperties(TableCell cell)
	{
		int gridBefore = cell.OwnerRow.RowFormat.GridBefore;
		// Clamping a negative GridBefore to 0 keeps the grid index arithmetic at or past the first
		// column.
		if (gridBefore < 0)
		{
			gridBefore = 0;
		}
		// An explicit span above 1 takes precedence and skips the width-based computation.
		if (cell.GridSpan > 1)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9), cell.GridSpan.ToString());
			this.xmlWriter.WriteEndElement();
			return;
		}
		if (cell == null || cell.OwnerRow == null || cell.OwnerRow.OwnerTable == null || cell.OwnerRow.OwnerTable.DocxTableFormat.HasFormat)
		{
			return;
		}
		int gridSpan = this.ComputeCellGridIndex(cell, gridBefore);
		// A computed span of 1 writes nothing.
		if (gridSpan > 1)
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 9), BookmarkStart.b("", 9));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 9), BookmarkStart.b("", 9), BookmarkStart.b("", 9), gridSpan.ToString());
			this.xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Returns a span count, not an index, and caches it in cell.tn.
	/// </summary>
	private int ComputeCellGridIndex(TableCell cell, int gridBefore)
	{
		if (cell == null)
		{
			return 1;
		}
		int cellIndex = cell.qp();
		Table ownerTable = cell.OwnerRow.OwnerTable;
		float tableWidth = ownerTable.ᜁ(ownerTable);
		float tableWidthTwips = tableWidth * 20f;
		float cellWidth = ownerTable.ᜀ(cell, tableWidth);
		// Cells that continue a vertical merge take their width from the row-aware overload.
		if (cell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			cellWidth = ownerTable.ᜀ(cell.OwnerRow, cell, tableWidth);
		}
		// A cell as wide as the table times 20 takes the rest of the grid. With 5 grid entries and
		// gridBefore 1, that is 5 - 1 - 1 = 3.
		if (cellWidth == tableWidthTwips)
		{
			return ownerTable.TableGrid.Count - 1 - gridBefore;
		}
		// The start index adds up the spans cached on preceding siblings. With gridBefore 0 and
		// earlier spans of 1 and 2, it is 1 + 1 + 2 = 4.
		int gridIndex = gridBefore + 1;
		for (TableCell previous = cell.PreviousSibling as TableCell; previous != null; previous = previous.PreviousSibling as TableCell)
		{
			gridIndex += previous.tn;
		}
		// An index past the grid returns 1 without updating tn.
		if (gridIndex >= ownerTable.TableGrid.Count)
		{
			return 1;
		}
		float end = ownerTable.TableGrid[gridIndex];
		float start;
		// The first cell measures from the gridBefore entry; later cells measure from the
		// preceding entry.
		if (cellIndex > 0)
		{
			start = ownerTable.TableGrid[gridIndex - 1];
		}
		else
		{
			start = ownerTable.TableGrid[gridBefore];
		}
		// A comparison result up to 10 counts as a fit to one column.
		if (sprἋ.Compare(cellWidth, end - start) <= 10f)
		{
			cell.tn = 1;
			return 1;
		}
		int next = gridIndex + 1;
		int span = 1;
		int count = ownerTable.TableGrid.Count;
		// The start stays fixed while the end moves one grid entry at a time. The span grows until
		// the width no longer exceeds the range or the grid runs out.
		while (sprἋ.Compare(cellWidth, end - start) > 0 && next != count)
		{
			end = ownerTable.TableGrid[next];
			span++;
			next++;
		}
		cell.tn = span;
		return span;
	}

	private void WriteCellWidth(TableCell cell)
	{
		// None, and any unhandled width type, writes no element.
		if (cell.WidthType == FtsWidth.None)
		{
			return;
		}
		switch (cell.WidthType)
		{
		case FtsWidth.Point:
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			int value;
			// Point widths are multiplied by 20 and rounded; for example, 36.5 becomes 730.
			if (this.useTrackedWidth)
			{
				value = (int)Math.Round((double)(cell.TrackCellFormat.CellWidth * 20f));
			}
			else
			{
				value = (int)Math.Round((double)(cell.Width * 20f));
			}
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), value.ToString());
			this.xmlWriter.WriteEndElement();
			break;
		}
		case FtsWidth.Percentage:
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			// Percentage scaling is multiplied by 50, so 100 becomes 5000.
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), this.ToRoundedString(cell.Scaling * 50f));
			this.xmlWriter.WriteEndElement();
			break;
		}
		case FtsWidth.Auto:
		{
			this.xmlWriter.WriteStartElement(BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.xmlWriter.WriteAttributeString(BookmarkStart.b("", 10), BookmarkStart.b("", 10), BookmarkStart.b("", 10));
			this.xmlWriter.WriteEndElement();
			break;
		}
		}
	}
}
