/*
 * Turns tables, rows, cells, borders and paddings into XML attributes and inline style text, and
 * hands out output file names for a serializer that writes either to disk or to memory.
 * WriteTableAttributes and WriteRowAttributes write straight to the shared xmlWriter, so an
 * element start must already be open when they run. The Format* methods instead return strings
 * that callers place themselves. Cell borders go through WriteBorders or WriteCellBorders, and
 * SelectBorder picks whether a cell gets the table's outer or inner default edge. The fields
 * fileIndex, folderCreated and saveToMemory carry naming and folder state from one call to the
 * next.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class CharacterFormatSerializer
{
	private void WriteTableAttributes(Table table)
	{
		// widthValues gathers style fragments from alignment, cell spacing, indent and preferred
		// width, and is written as one attribute at the end only if something was added.
		int key = 3;
		string widthValues = string.Empty;

		if (table.TableFormat.HorizontalAlignment == RowAlignment.Left)
		{
			// A left-aligned table adds text only when it is a text box; an ordinary left-aligned
			// table adds nothing here.
			if (table.IsTextBox)
			{
				widthValues += Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
				widthValues += string.Format(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key), table.TableFormat.Positioning.VertPosition, table.TableFormat.Positioning.HorizPosition);
			}
		}
		else if (table.TableFormat.HorizontalAlignment == RowAlignment.Right)
		{
			widthValues += Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}
		else if (table.TableFormat.HorizontalAlignment == RowAlignment.Center)
		{
			widthValues += Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}

		// Positive spacing is written in pixels, and zero or negative spacing gets a fixed value;
		// both paths write the same attribute name, so exactly one of the two writes happens.
		if (table.TableFormat.CellSpacing > 0f)
		{
			xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key), XmlConvert.ToString(UnitConverter.GetSharedInstance().ToPixels(table.TableFormat.CellSpacing, Spire.Layouting.PrintUnits.Point)));
		}
		else
		{
			xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key), Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}

		if (table.TableFormat.CellSpacing <= 0f)
		{
			widthValues += Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}

		if (table.TableFormat.LeftIndent > 0f)
		{
			// Convert.ToString formats with the current thread culture, unlike the XmlConvert
			// calls, so the decimal separator here follows that culture.
			widthValues = widthValues + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + Convert.ToString(table.TableFormat.LeftIndent) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}

		if (table.PreferredTableWidth != null)
		{
			float width;
			// Only Percentage and Twip widths add text; any other width type leaves widthValues as
			// it was.
			switch ((WidthType)table.PreferredTableWidth.WidthType)
			{
			case WidthType.Percentage:
				width = table.PreferredTableWidth.WidthValue;
				widthValues = widthValues + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + Convert.ToString(width) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
				break;
			case WidthType.Twip:
				// 20 twips make one point, so a WidthValue of 1440 becomes 72.
				width = table.PreferredTableWidth.WidthValue / 20f;
				widthValues = widthValues + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + Convert.ToString(width) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
				break;
			}
		}

		if (widthValues != string.Empty)
		{
			xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key), widthValues);
		}
	}

	private void WriteRowAttributes(TableRow row)
	{
		int key = 18;
		string text;
		// This overwrites the row's own Height with its absolute value, so the model is changed as
		// a side effect of writing it.
		row.Height = Math.Abs(row.Height);

		// The height falls back in turn: an explicit height in pixels, then the font size of the
		// first cell's first paragraph mark, then fixed text when the row has no cells or that
		// cell has no paragraphs.
		if (row.Height > 0f)
		{
			text = XmlConvert.ToString(UnitConverter.GetSharedInstance().ToPixels(row.Height, Spire.Layouting.PrintUnits.Point)) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}
		else if (row.Cells.Count > 0 && row.Cells[0].Paragraphs.Count > 0)
		{
			text = XmlConvert.ToString(UnitConverter.GetSharedInstance().ToPixels(row.Cells[0].Paragraphs[0].BreakCharacterFormat.FontSize, Spire.Layouting.PrintUnits.Point)) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}
		else
		{
			text = Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key);
		}

		xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key), Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + text);
	}

	private VerticalAlignment ToVerticalAlignment(ShapeVerticalAlignment valign)
	{
		// Any value other than Center and Bottom, Top included, maps to Top.
		switch (valign)
		{
		case ShapeVerticalAlignment.Center:
			return VerticalAlignment.Middle;
		case ShapeVerticalAlignment.Bottom:
			return VerticalAlignment.Bottom;
		}
		return VerticalAlignment.Top;
	}

	private RowAlignment ToRowAlignment(ShapeHorizontalAlignment halign)
	{
		// Any value other than Center and Right maps to Left.
		switch (halign)
		{
		case ShapeHorizontalAlignment.Center:
			return RowAlignment.Center;
		case ShapeHorizontalAlignment.Right:
			return RowAlignment.Right;
		}
		return RowAlignment.Left;
	}

	private BorderStyle ToBorderStyle(TextBoxLineStyle borderStyle)
	{
		// Line styles without a case here map to BorderStyle.None.
		switch (borderStyle)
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

	private void EnsureOutputDirectory()
	{
		int key = 13;
		// folderCreated makes the folder get created at most once per instance, and in-memory
		// saving never touches the disk; Directory.CreateDirectory does not fail if the folder
		// already exists.
		if (folderCreated || saveToMemory)
		{
			return;
		}
		Directory.CreateDirectory(basePath + fileBaseName + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		folderCreated = true;
	}

	private string NextFileName()
	{
		int key = 12;
		// The counter is raised before it is used, so the first name carries index 1. The
		// in-memory form leaves out fileBaseName, while the disk form uses fileBaseName twice
		// around the index.
		fileIndex++;
		if (saveToMemory)
		{
			return Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + fileIndex.ToString();
		}
		return string.Concat(new string[]
		{
			fileBaseName,
			Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key),
			fileBaseName,
			Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key),
			fileIndex.ToString()
		});
	}

	private string FormatPaddings(Paddings padding)
	{
		int key = 1;
		StringBuilder stringBuilder = new StringBuilder();
		// The four sides always go in the order left, right, top, bottom, formatted by XmlConvert
		// so the text does not depend on the culture.
		stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + XmlConvert.ToString(padding.Left) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + XmlConvert.ToString(padding.Right) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + XmlConvert.ToString(padding.Top) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + XmlConvert.ToString(padding.Bottom) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		return stringBuilder.ToString();
	}

	private string FormatRowProperties(RowFormat rowFormat, Table htmlTable)
	{
		int key = 15;
		StringBuilder builder = new StringBuilder();

		if (htmlTable.IndentFromLeft > 0f)
		{
			builder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + XmlConvert.ToString(htmlTable.IndentFromLeft) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}

		if (htmlTable.TableFormat.CellSpacing < 0f)
		{
			builder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}

		// White and empty back colors are left out, so only a real fill adds a fragment.
		if (rowFormat.BackColor != Color.Empty && rowFormat.BackColor != Color.White)
		{
			builder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + FormatColor(rowFormat.BackColor) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}

		// Both border calls get rowFormat.Borders, once as the borders and once as the defaults to
		// compare against.
		AppendBorders(rowFormat.Borders, builder, true);
		WriteBorderCollection(rowFormat.Borders, rowFormat.Borders, builder);
		return builder.ToString();
	}

	private string FormatCellProperties(CellFormat cellFormat)
	{
		int key = 16;
		TableCell tableCell = cellFormat.OwnerBase as TableCell;
		StringBuilder stringBuilder = new StringBuilder();
		// The vertical alignment enum name is lower-cased, so Middle becomes middle.
		stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + cellFormat.VerticalAlignment.ToString().ToLower() + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));

		Color backColor = cellFormat.BackColor;
		// ToArgb() != -1 also catches opaque white built with Color.FromArgb, which does not
		// compare equal to the named Color.White. The fore color is used only when the back color
		// gives no fill.
		if (backColor != Color.Empty && backColor != Color.White && backColor.ToArgb() != -1)
		{
			stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + ComputeShadedColor(cellFormat) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		else
		{
			Color foreColor = cellFormat.ForeColor;
			if (foreColor != Color.Empty && foreColor != Color.White && foreColor.ToArgb() != -1)
			{
				stringBuilder.Append(Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key) + FormatColor(cellFormat.ForeColor) + Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
			}
		}

		WriteBorders(tableCell, stringBuilder);
		return stringBuilder.ToString();
	}

	private string ComputeShadedColor(CellFormat cellFormat)
	{
		// Each channel is darkened by the texture percentage: R = 200 at 25 percent gives 200 - 50
		// = 150. Convert.ToByte rounds the float and throws OverflowException for results outside
		// 0 to 255, so the percentage must lie between 0 and 100.
		float num = GetTexturePercentage(cellFormat.TextureStyle);
		Color backColor = cellFormat.BackColor;
		byte red = Convert.ToByte(backColor.R - backColor.R * (num / 100f));
		byte green = Convert.ToByte(backColor.G - backColor.G * (num / 100f));
		byte blue = Convert.ToByte(backColor.B - backColor.B * (num / 100f));
		Color color = Color.FromArgb(Convert.ToInt32(red), Convert.ToInt32(green), Convert.ToInt32(blue));
		return FormatColor(color);
	}

	private void WriteCellBorders(Borders borders, Borders defBorders, StringBuilder htmlCell, TableCell cell)
	{
		int key = 13;
		// Each side compares the cell's own border with the default that SelectBorder picks for
		// the cell's position, in the order top, left, right, bottom.
		Border border = SelectBorder(defBorders, cell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		AppendBorderChanges(borders.Top, border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		border = SelectBorder(defBorders, cell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		AppendBorderChanges(borders.Left, border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		border = SelectBorder(defBorders, cell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));

		// A cell that starts a horizontal merge takes its right edge from GetCellRightBorder, and
		// one that starts a vertical merge takes its bottom edge from GetCellBottomBorder, rather
		// than from its own Borders.
		if (cell.CellFormat.HorizontalMerge == CellMerge.Start)
		{
			AppendBorderChanges(GetCellRightBorder(cell), border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		else
		{
			AppendBorderChanges(borders.Right, border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}

		border = SelectBorder(defBorders, cell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));

		if (cell.CellFormat.VerticalMerge == CellMerge.Start)
		{
			AppendBorderChanges(GetCellBottomBorder(cell), border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		else
		{
			AppendBorderChanges(borders.Bottom, border, htmlCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
	}

	private void WriteBorders(TableCell cell, StringBuilder styleCell)
	{
		int key = 4;
		Borders borders = ResolveCellBorders(cell);
		// A null result or NoBorder adds nothing; otherwise each side whose type is not None is
		// appended, in the order top, left, right, bottom.
		if (borders == null || borders.NoBorder)
		{
			return;
		}

		if (borders.Top.BorderType != BorderStyle.None)
		{
			AppendBorder(borders.Top, styleCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		if (borders.Left.BorderType != BorderStyle.None)
		{
			AppendBorder(borders.Left, styleCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		if (borders.Right.BorderType != BorderStyle.None)
		{
			AppendBorder(borders.Right, styleCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
		if (borders.Bottom.BorderType != BorderStyle.None)
		{
			AppendBorder(borders.Bottom, styleCell, Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key));
		}
	}

	private Border SelectBorder(Borders borders, TableCell cell, string type)
	{
		int key = 19;
		// A null type or a type that matches no branch returns null.
		if (type == null)
		{
			return null;
		}

		TableRow tableRow;
		// The first branch gives borders.Top for a cell in row 0 or with no owner row, and
		// borders.Horizontal for any later row.
		if (type == Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key))
		{
			tableRow = cell.OwnerRow;
			if (tableRow == null || tableRow.Index <= 0)
			{
				return borders.Top;
			}
			return borders.Horizontal;
		}

		if (type == Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key))
		{
			// The cell in column 0 gets the outer Left edge, and any other cell gets the inner
			// Vertical edge.
			if (cell.Index <= 0)
			{
				return borders.Left;
			}
			return borders.Vertical;
		}

		if (type == Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key))
		{
			tableRow = cell.OwnerRow;
			// Only the last cell of its row gets borders.Right. In a row of 4 cells, index 3 gets
			// Right and indices 0 to 2 get Vertical.
			if (tableRow == null || cell.Index != tableRow.Cells.Count - 1)
			{
				return borders.Vertical;
			}
			return borders.Right;
		}

		if (type == Spire.CompoundFile.Doc.ClipboardData.b("яҽԼ६Ԣѳ", key))
		{
			tableRow = cell.OwnerRow;
			Table table = tableRow.OwnerTable;
			// Only a cell in the table's last row gets borders.Bottom; any other row gets
			// borders.Horizontal.
			if (cell == null || table == null || tableRow.Index != table.Rows.Count - 1)
			{
				return borders.Horizontal;
			}
			return borders.Bottom;
		}

		return null;
	}
}
