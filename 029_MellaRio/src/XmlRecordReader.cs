/*
 * Reads a worksheet element from an XmlTextReader into RecordWriter2 objects registered in the
 * context's RelationTable. Each matching child element becomes one record: its attributes set
 * Title and LookupKey, and its nested elements fill up to four three-slot string arrays.
 * ReadTextParts, ReadPart and ReadRun flatten mixed XML content into strings. AppendFontChange
 * inserts format codes into that text wherever the font changes between runs. All methods share
 * the reader field and currentFont, so ReadWorksheet must run first, and currentFont is cleared
 * before each part so the first font in a part is compared with no font.
 */
using System;
using System.Text;

using System.Xml;

internal class XmlRecordReader
{
	/// <summary>
	/// Supplies the relation table that receives records, the palette used to look up fonts by key,
	/// and the owner that yields the default font name.
	/// </summary>
	private WorkbookContext2 context;

	/// <summary>
	/// Set by ReadWorksheet and then read by every helper; each helper assumes it is positioned on
	/// the start tag of the element it handles.
	/// </summary>
	private XmlTextReader reader;

	/// <summary>
	/// Font of the most recent font-carrying element in the current part, or null; AppendFontChange
	/// compares against it to emit only the differences.
	/// </summary>
	private FontInfo2 currentFont;

	internal XmlRecordReader(WorkbookContext2 context)
	{
		this.context = context;
	}

