/*
 * Builds the table-cell, border, padding and position fragments for the export as RtfBuilder
 * pieces or strings. Each piece is the separator followed by a token from BookmarkStart.b,
 * sometimes with an integer after it. WriteCellFormat ties most of them together: it emits the
 * merge flags, then vertical alignment through VerticalAlignmentCode, borders through
 * WriteCellBorderDiff, then shading, width, paddings through WritePaddings, and the cell's right
 * edge. WriteCellContent writes the cell's items and then adds a closing run to ColorBuffer.
 * IsInsideFieldResult reads fieldStack and can pop it, so the order of calls changes its answers.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using System;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	/// <summary>
	/// Every relation value, including ones not listed, reaches a return of separator plus token,
	/// so the result is never empty.
	/// </summary>
	private string VerticalRelationCode(VerticalRelation relation)
	{
		VerticalRelation verticalRelation = relation;
		if (verticalRelation != VerticalRelation.Margin)
		{
			if (verticalRelation != VerticalRelation.Page)
			{
				if (verticalRelation != VerticalRelation.Paragraph)
				{
					return this.separator + BookmarkStart.b("", 19);
				}
				return this.separator + BookmarkStart.b("", 19);
			}
			return this.separator + BookmarkStart.b("", 19);
		}
		return this.separator + BookmarkStart.b("", 19);
	}

	/// <summary>
	/// A value above -1 adds four tokens, each followed by the value cast to int. The cast
	/// truncates, so 12.7 becomes 12. A value of -1 or lower skips them. The four tokens without
	/// values are added in both cases.
	/// </summary>
	private RtfBuilder WriteTwipsValue(float value)
	{
		RtfBuilder builder = new RtfBuilder();
		if (value > -1f)
		{
			builder.AppendText(string.Concat(this.separator, BookmarkStart.b("", 10), (int)value));
			builder.AppendText(string.Concat(this.separator, BookmarkStart.b("", 10), (int)value));
			builder.AppendText(string.Concat(this.separator, BookmarkStart.b("", 10), (int)value));
			builder.AppendText(string.Concat(this.separator, BookmarkStart.b("", 10), (int)value));
		}
		builder.AppendText(this.separator + BookmarkStart.b("", 10));
		builder.AppendText(this.separator + BookmarkStart.b("", 10));
		builder.AppendText(this.separator + BookmarkStart.b("", 10));
		builder.AppendText(this.separator + BookmarkStart.b("", 10));
		return builder;
	}

	/// <summary>
	/// cellFormat.OwnerBase must be a TableCell; otherwise tableCell is null and reading OwnerRow
	/// throws. Fragments are appended in a fixed order: merges, alignment, borders, shading,
	/// no-wrap, width, paddings, cellx, fit-text.
	/// </summary>
	private RtfBuilder WriteCellFormat(CellFormat cellFormat)
	{
		RtfBuilder builder = new RtfBuilder();
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		TableRow ownerRow = tableCell.OwnerRow;
		RowFormat rowFormat = ownerRow.RowFormat;
		if (tableCell.CellFormat.HorizontalMerge == CellMerge.Start)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
		}
		else if (tableCell.CellFormat.HorizontalMerge == CellMerge.Continue)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
		}
		// For a vertical-merge start, alignment is read through tableCell.CellFormat. The other
		// cases read it from the cellFormat argument.
		if (tableCell.CellFormat.VerticalMerge == CellMerge.Start)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendText(this.VerticalAlignmentCode(tableCell.CellFormat.VerticalAlignment));
		}
		else if (tableCell.CellFormat.VerticalMerge == CellMerge.Continue)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendText(this.VerticalAlignmentCode(cellFormat.VerticalAlignment));
		}
		else
		{
			builder.AppendText(this.VerticalAlignmentCode(cellFormat.VerticalAlignment));
		}
		// Row borders fall back to the table's borders only when the row has no border, is still
		// default, and the table does have borders.
		Borders borders = rowFormat.Borders;
		if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !ownerRow.OwnerTable.TableFormat.Borders.NoBorder)
		{
			borders = ownerRow.OwnerTable.TableFormat.Borders;
		}
		// A cell with its own border type passes the row or table borders with no base. Otherwise
		// it passes its own borders with the row or table borders as the base.
		if (cellFormat.Borders.HasBorderTypeValue)
		{
			builder.AppendBuilder(this.WriteCellBorderDiff(tableCell, borders, null));
		}
		else
		{
			builder.AppendBuilder(this.WriteCellBorderDiff(tableCell, cellFormat.Borders, borders));
		}
		if (!cellFormat.BackColor.IsEmpty)
		{
			builder.AppendText(this.GetColorClass(cellFormat.BackColor, this.separator + BookmarkStart.b("", 15)));
		}
		if (!cellFormat.TextWrap)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
		}
		switch (tableCell.WidthType)
		{
		// The percentage is scaled by 50, so a Scaling of 40 writes 2000.
		case WidthUnit2.Percentage:
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendInt((int)Math.Round(tableCell.Scaling * 50f));
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(this.WritePaddings(cellFormat.Paddings, false));
			}
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			// The cellx value is truncated by the cast, not rounded, unlike the width above it.
			builder.AppendInt((int)cellFormat.Cellx);
			break;
		// The width is multiplied by 20 and rounded, so 72.5 writes 1450.
		case WidthUnit2.Twips:
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendInt((int)Math.Round(tableCell.Width * 20f));
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(this.WritePaddings(cellFormat.Paddings, false));
			}
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendInt((int)cellFormat.Cellx);
			break;
		// Other width types write one token and no width value, then paddings and cellx as usual.
		default:
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			if (!cellFormat.SamePaddingsAsTable)
			{
				builder.AppendBuilder(this.WritePaddings(cellFormat.Paddings, false));
			}
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
			builder.AppendInt((int)cellFormat.Cellx);
			break;
		}
		if (cellFormat.FitText)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 15));
		}
		return builder;
	}

	/// <summary>
	/// Only defined sides are written, always in the order top, bottom, left, right, horizontal,
	/// vertical. If no side is defined, the builder is empty.
	/// </summary>
	private RtfBuilder WriteBorders(Borders borders)
	{
		RtfBuilder builder = new RtfBuilder();
		if (borders.Top.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Top, true));
		}
		if (borders.Bottom.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Bottom, true));
		}
		if (borders.Left.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Left, true));
		}
		if (borders.Right.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Right, true));
		}
		if (borders.Horizontal.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Horizontal, true));
		}
		if (borders.Vertical.IsBorderDefined)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 12));
			builder.AppendBuilder(this.WriteBorder(borders.Vertical, true));
		}
		return builder;
	}

	/// <summary>
	/// The output comes from cell.CellFormat.Borders, one token plus WriteBorder for each of top,
	/// bottom, left and right, in that order.
	/// </summary>
	private RtfBuilder WriteCellBorderDiff(TableCell cell, Borders cellBorders, Borders baseBorders)
	{
		RtfBuilder builder = new RtfBuilder();
		builder.AppendText(this.separator + BookmarkStart.b("", 17));
		builder.AppendBuilder(this.WriteBorder(cell.CellFormat.Borders.Top, true));
		builder.AppendText(this.separator + BookmarkStart.b("", 17));
		builder.AppendBuilder(this.WriteBorder(cell.CellFormat.Borders.Bottom, true));
		builder.AppendText(this.separator + BookmarkStart.b("", 17));
		builder.AppendBuilder(this.WriteBorder(cell.CellFormat.Borders.Left, true));
		builder.AppendText(this.separator + BookmarkStart.b("", 17));
		builder.AppendBuilder(this.WriteBorder(cell.CellFormat.Borders.Right, true));
		return builder;
	}

	/// <summary>
	/// The items are written first, so the closing run lands after all cell content in ColorBuffer,
	/// followed by a newline.
	/// </summary>
	private void WriteCellContent(TableCell cell)
	{
		CharacterFormat characterFormat;
		this.WriteBodyItems(cell.Items);
		// The paragraph from cell.aye() supplies its break character format for the closing run.
		// When it is null, the cell's own character format is used instead.
		Paragraph paragraph = cell.aye();
		if (paragraph != null)
		{
			characterFormat = paragraph.BreakCharacterFormat;
		}
		else
		{
			characterFormat = cell.CharacterFormat;
		}
		// A nesting depth above 1 takes the first branch, and depth 1 or less takes the second.
		if (this.nestingDepth > 1)
		{
			this.ColorBuffer().AddText(string.Concat(BookmarkStart.b("", 15), this.BuildRunProperties(characterFormat), this.separator, BookmarkStart.b("", 15)));
		}
		else
		{
			this.ColorBuffer().AddText(string.Concat(BookmarkStart.b("", 15), this.BuildRunProperties(characterFormat), this.separator, BookmarkStart.b("", 15)));
		}
		this.ColorBuffer().AddText(Environment.NewLine);
	}

	/// <summary>
	/// Each side is multiplied by 20 and rounded, in the order left, top, bottom, right, so a left
	/// padding of 5.4 writes 108. Four tokens without values follow. forTable chooses between the
	/// two branches.
	/// </summary>
	private RtfBuilder WritePaddings(Paddings paddings, bool forTable)
	{
		RtfBuilder builder = new RtfBuilder();
		if (!forTable)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Left * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Top * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Bottom * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Right * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
		}
		else
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Left * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Top * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Bottom * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendInt((int)Math.Round(paddings.Right * 20f));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
			builder.AppendText(this.separator + BookmarkStart.b("", 18));
		}
		return builder;
	}

	private string VerticalAlignmentCode(VerticalAlignment alignment)
	{
		if (alignment != VerticalAlignment.Top)
		{
			if (alignment == VerticalAlignment.Middle)
			{
				return this.separator + BookmarkStart.b("", 11);
			}
			if (alignment == VerticalAlignment.Bottom)
			{
				return this.separator + BookmarkStart.b("", 11);
			}
			// Alignments other than Top, Middle and Bottom give an empty string, so callers append
			// nothing for them.
			return string.Empty;
		}
		return this.separator + BookmarkStart.b("", 11);
	}

	/// <summary>
	/// Left and Right check sibling cells in the same row. Top and Bottom check whether the owning
	/// row has a sibling row. Only the sibling's type is tested, so a sibling of another type
	/// counts as no neighbour, and any other side gives false.
	/// </summary>
	private bool HasNeighbourInDirection(TableCell cell, CellSide side)
	{
		TableRow ownerRow = cell.OwnerRow;
		switch (side)
		{
		case CellSide.Right:
			return cell.NextSibling is TableCell;
		case CellSide.Left:
			return cell.PreviousSibling is TableCell;
		case CellSide.Top:
			return ownerRow.PreviousSibling is TableRow;
		case CellSide.Bottom:
			return ownerRow.NextSibling is TableRow;
		}
		return false;
	}

	/// <summary>
	/// Unlike the other code helpers, this result has no separator in front of it.
	/// </summary>
	private string BoolFlagCode(bool value)
	{
		if (value)
		{
			return BookmarkStart.b("", 11);
		}
		return BookmarkStart.b("", 11);
	}

	/// <summary>
	/// The answer depends on the field at the top of fieldStack, and a null or empty stack counts
	/// as outside.
	/// </summary>
	private bool IsInsideFieldResult(ParagraphBase item)
	{
		// A picture under an embed field gives true and one under a shape field gives false. A
		// picture whose top field is null or of another type falls through to the final stack
		// check.
		if (item is DocPicture && this.fieldStack != null && this.fieldStack.Count > 0)
		{
			Field field = this.fieldStack.Peek();
			if (field != null)
			{
				if (field.Type == FieldType.FieldEmbed)
				{
					return true;
				}
				if (field.Type == FieldType.FieldShape)
				{
					return false;
				}
			}
		}
		// A field or field mark counts as inside only when the top field is an embed field.
		if (item is Field || item is FieldMark)
		{
			if (this.fieldStack == null || this.fieldStack.Count <= 0)
			{
				return false;
			}
			Field current = this.fieldStack.Peek();
			if (current == null || current.Type != FieldType.FieldEmbed)
			{
				return false;
			}
			FieldMark fieldMark = item as FieldMark;
			if (fieldMark != null && fieldMark.Type == FieldMarkType.FieldEnd)
			{
				// A field-end mark under an embed field pops it, so later items are judged against
				// the enclosing field. Calling this twice for the same mark changes the stack
				// twice.
				this.fieldStack.Pop();
			}
			return true;
		}
		// Any other item counts as inside whenever at least one field is open.
		return this.fieldStack != null && this.fieldStack.Count != 0;
	}
}
