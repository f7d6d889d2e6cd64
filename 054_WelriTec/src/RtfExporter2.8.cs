/*
 * Builds the RTF text for a table row's formatting and for floating-table positioning.
 * BuildRowFormat appends its parts in a fixed order: row-level flags, style-derived text, indent,
 * borders, spacing, height, preferred and grid widths, alignment, positioning from
 * BuildRowPositioning, and then one WriteCellFormat result per cell. Point values are multiplied
 * by 20 (twips) and percentages by 50 before being written. The imageIndex field is shared state:
 * BuildRowFormat sets it from the section's right margin or the row's left indent before writing
 * cell formats, then resets it to 0.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;

internal partial class RtfExporter2 : RtfWriterBase, IDisposable
{
	/// <summary>
	/// Returns the whole row definition as one string ending with a newline, and the order of the
	/// appends below is the order of the output. The indent and border steps read the owner row and
	/// its table without null checks, so the format passed in must be attached to a row inside a
	/// table.
	/// </summary>
	private string BuildRowFormat(RowFormat rowFormat)
	{
		string result;
		using (RtfBuilder builder = new RtfBuilder())
		{
			TableRow tableRow = rowFormat.OwnerRow;
			builder.AppendText(this.separator + BookmarkStart.b("", 16));
			// This extra item is written only when the row is its table's LastRow.
			if (tableRow != null && tableRow.OwnerTable != null && tableRow == tableRow.OwnerTable.LastRow)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			if (tableRow != null && tableRow.IsHeader)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			// Strips a substring from the table's style name and compares the result with every
			// key in StyleNames(). Dictionary keys are unique, so at most one value is appended,
			// and nothing is appended if no key matches.
			if (tableRow != null && tableRow.OwnerTable != null && tableRow.OwnerTable.TableStyleName != null)
			{
				Dictionary<string, string>.Enumerator enumerator = this.StyleNames().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						KeyValuePair<string, string> current = enumerator.Current;
						string styleName = tableRow.OwnerTable.TableStyleName.Replace(BookmarkStart.b("", 16), string.Empty);
						if (styleName == current.Key)
						{
							builder.AppendText(current.Value);
						}
					}
				}
				finally
				{
					enumerator.Dispose();
				}
			}
			builder.AppendText(this.separator + BookmarkStart.b("", 16));
			// When RowIndent equals float.MinValue, the indent comes from the table's left padding
			// alone. For example, a padding of 5 writes 100.
			if (rowFormat.OwnerRow.OwnerTable.TableFormat.RowIndent == float.MinValue)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16) + (rowFormat.OwnerRow.OwnerTable.TableFormat.Paddings.Left * 20f));
			}
			else
			{
				int indent;
				// Reads the first cell, so this branch needs a row with at least one cell.
				CellFormat cellFormat = tableRow.Cells[0].CellFormat;
				RowFormat tableFormat = rowFormat.OwnerRow.OwnerTable.TableFormat;
				// If key 107 is set or RowIndent is nonzero, the indent is RowIndent minus a left
				// padding. That padding is the table's when the first cell shares the table's
				// paddings, and the cell's own otherwise. For example, RowIndent 10 and padding
				// 5.4 give Math.Round(92) = 92. In all other cases the indent is LeftIndent minus
				// the table's padding.
				if (tableFormat.HasKey(107) || tableFormat.RowIndent != 0f)
				{
					if (cellFormat.SamePaddingsAsTable)
					{
						indent = (int)Math.Round((tableFormat.RowIndent - tableFormat.Paddings.Left) * 20f);
					}
					else
					{
						indent = (int)Math.Round((tableFormat.RowIndent - cellFormat.Paddings.Left) * 20f);
					}
				}
				else
				{
					indent = (int)Math.Round((tableFormat.LeftIndent - tableFormat.Paddings.Left) * 20f);
				}
				builder.AppendText(this.separator + BookmarkStart.b("", 16) + indent.ToString());
			}
			// For a styled table, the style's borders (obtained through
			// __n4e07408562bedb8b60ce05c1 and vnx) are written ahead of the row's own borders.
			if (tableRow != null && tableRow.OwnerTable != null && tableRow.OwnerTable.TableStyleName != null)
			{
				CellBorders styleBorders = tableRow.OwnerTable.TableStyle.__n4e07408562bedb8b60ce05c1();
				Borders styleRowBorders = styleBorders.vnx();
				builder.AppendText(this.WriteBorders(styleRowBorders));
			}
			// A CellSpacing above -1 writes CellSpacingEx. Otherwise, a positive LeftIndent adds
			// one fixed item.
			if (rowFormat.CellSpacing > -1f)
			{
				builder.AppendText(this.WriteTwipsValue(rowFormat.CellSpacingEx));
			}
			else if (rowFormat.LeftIndent > 0f)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			if (rowFormat.Height != 0f)
			{
				// The height is taken from the row and scaled by 20. Exactly rows are negated, so
				// 15 points becomes -300. A zero result stays unsigned.
				int height = (int)Math.Round(tableRow.Height * 20f);
				if (tableRow.HeightType == TableRowHeightType.Exactly && height > 0)
				{
					height = -height;
				}
				builder.AppendText(this.separator + BookmarkStart.b("", 16) + height.ToString());
			}
			// The unit returned by voh() selects the output. Percentages are multiplied by 50, so
			// 80 gives 4000. Twips values are written unchanged. Units not listed in the switch
			// add nothing.
			if (!rowFormat.IsAutoResized && tableRow != null && tableRow.OwnerTable != null)
			{
				switch (tableRow.OwnerTable.PreferredTableWidth.voh())
				{
				case WidthUnit2.None:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Auto:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Percentage:
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + (tableRow.OwnerTable.PreferredTableWidth.vog() * 50f).ToString());
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Twips:
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + tableRow.OwnerTable.PreferredTableWidth.vog().ToString());
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				}
			}
			if (tableRow != null)
			{
				// Grid widths before and after use the same unit rules as the preferred width. The
				// numeric item is written second for GridBefore and first for GridAfter.
				switch (rowFormat.GridBeforeWidth.voh())
				{
				case WidthUnit2.None:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Auto:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Percentage:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + (rowFormat.GridBeforeWidth.vog() * 50f).ToString());
					break;
				case WidthUnit2.Twips:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + rowFormat.GridBeforeWidth.vog().ToString());
					break;
				}
				switch (rowFormat.GridAfterWidth.voh())
				{
				case WidthUnit2.None:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Auto:
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Percentage:
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + (rowFormat.GridAfterWidth.vog() * 50f).ToString());
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				case WidthUnit2.Twips:
					builder.AppendText(this.separator + BookmarkStart.b("", 16) + rowFormat.GridAfterWidth.vog().ToString());
					builder.AppendText(this.separator + BookmarkStart.b("", 16));
					break;
				}
			}
			if (rowFormat.LayoutType == LayoutType.AutoFit)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			if (!rowFormat.Paddings.IsDefault)
			{
				builder.AppendText(this.WritePaddings(rowFormat.Paddings, true));
			}
			// Exactly one alignment item is written. Any value other than Right or Center falls to
			// the last branch.
			if (rowFormat.HorizontalAlignment == RowAlignment.Right)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			else if (rowFormat.HorizontalAlignment == RowAlignment.Center)
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			else
			{
				builder.AppendText(this.separator + BookmarkStart.b("", 16));
			}
			Borders borders = rowFormat.Borders;
			// The table's borders replace the row's only when the row has no border and is default
			// while the table has borders.
			if (rowFormat.Borders.NoBorder && rowFormat.Borders.IsDefault && !tableRow.OwnerTable.TableFormat.Borders.NoBorder)
			{
				borders = tableRow.OwnerTable.TableFormat.Borders;
			}
			builder.AppendText(this.WriteBorders(borders));
			builder.AppendText(this.BuildRowPositioning(rowFormat));
			// imageIndex takes the section's right margin when a section is found and the row has
			// no left indent, and the row's left indent otherwise, both scaled by 20. For example,
			// LeftIndent 18 gives 360. It is reset to 0 after the cells, so later output does not
			// see this row's value.
			Section section = this.FindSection(tableRow);
			if (section != null && rowFormat.LeftIndent == 0f)
			{
				this.imageIndex = (int)Math.Round(section.PageSetup.Margins.Right * 20f);
			}
			else
			{
				this.imageIndex = (int)Math.Round(rowFormat.LeftIndent * 20f);
			}
			if (tableRow != null)
			{
				for (int i = 0; i < tableRow.Cells.Count; i++)
				{
					TableCell tableCell = tableRow.Cells[i];
					// Null cells or null formats are skipped, and each written cell format starts
					// on its own line.
					if (tableCell == null || tableCell.CellFormat == null)
					{
						continue;
					}
					builder.AppendText(Environment.NewLine);
					builder.AppendText(this.WriteCellFormat(tableCell.CellFormat));
				}
			}
			this.imageIndex = 0;
			builder.AppendText(Environment.NewLine);
			result = builder.ToString();
		}
		return result;
	}

	/// <summary>
	/// Positioning is written only when WrapTextAround is set; otherwise the empty string adds
	/// nothing to the row. The order is horizontal relation, vertical relation, horizontal
	/// position, vertical position, distances, then the overlap item.
	/// </summary>
	private string BuildRowPositioning(RowFormat rowFormat)
	{
		if (rowFormat.WrapTextAround)
		{
			using (RtfBuilder builder = new RtfBuilder())
			{
				builder.AppendText(this.BuildHorizontalRelation(rowFormat.Positioning.HorizRelationTo));
				builder.AppendText(this.VerticalRelationCode(rowFormat.Positioning.VertRelationTo));
				builder.AppendText(this.BuildHorizontalPosition(rowFormat.Positioning.HorizPositionAbs, rowFormat.Positioning.HorizPositionEx));
				builder.AppendText(this.BuildVerticalPosition(rowFormat.Positioning.VertPositionAbs, rowFormat.Positioning.VertPositionEx));
				builder.AppendBuilder(this.BuildTablePositioning(rowFormat.Positioning));
				builder.AppendText(this.separator + BookmarkStart.b("", 8) + (rowFormat.Positioning.TableOverlap ? BookmarkStart.b("", 8) : BookmarkStart.b("", 8)));
				return builder.ToString();
			}
		}
		return string.Empty;
	}

	/// <summary>
	/// Each nonzero distance adds one item scaled by 20, and zero distances are omitted. A table
	/// with no distances therefore yields an empty builder, which the caller still appends.
	/// </summary>
	private RtfBuilder BuildTablePositioning(RowFormat.TablePositioning positioning)
	{
		RtfBuilder builder = new RtfBuilder();
		if (positioning.DistanceFromLeft != 0f)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 2) + (positioning.DistanceFromLeft * 20f).ToString());
		}
		if (positioning.DistanceFromRight != 0f)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 2) + (positioning.DistanceFromRight * 20f).ToString());
		}
		if (positioning.DistanceFromTop != 0f)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 2) + (positioning.DistanceFromTop * 20f).ToString());
		}
		if (positioning.DistanceFromBottom != 0f)
		{
			builder.AppendText(this.separator + BookmarkStart.b("", 2) + (positioning.DistanceFromBottom * 20f).ToString());
		}
		return builder;
	}

	/// <summary>
	/// The named alignments write an item with no number. Any other position writes value times 20,
	/// so 36 gives 720.
	/// </summary>
	private string BuildHorizontalPosition(HorizontalPosition position, float value)
	{
		switch (position)
		{
			case HorizontalPosition.Left:
			{
				return this.separator + BookmarkStart.b("", 2);
			}
			case HorizontalPosition.Center:
			{
				return this.separator + BookmarkStart.b("", 2);
			}
			case HorizontalPosition.Right:
			{
				return this.separator + BookmarkStart.b("", 2);
			}
			case HorizontalPosition.Inside:
			{
				return this.separator + BookmarkStart.b("", 2);
			}
			case HorizontalPosition.Outside:
			{
				return this.separator + BookmarkStart.b("", 2);
			}
			default:
			{
				return this.separator + BookmarkStart.b("", 2) + (value * 20f);
			}
		}
	}

	/// <summary>
	/// Each listed relation returns its own item, and any value not listed uses the default branch.
	/// </summary>
	private string BuildHorizontalRelation(HorizontalRelation relation)
	{
		switch (relation)
		{
			case HorizontalRelation.Margin:
			{
				return this.separator + BookmarkStart.b("", 14);
			}
			case HorizontalRelation.Page:
			{
				return this.separator + BookmarkStart.b("", 14);
			}
			case HorizontalRelation.Column:
			{
				return this.separator + BookmarkStart.b("", 14);
			}
			default:
			{
				return this.separator + BookmarkStart.b("", 14);
			}
		}
	}

	/// <summary>
	/// Follows the same rule as the horizontal case: named positions carry no number, and any other
	/// position writes value times 20.
	/// </summary>
	private string BuildVerticalPosition(VerticalPosition position, float value)
	{
		switch (position)
		{
			case VerticalPosition.Top:
			{
				return this.separator + BookmarkStart.b("", 7);
			}
			case VerticalPosition.Center:
			{
				return this.separator + BookmarkStart.b("", 7);
			}
			case VerticalPosition.Bottom:
			{
				return this.separator + BookmarkStart.b("", 7);
			}
			case VerticalPosition.Inside:
			{
				return this.separator + BookmarkStart.b("", 7);
			}
			case VerticalPosition.Outside:
			{
				return this.separator + BookmarkStart.b("", 7);
			}
			default:
			{
				return this.separator + BookmarkStart.b("", 7) + (value * 20f);
			}
		}
	}
}