	/// <summary>
	/// On an empty element, Skip moves past it and nothing is added. Otherwise Read steps onto the
	/// first child, matching children become records, and any other child is skipped whole.
	/// </summary>
	internal void ReadWorksheet(XmlTextReader xmlReader)
	{
		reader = xmlReader;
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (XmlElementSerializer.ValidateXmlReader(xmlReader))
		{
			string text;
			if ((text = xmlReader.LocalName) != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
			{
				ReadRecord();
			}
			else
			{
				xmlReader.Skip();
			}
		}
	}

	/// <summary>
	/// Attributes are read before the record is added to the table, so its Title key is known at
	/// insertion; the child elements are read afterwards.
	/// </summary>
	private void ReadRecord()
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		RecordWriter2 record = new RecordWriter2();
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string text;
				if ((text = reader.LocalName) == null)
				{
					continue;
				}
				if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					record.Title = reader.Value;
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					record.LookupKey = reader.Value;
				}
			}
			// Returns the reader from the last attribute to the element so that the Read below
			// steps into its children.
			reader.MoveToElement();
		}
		context.RelationTable.Add(record.Title, record);
		reader.Read();
		while (XmlElementSerializer.ValidateXmlReader(reader))
		{
			// Cleared for each child so formatting never carries over from one array to the next.
			currentFont = null;
			string text2;
			if ((text2 = reader.LocalName) == null)
			{
				continue;
			}
			if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				if (record.AttributeValues == null)
				{
					// Three slots, filled by ReadTextParts as indexes 0, 1 and 2; a slot with no
					// text stays null.
					record.AttributeValues = new string[3];
				}
				ReadTextParts(record.AttributeValues);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				if (record.Names == null)
				{
					record.Names = new string[3];
				}
				// ReadTextParts returns false for an empty element or when its flag attribute
				// parses to false, and then HasRecords is left unchanged.
				if (ReadTextParts(record.Names))
				{
					record.HasRecords = true;
				}
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				if (record.ElementValues == null)
				{
					record.ElementValues = new string[3];
				}
				ReadTextParts(record.ElementValues);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
			{
				if (record.Suffixes == null)
				{
					record.Suffixes = new string[3];
				}
				if (ReadTextParts(record.Suffixes))
				{
					// Set only on a true result, as for HasRecords above; a false result never
					// clears a flag set earlier.
					record.IsEnabled = true;
				}
			}
		}
	}

	/// <summary>
	/// Returns true unless the element is empty or carries a flag attribute that parses to false.
	/// bool.Parse throws FormatException on anything other than true or false, case-insensitive.
	/// Run text found directly under this element is gathered in one builder and stored in slot 1.
	/// </summary>
	private bool ReadTextParts(string[] parts)
	{
		bool result = true;
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return false;
		}
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string text;
				if ((text = reader.LocalName) != null && text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					result = bool.Parse(reader.Value);
				}
			}
			reader.MoveToElement();
		}
		StringBuilder stringBuilder = new StringBuilder();
		currentFont = null;
		reader.Read();
		while (XmlElementSerializer.ValidateXmlReader(reader))
		{
			string text2;
			if ((text2 = reader.LocalName) == null)
			{
				continue;
			}
			if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				ReadRun(stringBuilder);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				ReadRun(stringBuilder);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				// Child elements map to slots 0, 2 and 1 in that order; each ReadPart writes its
				// slot only when it produced text.
				ReadPart(parts, 0);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				ReadPart(parts, 2);
			}
			else if (text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				ReadPart(parts, 1);
			}
		}
		// Run text written here replaces whatever ReadPart stored in slot 1, because this
		// assignment happens after the loop.
		if (stringBuilder.Length != 0)
		{
			parts[1] = stringBuilder.ToString();
		}
		return result;
	}

	/// <summary>
	/// Gathers the text of one part into parts[index]. An empty element, or one yielding no text,
	/// leaves the slot as it was.
	/// </summary>
	private void ReadPart(string[] parts, int index)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		currentFont = null;
		reader.Read();
		while (XmlElementSerializer.ValidateXmlReader(reader))
		{
			string text;
			if ((text = reader.LocalName) == null)
			{
				continue;
			}
			if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				string fontKey = null;
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
					{
						string text2;
						if ((text2 = reader.LocalName) != null && text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
						{
							fontKey = reader.Value;
						}
					}
					reader.MoveToElement();
				}
				FontInfo2 font = null;
				if (fontKey != null)
				{
					// The palette entry is cast to FontInfo2; an element with no key attribute
					// gives a null font, which AppendFontChange treats as plain text.
					font = (FontInfo2)context.Palette.akwi[fontKey];
				}
				AppendFontChange(currentFont, font, stringBuilder);
				// Recorded before ReadRun so nested font changes inside the run are measured from
				// this font.
				currentFont = font;
				ReadRun(stringBuilder);
			}
			else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))
			{
				if (stringBuilder.Length != 0)
				{
					// Separates consecutive paragraph-like children with a newline, but never puts
					// one before the first text of the part.
					stringBuilder.Append('\n');
				}
				ReadRun(stringBuilder);
			}
		}
		if (stringBuilder != null && stringBuilder.Length != 0)
		{
			parts[index] = stringBuilder.ToString();
		}
	}

	/// <summary>
	/// Reads the children of the current element until its end tag. Whitespace nodes become one
	/// space each, listed child elements add fixed text or recurse, and text nodes are appended
	/// after a substring replacement. ReadEndElement then consumes the closing tag, leaving the
	/// reader on the next sibling.
	/// </summary>
	private void ReadRun(StringBuilder builder)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				builder.Append(' ');
				reader.Skip();
				continue;
			}
			// Steps over nodes such as comments and processing instructions so the element check
			// below sees real content.
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				string text = reader.LocalName;
				if (text == null)
				{
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					if (builder.Length != 0)
					{
						builder.Append('\n');
					}
					ReadRun(builder);
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					bool flag = false;
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							string text2;
							if ((text2 = reader.LocalName) != null && text2 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
							{
								// The flag is true only when the attribute matches one exact
								// value; any other value, or no attribute, selects the second
								// string.
								flag = reader.Value == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
							}
						}
						reader.MoveToElement();
					}
					if (flag)
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					}
					else
					{
						builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
					}
					reader.Skip();
				}
				else if (text == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
				{
					string fontKey = null;
					if (reader.HasAttributes)
					{
						while (reader.MoveToNextAttribute())
						{
							string text3;
							if ((text3 = reader.LocalName) != null && text3 == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13))
							{
								fontKey = reader.Value;
							}
						}
						reader.MoveToElement();
					}
					FontInfo2 font = null;
					if (fontKey != null)
					{
						font = (FontInfo2)context.Palette.akwi[fontKey];
					}
					AppendFontChange(currentFont, font, builder);
					// currentFont is not restored when the nested run ends, so the next font
					// change in this part is measured from this font.
					currentFont = font;
					ReadRun(builder);
				}
				else
				{
					reader.Skip();
				}
				continue;
			}
			string value = reader.Value.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13));
			// Keeps the text's leading digits from merging with a number that follows an '&'
			// already in the builder. With builder "x&12" and value "34y", the scan passes '2' and
			// '1', reaches '&', and a space is added, giving "x&12 34y". With "x12", the scan
			// stops at 'x' and adds nothing. An empty builder or a one-character value skips the
			// check.
			if (value.Length > 1 && value[0] >= '0' && value[0] <= '9')
			{
				bool flag2 = false;
				int num = builder.Length - 1;
				while (num >= 0)
				{
					if (builder[num] == '&')
					{
						flag2 = true;
						break;
					}
					if (builder[num] < '0' || builder[num] > '9')
					{
						break;
					}
					num--;
				}
				if (flag2)
				{
					builder.Append(' ');
				}
			}
			builder.Append(value);
			// On a text node Skip simply advances to the next node, so the loop re-tests that
			// node's type.
			reader.Skip();
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Writes codes that turn off the old font's attributes and turn on the new font's. With both
	/// fonts null nothing is written, and an equal format writes nothing.
	/// </summary>
	private void AppendFontChange(FontInfo2 previousFont, FontInfo2 font, StringBuilder builder)
	{
		if (previousFont == null && font == null)
		{
			return;
		}
		if (previousFont == null)
		{
			// The first font writes its name only when it differs from the default font reached
			// through context.Owner, and writes its size only when ShouldNotify(Size) is true.
			if (font.FontName != context.Owner.adbc().rid().FontName)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				builder.Append(font.FontName);
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (font.ShouldNotify(RecordKind4.Size))
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				builder.Append(font.IntegerSize);
			}
			if (font.IsBold)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (font.IsItalic)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			// Single and SingleAccounting share one code and Double and DoubleAccounting share
			// another; any other underline kind writes nothing.
			switch (font.UnderlineKind)
			{
			case MellaRio.FontUnderlineType.Single:
			case MellaRio.FontUnderlineType.SingleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			case MellaRio.FontUnderlineType.Double:
			case MellaRio.FontUnderlineType.DoubleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			}
			if (font.IsStrikeout)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (font.IsSubscript)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (font.IsSuperscript)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			return;
		}
		// Ending a font writes only attribute codes for the old font's active attributes; name,
		// size and color are not written.
		if (font == null)
		{
			if (previousFont.IsBold)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (previousFont.IsItalic)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			switch (previousFont.UnderlineKind)
			{
			case MellaRio.FontUnderlineType.Single:
			case MellaRio.FontUnderlineType.SingleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			case MellaRio.FontUnderlineType.Double:
			case MellaRio.FontUnderlineType.DoubleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			}
			if (previousFont.IsStrikeout)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (previousFont.IsSubscript)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			if (previousFont.IsSuperscript)
			{
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			}
			return;
		}
		if (previousFont.IsFormatEqual(font))
		{
			return;
		}
		// Attributes are turned off in the reverse of the order they are turned on below:
		// subscript, superscript, strikeout, underline, italic, bold.
		if (previousFont.IsSubscript && !font.IsSubscript)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (previousFont.IsSuperscript && !font.IsSuperscript)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (previousFont.IsStrikeout && !font.IsStrikeout)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// Any change of kind writes the old kind's code here and the new kind's code further down.
		// For example, Single to Double writes the single code and then the double code, and
		// Single to SingleAccounting writes the single code twice.
		if (previousFont.UnderlineKind != font.UnderlineKind)
		{
			switch (previousFont.UnderlineKind)
			{
			case MellaRio.FontUnderlineType.Single:
			case MellaRio.FontUnderlineType.SingleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			case MellaRio.FontUnderlineType.Double:
			case MellaRio.FontUnderlineType.DoubleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			}
		}
		if (previousFont.IsItalic && !font.IsItalic)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (previousFont.IsBold && !font.IsBold)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// Name and size are written only when they differ, between the off codes and the on codes.
		if (previousFont.FontName != font.FontName)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			builder.Append(font.FontName);
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (previousFont.IntegerSize != font.IntegerSize)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			builder.Append(font.IntegerSize);
		}
		if (font.IsItalic && !previousFont.IsItalic)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (font.IsBold && !previousFont.IsBold)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (font.UnderlineKind != previousFont.UnderlineKind)
		{
			switch (font.UnderlineKind)
			{
			case MellaRio.FontUnderlineType.Single:
			case MellaRio.FontUnderlineType.SingleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			case MellaRio.FontUnderlineType.Double:
			case MellaRio.FontUnderlineType.DoubleAccounting:
				builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
				break;
			}
		}
		if (font.IsStrikeout && !previousFont.IsStrikeout)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (font.IsSubscript && !previousFont.IsSubscript)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		if (font.IsSuperscript && !previousFont.IsSuperscript)
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
		}
		// Color is written only on a switch between two non-null fonts whose formats differ; the
		// first font of a part never writes a color code.
		if (font.ShouldNotify(RecordKind4.Color))
		{
			builder.Append(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
			builder.Append(SpreadsheetHelpers.ColorToArgbHex(font.Color));
		}
	}
}
