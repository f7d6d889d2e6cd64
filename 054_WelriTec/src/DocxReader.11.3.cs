/*
 * Resolves entry IDs to document parts and values, classifies OLE object types, and turns captured
 * shape markup into paragraph items or header watermarks. ResolveField chooses an entry table from
 * the first character of ValuePrefix, looks up the ID, strips a marker and locates the part.
 * ParseShapeWithFormat loads a shape from the current node and returns an OLE format, a text box,
 * a picture or the shape itself, or returns null after making the shape a header watermark. Most
 * helpers here rewind the stream they receive to position 0 before reading, so one stream can be
 * parsed several times in a row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal partial class DocxReader
{
	/// <summary>
	/// Each branch uses the dictionary indexer, so an ID missing from the chosen table throws
	/// rather than returning null. In the prefixed branches the string cast keeps a null entry
	/// value, which gives a null result.
	/// </summary>
	internal AltChunkPart ResolveField(string ID)
	{
		// These two prefixes load their table from ValuePrefix itself; the three branches after
		// this load from fixed sources instead.
		bool isPrefixed = ValuePrefix.StartsWith("ᝩ") || ValuePrefix.StartsWith("Ꝭ");
		string content = null;
		if (isPrefixed)
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries(ValuePrefix);
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee15"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("fontTable.xml");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee29"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("docProps/app.xml");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else if (ValuePrefix.StartsWith("\uee2a"))
		{
			Dictionary<string, DictionaryEntry> source = LoadEntries("\uee2c");
			DictionaryEntry value = source[ID];
			content = (string)value.Value;
		}
		else
		{
			DictionaryEntry d = Entries[ID];
			content = d.Value.ToString();
		}

		if (content == null)
		{
			return null;
		}
		// Passing null as the replacement removes every occurrence of the marker before the part
		// lookup.
		content = content.Replace("\uee2b", null);
		return FindPart("\uee2d", content);
	}

	/// <summary>
	/// Always reads from Entries, whatever ValuePrefix holds, unlike ResolveField.
	/// </summary>
	internal string ExtractValue(string ID)
	{
		string value = Entries[ID].Value.ToString();
		Regex r_ID = new Regex("\uee2b", RegexOptions.IgnoreCase);
		if (value == null)
		{
			return null;
		}
		// Without an exact match, the case-insensitive regex still removes matches that differ
		// only in case; otherwise a plain replace removes every copy of the marker.
		if (!value.Contains("\uee2b"))
		{
			return r_ID.Replace(value, string.Empty);
		}
		else
		{
			return value.Replace("\uee2b", string.Empty);
		}
	}

	/// <summary>
	/// Only the Word, Excel, PowerPoint and Visio types listed below count as embedded; every other
	/// value falls to the default and yields false.
	/// </summary>
	internal bool IsEmbeddedOleType(OleObjectType TYPE)
	{
		bool result;
		switch (TYPE)
		{
			case OleObjectType.Word_97_2003_Document:
			case OleObjectType.ExcelBinaryWorksheet:
			case OleObjectType.ExcelChart:
			case OleObjectType.ExcelMacroWorksheet:
			case OleObjectType.ExcelWorksheet:
			case OleObjectType.Excel_97_2003_Worksheet:
			case OleObjectType.PowerPointMacroPresentation:
			case OleObjectType.PowerPointMacroSlide:
			case OleObjectType.PowerPointPresentation:
			case OleObjectType.PowerPointSlide:
			case OleObjectType.PowerPoint_97_2003_Presentation:
			case OleObjectType.PowerPoint_97_2003_Slide:
			case OleObjectType.VisioDrawing:
			case OleObjectType.VisioDrawing_2013:
			case OleObjectType.WordDocument:
			case OleObjectType.WordMacroDocument:
				result = true;
				break;
			default:
				result = false;
				break;
		}

		return result;
	}

	/// <summary>
	/// Matches any node in the stream by local name only, not just the root, so namespace prefixes
	/// are ignored. The stream is rewound on both outcomes so the caller can parse it again.
	/// </summary>
	private bool HasRootElement(Stream stream, string localName)
	{
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.ᜀ(stream);
		while (reader.Read())
		{
			if (reader.LocalName == localName)
			{
				stream.Position = 0;
				return true;
			}
		}

		stream.Position = 0;
		return false;
	}

	private ParagraphBase ParseShape(XmlReader reader, ParagraphItemCollection items, MemoryStream stream, PictureParagraph parser)
	{
		return ParseShapeWithFormat(reader, items, stream, parser, null);
	}

	private ParagraphBase ParseShapeWithFormat(XmlReader reader, ParagraphItemCollection items, MemoryStream stream, PictureParagraph parser, CharacterFormat charFormat)
	{
		if (reader.LocalName != "\uee30")
			throw new XmlException("\uee31");

		// The shape is loaded from this captured stream rather than from reader, and the stream is
		// rewound first.
		MemoryStream shapeStream = CaptureNodeToStream(reader);
		shapeStream.Position = 0;
		ShapeBase shapeBase = LoadShape(shapeStream);
		if (shapeBase == null)
			return null;

		// Attribute 189 is set to true when there is no parser or the parser is not hidden.
		shapeBase.SetShapeAttr(189, parser == null || !parser.IsHidden());
		// Alternative text and attribute 4103 are only overwritten when the parser supplies
		// non-empty values.
		if (parser != null)
		{
			ShapeObject shapeObject = shapeBase as ShapeObject;
			shapeObject.Fill.Stretch = parser.Anchor();
			shapeObject.Fill.Tiled = parser.IsAnchored();
			shapeObject.Fill.Tile = parser.Layout();
			if (!string.IsNullOrEmpty(parser.Name()))
				shapeObject.AlternativeText = parser.Name();
			if (!string.IsNullOrEmpty(parser.Caption()))
				shapeObject.SetShapeAttr(4103, parser.Caption());
		}

		ShapeObject shape = shapeBase as ShapeObject;
		// OLE shapes return here, before any text box or watermark check, so they never become
		// watermarks.
		if (shapeBase.ShapeType == ShapeType.OleObject)
			return shape.OleFormat;

		if (shape != null && shapeBase.ShapeType == ShapeType.TextBox && shape.HasInternalTextbox)
		{
			TextBox textBox = shape.InternerTextbox;
			// With no stream, the text box is returned without its content being read here.
			if (stream != null)
			{
				stream.Position = 0;
				reader = XmlReaderFactory.ᜀ(stream);
				ReadTextBoxElement(reader, textBox);
			}
			return textBox;
		}

		// Only the three header types qualify, so a shape in a footer is never turned into a
		// watermark. WriteWatermark is set only while the document itself has no watermark.
		HeaderFooter headerFooter = items.aky();
		if (headerFooter != null
			&& (headerFooter.Type == HeaderFooterType.HeaderOdd
				|| headerFooter.Type == HeaderFooterType.HeaderFirstPage
				|| headerFooter.Type == HeaderFooterType.HeaderEven)
			&& shapeBase.ShapePr.dwj(192)
			&& shapeBase.Name.StartsWith("\uee32"))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = shape.ᝪ();
			return null;
		}

		// Shapes other than images, non-primitive and custom shapes are returned unchanged, as are
		// those without an image.
		if (shapeBase.ShapeType != ShapeType.Image
			&& shapeBase.ShapeType != ShapeType.NonPrimitive
			&& shapeBase.ShapeType != ShapeType.CustomShape)
			return shapeBase;

		if (!shape.HasImage)
			return shapeBase;

		// Second watermark test, for image-bearing shapes whose name has a different prefix.
		if (headerFooter != null
			&& shapeBase.Name.StartsWith("\uee33")
			&& (headerFooter.Type == HeaderFooterType.HeaderEven
				|| headerFooter.Type == HeaderFooterType.HeaderOdd
				|| headerFooter.Type == HeaderFooterType.HeaderFirstPage))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = shape.nbi();
			return null;
		}

		DocPicture picture = shape.ImageData;
		picture.IsShape = true;
		if (charFormat != null)
			picture.ApplyCharacterFormat(charFormat);
		return picture;
	}

	private ShapeBase LoadShape(MemoryStream stream)
	{
		stream.Position = 0;
		return ShapeFactory.ᜁ(new DocumentPartImporter(stream, document, this));
	}

	/// <summary>
	/// Returns null when the reader ends up at end of input.
	/// </summary>
	private ParagraphBase ParseParagraph(MemoryStream stream)
	{
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.ᜀ(stream);
		if (reader.LocalName != "\uee34")
		{
			ᜃ(reader, "\uee35", "\uee36");
		}
		if (reader.EOF)
		{
			return null;
		}

		// The same stream is read twice, first as a shape and then, after rewinding, as body
		// content; the shape is then attached to the resulting paragraph.
		ShapeBase shapeBase = LoadShape(stream);
		stream.Position = 0;
		PictureParagraph paragraph = ReadBodyContent(stream, true);
		paragraph.Shape(shapeBase);
		return paragraph;
	}

	private void ApplyWatermark(MemoryStream stream, ParagraphItemCollection owner)
	{
		WatermarkBase watermarkBase = null;
		string shapeType = FindAttributeValue(stream, "\uee37", "\uee38", null);
		// The shape-type attribute picks a text or a picture watermark; any other value leaves
		// watermarkBase null, and the method returns.
		if (shapeType.StartsWith("ᝨ"))
		{
			watermarkBase = ReadTextWatermark(stream);
		}
		else if (shapeType.StartsWith("\uee39"))
		{
			watermarkBase = CreatePictureWatermark(stream);
		}

		if (watermarkBase == null)
			return;

		HeaderFooter headerFooter = owner.aky();
		// A header that already has a watermark keeps it, so the first one found wins.
		if (headerFooter == null || headerFooter.HasWatermark)
			return;

		if (document.Watermark.Type == WatermarkType.NoWatermark)
		{
			headerFooter.WriteWatermark = true;
		}
		if ((headerFooter.Type == HeaderFooterType.HeaderEven) || (headerFooter.Type == HeaderFooterType.HeaderOdd) || (headerFooter.Type == HeaderFooterType.HeaderFirstPage))
		{
			headerFooter.Watermark = watermarkBase;
		}
	}

	private WatermarkBase CreatePictureWatermark(MemoryStream stream)
	{
		PictureWatermark watermark = new PictureWatermark(document);
		string name = FindAttributeValue(stream, "\uee40", "name", attributeNames["name"]);
		DocPicture picture = new DocPicture(document);
		ᜀ(picture, name, true, false);
		watermark.WordPicture = picture;
		string width = FindAttributeValue(stream, "\uee41", "width", null);
		string height = FindAttributeValue(stream, "\uee41", "height", null);
		// Washout is turned off only when both width and height are missing; otherwise the
		// constructor's setting stays.
		if (width == null && height == null)
		{
			watermark.IsWashout = false;
		}

		// Rewound because the attribute lookups above read the same stream.
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.ᜀ(stream);
		LoadPictureWatermark(reader, watermark);
		return watermark;
	}
}
