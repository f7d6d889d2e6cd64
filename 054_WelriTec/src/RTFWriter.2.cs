/*
 * Builds the RTF text that defines table rows and cells. All measurements are converted from
 * points to twips by multiplying by 20 and rounding. BuildRowProperties starts a row with trowd
 * and emits row-level words. It then calls BuildCellProperties once per cell, which in turn uses
 * the border, padding and alignment helpers. WriteCell writes a cell's content and its closing
 * mark, choosing nestcell or cell by the current fieldNestingDepth. IsInsideEmbeddedField reads
 * the shared fieldStack and may pop it, so each item should be checked only once.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;

#pragma warning disable
internal partial class RTFWriter : RtfWriterBase, IDisposable
{
	/// <summary>
	/// Returns the full row definition that precedes a row's cell contents, in this order: trowd
	/// and flags, style words, indent, borders, spacing, height, widths, alignment, floating
	/// position, then one block per cell ending in cellx. The builder is disposed once the string
	/// has been taken.
	/// </summary>
	private string BuildRowProperties(RowFormat rowFormat)
	{
		using (RtfBuilder builder = new RtfBuilder())
		{
			TableRow ownerRow = rowFormat.OwnerRow;
			builder.Append(ControlWordPrefix + "trowd");
			// lastrow is written only when this row is the same object as its table's LastRow. A
			// row without an owner table gets no flag.
			if (ownerRow != null && ownerRow.OwnerTable != null && ownerRow == ownerRow.OwnerTable.LastRow)
			{
				builder.Append(ControlWordPrefix + "lastrow");
			}
			if (ownerRow != null && ownerRow.IsHeader)
			{
				builder.Append(ControlWordPrefix + "trhdr");
			}
			if (ownerRow != null && ownerRow.OwnerTable != null && ownerRow.OwnerTable.TableStyleName != null)
			{
				// The table style name is compared with its spaces removed, so "Table Grid"
				// matches a key of "TableGrid". The control words of every matching entry are
				// appended.
				foreach (KeyValuePair<string, string> item in GetTableStyleControlWords())
				{
					if (ownerRow.OwnerTable.TableStyleName.Replace(" ", string.Empty) == item.Key)
					{
						builder.Append(item.Value);
					}
				}
			}
			builder.Append(ControlWordPrefix + "trgaph108");
			int indent = 0;
			// A RowIndent of float.MinValue means no indent is set. In that case the else branch
			// writes a negative trleft equal to the table's left padding.
			if (rowFormat.OwnerRow.OwnerTable.TableFormat.RowIndent != float.MinValue)
			{
				CellFormat cellFormat = ownerRow.Cells[0].CellFormat;
				RowFormat tableFormat = rowFormat.OwnerRow.OwnerTable.TableFormat;
				// RowIndent is the base when key 107 is present or RowIndent is non-zero;
				// otherwise LeftIndent is used. The padding subtracted is the first cell's left
				// padding unless that cell shares the table paddings. For example, RowIndent 36pt
				// minus a 5.4pt table padding gives (36 - 5.4) * 20 = 612, so trleft612.
				if (tableFormat.HasKey(107) || !(tableFormat.RowIndent == 0f))
				{
					if (cellFormat.SamePaddingsAsTable)
					{
						indent = (int)Math.Round((double)((tableFormat.RowIndent - tableFormat.Paddings.Left) * 20f));
					}
					else
					{
						indent = (int)Math.Round((double)((tableFormat.RowIndent - cellFormat.Paddings.Left) * 20f));
					}
				}
				else
				{
					indent = (int)Math.Round((double)((tableFormat.LeftIndent - tableFormat.Paddings.Left) * 20f));
				}
				builder.Append(ControlWordPrefix + "trleft" + indent.ToString());
			}
			else
			{
				// A left padding of 5.4pt gives 108, written as trleft-108.
				builder.Append(ControlWordPrefix + "trleft-" + ((int)Math.Round((double)(rowFormat.OwnerRow.OwnerTable.TableFormat.Paddings.Left * 20f))).ToString());
			}
			if (ownerRow != null && ownerRow.OwnerTable != null && ownerRow.OwnerTable.TableStyleName != null)
			{
				// A named style's borders are written here as row borders. The row's own or the
				// table's borders are written again further down, so both sets appear.
				Borders styleBorders = ownerRow.OwnerTable.TableStyle.GetTableFormat().CloneBorders();
				builder.AppendBuilder(BuildRowBorders(styleBorders));
			}
			float cellSpacingEx = rowFormat.CellSpacingEx;
			// Spacing is written only when it is non-negative and key 4290 is present. Otherwise a
			// positive left indent appends a second trgaph108.
			if (cellSpacingEx >= 0f && rowFormat.HasKey(4290))
			{
				builder.AppendBuilder(BuildRowSpacing(cellSpacingEx));
			}
			else if (rowFormat.LeftIndent > 0f)
			{
				builder.Append(ControlWordPrefix + "trgaph108");
			}
			if (rowFormat.Height != 0f)
			{
				// rowFormat.Height only decides whether to write the height; the value comes from
				// the row itself. An Exactly height is negated, so 15pt becomes 300 and is written
				// as trrh-300. Other height types stay positive.
				int height = (int)Math.Round((double)(ownerRow.Height * 20f));
				if (ownerRow.HeightType == TableRowHeightType.Exactly && height > 0)
				{
					height = -height;
				}
				builder.Append(ControlWordPrefix + "trrh" + height.ToString());
			}
			if (!rowFormat.IsAutoResized && ownerRow != null && ownerRow.OwnerTable != null)
			{
				// Written only for rows that are not auto-resized. Value0 and Value1 write a width
				// of 0 with type 0 or 1. Value2 and Value3 write GetWidthValue with type 2 or 3.
				switch (ownerRow.OwnerTable.PreferredTableWidth.GetWidthType())
				{
				case LineStyle.Value0:
					builder.Append(ControlWordPrefix + "trwWidth0");
					builder.Append(ControlWordPrefix + "trftsWidth0");
					break;
				case LineStyle.Value1:
					builder.Append(ControlWordPrefix + "trwWidth0");
					builder.Append(ControlWordPrefix + "trftsWidth1");
					break;
				case LineStyle.Value2:
				{
					int width = ownerRow.OwnerTable.PreferredTableWidth.GetWidthValue();
					builder.Append(ControlWordPrefix + "trwWidth" + width.ToString());
					builder.Append(ControlWordPrefix + "trftsWidth2");
					break;
				}
				case LineStyle.Value3:
					builder.Append(ControlWordPrefix + "trwWidth" + ownerRow.OwnerTable.PreferredTableWidth.GetWidthValue().ToString());
					builder.Append(ControlWordPrefix + "trftsWidth3");
					break;
				}
			}
			if (ownerRow != null)
			{
				// Grid-before (B) and grid-after (A) widths use the same type mapping, except that
				// Value1 writes only the type word. For Value2 and Value3 both words are written,
				// in opposite order for B and A.
				switch (rowFormat.GridBeforeWidth.GetWidthType())
				{
				case LineStyle.Value0:
					builder.Append(ControlWordPrefix + "trwWidthB0");
					builder.Append(ControlWordPrefix + "trftsWidthB0");
					break;
				case LineStyle.Value1:
					builder.Append(ControlWordPrefix + "trftsWidthB1");
					break;
				case LineStyle.Value2:
					builder.Append(ControlWordPrefix + "trftsWidthB2");
					builder.Append(ControlWordPrefix + "trwWidthB" + rowFormat.GridBeforeWidth.GetWidthValue().ToString());
					break;
				case LineStyle.Value3:
					builder.Append(ControlWordPrefix + "trftsWidthB3");
					builder.Append(ControlWordPrefix + "trwWidthB" + rowFormat.GridBeforeWidth.GetWidthValue().ToString());
					break;
				}
				switch (rowFormat.GridAfterWidth.GetWidthType())
				{
				case LineStyle.Value0:
					builder.Append(ControlWordPrefix + "trwWidthA0");
					builder.Append(ControlWordPrefix + "trftsWidthA0");
					break;
				case LineStyle.Value1:
					builder.Append(ControlWordPrefix + "trftsWidthA1");
					break;
				case LineStyle.Value2:
					builder.Append(ControlWordPrefix + "trwWidthA" + rowFormat.GridAfterWidth.GetWidthValue().ToString());
					builder.Append(ControlWordPrefix + "trftsWidthA2");
					break;
				case LineStyle.Value3:
					builder.Append(ControlWordPrefix + "trwWidthA" + rowFormat.GridAfterWidth.GetWidthValue().ToString());
					builder.Append(ControlWordPrefix + "trftsWidthA3");
					break;
				}
			}
			if (rowFormat.LayoutType == LayoutType.AutoFit)
			{
				builder.Append(ControlWordPrefix + "trautofit1");
			}
			if (!rowFormat.Paddings.IsDefault)
			{
				builder.AppendBuilder(BuildPaddings(rowFormat.Paddings, true));
			}
			if (rowFormat.HorizontalAlignment == RowAlignment.Right)
			{
				builder.Append(ControlWordPrefix + "trqr");
			}
			else if (rowFormat.HorizontalAlignment == RowAlignment.Center)
			{
				builder.Append(ControlWordPrefix + "trqc");
			}
			else
			{
				builder.Append(ControlWordPrefix + "trql");
			}
			// The table's borders replace the row's only when the row has NoBorder, the row
			// borders are default or the row has no tblPrEx, and the table borders are not
			// NoBorder. In every other case the row's own borders are written.
			Borders rowBorders = ((!rowFormat.Borders.NoBorder || (rowFormat.Borders.NoBorder && !rowFormat.Borders.IsDefault && ownerRow != null && ownerRow.HasTblPrEx) || ownerRow.OwnerTable.TableFormat.Borders.NoBorder) ? rowFormat.Borders : ownerRow.OwnerTable.TableFormat.Borders);
			builder.AppendBuilder(BuildRowBorders(rowBorders));
			builder.Append(BuildFloatingTableProperties(rowFormat));
			WelriTec.Section section = GetOwnerSection(ownerRow);
			if (section != null)
			{
				// rowLeftOffset is a field shared with the per-cell calls below. With a section, a
				// non-zero LeftIndent gives the offset, for example 18pt becomes 360; a zero
				// LeftIndent falls back to the section's right margin in twips.
				rowLeftOffset = ((rowFormat.LeftIndent != 0f) ? ((int)Math.Round((double)(rowFormat.LeftIndent * 20f))) : ((int)Math.Round((double)(section.PageSetup.Margins.Right * 20f))));
			}
			else
			{
				rowLeftOffset = (int)Math.Round((double)(rowFormat.LeftIndent * 20f));
			}
			if (ownerRow != null)
			{
				int i = 0;
				// Cells whose CellFormat is null are skipped. Each written cell block starts on a
				// new line.
				for (int count = ownerRow.Cells.Count; i < count; i++)
				{
					TableCell tableCell = ownerRow.Cells[i];
					if (tableCell != null && tableCell.CellFormat != null)
					{
						builder.Append(RtfConstants.NewLine);
						builder.AppendBuilder(BuildCellProperties(tableCell.CellFormat));
					}
				}
			}
			// The offset is cleared once all cells are written, so the next row starts from 0.
			rowLeftOffset = 0;
			builder.Append(RtfConstants.NewLine);
			return builder.ToString();
		}
	}

	/// <summary>
	/// Returns an empty string unless WrapTextAround is set. The order is horizontal relation,
	/// vertical relation, horizontal position, vertical position, distances, then the overlap flag.
	/// </summary>
	private string BuildFloatingTableProperties(RowFormat rowFormat)
	{
		if (rowFormat.WrapTextAround)
		{
			RtfBuilder builder = new RtfBuilder();
			builder.Append(GetHorizontalRelationRtf(rowFormat.Positioning.HorizRelationTo));
			builder.Append(GetVerticalRelationRtf(rowFormat.Positioning.VertRelationTo));
			builder.Append(GetHorizontalPositionRtf(rowFormat.Positioning.HorizPositionAbs, rowFormat.Positioning.HorizPositionEx));
			builder.Append(GetVerticalPositionRtf(rowFormat.Positioning.VertPositionAbs, rowFormat.Positioning.VertPositionEx));
			builder.AppendBuilder(BuildTableDistances(rowFormat.Positioning));
			// The flag is inverted: TableOverlap true writes tabsnoovrlp0 and false writes
			// tabsnoovrlp1.
			builder.Append(ControlWordPrefix + "tabsnoovrlp" + (rowFormat.Positioning.TableOverlap ? "0" : "1"));
			return builder.ToString();
		}
		return string.Empty;
	}

	/// <summary>
	/// A distance is written only when it is non-zero. Values are points * 20, rounded to whole
	/// twips.
	/// </summary>
	private RtfBuilder BuildTableDistances(RowFormat.TablePositioning tablePositioning)
	{
		RtfBuilder builder = new RtfBuilder();
		if (tablePositioning.DistanceFromLeft != 0f)
		{
			builder.Append(ControlWordPrefix + "tdfrmtxtLeft" + ((int)Math.Round((double)(tablePositioning.DistanceFromLeft * 20f))).ToString());
		}
		if (tablePositioning.DistanceFromTop != 0f)
		{
			builder.Append(ControlWordPrefix + "tdfrmtxtTop" + ((int)Math.Round((double)(tablePositioning.DistanceFromTop * 20f))).ToString());
		}
		if (tablePositioning.DistanceFromRight != 0f)
		{
			builder.Append(ControlWordPrefix + "tdfrmtxtRight" + ((int)Math.Round((double)(tablePositioning.DistanceFromRight * 20f))).ToString());
		}
		if (tablePositioning.DistanceFromBottom != 0f)
		{
			builder.Append(ControlWordPrefix + "tdfrmtxtBottom" + ((int)Math.Round((double)(tablePositioning.DistanceFromBottom * 20f))).ToString());
		}
		return builder;
	}

	/// <summary>
	/// Named alignments write a keyword and ignore the offset. None and any unlisted value write an
	/// absolute tposx in twips, so an offset of 72pt gives tposx1440.
	/// </summary>
	private string GetHorizontalPositionRtf(HorizontalPosition position, float offset)
	{
		switch (position)
		{
		case HorizontalPosition.None:
			return ControlWordPrefix + "tposx" + ((int)Math.Round((double)(offset * 20f))).ToString();
		case HorizontalPosition.Left:
			return ControlWordPrefix + "tposxl";
		case HorizontalPosition.Center:
			return ControlWordPrefix + "tposxc";
		case HorizontalPosition.Right:
			return ControlWordPrefix + "tposxr";
		case HorizontalPosition.Inside:
			return ControlWordPrefix + "tposxi";
		case HorizontalPosition.Outside:
			return ControlWordPrefix + "tposxo";
		default:
			return ControlWordPrefix + "tposx" + ((int)Math.Round((double)(offset * 20f))).ToString();
		}
	}

	/// <summary>
	/// Unlisted relations fall back to tphcol, the same as Column.
	/// </summary>
	private string GetHorizontalRelationRtf(HorizontalRelation relation)
	{
		switch (relation)
		{
		case HorizontalRelation.Column:
			return ControlWordPrefix + "tphcol";
		case HorizontalRelation.Margin:
			return ControlWordPrefix + "tphmrg";
		case HorizontalRelation.Page:
			return ControlWordPrefix + "tphpg";
		default:
			return ControlWordPrefix + "tphcol";
		}
	}

	/// <summary>
	/// Named positions ignore the offset. Any other value, including the default, writes tposy with
	/// the offset in twips.
	/// </summary>
	private string GetVerticalPositionRtf(VerticalPosition position, float offset)
	{
		switch (position)
		{
		default:
			return ControlWordPrefix + "tposy" + ((int)Math.Round((double)(offset * 20f))).ToString();
		case VerticalPosition.Top:
			return ControlWordPrefix + "tposyt";
		case VerticalPosition.Center:
			return ControlWordPrefix + "tposyc";
		case VerticalPosition.Bottom:
			return ControlWordPrefix + "tposyb";
		case VerticalPosition.Inside:
			return ControlWordPrefix + "tposyin";
		case VerticalPosition.Outside:
			return ControlWordPrefix + "tposyout";
		}
	}

	/// <summary>
	/// Unlisted relations fall back to tpvmrg, the same as Margin.
	/// </summary>
	private string GetVerticalRelationRtf(VerticalRelation relation)
	{
		switch (relation)
		{
		case VerticalRelation.Margin:
			return ControlWordPrefix + "tpvmrg";
		case VerticalRelation.Page:
			return ControlWordPrefix + "tpvpg";
		case VerticalRelation.Paragraph:
			return ControlWordPrefix + "tpvpara";
		default:
			return ControlWordPrefix + "tpvmrg";
		}
	}

	/// <summary>
	/// The spacing value is truncated, not rounded, and is not multiplied by 20, so 10.7 becomes
	/// trspdl10. The four unit words with type 3 are always written, even when the values are
	/// skipped.
	/// </summary>
	private RtfBuilder BuildRowSpacing(float spacing)
	{
		RtfBuilder builder = new RtfBuilder();
		if (spacing > -1f)
		{
			builder.Append(ControlWordPrefix + "trspdl" + ((int)spacing).ToString());
			builder.Append(ControlWordPrefix + "trspdt" + ((int)spacing).ToString());
			builder.Append(ControlWordPrefix + "trspdb" + ((int)spacing).ToString());
			builder.Append(ControlWordPrefix + "trspdr" + ((int)spacing).ToString());
		}
		builder.Append(ControlWordPrefix + "trspdfl3");
		builder.Append(ControlWordPrefix + "trspdft3");
		builder.Append(ControlWordPrefix + "trspdfb3");
		builder.Append(ControlWordPrefix + "trspdfr3");
		return builder;
	}

	/// <summary>
	/// Builds one cell's definition: merge flags, vertical alignment, borders, shading, no-wrap,
	/// width and paddings, cellx, then fit-text. cellFormat.OwnerBase must be a TableCell whose row
	/// belongs to a section, otherwise the dereferences below throw.
	/// </summary>
	private RtfBuilder BuildCellProperties(CellFormat cellFormat)
	{
		RtfBuilder builder = new RtfBuilder();
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		TableRow ownerRow = tableCell.OwnerRow;
		RowFormat rowFormat = ownerRow.RowFormat;
		_ = ownerRow.GetOwnerSection().PageSetup.ClientWidth;
		// Only Start and Continue produce a horizontal merge word; any other merge value writes
		// nothing.
		if (tableCell.CellFormat.HorizontalMerge == CellMerge.Start)
		{
			builder.Append(ControlWordPrefix + "clmgf");
		}
		else if (tableCell.CellFormat.HorizontalMerge == CellMerge.Continue)
		{
			builder.Append(ControlWordPrefix + "clmrg");
		}
		// The vertical alignment is written in all three branches. Merged cells only gain a clvmgf
		// or clvmrg prefix before it.
		if (tableCell.CellFormat.VerticalMerge == CellMerge.Start)
		{
			builder.Append(ControlWordPrefix + "clvmgf");
			builder.Append(GetCellVerticalAlignmentRtf(tableCell.CellFormat.VerticalAlignment));
		}
		else if (tableCell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			builder.Append(ControlWordPrefix + "clvmrg");
			builder.Append(GetCellVerticalAlignmentRtf(cellFormat.VerticalAlignment));
		}
		else
		{
			builder.Append(GetCellVerticalAlignmentRtf(cellFormat.VerticalAlignment));
		}
		// Uses the same choice as the row builder, without the tblPrEx condition.
		Borders rowBorders = ((!rowFormat.Borders.NoBorder || (rowFormat.Borders.NoBorder && !rowFormat.Borders.IsDefault) || ownerRow.OwnerTable.TableFormat.Borders.NoBorder) ? rowFormat.Borders : ownerRow.OwnerTable.TableFormat.Borders);
		if (cellFormat.Borders.HasBorderTypeValue)
		{
			builder.AppendBuilder(BuildCellBorders(tableCell, rowBorders, null));
		}
		else
		{
			builder.AppendBuilder(BuildCellBorders(tableCell, cellFormat.Borders, rowBorders));
		}
		if (!cellFormat.BackColor.IsEmpty)
		{
			builder.Append(BuildColor(cellFormat.BackColor, ControlWordPrefix + "clcbpat"));
		}
		if (!cellFormat.TextWrap)
		{
			builder.Append(ControlWordPrefix + "clNoWrap");
		}
		// Value3 writes an absolute width in twips. Value2 writes a percentage in fiftieths, so a
		// Scaling of 25 gives 1250. Any other type writes type 1 with no clwWidth. Every branch
		// ends with the precomputed CellFormat.Cellx.
		switch (tableCell.WidthType)
		{
		case LineStyle.Value3:
			builder.Append(ControlWordPrefix + "clftsWidth3");
			builder.Append(ControlWordPrefix + "clwWidth");
			builder.AppendValue((int)Math.Round((double)(tableCell.Width * 20f)));
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(BuildPaddings(cellFormat.Paddings, false));
			}
			builder.Append(ControlWordPrefix + "cellx");
			builder.AppendValue(cellFormat.Cellx);
			break;
		case LineStyle.Value2:
			builder.Append(ControlWordPrefix + "clftsWidth2");
			builder.Append(ControlWordPrefix + "clwWidth");
			builder.AppendValue((int)Math.Round((double)(tableCell.Scaling * 50f)));
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(BuildPaddings(cellFormat.Paddings, false));
			}
			builder.Append(ControlWordPrefix + "cellx");
			builder.AppendValue(cellFormat.Cellx);
			break;
		default:
			builder.Append(ControlWordPrefix + "clftsWidth1");
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(BuildPaddings(cellFormat.Paddings, false));
			}
			builder.Append(ControlWordPrefix + "cellx");
			builder.AppendValue(cellFormat.Cellx);
			break;
		}
		if (cellFormat.FitText)
		{
			builder.Append(ControlWordPrefix + "clFitText");
		}
		return builder;
	}

	/// <summary>
	/// Only sides whose IsBorderDefined is true are written, in the order top, bottom, left, right,
	/// horizontal, vertical. Each side word is followed by BuildBorder's output for that side.
	/// </summary>
	private RtfBuilder BuildRowBorders(Borders borders)
	{
		RtfBuilder builder = new RtfBuilder();
		if (borders.Top.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrt");
			builder.Append(BuildBorder(borders.Top, true));
		}
		if (borders.Bottom.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrb");
			builder.Append(BuildBorder(borders.Bottom, true));
		}
		if (borders.Left.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrl");
			builder.Append(BuildBorder(borders.Left, true));
		}
		if (borders.Right.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrr");
			builder.Append(BuildBorder(borders.Right, true));
		}
		if (borders.Horizontal.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrh");
			builder.Append(BuildBorder(borders.Horizontal, true));
		}
		if (borders.Vertical.IsBorderDefined)
		{
			builder.Append(ControlWordPrefix + "trbrdrv");
			builder.Append(BuildBorder(borders.Vertical, true));
		}
		return builder;
	}

	/// <summary>
	/// Always writes all four sides, reading them from the cell's own CellFormat.Borders. A side is
	/// written even when it is not defined.
	/// </summary>
	private RtfBuilder BuildCellBorders(TableCell cell, Borders cellBorders, Borders rowBorders)
	{
		RtfBuilder builder = new RtfBuilder();
		builder.Append(ControlWordPrefix + "clbrdrt");
		builder.Append(BuildBorder(cell.CellFormat.Borders.Top, true));
		builder.Append(ControlWordPrefix + "clbrdrb");
		builder.Append(BuildBorder(cell.CellFormat.Borders.Bottom, true));
		builder.Append(ControlWordPrefix + "clbrdrl");
		builder.Append(BuildBorder(cell.CellFormat.Borders.Left, true));
		builder.Append(ControlWordPrefix + "clbrdrr");
		builder.Append(BuildBorder(cell.CellFormat.Borders.Right, true));
		return builder;
	}

	/// <summary>
	/// Writes the cell's body items, then the end-of-cell mark inside a group that carries the
	/// break-mark format of the last paragraph. The cell's own character format is used when the
	/// cell has no paragraph.
	/// </summary>
	private void WriteCell(TableCell cell)
	{
		WriteBodyItems(cell.Items);
		Paragraph paragraph = cell.GetLastParagraph();
		CharacterFormat characterFormat = ((paragraph == null) ? cell.CharacterFormat : paragraph.BreakCharacterFormat);
		// When fieldNestingDepth is above 1 the mark is written as nestcell; otherwise it is
		// written as cell.
		if (fieldNestingDepth > 1)
		{
			GetWriter().Write("{" + BuildCharacterFormat(characterFormat)?.ToString() + ControlWordPrefix + "nestcell}");
		}
		else
		{
			GetWriter().Write("{" + BuildCharacterFormat(characterFormat)?.ToString() + ControlWordPrefix + "cell}");
		}
		GetWriter().Write(RtfConstants.NewLine);
	}

	/// <summary>
	/// With isRow the values are written as trpadd words; otherwise as clpad words. Each value is
	/// in twips, so 5.4pt becomes 108. Each is followed by its unit word with type 3.
	/// </summary>
	private RtfBuilder BuildPaddings(Paddings paddings, bool isRow)
	{
		RtfBuilder builder = new RtfBuilder();
		if (isRow)
		{
			builder.Append(ControlWordPrefix + "trpaddl");
			builder.AppendValue((int)Math.Round((double)(paddings.Left * 20f)));
			builder.Append(ControlWordPrefix + "trpaddt");
			builder.AppendValue((int)Math.Round((double)(paddings.Top * 20f)));
			builder.Append(ControlWordPrefix + "trpaddb");
			builder.AppendValue((int)Math.Round((double)(paddings.Bottom * 20f)));
			builder.Append(ControlWordPrefix + "trpaddr");
			builder.AppendValue((int)Math.Round((double)(paddings.Right * 20f)));
			builder.Append(ControlWordPrefix + "trpaddfb3");
			builder.Append(ControlWordPrefix + "trpaddfl3");
			builder.Append(ControlWordPrefix + "trpaddfr3");
			builder.Append(ControlWordPrefix + "trpaddft3");
		}
		else
		{
			builder.Append(ControlWordPrefix + "clpadt");
			builder.AppendValue((int)Math.Round((double)(paddings.Left * 20f)));
			builder.Append(ControlWordPrefix + "clpadl");
			builder.AppendValue((int)Math.Round((double)(paddings.Top * 20f)));
			builder.Append(ControlWordPrefix + "clpadb");
			builder.AppendValue((int)Math.Round((double)(paddings.Bottom * 20f)));
			builder.Append(ControlWordPrefix + "clpadr");
			builder.AppendValue((int)Math.Round((double)(paddings.Right * 20f)));
			builder.Append(ControlWordPrefix + "clpadfl3");
			builder.Append(ControlWordPrefix + "clpadft3");
			builder.Append(ControlWordPrefix + "clpadfb3");
			builder.Append(ControlWordPrefix + "clpadfr3");
		}
		return builder;
	}

	/// <summary>
	/// Any alignment other than Top, Middle or Bottom returns an empty string, so no alignment word
	/// is written.
	/// </summary>
	private string GetCellVerticalAlignmentRtf(VerticalAlignment alignment)
	{
		switch (alignment)
		{
		case VerticalAlignment.Top:
			return ControlWordPrefix + "clvertalt";
		case VerticalAlignment.Middle:
			return ControlWordPrefix + "clvertalc";
		case VerticalAlignment.Bottom:
			return ControlWordPrefix + "clvertalb";
		default:
			return string.Empty;
		}
	}

	/// <summary>
	/// Left and Right check the cell's sibling cells. Top and Bottom check only whether the owning
	/// row has a previous or next row, not what cell is there. Any other kind returns false.
	/// </summary>
	private bool HasNeighbor(TableCell cell, NeighborKind kind)
	{
		TableRow ownerRow = cell.OwnerRow;
		switch (kind)
		{
		case NeighborKind.Right:
			if (cell.NextSibling is TableCell)
			{
				return true;
			}
			break;
		case NeighborKind.Left:
			if (cell.PreviousSibling is TableCell)
			{
				return true;
			}
			break;
		case NeighborKind.Top:
			if (ownerRow.PreviousSibling is TableRow)
			{
				return true;
			}
			break;
		case NeighborKind.Bottom:
			if (ownerRow.NextSibling is TableRow)
			{
				return true;
			}
			break;
		}
		return false;
	}

	private string BoolToRtfFlag(bool flag)
	{
		if (flag)
		{
			return "1";
		}
		return "0";
	}

	/// <summary>
	/// Decides from the top of fieldStack whether an item is inside a field. An empty or null stack
	/// always returns false.
	/// </summary>
	private bool IsInsideEmbeddedField(ParagraphBase item)
	{
        // A picture under an embed field returns true and one under a shape field returns false.
        // Under any other field it falls through to the check below.
        if (item is DocPicture && fieldStack != null && fieldStack.Count > 0)
        {
            Field field = fieldStack.Peek();
            if (field != null && field.Type == FieldType.FieldEmbed)
            {
                return true;
            }
            if (field != null && field.Type == FieldType.FieldShape)
            {
                return false;
            }
        }
        // Any item that is neither a Field nor a FieldMark counts as inside as soon as the stack
        // is non-empty, whatever the field type.
        if (!(item is Field) && !(item is FieldMark))
        {
            if (fieldStack != null && fieldStack.Count != 0)
            {
                return true;
            }
            return false;
        }
        if (fieldStack != null && fieldStack.Count > 0)
        {
            Field field2 = fieldStack.Peek();
            if (field2 != null && field2.Type == FieldType.FieldEmbed)
            {
                // A FieldEnd mark under an embed field also pops the stack. Checking the same end
                // mark twice therefore pops twice.
                if (item is FieldMark && (item as FieldMark).Type == FieldMarkType.FieldEnd)
                {
                    fieldStack.Pop();
                }
                return true;
            }
        }
        return false;
    }
}
