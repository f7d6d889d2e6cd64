/*
 * Turns one table cell's binary row properties into cell formatting values and writes them back
 * out. ApplyCellProperties walks the row's property entries in order and fills the width,
 * alignment, text direction, merge, border, shading and padding fields. It then works out how many
 * grid columns the cell spans. GetActions returns those same fields as a fixed-order list of named
 * items. WriteCellContent writes the non-null fields to a container and, when a lead merge is set,
 * walks the following cells to count a merged run. ApplyCellProperties must run first, or the
 * writers see only the defaults.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures;

internal class TableCellFormatter : PropertyBase
{
	private TableWidthProperty preferredWidth;

	private IntegerItem gridSpan;

	/// <summary>
	/// NullValue means no lead merge. ApplyCellProperties never changes this field, so only
	/// SetLeadMerge can set it, and WriteCellContent uses it to decide whether to count merged
	/// cells.
	/// </summary>
	private TableCellFormatter.WMergeType leadMerge = TableCellFormatter.WMergeType.NullValue;

	/// <summary>
	/// Set from the vertical merge flag in the sprmTDefTable entry; a header with neither merge
	/// flag leaves it at NullValue.
	/// </summary>
	private TableCellFormatter.WMergeType trailMerge = TableCellFormatter.WMergeType.NullValue;

	private FieldGroup borders;

	private ShadingStyle shading;

	private ToggleProperty fitText;

	/// <summary>
	/// Rebuilt on every ApplyCellProperties call and set back to null there when no padding side
	/// was filled, so WriteCellContent skips it.
	/// </summary>
	private TableProperties2 cellMargins;

	private TextDirectionProperty textDirection;

	private ToggleProperty noWrap;

	private VerticalJustificationAttribute verticalAlignment;

	/// <summary>
	/// Returns the grid column span computed at the end of ApplyCellProperties, despite the
	/// accessor name.
	/// </summary>
	public IntegerItem GetIndex()
	{
		return gridSpan;
	}

	public void SetIndex(IntegerItem value)
	{
		gridSpan = value;
	}

	public TableCellFormatter.WMergeType GetLeadMerge()
	{
		return leadMerge;
	}

	public void SetLeadMerge(TableCellFormatter.WMergeType value)
	{
		leadMerge = value;
	}

	public TableCellFormatter.WMergeType GetTrailMerge()
	{
		return trailMerge;
	}

	public void SetTrailMerge(TableCellFormatter.WMergeType value)
	{
		trailMerge = value;
	}

	public TextDirectionProperty GetTextDirection()
	{
		return textDirection;
	}

	public void SetTextDirection(TextDirectionProperty value)
	{
		textDirection = value;
	}

	/// <summary>
	/// Entries are read in the order the row gives them, so a later entry overwrites a field set by
	/// an earlier one; for example, a sprmTCellWidth after sprmTDefTable replaces the width taken
	/// from the cell boundaries.
	/// </summary>
	internal void ApplyCellProperties(DocumentContext2 context, RowDescriptor row, int cellIndex, int gridColumn, short[] gridWidths)
	{
		short width = 0;
		CellFormat2.WidthKind widthKind = CellFormat2.WidthKind.ftsDxa;
		cellMargins = new TableProperties2();
		foreach (PrlEntry entry in row.yjx())
		{
			switch ((SprmEnum)entry.Sprm.aafc())
			{
				case SprmEnum.sprmTDefTable:
				{
					CellBoundaryRecord boundaries = new CellBoundaryRecord();
					BinaryReader reader = new BinaryReader(new MemoryStream(entry.RawData));
					boundaries.__n5feceb66ffc86f38d952786c(reader);
					BorderSpec2 cellSpec = (BorderSpec2)boundaries.qwm()[cellIndex];
					// The width is the gap between this cell's left boundary and the next one,
					// e.g. boundaries 1440 and 2880 give 1440; cellIndex + 1 must be a valid
					// boundary index.
					width = (short)((short)boundaries.qwl()[cellIndex + 1] - (short)boundaries.qwl()[cellIndex]);
					widthKind = cellSpec.Header().WidthType();
					// Values other than top, center or bottom leave any earlier vertical alignment
					// in place; the same holds for text direction and merge below.
					switch (cellSpec.Header().VerticalAlignment())
					{
						case CellFormat2.VerticalAlign.vaTop:
							verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Top);
							break;
						case CellFormat2.VerticalAlign.vaCenter:
							verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Center);
							break;
						case CellFormat2.VerticalAlign.vaBottom:
							verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Bottom);
							break;
					}
					switch (cellSpec.Header().TextDirection())
					{
						case CellFormat2.TextFlow.grpfTFlrtb:
							textDirection = new TextDirectionProperty(TextDirectionProperty.WtextDirectionValue.LeftToRightTopToBottom);
							break;
						case CellFormat2.TextFlow.grpfTFtbrl:
							textDirection = new TextDirectionProperty(TextDirectionProperty.WtextDirectionValue.TopToBottomRightToLeft);
							break;
						case CellFormat2.TextFlow.grpfTFbtlr:
							textDirection = new TextDirectionProperty(TextDirectionProperty.WtextDirectionValue.BottomToTopLeftToRight);
							break;
						case CellFormat2.TextFlow.grpfTFlrtbv:
							textDirection = new TextDirectionProperty(TextDirectionProperty.WtextDirectionValue.LeftToRightTopToBottomVertical);
							break;
						case CellFormat2.TextFlow.grpfTFtbrlv:
							textDirection = new TextDirectionProperty(TextDirectionProperty.WtextDirectionValue.TopToBottomRightToLeftVertical);
							break;
					}
					switch (cellSpec.Header().VerticalMerge())
					{
						case CellFormat2.VerticalMergeFlag.fvmMerge:
							trailMerge = TableCellFormatter.WMergeType.Continue;
							break;
						case CellFormat2.VerticalMergeFlag.fvmRestart:
							trailMerge = TableCellFormatter.WMergeType.Restart;
							break;
					}
					noWrap = new ToggleProperty(cellSpec.Header().NoWrap());
					fitText = new ToggleProperty(cellSpec.Header().FitText());
					break;
				}
				case SprmEnum.sprmTDefTableShd3rd:
					// The three shading entries hold colour slots for different cell ranges, so
					// each one shifts cellIndex by its own offset before the lookup; ReadShading
					// falls back to slot 0 when the shifted index is out of range.
					ReadShading(entry.RawData, cellIndex - 43);
					break;
				case SprmEnum.sprmTDefTableShd:
					ReadShading(entry.RawData, cellIndex);
					break;
				case SprmEnum.sprmTDefTableShd2nd:
					ReadShading(entry.RawData, cellIndex - 21);
					break;
				case SprmEnum.sprmTVertAlign:
					// Bytes 1 and 2 give a half-open cell range: start 1 and end 3 cover cells 1
					// and 2. Byte 3 then holds the alignment code.
					if (cellIndex >= entry.RawData[1] && cellIndex < entry.RawData[2])
					{
						switch (entry.RawData[3])
						{
							case 0:
								verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Top);
								break;
							case 1:
								verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Center);
								break;
							case 2:
								verticalAlignment = new VerticalJustificationAttribute(VerticalJustificationAttribute.OmlverticalJustificationType.Bottom);
								break;
						}
					}
					break;
				case SprmEnum.sprmTSetBrc:
					if (cellIndex >= entry.RawData[1] && cellIndex < entry.RawData[2])
					{
						byte[] border = new byte[8];
						if (borders == null)
						{
							borders = new FieldGroup();
						}
						// The eight border bytes start at offset 4, and byte 3 is a single-bit
						// side selector. Any other selector value stores nothing, though the
						// border group has already been created by then.
						Array.Copy(entry.RawData, 4, border, 0, 8);
						byte borderKind = entry.RawData[3];
						switch (borderKind)
						{
							case 1:
								borders.MainField = new BorderElement(border);
								break;
							case 2:
								borders.NextField = new BorderElement(border);
								break;
							case 4:
								borders.ThirdField = new BorderElement(border);
								break;
							case 8:
								borders.FourthField = new BorderElement(border);
								break;
							case 16:
								borders.SeventhField = new BorderElement(border);
								break;
							case 32:
								borders.EighthField = new BorderElement(border);
								break;
						}
					}
					break;
				case SprmEnum.sprmTCellPadding:
				{
					// The padding value is read from offset 5 before the range check. Each set bit
					// in byte 3 then writes that same value into one margin slot.
					short padding = BitConverter.ToInt16(entry.RawData, 5);
					if (cellIndex >= entry.RawData[1] && cellIndex < entry.RawData[2])
					{
						byte sides = entry.RawData[3];
						if ((sides & 1) == 1)
						{
							cellMargins.TableWidth = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, padding);
						}
						if ((sides & 2) == 2)
						{
							cellMargins.CellSpacing = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, padding);
						}
						if ((sides & 4) == 4)
						{
							cellMargins.LeftPadding = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, padding);
						}
						if ((sides & 8) == 8)
						{
							cellMargins.TableWidth = new TableWidthProperty(TableWidthProperty.OmltableWidthPropertyType.Dxa, padding);
						}
					}
					break;
				}
				case SprmEnum.sprmTCellWidth:
					if (cellIndex >= entry.RawData[1] && cellIndex < entry.RawData[2])
					{
						widthKind = (CellFormat2.WidthKind)entry.RawData[3];
						width = BitConverter.ToInt16(entry.RawData, 4);
					}
					break;
				case SprmEnum.sprmTFitText:
					// This entry uses bytes 0 and 1 as its cell range and byte 2 as the flag, one
					// byte earlier than the other per-cell entries.
					if (cellIndex >= entry.RawData[0] && cellIndex < entry.RawData[1])
					{
						noWrap = new ToggleProperty((int)entry.RawData[2]);
					}
					break;
			}
		}
		// ftsDxaSys maps to Dxa, and any width kind not listed keeps the Dxa default.
		TableWidthProperty.OmltableWidthPropertyType widthType = TableWidthProperty.OmltableWidthPropertyType.Dxa;
		switch (widthKind)
		{
			case CellFormat2.WidthKind.ftsNil:
				widthType = TableWidthProperty.OmltableWidthPropertyType.Nil;
				break;
			case CellFormat2.WidthKind.ftsAuto:
				widthType = TableWidthProperty.OmltableWidthPropertyType.Auto;
				break;
			case CellFormat2.WidthKind.ftsPercent:
				widthType = TableWidthProperty.OmltableWidthPropertyType.Pct;
				break;
			case CellFormat2.WidthKind.ftsDxa:
				widthType = TableWidthProperty.OmltableWidthPropertyType.Dxa;
				break;
			case CellFormat2.WidthKind.ftsDxaSys:
				widthType = TableWidthProperty.OmltableWidthPropertyType.Dxa;
				break;
		}
		preferredWidth = new TableWidthProperty(widthType, width);
		int span = 1;
		// When the cell is wider than its starting grid column, neighbouring columns are added
		// until their sum reaches the width. For example, grid {1000, 800, 600}, gridColumn 0 and
		// width 1700 gives 1000, then 1800 ≥ 1700, so span 2. If the columns run out first, the
		// span stops at the last column.
		if (gridColumn < gridWidths.Length && width > gridWidths[gridColumn])
		{
			int total = gridWidths[gridColumn];
			for (int column = gridColumn + 1; column < gridWidths.Length; column++)
			{
				span++;
				total += gridWidths[column];
				if (total >= width)
				{
					break;
				}
			}
		}
		gridSpan = new IntegerItem(span);
		// Margins with no child nodes are dropped, so an empty margin element is never written.
		if (NamedActionItem.CountNodes(cellMargins) == 0)
		{
			cellMargins = null;
		}
	}

	private void ReadShading(byte[] data, int index)
	{
		byte[] color = new byte[4];
		// The bounds test is done in long so that a large index cannot overflow. For example, with
		// 12 data bytes and index 3, (3+1)*4 = 16 > 12, so slot 0 is used instead.
		if (index < 0 || (long)(index + 1) * color.Length > data.Length)
		{
			index = 0;
		}
		// When data is shorter than four bytes, only data.Length bytes are copied and the rest of
		// the colour stays zero.
		Array.Copy(data, index * color.Length, color, 0, Math.Min(color.Length, data.Length));
		shading = new ShadingStyle(color);
	}

	public ChildNode[] GetChildNodes()
	{
		return new ChildNode[0];
	}

	/// <summary>
	/// Always returns eleven items in this fixed order, one per formatting field, with null fields
	/// passed through unchanged; each key comes from the same lookup call.
	/// </summary>
	public NamedActionItem[] GetActions()
	{
		ArrayList actions = new ArrayList();
		int keyIndex = 3;
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), preferredWidth));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), gridSpan));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), leadMerge));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), trailMerge));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), borders));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), shading));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), fitText));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), cellMargins));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), textDirection));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), noWrap));
		actions.Add(new NamedActionItem(PdfNamedAction.b("", keyIndex), verticalAlignment));
		return (NamedActionItem[])actions.ToArray(typeof(NamedActionItem));
	}

	/// <summary>
	/// Walks forward through the sibling cells one at a time, adding one to count at each step. It
	/// writes the count only when the walk runs past the last cell (cell is null); it stops
	/// silently when a cell has no formatter or its lead merge is Restart.
	/// </summary>
	private void WriteMergedCellCount(ElementContainer2 container, int count, CellInfo cell, bool continuing, AttributeNode node, DocumentPartSet parts, int depth)
	{
		int keyIndex = 6;
		if (cell == null)
		{
			container.AddDrawing(new PdfEntry(PdfNamedAction.b("", keyIndex), count.ToString()));
			return;
		}
		if (!continuing || cell.apvc() == null || cell.apvc().GetLeadMerge() == TableCellFormatter.WMergeType.Restart)
		{
			return;
		}
		// The next cell is found by its position among the part's children; the last child has no
		// successor, so null is passed on.
		int index = parts.ChildItems().IndexOf(cell);
		CellInfo next = index < parts.ChildItems().Count - 1 ? (CellInfo)parts.ChildItems()[index + 1] : null;
		WriteMergedCellCount(container, count + 1, next, true, node, parts, depth);
	}

	internal void WriteCellContent(ElementContainer2 container, RenderContext context, AttributeNode node, DocumentPartSet parts, CellInfo cell)
	{
		int keyIndex = 6;
		// Fields are written in a fixed order: alignment, borders, shading, span, margins, then
		// the merge count. Null fields are skipped.
		if (verticalAlignment != null)
		{
			verticalAlignment.__n5feceb66ffc86f38d952786c(container, context);
		}
		if (borders != null)
		{
			borders.WriteFields(container, context, node, parts, cell);
		}
		if (shading != null)
		{
			shading.WriteColors(container);
		}
		if (gridSpan != null)
		{
			container.AddDrawing(new PdfEntry(PdfNamedAction.b("", keyIndex), gridSpan.GetValue().ToString()));
		}
		if (cellMargins != null)
		{
			cellMargins.WriteSprms(container);
		}
		// The merge walk starts at the cell after this one with a count of 1, which stands for
		// this cell.
		if (leadMerge != TableCellFormatter.WMergeType.NullValue)
		{
			int index = parts.ChildItems().IndexOf(cell);
			CellInfo next = index < parts.ChildItems().Count - 1 ? (CellInfo)parts.ChildItems()[index + 1] : null;
			WriteMergedCellCount(container, 1, next, true, node, parts, 0);
		}
	}

	/// <summary>
	/// The Description strings give each value's text form; NullValue marks the absence of a merge.
	/// </summary>
	internal enum WMergeType
	{
		[Description("continue")]
		Continue = 0,
		[Description("restart")]
		Restart = 1,
		[Description("null value")]
		NullValue = 2
	}
}
