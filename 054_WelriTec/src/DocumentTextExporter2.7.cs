/*
 * Turns a table cell's formatting into a text fragment made of marker strings and numbers: merge
 * states, vertical alignment, borders, back color, width, fit and wrap flags, and paddings.
 * WriteCellFormat drives the work and calls VerticalAlignmentCode, WriteCellBorders (which uses
 * HasBorder and WriteBorder), GetColorRef and WritePaddings. Each helper builds its piece in a
 * TextBuffer that is disposed by a using block, and returns it as a string. The shared indentLevel
 * field adds up cell widths across calls, so cells must be formatted in row order for the written
 * positions to come out right.
 */
using System;
using Spire.CompoundFile.Doc;

internal partial class DocumentTextExporter2 : ExporterBase, System.IDisposable {

	private
	string WriteCellFormat(WelriTec.Formatting.CellFormat cellFormat) {
		// The cast with as yields null when the format's owner is not a TableCell, and the next
		// line then throws a NullReferenceException.
		var tableCell = cellFormat.OwnerBase as WelriTec.TableCell;
		var tableRow = tableCell.OwnerRow;
		var rowFormat = tableRow.RowFormat;

		using (var stringBuilder = new TextBuffer()) {
			if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Start) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
			} else if (tableCell.CellFormat.HorizontalMerge == WelriTec.Documents.CellMerge.Continue) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
			}

			// On a vertical merge start the alignment comes from tableCell.CellFormat; in the
			// other two cases it comes from the cellFormat parameter.
			if (tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Start) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append(VerticalAlignmentCode(tableCell.CellFormat.VerticalAlignment));
			} else if (tableCell.CellFormat.VerticalMerge == WelriTec.Documents.CellMerge.Continue) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append(VerticalAlignmentCode(cellFormat.VerticalAlignment));
			} else {
				stringBuilder.Append(VerticalAlignmentCode(cellFormat.VerticalAlignment));
			}

			WelriTec.Documents.Borders borders;
			// Row borders are used if the row has any border, is not default, or the table has
			// none. Table borders are used only when the row has no borders, is default, and the
			// table does have borders.
			if (!rowFormat.Borders.NoBorder
				|| !rowFormat.Borders.IsDefault
				|| tableRow.OwnerTable.TableFormat.Borders.NoBorder) {
				borders = rowFormat.Borders;
			} else {
				borders = tableRow.OwnerTable.TableFormat.Borders;
			}

			// When the cell has its own borders, the row or table set chosen above serves as
			// fallback for sides whose style is none. Otherwise that set is written with no
			// fallback.
			if (!cellFormat.Borders.NoBorder) {
				stringBuilder.Append(WriteCellBorders(tableCell, cellFormat.Borders, borders));
			} else {
				stringBuilder.Append(WriteCellBorders(tableCell, borders, null));
			}

			var color = cellFormat.BackColor;
			// An empty color writes nothing. GetColorRef receives the prefix marker to put before
			// the color reference.
			if (!color.IsEmpty) {
				stringBuilder.Append(GetColorRef(cellFormat.BackColor, newLine + ClipboardData.b("", 14)));
			}

			// indentLevel is a running sum of cell widths, so each cell writes its right edge.
			// Example: two 72 pt cells write 1440 and then 2880. Point widths are multiplied by 20
			// and rounded. Percentages are multiplied by 50, so 25 gives 1250.
			var ftsWidth = tableCell.WidthType;
			if (ftsWidth == WelriTec.FtsWidth.Point) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append((int)Math.Round(tableCell.Width * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				indentLevel += (int)Math.Round(tableCell.Width * 20f);
				stringBuilder.Append(indentLevel);
			} else if (ftsWidth == WelriTec.FtsWidth.Percentage) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append((int)Math.Round(tableCell.Scaling * 50f));
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				indentLevel += (int)Math.Round(tableCell.Scaling * 50f);
				stringBuilder.Append(indentLevel);
			} else {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
				indentLevel += (int)Math.Round(tableCell.Width * 20f);
				stringBuilder.Append(indentLevel);
			}

			if (cellFormat.FitText) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
			}

			if (!cellFormat.TextWrap) {
				stringBuilder.Append(newLine + ClipboardData.b("", 14));
			}

			// Paddings are written only when they differ from the default, and always with isRow
			// false.
			if (!cellFormat.Paddings.IsDefault) {
				stringBuilder.Append(WritePaddings(cellFormat.Paddings, false));
			}

			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Writes all six borders in a fixed order (Top, Bottom, Left, Right, Horizontal, Vertical),
	/// each after a marker, whatever their style.
	/// </summary>
	private
	string WriteBorders(WelriTec.Documents.Borders borders) {
		using (var stringBuilder = new TextBuffer()) {
			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Top, true));

			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Bottom, true));

			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Left, true));

			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Right, true));

			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Horizontal, true));

			stringBuilder.Append(newLine + ClipboardData.b("", 8));
			stringBuilder.Append(WriteBorder(borders.Vertical, true));
			return stringBuilder.ToString();
		}
	}

	/// <summary>
	/// For each side the marker is always written, followed by at most one border. An interior side
	/// whose own style is none takes the row's inner Horizontal or Vertical border. Otherwise a
	/// side with a style is written. Otherwise fallbackBorders is used if it is given, and if not,
	/// only the marker remains. Example: a middle-row cell whose top is none gets the row's
	/// Horizontal border.
	/// </summary>
	private
	string WriteCellBorders(WelriTec.TableCell cell, WelriTec.Documents.Borders borders, WelriTec.Documents.Borders fallbackBorders) {
		using (var stringBuilder = new TextBuffer()) {
			stringBuilder.Append(newLine + ClipboardData.b("", 1));
			if (HasBorder(cell, BorderType.Top) && borders.Top.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
			} else if (!borders.Top.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(borders.Top, true));
			} else if (fallbackBorders != null) {
				stringBuilder.Append(WriteBorder(fallbackBorders.Top, true));
			}

			stringBuilder.Append(newLine + ClipboardData.b("", 1));
			if (HasBorder(cell, BorderType.Bottom) && borders.Bottom.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Horizontal, true));
			} else if (!borders.Bottom.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(borders.Bottom, true));
			} else if (fallbackBorders != null) {
				stringBuilder.Append(WriteBorder(fallbackBorders.Bottom, true));
			}

			stringBuilder.Append(newLine + ClipboardData.b("", 1));
			if (HasBorder(cell, BorderType.Left) && borders.Left.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Vertical, true));
			} else if (!borders.Left.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(borders.Left, true));
			} else if (fallbackBorders != null) {
				stringBuilder.Append(WriteBorder(fallbackBorders.Left, true));
			}

			stringBuilder.Append(newLine + ClipboardData.b("", 1));
			if (HasBorder(cell, BorderType.Right) && borders.Right.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(cell.OwnerRow.RowFormat.Borders.Vertical, true));
			} else if (!borders.Right.HasNoneStyle) {
				stringBuilder.Append(WriteBorder(borders.Right, true));
			} else if (fallbackBorders != null) {
				stringBuilder.Append(WriteBorder(fallbackBorders.Right, true));
			}

			return stringBuilder.ToString();
		}
	}

	private
	void WriteCellItems(WelriTec.TableCell cell) {
		// WriteBodyRegion writes the cell's content first, so the closing markers and
		// Environment.NewLine come after it in SectionBuffer.
		WriteBodyRegion(cell.Items);
		if (listLevel <= 1) {
			SectionBuffer().Append(ClipboardData.b("", 5) + newLine + ClipboardData.b("", 5));
		} else {
			SectionBuffer().Append(ClipboardData.b("", 5) + newLine + ClipboardData.b("", 5));
		}

		SectionBuffer().Append(Environment.NewLine);
	}

	/// <summary>
	/// Writes Left, Top, Bottom and Right multiplied by 20 and rounded, then four more markers. For
	/// example, a 5.4 pt padding becomes 108.
	/// </summary>
	private
	string WritePaddings(WelriTec.Formatting.Paddings paddings, bool isRow) {
		using (var stringBuilder = new TextBuffer()) {
			if (isRow) {
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Left * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Top * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Bottom * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Right * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
			} else {
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Left * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Top * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Bottom * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append((int)Math.Round(paddings.Right * 20f));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
				stringBuilder.Append(newLine + ClipboardData.b("", 1));
			}

			return stringBuilder.ToString();
		}
	}

	private
	string VerticalAlignmentCode(WelriTec.Documents.VerticalAlignment alignment) {
		switch (alignment) {
			case WelriTec.Documents.VerticalAlignment.Top:
				return newLine + ClipboardData.b("", 6);

			case WelriTec.Documents.VerticalAlignment.Middle:
				return newLine + ClipboardData.b("", 6);

			case WelriTec.Documents.VerticalAlignment.Bottom:
				return newLine + ClipboardData.b("", 6);

			// An alignment that is not listed returns an empty string, so WriteCellFormat appends
			// nothing for it.
			default:
				return string.Empty;
		}
	}

	/// <summary>
	/// Reports whether a side is interior, meaning a neighboring cell or row exists. A row's first
	/// cell gets false for Left, and the first row gets false for Top. Any other BorderType also
	/// returns false.
	/// </summary>
	private bool HasBorder(WelriTec.TableCell cell, BorderType borderType) {
		var tableRow = cell.OwnerRow;
		switch (borderType) {
			case BorderType.Right:
				return cell.NextSibling is WelriTec.TableCell;

			case BorderType.Left:
				return cell.PreviousSibling is WelriTec.TableCell;

			case BorderType.Top:
				return tableRow.PreviousSibling is WelriTec.TableRow;

			case BorderType.Bottom:
				return tableRow.NextSibling is WelriTec.TableRow;

			default:
				return false;
		}
	}

	/// <summary>
	/// Returns a marker chosen by isAfter, without the newLine prefix that the other methods here
	/// add.
	/// </summary>
	private string SpacingMarker(bool isAfter) {
		if (isAfter) {
			return ClipboardData.b("", 6);
		}

		return ClipboardData.b("", 6);
	}
}
