using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using Spire.Layouting;


internal partial class DocumentXmlWriter { 
	/// <summary>
	/// Writes the attributes of a table.
	/// </summary>
	/// <param name="table">The table to write.</param>
	private void WriteTableProperties(Table table)
	{
		string style = string.Empty;
		if (table.TableFormat.HorizontalAlignment == RowAlignment.Left)
		{
			if (table.IsTextBox)
			{
				style += BookmarkStart.b("", 2);
				style += string.Format(BookmarkStart.b("", 2), table.TableFormat.Positioning.VertPosition, table.TableFormat.Positioning.HorizPosition);
			}
		}
		else if (table.TableFormat.HorizontalAlignment == RowAlignment.Right)
		{
			style += BookmarkStart.b("", 2);
		}
		else if (table.TableFormat.HorizontalAlignment == RowAlignment.Center)
		{
			style += BookmarkStart.b("", 2);
		}

		if (table.TableFormat.CellSpacing > 0f)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 2), XmlConvert.ToString(UnitConverter.ᜁ().ᜀ(table.TableFormat.CellSpacing, PrintUnits.Point)));
		}
		else
		{
			writer.WriteAttributeString(BookmarkStart.b("", 2), BookmarkStart.b("", 2));
		}

		if (table.TableFormat.CellSpacing <= 0f)
		{
			style += BookmarkStart.b("", 2);
		}

		if (table.TableFormat.LeftIndent > 0f)
		{
			style = style + BookmarkStart.b("", 2) + Convert.ToString(table.TableFormat.LeftIndent) + BookmarkStart.b("", 2);
		}

		if (table.PreferredWidth != null)
		{
			float width;
			switch (table.PreferredWidth.Type)
			{
				case WidthType.Percentage:
					width = table.PreferredWidth.Value;
					style = style + BookmarkStart.b("", 2) + Convert.ToString(width) + BookmarkStart.b("", 2);
					break;
				case WidthType.Twip:
					width = table.PreferredWidth.Value / 20f;
					style = style + BookmarkStart.b("", 2) + Convert.ToString(width) + BookmarkStart.b("", 2);
					break;
			}
		}

		if (style != string.Empty)
		{
			writer.WriteAttributeString(BookmarkStart.b("", 2), style);
		}
	}
	/// <summary>
	/// Writes the height attribute of a row.
	/// </summary>
	/// <param name="row">The row to write.</param>
	private void WriteRowProperties(TableRow row)
	{
		string height = null;
		row.Height = Math.Abs(row.Height);
		if (row.Height > 0f)
		{
			height = XmlConvert.ToString(UnitConverter.ᜁ().ᜀ(row.Height, PrintUnits.Point)) + BookmarkStart.b("", 1);
		}
		else if (row.Cells.Count > 0 && row.Cells[0].Paragraphs.Count > 0)
		{
			height = XmlConvert.ToString(UnitConverter.ᜁ().ᜀ(row.Cells[0].Paragraphs[0].BreakCharacterFormat.FontSize, PrintUnits.Point)) + BookmarkStart.b("", 1);
		}
		else
		{
			height = BookmarkStart.b("", 1);
		}
		writer.WriteAttributeString(BookmarkStart.b("", 1), BookmarkStart.b("", 1) + height);
	}
	/// <summary>
	/// Converts ShapeVerticalAlignment to VerticalAlignment.
	/// </summary>
	/// <param name="aligment">The shape alignment.</param>
	private VerticalAlignment ConvertVerticalAlignment(ShapeVerticalAlignment aligment)
	{
		switch (aligment)
		{
			case ShapeVerticalAlignment.Center:
				return VerticalAlignment.Middle;
			case ShapeVerticalAlignment.Bottom:
				return VerticalAlignment.Bottom;
		}
		return VerticalAlignment.Top;
	}
	/// <summary>
	/// Converts ShapeHorizontalAlignment to RowAlignment.
	/// </summary>
	/// <param name="aligment">The shape alignment.</param>
	private RowAlignment ConvertHorizontalAlignment(ShapeHorizontalAlignment aligment)
	{
		switch (aligment)
		{
			case ShapeHorizontalAlignment.Center:
				return RowAlignment.Center;
			case ShapeHorizontalAlignment.Right:
				return RowAlignment.Right;
		}
		return RowAlignment.Left;
	}
	/// <summary>
	/// Converts TextBoxLineStyle to BorderStyle.
	/// </summary>
	/// <param name="lineStyle">The text box line style.</param>
	private BorderStyle ConvertBorderStyle(TextBoxLineStyle lineStyle)
	{
		switch (lineStyle)
		{
			case TextBoxLineStyle.Simple:
				return BorderStyle.Single;
			case TextBoxLineStyle.Double:
				return BorderStyle.Double;
			case TextBoxLineStyle.ThickThin:
				return BorderStyle.ThickThinMediumGap;
			case TextBoxLineStyle.ThinThick:
				return BorderStyle.ThinThickMediumGap;
			case TextBoxLineStyle.Triple:
				return BorderStyle.Triple;
		}
		return BorderStyle.None;
	}
	/// <summary>
	/// Checks sub directories, creates if directory doesn't exist
	/// </summary>
	private void EnsureFolderExists()
	{
		if (folderCreated || isCssFileEmitted)
		{
			return;
		}
		Directory.CreateDirectory(basePath + documentFileName + BookmarkStart.b("", 14));
		folderCreated = true;
	}
	/// <summary>
	/// Gets the next numbered name for an output file.
	/// </summary>
	private string NextFolderName()
	{
		string name;
		elementCounter++;
		if (isCssFileEmitted)
		{
			name = BookmarkStart.b("", 8) + elementCounter.ToString();
		}
		else
		{
			string[] parts = new string[5];
			parts[0] = documentFileName;
			parts[1] = BookmarkStart.b("", 8);
			parts[2] = documentFileName;
			parts[3] = BookmarkStart.b("", 8);
			parts[4] = elementCounter.ToString();
			name = string.Concat(parts);
		}
		return name;
	}
	/// <summary>
	/// Gets the padding string for CSS of a div tag.
	/// </summary>
	/// <param name="padding">The paddings of the table cell or the text box.</param>
	private string FormatPaddings(Paddings padding)
	{
		StringBuilder css = new StringBuilder();
		css.Append(BookmarkStart.b("", 13) + XmlConvert.ToString(padding.Left) + BookmarkStart.b("", 13));
		css.Append(BookmarkStart.b("", 13) + XmlConvert.ToString(padding.Right) + BookmarkStart.b("", 13));
		css.Append(BookmarkStart.b("", 13) + XmlConvert.ToString(padding.Top) + BookmarkStart.b("", 13));
		css.Append(BookmarkStart.b("", 13) + XmlConvert.ToString(padding.Bottom) + BookmarkStart.b("", 13));
		return css.ToString();
	}
	/// <summary>
	/// Gets the CSS string of a table row: indentation, background color and border lines.
	/// </summary>
	/// <param name="format">The row formatting.</param>
	/// <param name="table">The table that holds the row.</param>
	private string FormatRowStyle(RowFormat format, Table table)
	{
		StringBuilder css = new StringBuilder();
		if (table.IndentFromLeft > 0f)
		{
			css.Append(BookmarkStart.b("", 16) + XmlConvert.ToString(table.IndentFromLeft) + BookmarkStart.b("", 16));
		}
		if (table.TableFormat.CellSpacing < 0f)
		{
			css.Append(BookmarkStart.b("", 16));
		}
		if (format.BackColor != Color.Empty && format.BackColor != Color.White)
		{
			css.Append(BookmarkStart.b("", 16) + ColorToHex(format.BackColor) + BookmarkStart.b("", 16));
		}
		AppendBorderStyles(format.Borders, css, true);
		AppendBordersDifference(format.Borders, format.Borders, css);
		return css.ToString();
	}
	/// <summary>
	/// Gets the CSS string of a table cell.
	/// </summary>
	/// <param name="format">The table cell formatting.</param>
	private string FormatCellProperties(CellFormat format)
	{
		TableCell cell = format.OwnerBase as TableCell;
		StringBuilder css = new StringBuilder();
		css.Append(BookmarkStart.b("", 17) + format.VerticalAlignment.ToString().ToLower() + BookmarkStart.b("", 17));
		if (format.BackColor != Color.Empty && format.BackColor != Color.White && format.BackColor.ToArgb() != -1)
		{
			css.Append(BookmarkStart.b("", 17) + BuildTexturedColor(format) + BookmarkStart.b("", 17));
		}
		else if (format.ForeColor != Color.Empty && format.ForeColor != Color.White && format.ForeColor.ToArgb() != -1)
		{
			css.Append(BookmarkStart.b("", 17) + ColorToHex(format.ForeColor) + BookmarkStart.b("", 17));
		}
		WriteCellBorders(cell, css);
		return css.ToString();
	}
	/// <summary>
	/// Gets the mixed-color of <see cref="WelriTec.Formatting.CellFormat.BackColor"/> and <see cref="WelriTec.Formatting.CellFormat.TextureStyle"/> of a cell.
	/// </summary>
	/// <param name="format">Table cell formatting.</param>
	/// <returns>The HTML background color.</returns>
	private string BuildTexturedColor(CellFormat format)
	{
		float percent = GetTexturePercent(format.TextureStyle);
		byte red = Convert.ToByte(format.BackColor.R - format.BackColor.R * (percent / 100f));
		byte green = Convert.ToByte(format.BackColor.G - format.BackColor.G * (percent / 100f));
		byte blue = Convert.ToByte(format.BackColor.B - format.BackColor.B * (percent / 100f));
		Color color = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));
		return ColorToHex(color);
	}
	/// <summary>
	/// Sets the table cell border line.
	/// </summary>
	private void WriteBorderPair(Borders borders, Borders pFormat, StringBuilder cssBuilder, TableCell cell)
	{
		Border border = SelectBorder(pFormat, cell, BookmarkStart.b("", 17));
		AppendBorderSide(borders.Top, border, cssBuilder, BookmarkStart.b("", 17));
		border = SelectBorder(pFormat, cell, BookmarkStart.b("", 17));
		AppendBorderSide(borders.Left, border, cssBuilder, BookmarkStart.b("", 17));
		border = SelectBorder(pFormat, cell, BookmarkStart.b("", 17));
		if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
		{
			AppendBorderSide(GetRightBorder(cell), border, cssBuilder, BookmarkStart.b("", 17));
		}
		else
		{
			AppendBorderSide(borders.Right, border, cssBuilder, BookmarkStart.b("", 17));
		}
		border = SelectBorder(pFormat, cell, BookmarkStart.b("", 17));
		if (cell.CellFormat.VerticalMerge == CellMerge.Start)
		{
			AppendBorderSide(GetBottomBorder(cell), border, cssBuilder, BookmarkStart.b("", 17));
		}
		else
		{
			AppendBorderSide(borders.Bottom, border, cssBuilder, BookmarkStart.b("", 17));
		}
	}
	/// <summary>
	/// Sets the table cell border line.
	/// </summary>
	private void WriteCellBorders(TableCell cell, StringBuilder cssBuilder)
	{
		Borders borders = ResolveCellBorders(cell);
		if (borders == null || borders.NoBorder)
		{
			return;
		}
		if (borders.Top.BorderType != BorderStyle.None)
		{
			AppendBorderSide(borders.Top, cssBuilder, BookmarkStart.b("", 2));
		}
		if (borders.Left.BorderType != BorderStyle.None)
		{
			AppendBorderSide(borders.Left, cssBuilder, BookmarkStart.b("", 2));
		}
		if (borders.Right.BorderType != BorderStyle.None)
		{
			AppendBorderSide(borders.Right, cssBuilder, BookmarkStart.b("", 2));
		}
		if (borders.Bottom.BorderType != BorderStyle.None)
		{
			AppendBorderSide(borders.Bottom, cssBuilder, BookmarkStart.b("", 2));
		}
	}
	/// <summary>
	/// Gets the current directional border format for a specific table cell.
	/// </summary>
	/// <param name="borders">Parent borders format.</param>
	/// <param name="cell">Specific table cell to get.</param>
	/// <param name="side">The side of the cell.</param>
	/// <returns>The border of that side, or null if the side is unknown.</returns>
	private Border SelectBorder(Borders borders, TableCell cell, string side)
	{
		TableRow row = null;
		if (side == null)
		{
			return null;
		}
		if (side == BookmarkStart.b("", 7))
		{
			row = cell.OwnerRow;
			if (row == null || row.qp() <= 0)
			{
				return borders.Top;
			}
			return borders.Horizontal;
		}
		if (side == BookmarkStart.b("", 7))
		{
			if (cell.qp() <= 0)
			{
				return borders.Left;
			}
			return borders.Vertical;
		}
		if (side == BookmarkStart.b("", 7))
		{
			row = cell.OwnerRow;
			if (row == null || cell.qp() != row.Cells.Count - 1)
			{
				return borders.Vertical;
			}
			return borders.Right;
		}
		if (side == BookmarkStart.b("", 7))
		{
			row = cell.OwnerRow;
			Table table = row.OwnerTable;
			if (cell == null || table == null || row.qp() != table.Rows.Count - 1)
			{
				return borders.Horizontal;
			}
			return borders.Bottom;
		}
		return null;
	}
}
