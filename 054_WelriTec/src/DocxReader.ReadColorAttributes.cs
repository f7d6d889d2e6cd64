// Written from its callers (the docx styles reader DocxReader.ReadStyle ReadTableFormat / ReadStyle and
// DocxReader.ApplyBaseStyles ReadStyle): the table style's readers no built DocxReader half holds, as their twins in the docx reader's
// other renderings do it: the shading of w:tblPr into the table format (DocumentXmlReader.42 ReadColorAttributes,
// WordXmlImporter.42 ReadCharacterColors: back colour 108, fore colour 111, texture 110; the table's own ReadRowShading
// reads back colour and texture only), and the style's w:tcPr into its cell format (WordXmlImporter.42 ReadBorderProperties
// on CellFormatSettings, the out repeat of ExtendedCellFormat; DocumentXmlReader.42 ReadParagraphProperties /
// ReadShadingAttributes). The element and attribute names are lost, as in the callers.
using System.Drawing;
using System.Xml;
using WelriTec;
using WelriTec.Formatting;

internal partial class DocxReader
{
	private void ReadColorAttributes(XmlReader reader, RowFormat format)
	{
		int key = 19;
		string value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == BookmarkStart.b("", key))
			{
				format.BackColor = Color.Empty;
			}
			else
			{
				format.BackColor = ParseColor(value);
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == BookmarkStart.b("", key))
			{
				format.ForeColor = Color.Empty;
			}
			else
			{
				format.ForeColor = ParseColor(value);
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			format.TextureStyle = ParseTextureStyle(value);
		}
	}

	private void ReadCellFormat(XmlReader reader, ExtendedCellFormat format)
	{
		int key = 20;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string text = reader.LocalName;
				if (text != null)
				{
					if (text == BookmarkStart.b("", key))
					{
						format.Wrap = !ReadBoolValue(reader);
					}
					else if (text == BookmarkStart.b("", key))
					{
						format.VerticalAlignment = ReadCellVerticalAlignment(reader);
					}
					else if (text == BookmarkStart.b("", key))
					{
						ReadCellPaddings(reader, format.Paddings);
					}
					else if (text == BookmarkStart.b("", key))
					{
						ReadBorderElements(reader, format.Borders);
					}
					else if (text == BookmarkStart.b("", key))
					{
						ReadShadingAttributes(reader, format);
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	private void ReadShadingAttributes(XmlReader reader, ExtendedCellFormat format)
	{
		int key = 21;
		string value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == BookmarkStart.b("", key))
			{
				format.BackgroundColor = Color.Empty;
			}
			else
			{
				format.BackgroundColor = ParseColor(value);
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			if (value == BookmarkStart.b("", key))
			{
				format.ForegroundColor = Color.Empty;
			}
			else
			{
				format.ForegroundColor = ParseColor(value);
			}
		}
		value = reader.GetAttribute(BookmarkStart.b("", key), attributeNames[BookmarkStart.b("", key)]);
		if (value != null)
		{
			format.Texture = ParseTextureStyle(value);
		}
	}
}
