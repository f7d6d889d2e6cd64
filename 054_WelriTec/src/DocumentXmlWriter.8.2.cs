/*
 * Builds markup text for table formatting: cell paddings, row and cell formats, shading colours
 * and borders, as strings assembled from BookmarkStart.b fragments and XmlConvert values. Cell
 * shading comes either straight from the back colour or from a per-channel blend of fore and back
 * colour weighted by the texture percent. Border output walks the sides in the order top, left,
 * right, bottom, picking a table-level border for each side from the cell's position in its row
 * and table.
 */
using System;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Xml;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Always emits exactly four segments in the order Left, Right, Top, Bottom; a side whose value
	/// is zero or negative gets only a fixed fragment instead of a wrapped number.
	/// </summary>
	private string ConvertPaddings(Paddings A_0)
	{
		StringBuilder stringBuilder = new StringBuilder();
		if (A_0.Left > 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(A_0.Left) + BookmarkStart.b("", 5));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
		}
		if (A_0.Right > 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(A_0.Right) + BookmarkStart.b("", 5));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
		}
		if (A_0.Top > 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(A_0.Top) + BookmarkStart.b("", 5));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
		}
		if (A_0.Bottom > 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 5) + XmlConvert.ToString(A_0.Bottom) + BookmarkStart.b("", 5));
		}
		else
		{
			stringBuilder.Append(BookmarkStart.b("", 5));
		}
		return stringBuilder.ToString();
	}

	private string ConvertRowFormat(RowFormat A_0, Table A_1)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// Indent is written only when positive, and cell spacing only triggers its fragment when
		// negative.
		if (A_1.IndentFromLeft > 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 3) + XmlConvert.ToString(A_1.IndentFromLeft) + BookmarkStart.b("", 3));
		}
		if (A_1.TableFormat.CellSpacingEx < 0f)
		{
			stringBuilder.Append(BookmarkStart.b("", 3));
		}
		// White is treated like no colour here, so a white row background produces no shading
		// markup.
		if (A_0.BackColor != Color.Empty && A_0.BackColor != Color.White)
		{
			stringBuilder.Append(BookmarkStart.b("", 3) + ColorToHex(A_0.BackColor) + BookmarkStart.b("", 3));
		}
		this.AppendBorders(A_0.Borders, stringBuilder, true);
		this.AppendBordersDifference(A_0.Borders, A_0.Borders, stringBuilder);
		return stringBuilder.ToString();
	}

	private string ConvertCellFormat(CellFormat A_0)
	{
		// The cast yields null when the owner is not a TableCell, and that null is what goes on to
		// AppendCellBorders.
		TableCell tableCell = A_0.OwnerBase as TableCell;
		StringBuilder stringBuilder = new StringBuilder();
		stringBuilder.Append(BookmarkStart.b("", 4) + A_0.VerticalAlignment.ToString().ToLower() + BookmarkStart.b("", 4));
		Color color = Color.Empty;
		// A texture takes precedence: its blended colour replaces the plain back colour, so only
		// one shading fragment is written from these two branches.
		if (A_0.TextureStyle != TextureStyle.TextureNone)
		{
			color = BlendColors(A_0);
			stringBuilder.Append(BookmarkStart.b("", 4) + ColorToHex(color) + BookmarkStart.b("", 4));
		}
		else if (A_0.BackColor != Color.Empty)
		{
			stringBuilder.Append(BookmarkStart.b("", 4) + ColorToHex(A_0.BackColor) + BookmarkStart.b("", 4));
			color = A_0.BackColor;
		}
		// A white colour fragment is added only when a shading colour was chosen and colorHelper
		// already contains it.
		if (color != Color.Empty && colorHelper.ContainsColor(color))
		{
			stringBuilder.Append(BookmarkStart.b("", 4) + ColorToHex(Color.White) + BookmarkStart.b("", 4));
		}
		this.AppendCellBorders(tableCell, stringBuilder);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Mixes one channel, A_0 from the fore colour and A_1 from the back colour, with A_2 as a
	/// 0–100 percent. For example, fore 0, back 200 at 25 gives round(200*0.75)=150; fore 255, back
	/// 100 at 20 gives 100+51-20=131; fore 100, back 200 at 50 gives 200+50-100=150.
	/// </summary>
	private int BlendChannel(int A_0, int A_1, float A_2, bool A_3, bool A_4)
	{
		int result = 0;
		// A black fore channel fades the back channel toward zero, and a zero back channel is
		// treated as 255 first.
		if (A_0 == 0)
		{
			if (A_1 == 0)
			{
				result = (int)Math.Round((double)(255f * (1f - A_2 / 100f)));
			}
			else
			{
				result = (int)Math.Round((double)((float)A_1 * (1f - A_2 / 100f)));
			}
		}
		else if (A_0 == 255)
		{
			if (A_1 == 255)
			{
				result = A_0;
			}
			else if (A_1 == 0)
			{
				result = (int)Math.Round((double)(255f * (A_2 / 100f)));
			}
			else
			{
				result = A_1 + (int)Math.Round((double)(255f * (A_2 / 100f))) - (int)Math.Round((double)((float)A_1 * (A_2 / 100f)));
			}
		}
		else if (A_1 != 0)
		{
			result = A_1 + (int)Math.Round((double)((float)A_0 * (A_2 / 100f))) - (int)Math.Round((double)((float)A_1 * (A_2 / 100f)));
		}
		else
		{
			result = (int)Math.Round((double)((float)A_0 * (A_2 / 100f)));
		}
		return result;
	}

	private Color BlendColors(CellFormat A_0)
	{
		// The same percent is used for all three channels, and the result is always fully opaque
		// because FromArgb gets no alpha.
		float num = GetTexturePercent(A_0.TextureStyle);
		int red = BlendChannel((int)A_0.ForeColor.R, (int)A_0.BackColor.R, num, A_0.ForeColor.IsEmpty, A_0.BackColor.IsEmpty);
		int green = BlendChannel((int)A_0.ForeColor.G, (int)A_0.BackColor.G, num, A_0.ForeColor.IsEmpty, A_0.BackColor.IsEmpty);
		int blue = BlendChannel((int)A_0.ForeColor.B, (int)A_0.BackColor.B, num, A_0.ForeColor.IsEmpty, A_0.BackColor.IsEmpty);
		return Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));
	}

	private void AppendBorders(Borders A_0, Borders A_1, StringBuilder A_2, TableCell A_3)
	{
		Border border = this.SelectBorder(A_1, A_3, BookmarkStart.b("", 17));
		this.AppendBorderMarkup(A_0.Top, border, A_2, BookmarkStart.b("", 17));
		border = this.SelectBorder(A_1, A_3, BookmarkStart.b("", 17));
		this.AppendBorderMarkup(A_0.Left, border, A_2, BookmarkStart.b("", 17));
		border = this.SelectBorder(A_1, A_3, BookmarkStart.b("", 17));
		// A cell that starts a horizontal merge takes its right border from GetMergedRightBorder
		// instead of its own Right border, and likewise a vertical merge start takes its bottom
		// border from GetMergedBottomBorder.
		if (A_3.CellFormat.HorizontalMerge != CellMerge.Start)
		{
			this.AppendBorderMarkup(A_0.Right, border, A_2, BookmarkStart.b("", 17));
		}
		else
		{
			this.AppendBorderMarkup(GetMergedRightBorder(A_3), border, A_2, BookmarkStart.b("", 17));
		}
		border = this.SelectBorder(A_1, A_3, BookmarkStart.b("", 17));
		if (A_3.CellFormat.VerticalMerge != CellMerge.Start)
		{
			this.AppendBorderMarkup(A_0.Bottom, border, A_2, BookmarkStart.b("", 17));
		}
		else
		{
			this.AppendBorderMarkup(GetMergedBottomBorder(A_3), border, A_2, BookmarkStart.b("", 17));
		}
	}

	private void AppendCellBorders(TableCell A_0, StringBuilder A_1)
	{
		Borders borders = this.GetCellBorders(A_0);
		// Null borders or NoBorder write nothing, and each side with BorderType None is skipped on
		// its own.
		if (borders != null && !borders.NoBorder)
		{
			if (borders.Top.BorderType != BorderStyle.None)
			{
				this.AppendBorderMarkup(borders.Top, A_1, BookmarkStart.b("", 13));
			}
			if (borders.Left.BorderType != BorderStyle.None)
			{
				this.AppendBorderMarkup(borders.Left, A_1, BookmarkStart.b("", 13));
			}
			if (borders.Right.BorderType != BorderStyle.None)
			{
				this.AppendBorderMarkup(borders.Right, A_1, BookmarkStart.b("", 13));
			}
			if (borders.Bottom.BorderType != BorderStyle.None)
			{
				this.AppendBorderMarkup(borders.Bottom, A_1, BookmarkStart.b("", 13));
			}
		}
	}

	private Border SelectBorder(Borders A_0, TableCell A_1, string A_2)
	{
		TableRow tableRow = null;
		if (A_2 == null)
		{
			return null;
		}
		if (A_2 == BookmarkStart.b("", 5))
		{
			tableRow = A_1.OwnerRow;
			// A cell in the first row, or in a cell with no owner row, gets the outer Top border,
			// while cells in later rows get the inner Horizontal one.
			if (tableRow == null || tableRow.GetIndexInOwner() <= 0)
			{
				return A_0.Top;
			}
			return A_0.Horizontal;
		}
		if (A_2 == BookmarkStart.b("", 5))
		{
			// The outer Left or Right border is used only for the first or the last cell in the
			// row; cells in between get Vertical.
			if (A_1.GetIndexInOwner() <= 0)
			{
				return A_0.Left;
			}
			return A_0.Vertical;
		}
		if (A_2 == BookmarkStart.b("", 5))
		{
			tableRow = A_1.OwnerRow;
			if (tableRow == null || A_1.GetIndexInOwner() != tableRow.Cells.Count - 1)
			{
				return A_0.Vertical;
			}
			return A_0.Right;
		}
		if (A_2 == BookmarkStart.b("", 5))
		{
			tableRow = A_1.OwnerRow;
			Table table = tableRow.OwnerTable;
			// Only the last row of the table gets the outer Bottom border; every other row gets
			// Horizontal.
			if (A_1 == null || table == null || tableRow.GetIndexInOwner() != table.Rows.Count - 1)
			{
				return A_0.Horizontal;
			}
			return A_0.Bottom;
		}
		return null;
	}
}
