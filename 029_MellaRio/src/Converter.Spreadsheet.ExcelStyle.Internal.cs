using System;
using System.Xml;

internal partial class StyleSheetReader4
{
	/// <summary>
	/// Reads only the attributes of the current element and then skips the element. Each unprefixed
	/// attribute whose name matches is parsed by ValueConverter4.adtk and passed to one setter on
	/// the record returned by workbook.arfk(). When the element has no attributes, it is skipped
	/// without fetching a record at all.
	/// </summary>
	private void ReadFontElement(System.Xml.XmlTextReader reader)
	{
		int key = 16;
		if (reader.HasAttributes == false)
		{
			reader.Skip();
			return;
		}
		StyleRecord4 style = workbook.arfk();
		while (reader.MoveToNextAttribute())
		{
			// Attributes in any namespace are ignored, so only unprefixed attributes can reach the
			// setters.
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfr(ValueConverter4.adtk(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfd(ValueConverter4.adtk(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nff(ValueConverter4.adtk(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfh(ValueConverter4.adtk(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfl(ValueConverter4.adtk(reader.Value));
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfc(ValueConverter4.adtk(reader.Value));
			}
		}
		// MoveToElement returns the reader from the last attribute to the element node, so that
		// Skip then moves past the whole element, children included.
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// The four flags are reset to false before the attributes are read. A flag therefore ends up
	/// true only when an attribute matches both the expected name and the expected value; any other
	/// value leaves it false.
	/// </summary>
	private void ReadAlignmentElement(System.Xml.XmlTextReader reader)
	{
		int key = 3;
		if (reader.HasAttributes == false)
		{
			reader.Skip();
			return;
		}
		StyleRecord4 style = workbook.arfk();
		style.ngc(false);
		style.ngd(false);
		style.nff(false);
		style.nfp(false);
		while (reader.MoveToNextAttribute())
		{
			if (reader.NamespaceURI != "")
			{
				continue;
			}
			if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.ngc(true);
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.ngd(true);
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nff(true);
			}
			else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) && reader.Value == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				style.nfp(true);
			}
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// For each matching child element, reads a reference attribute and adds one CellRange5 to
	/// workbook.ardu().xlt() through afey. An empty element adds nothing.
	/// </summary>
	private void ReadCellRangeElement(System.Xml.XmlTextReader reader)
	{
		int key = 7;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// The namespace check compares by reference, so it succeeds only when the namespace
			// string is the same instance as mainNamespace.
			if (reader.NodeType != System.Xml.XmlNodeType.Element || object.ReferenceEquals(reader.NamespaceURI, mainNamespace) == false)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName != MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				reader.Skip();
				continue;
			}
			// A value such as "A1:C3" splits into two parts that give the first and last corners,
			// and "B2" gives one part. Any parts after the second are ignored.
			string[] strings = reader.GetAttribute(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key)).Split(new char[] {':'});
			// Skip runs once the attribute has been read, which moves the reader to the next
			// sibling so that the loop advances.
			reader.Skip();
			CellRange5 range = default(CellRange5);
			if (strings.Length > 1)
			{
				int firstRow = 0;
				int lastRow = 0;
				int firstColumn;
				DateConverter.anfe(strings[0], out firstColumn, out firstRow);
				range.afra = firstColumn;
				int lastColumn;
				DateConverter.anfe(strings[1], out lastColumn, out lastRow);
				range.lastColumn = lastColumn;
				range.afrc = firstRow;
				range.afrd = lastRow;
			}
			else
			{
				int column;
				int row;
				DateConverter.anfe(strings[0], out column, out row);
				range.afra = column;
				range.afrc = row;
				// A single reference gives a one-cell range, so the last column and row copy the
				// first.
				range.lastColumn = range.afra;
				range.afrd = range.afrc;
			}
			workbook.ardu().xlt().afey(range);
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Matching children are handed to ReadCellFormat with the previous row index, so that
	/// numbering continues from child to child. It starts at -1, so the first child without an
	/// explicit index becomes row 0. Any other element in the main namespace raises
	/// FormulaException3 with InvalidFormat after being skipped.
	/// </summary>
	private void ReadCellElement(System.Xml.XmlTextReader reader)
	{
		int key = 17;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		EvaluationContext evaluation = workbook.ardr().fev();
		int rowIndex = -1;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == System.Xml.XmlNodeType.Element && object.ReferenceEquals(reader.NamespaceURI, mainNamespace))
			{
				if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					evaluation.ahhw();
					rowIndex = this.ReadCellFormat(reader, rowIndex);
				}
				else
				{
					reader.Skip();
					throw new FormulaException3(ErrorCode.InvalidFormat, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) + reader.LocalName);
				}
			}
			else
			{
				// Text, whitespace and elements from other namespaces are passed over without
				// error.
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Returns the zero-based row index used, so that the caller can number the next sibling. The
	/// index defaults to previousIndex + 1. A one-based attribute value overrides it minus one, so
	/// "5" gives 4.
	/// </summary>
	private int ReadCellFormat(System.Xml.XmlTextReader reader, int previousIndex)
	{
		int key = 4;
		int index = previousIndex + 1;
		// The -1 values and the heightSet flag mark settings that the element did not supply.
		int styleIndex = -1;
		double height = -1d;
		bool customFormat = false;
		bool customHeight = false;
		bool hidden = false;
		bool heightSet = false;
		short outlineLevel = -1;
		bool collapsed = false;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				if (reader.NamespaceURI != "")
				{
					continue;
				}
				if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					index = ValueConverter4.adtl(reader.Value) - 1;
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					styleIndex = ValueConverter4.adtl(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					customFormat = ValueConverter4.advo(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					height = ValueConverter4.adtk(reader.Value);
					heightSet = true;
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					customHeight = ValueConverter4.advo(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					hidden = ValueConverter4.advo(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					outlineLevel = ValueConverter4.adtn(reader.Value);
				}
				else if (reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
				{
					collapsed = ValueConverter4.advo(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		// The row for the index is fetched only after every attribute has been read, so that an
		// explicit index attribute decides which row is changed.
		Row2 row = workbook.ardu().xkp().atjc(index, false, false);
		// A style code is applied only when a style index is given and customFormat is true. A
		// null entry in StyleSheet.codes raises InvalidFormat with the row index in the message.
		if (styleIndex != -1 && customFormat)
		{
			object code = StyleSheet.codes[styleIndex];
			if (code == null)
			{
				throw new FormulaException3(ErrorCode.InvalidFormat, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key) + index);
			}
			row.arjw((int)code);
			row.arjz(true);
		}
		row.arjw(collapsed);
		if (outlineLevel != -1)
		{
			row.arjv((byte)outlineLevel);
		}
		if (heightSet)
		{
			// Heights above 409.5 are capped, so 500 becomes 409.5.
			if (height > 409.5)
			{
				height = 409.5;
			}
			// With customHeight set, the height goes to workbook.ardu().xky for this index.
			// Otherwise it is stored on the row itself.
			if (customHeight)
			{
				workbook.ardu().xky(index, height);
			}
			else
			{
				if (height <= 409.5)
				{
					// The height is stored in twentieths, so 15 becomes 300. The cap keeps the
					// largest value at 8190, within ushort range.
					row.arjv((ushort)(height * 20d));
				}
				row.arjs(true);
			}
		}
		else if (customHeight == false)
		{
			// When no height is given and customHeight is not set, the row is flagged the same way
			// as in the non-custom branch above.
			row.arjs(true);
		}
		row.arkf(hidden);
		// An empty element has no children to read, so the method returns straight after the row
		// settings.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return index;
		}
		// Each ReadSheetRows call returns the index that is passed into the next one, starting
		// from -1, in the same way as the row numbering above.
		int childIndex = -1;
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			// This child test checks only the local name, not the namespace.
			if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key))
			{
				childIndex = this.ReadSheetRows(reader, row, index, childIndex);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		return index;
	}

	internal ChartPartLoader Context
	{
		get
		{
			return context;
		}
		set
		{
			context = value;
		}
	}

	/// <summary>
	/// Converts leading letters to a zero-based base-26 column number, ignoring case and skipping
	/// '$', and stops at the first other character. For "AB12", A gives 1 and B gives 1*26+2 = 28;
	/// '1' then stops the loop and 27 is returned. "$C$3" returns 2.
	/// </summary>
	private static int ColumnNameToNumber(string name)
	{
		int number = 0;
		for (int i = 0; i < name.Length; i++)
		{
			// OR with 32 folds uppercase ASCII letters to lowercase, so that 'A' and 'a' count
			// alike.
			char c = (char)(name[i] | 32);
			if (c >= 'a' && c <= 'z')
			{
				number = number * 26 + c - 97 + 1;
			}
			else if (c != '$')
			{
				break;
			}
		}
		// The decrement makes the result zero-based. A name with no leading letters returns 0, the
		// same as "A".
		if (number > 0)
		{
			number--;
		}
		return number;
	}
}
