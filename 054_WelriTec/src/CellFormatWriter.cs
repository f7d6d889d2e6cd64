/*
 * Builds the formatting element for one table cell. ApplyCellFormat starts a fresh render state
 * and runs ApplyAttributes on the cell's own format, and runs it again on a revision's attributes
 * if one was found, so the second pass can overwrite values from the first. Each pass collects
 * values per attribute key and then resolves alignment, borders and paddings, using row, table and
 * table-style formats as fallbacks. Only after that are the collected values written out as
 * attributes of a single element.
 */
using System.Drawing;

internal class CellFormatWriter
{
	private readonly WriterContext context;

	/// <summary>
	/// Replaced at the start of every ApplyCellFormat call and shared by all the Apply methods, so
	/// one instance holds the state of only the cell it is currently processing.
	/// </summary>
	private CellRenderState state;

	internal CellFormatWriter(WriterContext context)
	{
		this.context = context;
	}

	internal void ApplyCellFormat(WelriTec.TableCell cell)
	{
		ElementWriter writer = context.GetWriter();
		// A new state keeps borders, paddings and counts from the previous cell from leaking into
		// this one.
		state = new CellRenderState();
		ApplyAttributes(cell, (WelriTec.Formatting.WordAttrCollection)cell.CellFormat);
		// Revision comes from key 10010 in the first pass; the second pass repeats the full
		// resolution with the revision's attributes.
		if (state.Revision != null)
		{
			ApplyAttributes(cell, state.Revision.GetAttributes());
		}
		writer.WriteStartElement(WelriTec.BookmarkStart.b(string.Empty, 18));
		Color backColor = cell.CellFormat.BackColor;
		if (backColor.Name != WelriTec.BookmarkStart.b(string.Empty, 18))
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b(string.Empty, 18), FormatColor(cell.CellFormat.BackColor));
		}
		writer.WriteAttribute(WelriTec.BookmarkStart.b(string.Empty, 18), state.Alignment);
		// Each side writes its own resolved border and padding.
		state.Sides.Write(writer);
		// Text direction is left out in compact output.
		if (!context.GetOptions().IsCompact())
		{
			writer.WriteAttribute(WelriTec.BookmarkStart.b(string.Empty, 18), state.TextDirection);
		}
		// Key 3180 holds a bool; when it is absent no attribute is written.
		object value = cell.CellFormat.GetAttribute(3180);
		if (value != null)
		{
			string text;
			if ((bool)value)
			{
				text = WelriTec.BookmarkStart.b(string.Empty, 18);
			}
			else
			{
				text = WelriTec.BookmarkStart.b(string.Empty, 18);
			}
			writer.WriteAttribute(WelriTec.BookmarkStart.b(string.Empty, 18), text);
		}
		writer.WriteEndElement(WelriTec.BookmarkStart.b(string.Empty, 18));
	}

	private string FormatColor(Color color)
	{
		// Masking with 0xFFFFFF drops the alpha byte and keeps the 24 RGB bits, e.g. ARGB
		// 0xFF336699 becomes 0x336699.
		int val = color.ToArgb() & 0xFFFFFF;
		return WelriTec.BookmarkStart.b(string.Empty, 5) + val.ToString(WelriTec.BookmarkStart.b(string.Empty, 5));
	}

	/// <summary>
	/// Defaults are Bottom alignment and Horizontal orientation when their keys are absent. Null
	/// values are skipped and not counted. Every other entry first adds one to AttributeCount, and
	/// keys that produce no attribute of their own (borders, paddings, unmapped text direction,
	/// unknown keys) take it back.
	/// </summary>
	private void ApplyAttributes(WelriTec.TableCell cell, WelriTec.Formatting.WordAttrCollection attributes)
	{
		WelriTec.Documents.VerticalAlignment verticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
		WelriTec.Fields.Shape.TextOrientation orientation = WelriTec.Fields.Shape.TextOrientation.Horizontal;
		bool hasVerticalAlignment = false;
		for (int i = 0; i < attributes.Count; i++)
		{
			int key = attributes.GetKeyAt(i);
			object obj = attributes.GetValueAt(i);
			if (obj == null)
			{
				continue;
			}
			state.AttributeCount++;
			switch (key)
			{
			case 1:
			{
				WelriTec.Documents.Borders borders = obj as WelriTec.Documents.Borders;
				// A side is taken only when it is neither default nor EqualsDefined; sides left
				// null are filled later by ApplyBorders.
				if (!borders.Top.IsDefault && !borders.Top.EqualsDefined)
				{
					state.Sides.Top.Border = borders.Top;
				}
				if (!borders.Bottom.IsDefault && !borders.Bottom.EqualsDefined)
				{
					state.Sides.Bottom.Border = borders.Bottom;
				}
				if (!borders.Left.IsDefault && !borders.Left.EqualsDefined)
				{
					state.Sides.Left.Border = borders.Left;
				}
				if (!borders.Right.IsDefault && !borders.Right.EqualsDefined)
				{
					state.Sides.Right.Border = borders.Right;
				}
				state.AttributeCount--;
				break;
			}
			case 2:
			{
				WelriTec.Formatting.Paddings paddings = obj as WelriTec.Formatting.Paddings;
				// These values do not last, because ApplyPaddings runs after the loop and sets all
				// four sides again.
				state.Sides.Top.Padding = DocumentFormatHelper.FormatPointsAsInches(paddings.Top);
				state.Sides.Bottom.Padding = DocumentFormatHelper.FormatPointsAsInches(paddings.Bottom);
				state.Sides.Left.Padding = DocumentFormatHelper.FormatPointsAsInches(paddings.Left);
				state.Sides.Right.Padding = DocumentFormatHelper.FormatPointsAsInches(paddings.Right);
				state.AttributeCount--;
				break;
			}
			case 3050:
				orientation = (WelriTec.Fields.Shape.TextOrientation)obj;
				state.TextDirection = ValueConverter2.ToTextDirection((WelriTec.Fields.Shape.TextOrientation)obj);
				// An orientation with no text-direction mapping adds no attribute, so its count is
				// removed.
				if (state.TextDirection == null)
				{
					state.AttributeCount--;
				}
				break;
			case 3060:
				// The flag separates an explicit alignment from the Bottom default, which
				// ApplyAlignment needs for its count correction.
				hasVerticalAlignment = true;
				verticalAlignment = (WelriTec.Documents.VerticalAlignment)obj;
				break;
			case 3170:
				state.Shading = DocumentFormatHelper.FormatShadingColor((AttributeValue)obj);
				break;
			case 10010:
				state.Revision = (RevisionInfo)obj;
				break;
			default:
				state.AttributeCount--;
				break;
			}
		}
		// These run after the loop because they depend on the values it collected and on the
		// borders it left unset.
		ApplyAlignment(cell, verticalAlignment, orientation, hasVerticalAlignment);
		ApplyBorders(cell);
		ApplyPaddings(cell, (WelriTec.Formatting.CellFormat)attributes);
	}

	private void ApplyAlignment(WelriTec.TableCell cell, WelriTec.Documents.VerticalAlignment verticalAlignment, WelriTec.Fields.Shape.TextOrientation orientation, bool hasVerticalAlignment)
	{
		// Alignment also uses the horizontal alignment of the first paragraph; a cell without a
		// paragraph keeps whatever alignment the state already holds.
		WelriTec.Documents.Paragraph paragraph = cell.GetFirstParagraph();
		if (paragraph != null)
		{
			state.Alignment = ValueConverter2.ToCellAlignment(verticalAlignment, orientation, paragraph.Format.HorizontalAlignment, hasVerticalAlignment);
		}
		// The loop counted nothing for a 3060 key, so the count is fixed here: an explicit
		// alignment that gives an empty result is taken back, and a non-empty result without the
		// key is added. For example, no 3060 key plus a centered paragraph gives a non-empty value
		// and adds one.
		if (!CommonHelper.IsNotNullOrEmpty(state.Alignment) && hasVerticalAlignment)
		{
			state.AttributeCount--;
		}
		if (CommonHelper.IsNotNullOrEmpty(state.Alignment) && !hasVerticalAlignment)
		{
			state.AttributeCount++;
		}
	}

	private void ApplyPaddings(WelriTec.TableCell cell, WelriTec.Formatting.CellFormat format)
	{
		WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
		// Keys 3070 to 3100 mark which sides the cell sets itself; any side it does not set comes
		// from the owning row.
		float top = format.HasKey(3070) ? format.Paddings.Top : rowFormat.Paddings.Top;
		float bottom = format.HasKey(3080) ? format.Paddings.Bottom : rowFormat.Paddings.Bottom;
		float left = format.HasKey(3090) ? format.Paddings.Left : rowFormat.Paddings.Left;
		float right = format.HasKey(3100) ? format.Paddings.Right : rowFormat.Paddings.Right;
		// When the horizontal paddings fill the whole width, both are zeroed. For example, width
		// 10 with left 6 and right 5 gives 11 ≥ 10, so both become 0, while top and bottom stay as
		// they are.
		if (format.CellWidth <= left + right)
		{
			left = (right = 0f);
		}
		state.Sides.Top.Padding = DocumentFormatHelper.FormatPointsAsInches(top);
		state.Sides.Bottom.Padding = DocumentFormatHelper.FormatPointsAsInches(bottom);
		state.Sides.Left.Padding = DocumentFormatHelper.FormatPointsAsInches(left);
		state.Sides.Right.Padding = DocumentFormatHelper.FormatPointsAsInches(right);
	}

	/// <summary>
	/// The order of sources is the cell's own borders, then the row, then the table, then the table
	/// style. Each later source fills only sides that are still null.
	/// </summary>
	private void ApplyBorders(WelriTec.TableCell cell)
	{
		WelriTec.Formatting.RowFormat rowFormat = cell.OwnerRow.RowFormat;
		if (!rowFormat.Borders.IsDefault)
		{
			if (state.Sides.Top.Border == null && cell.OwnerRow != null)
			{
				state.Sides.Top.Border = rowFormat.Borders.Top;
			}
			if (state.Sides.Bottom.Border == null && cell.OwnerRow != null)
			{
				state.Sides.Bottom.Border = rowFormat.Borders.Bottom;
			}
			if (state.Sides.Left.Border == null && cell.OwnerRow != null)
			{
				// Inner edges between cells use the row's Vertical border; only the first cell
				// takes Left and only the last cell takes Right.
				if (cell.GetCellIndex() != 0)
				{
					state.Sides.Left.Border = rowFormat.Borders.Vertical;
				}
				else
				{
					state.Sides.Left.Border = rowFormat.Borders.Left;
				}
			}
			if (state.Sides.Right.Border == null && cell.OwnerRow != null)
			{
				if (cell != cell.OwnerRow.LastCell)
				{
					state.Sides.Right.Border = rowFormat.Borders.Vertical;
				}
				else
				{
					state.Sides.Right.Border = rowFormat.Borders.Right;
				}
			}
		}
		WelriTec.Formatting.RowFormat tableFormat = cell.OwnerRow.OwnerTable.TableFormat;
		if (!tableFormat.Borders.IsDefault)
		{
			// Edges shared with neighbouring rows or cells take Horizontal or Vertical; the
			// outer-edge checks below apply only to the first or last row or cell.
			if (state.Sides.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
			{
				state.Sides.Top.Border = tableFormat.Borders.Horizontal;
			}
			if (state.Sides.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
			{
				state.Sides.Bottom.Border = tableFormat.Borders.Horizontal;
			}
			if (state.Sides.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
			{
				state.Sides.Left.Border = tableFormat.Borders.Vertical;
			}
			if (state.Sides.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				state.Sides.Right.Border = tableFormat.Borders.Vertical;
			}
			if (state.Sides.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
			{
				state.Sides.Top.Border = tableFormat.Borders.Top;
			}
			if (state.Sides.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
			{
				state.Sides.Bottom.Border = tableFormat.Borders.Bottom;
			}
			if (state.Sides.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
			{
				state.Sides.Left.Border = tableFormat.Borders.Left;
			}
			if (state.Sides.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				state.Sides.Right.Border = tableFormat.Borders.Right;
			}
		}
		// The style is used only when the table has no borders of its own or is set to NoBorder,
		// and the cell's borders are default.
		if ((tableFormat.Borders.IsDefault || tableFormat.Borders.NoBorder) && cell.CellFormat.Borders.IsDefault && cell.OwnerRow.OwnerTable.TableStyle != null)
		{
			WelriTec.Formatting.RowFormat styleFormat = cell.OwnerRow.OwnerTable.TableStyle.GetTableFormat();
			if (state.Sides.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.FirstRow)
			{
				state.Sides.Top.Border = styleFormat.Borders.Horizontal;
			}
			if (state.Sides.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow != cell.OwnerRow.OwnerTable.LastRow)
			{
				state.Sides.Bottom.Border = styleFormat.Borders.Horizontal;
			}
			if (state.Sides.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[0])
			{
				state.Sides.Left.Border = styleFormat.Borders.Vertical;
			}
			if (state.Sides.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell != cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				state.Sides.Right.Border = styleFormat.Borders.Vertical;
			}
			if (state.Sides.Top.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.FirstRow)
			{
				state.Sides.Top.Border = styleFormat.Borders.Top;
			}
			if (state.Sides.Bottom.Border == null && cell.OwnerRow.OwnerTable != null && cell.OwnerRow == cell.OwnerRow.OwnerTable.LastRow)
			{
				state.Sides.Bottom.Border = styleFormat.Borders.Bottom;
			}
			if (state.Sides.Left.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[0])
			{
				state.Sides.Left.Border = styleFormat.Borders.Left;
			}
			if (state.Sides.Right.Border == null && cell.OwnerRow.OwnerTable != null && cell == cell.OwnerRow.Cells[cell.OwnerRow.Cells.Count - 1])
			{
				state.Sides.Right.Border = styleFormat.Borders.Right;
			}
		}
		// Called after every fallback, so the sides are settled before ApplyCellFormat writes
		// them.
		state.Sides.Resolve(true, false);
	}
}
