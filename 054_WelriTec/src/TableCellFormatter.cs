/*
 * Writes one table cell's formatting through an ElementWriter taken from the shared writer
 * context. WriteCell resets a CellState and runs ReadAttributes over the cell's own format, then
 * again over the attributes of any revision info that first pass stored. Each pass reads the
 * attribute list, then fills alignment, borders and paddings from the cell, its row, its table and
 * the table style. WriteCell then hands the gathered values to the writer in a fixed order. Every
 * method reads and writes the single cellState field, so a formatter handles one cell at a time.
 */
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class TableCellFormatter
{
	/// <summary>
	/// Supplied by the caller; each WriteCell asks it for the writer.
	/// </summary>
	private readonly spr᜔ writerContext;

	/// <summary>
	/// Replaced at the start of each WriteCell; its counter ᜁ rises for each non-null attribute
	/// entry and falls again for entries that yield nothing.
	/// </summary>
	private CellState cellState;

	internal TableCellFormatter(spr᜔ context)
	{
		writerContext = context;
	}

	internal void WriteCell(TableCell cell)
	{
		ElementWriter writer = writerContext.jfi();
		// A fresh state keeps borders, texts and counts of the previous cell from leaking into
		// this one.
		cellState = new CellState();
		ReadAttributes(cell, cell.CellFormat);
		// Revision info is stored under key 10010 in the first pass; the state is not reset, so
		// the second pass overwrites or adds values and keeps raising the counter.
		if (cellState.ᜅ != null)
		{
			ReadAttributes(cell, cellState.ᜅ.ᜀ());
		}
		writer.ᜊ(BookmarkStart.b("", 17));
		// The background colour is written only when its name differs from the given string.
		Color backColor = cell.CellFormat.BackColor;
		if (backColor.Name != BookmarkStart.b("", 17))
		{
			writer.ᜃ(BookmarkStart.b("", 17), FormatColor(backColor));
		}
		writer.ᜃ(BookmarkStart.b("", 17), cellState.ᜃ);
		cellState.ᜀ.ᜀ(writer);
		// The orientation text is skipped whenever the context's check returns true.
		if (!writerContext.ᜍ().ᜁ())
		{
			writer.ᜃ(BookmarkStart.b("", 17), cellState.ᜄ);
		}
		// Key 3180 holds a boolean or nothing; when absent nothing is written, otherwise true and
		// false pick between two texts.
		object option = cell.CellFormat.ᜐ(3180);
		if (option != null)
		{
			string name = BookmarkStart.b("", 17);
			string text;
			if ((bool)option)
			{
				text = BookmarkStart.b("", 17);
			}
			else
			{
				text = BookmarkStart.b("", 17);
			}
			writer.ᜃ(name, text);
		}
		writer.ᜇ(BookmarkStart.b("", 17));
	}

	private string FormatColor(Color color)
	{
		string prefix = BookmarkStart.b("", 7);
		// Masking drops the alpha byte and keeps red, green and blue, e.g. ARGB 0xFF336699 gives
		// 0x336699 (3368601) before formatting.
		int num = color.ToArgb() & 0xFFFFFF;
		return prefix + num.ToString(BookmarkStart.b("", 7));
	}

	private void ReadAttributes(TableCell cell, WordAttrCollection attributes)
	{
		// These defaults apply when keys 3060 and 3050 are absent; the flag lets ApplyAlignment
		// tell a real Bottom from the default.
		VerticalAlignment verticalAlignment = VerticalAlignment.Bottom;
		TextOrientation textOrientation = TextOrientation.Horizontal;
		bool hasVerticalAlignment = false;
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.dws(i);
			object value = attributes.dwt(i);
			if (value == null)
			{
				continue;
			}
			// Each non-null entry is counted up front, and the cases below undo the count when
			// they produce nothing.
			cellState.ᜁ++;
			switch (key)
			{
			case 1:
			{
				Borders borders = value as Borders;
				// A side is copied only when it is neither default nor EqualsDefined; other sides
				// stay null so ApplyBorders can fill them from row, table or style.
				if (!borders.Top.IsDefault && !borders.Top.EqualsDefined)
				{
					cellState.ᜀ.ᜂ.ᜇ = borders.Top;
				}
				if (!borders.Bottom.IsDefault && !borders.Bottom.EqualsDefined)
				{
					cellState.ᜀ.ᜃ.ᜇ = borders.Bottom;
				}
				if (!borders.Left.IsDefault && !borders.Left.EqualsDefined)
				{
					cellState.ᜀ.ᜄ.ᜇ = borders.Left;
				}
				if (!borders.Right.IsDefault && !borders.Right.EqualsDefined)
				{
					cellState.ᜀ.ᜅ.ᜇ = borders.Right;
				}
				cellState.ᜁ--;
				break;
			}
			case 2:
			{
				Paddings paddings = value as Paddings;
				// These padding texts are replaced by ApplyPaddings, which runs after the loop.
				cellState.ᜀ.ᜂ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(paddings.Top);
				cellState.ᜀ.ᜃ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(paddings.Bottom);
				cellState.ᜀ.ᜄ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(paddings.Left);
				cellState.ᜀ.ᜅ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(paddings.Right);
				cellState.ᜁ--;
				break;
			}
			case 3050:
				textOrientation = (TextOrientation)value;
				cellState.ᜄ = EnumConverter2.ᜁ((TextOrientation)value);
				// An orientation that converts to null is not counted.
				if (cellState.ᜄ == null)
				{
					cellState.ᜁ--;
				}
				break;
			case 3060:
				// The count stays here; ApplyAlignment corrects it once the alignment text is
				// known.
				hasVerticalAlignment = true;
				verticalAlignment = (VerticalAlignment)value;
				break;
			case 3170:
				cellState.ᜂ = DocumentFormatHelper.FormatShadingColor((CellBorders)value);
				break;
			case 10010:
				cellState.ᜅ = (FormatRevisionInfo)value;
				break;
			// Unknown keys are not counted.
			default:
				cellState.ᜁ--;
				break;
			}
		}
		ApplyAlignment(cell, verticalAlignment, textOrientation, hasVerticalAlignment);
		ApplyBorders(cell);
		// The cast requires the attribute collection to be a CellFormat.
		ApplyPaddings(cell, (CellFormat)attributes);
	}

	private void ApplyAlignment(TableCell cell, VerticalAlignment verticalAlignment, TextOrientation textOrientation, bool hasVerticalAlignment)
	{
		Paragraph paragraph = cell.arc();
		if (paragraph != null)
		{
			// Without a paragraph the alignment text from any earlier pass is kept.
			cellState.ᜃ = EnumConverter2.ᜀ(verticalAlignment, textOrientation, paragraph.Format.HorizontalAlignment, hasVerticalAlignment);
		}
		// Keeps the counter in step with the alignment text: a 3060 entry that produced no text is
		// uncounted, while text derived without one, from the paragraph's horizontal alignment, is
		// counted.
		if (!Utilities2.HasText(cellState.ᜃ) && hasVerticalAlignment)
		{
			cellState.ᜁ--;
		}
		if (Utilities2.HasText(cellState.ᜃ) && !hasVerticalAlignment)
		{
			cellState.ᜁ++;
		}
	}

	private void ApplyPaddings(TableCell cell, CellFormat cellFormat)
	{
		RowFormat rowFormat = cell.OwnerRow.RowFormat;
		float top;
		float bottom;
		float left;
		float right;
		// Each side is chosen on its own: the cell's padding when its key is present, otherwise
		// the row's.
		if (cellFormat.HasKey(3070))
		{
			top = cellFormat.Paddings.Top;
		}
		else
		{
			top = rowFormat.Paddings.Top;
		}
		if (cellFormat.HasKey(3080))
		{
			bottom = cellFormat.Paddings.Bottom;
		}
		else
		{
			bottom = rowFormat.Paddings.Bottom;
		}
		if (cellFormat.HasKey(3090))
		{
			left = cellFormat.Paddings.Left;
		}
		else
		{
			left = rowFormat.Paddings.Left;
		}
		if (cellFormat.HasKey(3100))
		{
			right = cellFormat.Paddings.Right;
		}
		else
		{
			right = rowFormat.Paddings.Right;
		}
		// When the side paddings leave no room, only left and right are zeroed, e.g. width 10 with
		// left 6 and right 5 gives 11, so both become 0 while top and bottom stay.
		if (cellFormat.CellWidth <= left + right)
		{
			left = (right = 0f);
		}
		cellState.ᜀ.ᜂ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(top);
		cellState.ᜀ.ᜃ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(bottom);
		cellState.ᜀ.ᜄ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(left);
		cellState.ᜀ.ᜅ.ᜂ = DocumentFormatHelper.FormatPointsAsInches(right);
	}

	private void ApplyBorders(TableCell cell)
	{
		RowFormat rowFormat = cell.OwnerRow.RowFormat;
		// The cell's own borders win; row borders fill only the sides still null, with Top and
		// Bottom for every cell.
		if (!rowFormat.Borders.IsDefault)
		{
			if (cellState.ᜀ.ᜂ.ᜇ == null && cell.OwnerRow != null)
			{
				cellState.ᜀ.ᜂ.ᜇ = rowFormat.Borders.Top;
			}
			if (cellState.ᜀ.ᜃ.ᜇ == null && cell.OwnerRow != null)
			{
				cellState.ᜀ.ᜃ.ᜇ = rowFormat.Borders.Bottom;
			}
			if (cellState.ᜀ.ᜄ.ᜇ == null && cell.OwnerRow != null)
			{
				// A non-zero amc() takes the row's inner Vertical line, zero takes its Left edge;
				// the right side likewise uses Vertical except on the row's last cell.
				if (cell.amc() != 0)
				{
					cellState.ᜀ.ᜄ.ᜇ = rowFormat.Borders.Vertical;
				}
				else
				{
					cellState.ᜀ.ᜄ.ᜇ = rowFormat.Borders.Left;
				}
			}
			if (cellState.ᜀ.ᜅ.ᜇ == null && cell.OwnerRow != null)
			{
				if (cell != cell.OwnerRow.LastCell)
				{
					cellState.ᜀ.ᜅ.ᜇ = rowFormat.Borders.Vertical;
				}
				else
				{
					cellState.ᜀ.ᜅ.ᜇ = rowFormat.Borders.Right;
				}
			}
		}
		RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		// Table borders come next: edges facing other rows or cells get Horizontal or Vertical,
		// outer edges get Top, Bottom, Left or Right.
		if (!tableFormat.Borders.IsDefault)
		{
			if (cellState.ᜀ.ᜂ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
			{
				cellState.ᜀ.ᜂ.ᜇ = tableFormat.Borders.Horizontal;
			}
			if (cellState.ᜀ.ᜃ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
			{
				cellState.ᜀ.ᜃ.ᜇ = tableFormat.Borders.Horizontal;
			}
			if (cellState.ᜀ.ᜄ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
			{
				cellState.ᜀ.ᜄ.ᜇ = tableFormat.Borders.Vertical;
			}
			if (cellState.ᜀ.ᜅ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				cellState.ᜀ.ᜅ.ᜇ = tableFormat.Borders.Vertical;
			}
			if (cellState.ᜀ.ᜂ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
			{
				cellState.ᜀ.ᜂ.ᜇ = tableFormat.Borders.Top;
			}
			if (cellState.ᜀ.ᜃ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
			{
				cellState.ᜀ.ᜃ.ᜇ = tableFormat.Borders.Bottom;
			}
			if (cellState.ᜀ.ᜄ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
			{
				cellState.ᜀ.ᜄ.ᜇ = tableFormat.Borders.Left;
			}
			if (cellState.ᜀ.ᜅ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				cellState.ᜀ.ᜅ.ᜇ = tableFormat.Borders.Right;
			}
		}
		// The table style is used only when the table has default or NoBorder borders and the
		// cell's own borders are default, with the same inner and outer rule as the table step.
		if ((tableFormat.Borders.IsDefault || tableFormat.Borders.NoBorder) && cell.CellFormat.Borders.IsDefault && cell.OwnerRow.OwnerTable.TableStyle != null)
		{
			RowFormat styleFormat = cell.OwnerRow.OwnerTable.TableStyle.ᜃ();
			if (cellState.ᜀ.ᜂ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
			{
				cellState.ᜀ.ᜂ.ᜇ = styleFormat.Borders.Horizontal;
			}
			if (cellState.ᜀ.ᜃ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
			{
				cellState.ᜀ.ᜃ.ᜇ = styleFormat.Borders.Horizontal;
			}
			if (cellState.ᜀ.ᜄ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
			{
				cellState.ᜀ.ᜄ.ᜇ = styleFormat.Borders.Vertical;
			}
			if (cellState.ᜀ.ᜅ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				cellState.ᜀ.ᜅ.ᜇ = styleFormat.Borders.Vertical;
			}
			if (cellState.ᜀ.ᜂ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
			{
				cellState.ᜀ.ᜂ.ᜇ = styleFormat.Borders.Top;
			}
			if (cellState.ᜀ.ᜃ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
			{
				cellState.ᜀ.ᜃ.ᜇ = styleFormat.Borders.Bottom;
			}
			if (cellState.ᜀ.ᜄ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
			{
				cellState.ᜀ.ᜄ.ᜇ = styleFormat.Borders.Left;
			}
			if (cellState.ᜀ.ᜅ.ᜇ == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				cellState.ᜀ.ᜅ.ᜇ = styleFormat.Borders.Right;
			}
		}
		cellState.ᜀ.ᜀ(true, false);
	}
}
