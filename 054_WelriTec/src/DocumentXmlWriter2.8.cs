/*
 * Chooses which border of a Borders set applies to one edge of a table cell, and writes a border's
 * style, color and thickness into a StringBuilder as quoted tag entries. SelectCellBorder maps an
 * edge tag and the cell's position to the outer border or the inner Horizontal or Vertical border.
 * AppendBorderDifference fills any value the border leaves unset from a base border, while
 * AppendBorderSettings writes only the border's own values. Both append methods skip cleared
 * borders and None-style borders of frame tables, and scale double-line thickness the same way.
 */
#region Using directives
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.CompoundFile.Doc;
#endregion

internal partial class DocumentXmlWriter2
{
	#region Private Methods
	/// <summary>
	/// Edges on the table boundary get the outer border and inner edges get Horizontal or Vertical;
	/// e.g. the top edge of a cell in the row at index 2 yields Horizontal, while in row 0 it
	/// yields Top. With a null cell, Top and Left give outer borders but Bottom and Right give
	/// inner ones, and an unknown tag returns null.
	/// </summary>
	private Border SelectCellBorder(Borders borders, TableCell cell, string tag)
	{
		TableRow TableRow = null;
		switch (tag)
		{
			case ConstStrings.Top:
				if (cell != null)
				{
					TableRow = cell.OwnerRow;
					if (TableRow != null && TableRow.OwnerTable.Rows.IndexOf(TableRow) > 0)
						return borders.Horizontal;
				}
				return borders.Top;
			case ConstStrings.Left:
				if (cell != null && cell.OwnerRow.Cells.IndexOf(cell) > 0)
					return borders.Vertical;
				return borders.Left;
			case ConstStrings.Bottom:
				if (cell != null)
				{
					TableRow = cell.OwnerRow;
					Table table = TableRow.OwnerTable;
					// Only the last row takes the outer Bottom border; when the table is null the
					// inner Horizontal border is returned.
					if (table != null && table.Rows.IndexOf(TableRow) == table.Rows.Count - 1)
						return borders.Bottom;
				}
				return borders.Horizontal;
			case ConstStrings.Right:
				if (cell != null)
				{
					TableRow = cell.OwnerRow;
					if (TableRow != null && cell.OwnerRow.Cells.IndexOf(cell) == TableRow.Cells.Count - 1)
						return borders.Right;
				}
				return borders.Vertical;
		}
		return null;
	}

	private void AppendBorderDifference(Border border, Border baseBorder, StringBuilder sb, string tag)
	{
		// The owning cell is found only when the border sits in a Borders inside a CellFormat;
		// otherwise ownerCell is null and the frame-table check below is skipped.
		TableCell ownerCell = (object)border.OwnerBase is Borders && (object)border.OwnerBase.OwnerBase is CellFormat
			? (object)border.OwnerBase.OwnerBase.OwnerBase as TableCell
			: null;
		if (ownerCell != null && ownerCell.OwnerRow.OwnerTable != null && ownerCell.OwnerRow.OwnerTable.IsFrame && border.BorderType == BorderStyle.None)
			return;

		if (border.BorderType == BorderStyle.Cleared)
			return;

		// A None style on this border falls back to the base border's style, and color and width
		// below fall back the same way.
		BorderStyle style = border.BorderType == BorderStyle.None ? baseBorder.BorderType : border.BorderType;
		if (style != BorderStyle.None && style != BorderStyle.Cleared)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Quote + ConstStrings.Colon + GetBorderStyleName(style) + ConstStrings.Double);
		}

		Color borcolor = border.Color != Color.Empty ? border.Color : baseBorder.Color;
		if (borcolor != Color.Empty)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Color + ConstStrings.Quote + ConstStrings.Colon + ConstStrings.Quote + ColorToHex(borcolor) + ConstStrings.Quote);
		}
		else
		{
			// When neither border has a color, the color key is still written, only without a
			// value.
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Color + ConstStrings.Quote);
		}

		float linewidth = border.LineWidth > 0f ? border.LineWidth : baseBorder.LineWidth;
		if (linewidth > 0f)
		{
			if (style == BorderStyle.Double)
				linewidth = linewidth <= 0.5f ? 1.5f : linewidth * 3f;
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Thickness + ConstStrings.Quote + ConstStrings.Colon + ConstStrings.Quote + XmlConvert.ToString(linewidth) + ConstStrings.Quote);
		}
		else if (linewidth == 0f)
		{
			// A zero width writes a bare thickness key unless the border has the none style.
			if (!border.HasNoneStyle)
				sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Thickness + ConstStrings.Quote);
		}
		else if (linewidth < 0f && !border.HasNoneStyle)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Thickness + ConstStrings.Quote + ConstStrings.Colon + ConstStrings.Quote + XmlConvert.ToString(linewidth) + ConstStrings.Quote);
		}
	}

	private void AppendBorderSettings(Border border, StringBuilder sb, string tag)
	{
		TableCell ownerCell = (object)border.OwnerBase is Borders && (object)border.OwnerBase.OwnerBase is CellFormat
			? (object)border.OwnerBase.OwnerBase.OwnerBase as TableCell
			: null;
		if (ownerCell != null && ownerCell.OwnerRow.OwnerTable != null && ownerCell.OwnerRow.OwnerTable.IsFrame && border.BorderType == BorderStyle.None)
			return;

		if (border.BorderType == BorderStyle.Cleared)
			return;

		// No base border is consulted here, so unset values are written as they stand.
		BorderStyle style = border.BorderType;
		if (style != BorderStyle.None)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Quote + ConstStrings.Colon + GetBorderStyleName(style) + ConstStrings.Double);
		}

		Color borcolor = border.Color;
		if (borcolor != Color.Empty)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Color + ConstStrings.Quote + ConstStrings.Colon + ConstStrings.Quote + ColorToHex(borcolor) + ConstStrings.Quote);
		}
		else
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Color + ConstStrings.Quote);
		}

		// Negative widths are treated as zero, so they fall to the bare thickness key unless the
		// border has the none style.
		float linewidth = border.LineWidth > 0f ? border.LineWidth : 0f;
		if (linewidth > 0f)
		{
			if (style == BorderStyle.Double)
				linewidth = linewidth <= 0.5f ? 1.5f : linewidth * 3f;
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Thickness + ConstStrings.Quote + ConstStrings.Colon + ConstStrings.Quote + XmlConvert.ToString(linewidth) + ConstStrings.Quote);
		}
		else if (!border.HasNoneStyle)
		{
			sb.Append(ConstStrings.Quote + tag + ConstStrings.Slash + ConstStrings.Thickness + ConstStrings.Quote);
		}
	}
	#endregion
}
