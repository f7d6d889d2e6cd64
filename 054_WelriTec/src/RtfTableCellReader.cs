/*
 * Builds each cell of a table row. It reads span values, looks up a cell style by name, and copies
 * that style's borders, colour, wrap, shading, alignment, paddings and text direction onto a new
 * TableCell. It then fills the cell's content and adds the RtfCellInfo to the row.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal class RtfTableCellReader
{
	private RtfTableCellReader()
	{
	}

	internal static void CopyRowCells(RtfDocumentReader A_0, Bookmark2 A_1, TableRow2 A_2, bool A_3)
	{
		RtfCellInfo cellInfo = null;
		TableCell3 tableCell = null;
		// When A_3 is set, the row gets an info with no Cell and default spans of 1, and no token
		// is read.
		if (A_3)
		{
			cellInfo = new RtfCellInfo();
			A_2.Add(cellInfo);
			return;
		}
		cellInfo = new RtfCellInfo();
		cellInfo.Cell = new TableCell(A_0.TargetDocument);
		// LastText is cleared so a name from an earlier cell is never reused. If it is still empty
		// after reading, the row's StyleName is used instead.
		A_0.LastText = null;
		ReadMergeSpans(A_0, cellInfo);
		if (!CommonHelper.IsNotNullOrEmpty(A_0.LastText))
		{
			A_0.LastText = A_2.StyleName;
		}
		int num = 9;
		tableCell = (TableCell3)A_0.StyleTable.ᜀ(A_0.LastText, BookmarkStart.b("", num), A_0.IsFieldResult, zeroIndexMatch: true);
		// Formatting is copied only when a style with a Format was found. Otherwise the cell keeps
		// its defaults.
		if (tableCell != null && tableCell.Format != null)
		{
			CopyBorder(cellInfo.Cell.CellFormat.Borders.Top, tableCell.Format.Borders.Top);
			CopyBorder(cellInfo.Cell.CellFormat.Borders.Bottom, tableCell.Format.Borders.Bottom);
			CopyBorder(cellInfo.Cell.CellFormat.Borders.Left, tableCell.Format.Borders.Left);
			CopyBorder(cellInfo.Cell.CellFormat.Borders.Right, tableCell.Format.Borders.Right);
			cellInfo.Cell.CellFormat.BackColor = tableCell.Format.BackColor;
			cellInfo.Cell.CellFormat.TextWrap = tableCell.Format.TextWrap;
			tableCell.Format.Shading.CopyPropertiesTo(cellInfo.Cell.CellFormat.Shading);
			cellInfo.Cell.CellFormat.VerticalAlignment = tableCell.Format.VerticalAlignment;
			cellInfo.Cell.CellFormat.SamePaddingsAsTable = tableCell.Format.SamePaddingsAsTable;
			CopyPaddings(cellInfo.Cell.CellFormat.Paddings, tableCell.Format.Paddings);
			cellInfo.Cell.CellFormat.TextDirection = tableCell.Format.TextDirection;
		}
		// tableCell can be null here. CopyCell accepts it but never reads it.
		CopyCell(A_0, tableCell, cellInfo.Cell, A_1);
		A_2.Add(cellInfo);
	}

	/// <summary>
	/// Copies six border properties one by one from A_1 onto A_0.
	/// </summary>
	private static void CopyBorder(Border A_0, Border A_1)
	{
		A_0.LineWidth = A_1.LineWidth;
		A_0.BorderType = A_1.BorderType;
		A_0.Color = A_1.Color;
		A_0.Space = A_1.Space;
		A_0.Shadow = A_1.Shadow;
		A_0.ShadeTheme = A_1.ShadeTheme;
	}

	private static void CopyPaddings(Paddings A_0, Paddings A_1)
	{
		A_0.Bottom = A_1.Bottom;
		A_0.Top = A_1.Top;
		A_0.Left = A_1.Left;
		A_0.Right = A_1.Right;
	}

	private static void ReadMergeSpans(RtfDocumentReader A_0, RtfCellInfo A_1)
	{
		string text = null;
		int num = 9;
		NodeCursor nodeCursor = A_0.CurrentToken;
		while (nodeCursor.ᜧ())
		{
			// Tokens that ReadNamedValue consumes, or that ᜭ gives no name for, are skipped.
			if (A_0.ReadNamedValue(nodeCursor) || (text = nodeCursor.ᜭ()) == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", num))
			{
				// A matching name sets the span from ᜩ and marks the merge as Start.
				A_1.RowSpan = nodeCursor.ᜩ();
				A_1.VerticalMerge = CellMerge.Start;
			}
			else if (text == BookmarkStart.b("", num))
			{
				A_1.ColumnSpan = nodeCursor.ᜩ();
				A_1.HorizontalMerge = CellMerge.Start;
			}
		}
	}

	internal static void CopyCell(RtfDocumentReader A_0, TableCell3 A_1, TableCell A_2, Bookmark2 A_3)
	{
		NodeCursor nodeCursor = A_0.CurrentToken;
		// ᜨ is called on the cursor before ᜭ supplies the text that InsertSectionCore puts into
		// the cell.
		nodeCursor.ᜨ();
		sprᾏ.InsertSectionCore(A_0, nodeCursor.ᜭ(), A_2, A_3);
		FormatLastParagraph(A_0, A_2);
	}

	internal static void FormatLastParagraph(RtfDocumentReader A_0, TableCell A_1)
	{
		// Acts only when the last child is a Paragraph and IsEnabled is false.
		if (A_1.LastChild is Paragraph && !A_0.IsEnabled)
		{
			((Paragraph)A_1.LastChild).Format.ᜆ(1220);
		}
	}
}
