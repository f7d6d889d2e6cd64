/*
 * Reads one conditional-format block of a table style from an XmlReader into the StyleFormats that
 * TableStyle2 returns for the parsed condition code, and picks a style's character or paragraph
 * format by its StyleType. ReadStyle checks the opening element and sends each child element to a
 * reader for character, paragraph, table, row or cell properties. Those readers share helpers for
 * borders, paddings, twips, alignment, booleans and colors. Each element reader returns at once on
 * an empty element, then walks nodes until one with its own local name, and leaves the reader
 * there for the caller's Read to pass.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Table and character styles answer from their own types, and every other StyleType is cast to
	/// ParagraphStyle, so the object must be the type its StyleType implies or the as-cast gives
	/// null.
	/// </summary>
	private CharacterFormat GetCharacterFormat(Style style)
	{
		if (style.StyleType == StyleType.TableStyle)
		{
			return (style as TableStyle2).CharacterFormat;
		}
		if (style.StyleType == StyleType.CharacterStyle)
		{
			return (style as CharacterStyle2).CharacterFormat;
		}
		return (style as ParagraphStyle).CharacterFormat;
	}

	/// <summary>
	/// Only table styles go through TableStyle2.GetParagraphFormat; all other style types,
	/// character styles included, are cast to ParagraphStyle.
	/// </summary>
	private ParagraphFormat GetParagraphFormat(Style style)
	{
		if (style.StyleType != StyleType.TableStyle)
		{
			return (style as ParagraphStyle).ParagraphFormat;
		}
		return (style as TableStyle2).GetParagraphFormat();
	}

	private void ReadStyle(XmlReader reader, Style style)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", 19));
		}
		if (style == null)
		{
			throw new ArgumentException(BookmarkStart.b("", 19));
		}
		// Moves past leading non-element nodes such as whitespace or a declaration so the name
		// check sees the first element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// The first element must have the expected local name; otherwise an XmlException carries
		// the name actually found.
		if (reader.LocalName != BookmarkStart.b("", 19))
		{
			throw new XmlException(BookmarkStart.b("", 19) + reader.LocalName);
		}
		// An empty element has no children, so no formats are fetched or changed and the reader
		// stays on it.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		// The second argument of GetAttribute is the namespace URI, taken from the shared
		// attributeNames lookup; the value chooses which condition's formats the children fill.
		string type = reader.GetAttribute(BookmarkStart.b("", 19), attributeNames[BookmarkStart.b("", 19)]);
		ConditionalFormattingCode code = ParseConditionalFormattingCode(type);
		// The as-cast result is used directly, so style must be a TableStyle2 even though the
		// parameter type is Style.
		StyleFormats formats = (style as TableStyle2).GetConditionalFormats(code);
		reader.Read();
		SkipWhitespaceNodes(reader);
		// Stops at the first node whose local name equals the opening element's, normally its end
		// tag, or at end of input. Unrecognised children are not skipped whole; Read steps into
		// them and their descendants go through the same name checks.
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 19))
				{
					ReadCharacterFormat(reader, formats.CharacterFormat);
				}
				else if (name == BookmarkStart.b("", 19))
				{
					ReadCharacterFormat2(reader, formats.GetParagraphFormat());
				}
				else if (name == BookmarkStart.b("", 19))
				{
					ReadStyleProperties(reader, formats.GetTableProperties());
				}
				else if (name == BookmarkStart.b("", 19))
				{
					ReadBorderProperties(reader, formats.GetRowProperties());
				}
				else if (name == BookmarkStart.b("", 19))
				{
					ReadFormatProperties(reader, formats.GetCellProperties());
				}
			}
			// Each handler leaves the reader on its child's closing node, so this Read moves past
			// it before the next check.
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Compares value against thirteen constants in order and returns the first match; a value
	/// matching none falls back to FirstRow, so an unknown type fills the first-row formats.
	/// </summary>
	private ConditionalFormattingCode ParseConditionalFormattingCode(string value)
	{
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.FirstRow;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.LastRow;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.OddRowBanding;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.EvenRowBanding;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.FirstColumn;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.LastColumn;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.OddColumnBanding;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.EvenColumnBanding;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.FirstRowLastCell;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.FirstRowFirstCell;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.LastRowLastCell;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.LastRowFirstCell;
		}
		if (value == BookmarkStart.b("", 15))
		{
			return ConditionalFormattingCode.WholeTable;
		}
		return ConditionalFormattingCode.FirstRow;
	}

	private void ReadStyleProperties(XmlReader reader, TableFormatProperties properties)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 5))
				{
					string value = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
					// long.Parse with the invariant culture and NumberStyles.Integer allows a sign
					// and surrounding whitespace; a missing attribute throws ArgumentNullException
					// and non-numeric text throws FormatException, ending the whole read.
					properties.SetRowBandSize(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
				}
				else if (name == BookmarkStart.b("", 5))
				{
					string value = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
					properties.SetColumnBandSize(long.Parse(value, NumberStyles.Integer, CultureInfo.InvariantCulture));
				}
				else if (name == BookmarkStart.b("", 5))
				{
					float spacing = ReadTwipsAttribute(reader, BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
					// ReadTwipsAttribute returns float.MaxValue when it has no usable value; the
					// setter is then skipped and the earlier value stays.
					if (spacing != float.MaxValue)
					{
						properties.SetCellSpacing(spacing);
					}
				}
				else if (name == BookmarkStart.b("", 5))
				{
					float indent = ReadTwipsAttribute(reader, BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
					if (indent != float.MaxValue)
					{
						properties.SetIndent(indent);
					}
				}
				else if (name == BookmarkStart.b("", 5))
				{
					properties.SetAlignment(ReadRowAlignment(reader));
				}
				else if (name == BookmarkStart.b("", 5))
				{
					ReadBorders(reader, properties.GetBorders());
				}
				else if (name == BookmarkStart.b("", 5))
				{
					ReadCellPaddings(reader, properties.GetPaddings());
				}
				else if (name == BookmarkStart.b("", 5))
				{
					// ReadColorProperties reads attributes of this same element and does not move
					// the reader, so the loop's Read continues from here.
					ReadColorProperties(reader, properties);
				}
			}
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Reads the element whose formats ReadStyle obtains through GetRowProperties; three flags go
	/// through ParseBoolValue and the height uses the same float.MaxValue check as the twips values
	/// above.
	/// </summary>
	private void ReadBorderProperties(XmlReader reader, CellStyleProperties properties)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 11))
				{
					properties.SetIsHeader(ParseBoolValue(reader));
				}
				else if (name == BookmarkStart.b("", 11))
				{
					properties.SetCantSplit(ParseBoolValue(reader));
				}
				else if (name == BookmarkStart.b("", 11))
				{
					properties.SetHidden(ParseBoolValue(reader));
				}
				else if (name == BookmarkStart.b("", 11))
				{
					float height = ReadTwipsAttribute(reader, BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
					if (height != float.MaxValue)
					{
						properties.SetHeight(height);
					}
				}
				else if (name == BookmarkStart.b("", 11))
				{
					properties.SetAlignment(ReadRowAlignment(reader));
				}
			}
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	private void ReadFormatProperties(XmlReader reader, BorderProperties properties)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.LocalName != elementName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name == BookmarkStart.b("", 14))
				{
					// The parsed flag is inverted before storing: true in the XML gives
					// SetTextWrap(false), and false gives SetTextWrap(true).
					properties.SetTextWrap(!ParseBoolValue(reader));
				}
				else if (name == BookmarkStart.b("", 14))
				{
					properties.SetVerticalAlignment(ReadVerticalAlignment(reader));
				}
				else if (name == BookmarkStart.b("", 14))
				{
					ReadCellPaddings(reader, properties.GetPaddings());
				}
				else if (name == BookmarkStart.b("", 14))
				{
					ReadBorders(reader, properties.GetBorders());
				}
				else if (name == BookmarkStart.b("", 14))
				{
					ReadBorder(reader, properties);
				}
			}
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Handles three attributes of the current element on their own; an absent attribute leaves
	/// that property unchanged.
	/// </summary>
	private void ReadColorProperties(XmlReader reader, TableFormatProperties properties)
	{
		string value = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
		if (value != null)
		{
			// One specific keyword sets Color.Empty instead of going through ParseColor; any other
			// string is parsed as a color.
			if (value == BookmarkStart.b("", 12))
			{
				properties.SetBackColor(Color.Empty);
			}
			else
			{
				properties.SetBackColor(ParseColor(value));
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
		if (value != null)
		{
			if (value == BookmarkStart.b("", 12))
			{
				properties.SetForeColor(Color.Empty);
			}
			else
			{
				properties.SetForeColor(ParseColor(value));
			}
		}
		// Unlike the two colors, the texture has no keyword case: any present value goes through
		// ParseTextureStyle.
		value = reader.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
		if (value != null)
		{
			properties.SetTexture(ParseTextureStyle(value));
		}
	}
}
