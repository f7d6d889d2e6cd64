/*
 * Turns pict markup into document objects. ParseFormattedParagraph copies the current pict node
 * into its own stream, and ParseShape builds a shape from that stream. The result comes back as an
 * OLE object, a text box, a picture or a plain shape, or it is stored as a header watermark, in
 * which case the method returns null. ApplyWatermark and CreatePictureWatermark build watermarks
 * from such a stream, picking the kind by the pict name prefix. The helpers rewind streams to
 * position 0 before reading, so one stream can be passed to several readers in turn.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Documents;
using WelriTec.Formatting;
using System.Xml;
using System.Text.RegularExpressions;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Picks the relationship table by the prefix of pendingText and reads the value stored under
	/// name. It then removes each "_x0000_i" from that value and resolves what is left to a part.
	/// It returns null only when the value read is null.
	/// </summary>
	internal ContentPart ResolveEntry(string name)
	{
		// When pendingText starts with either prefix, the whole pendingText is used as the table
		// key. The later branches are reached only when neither prefix matches.
		bool isOf97 = (pendingText.StartsWith("_x0000_i") || pendingText.StartsWith("_x0000_s"));
		string value = null;
		if (isOf97)
			value = (string)LoadRelationships(pendingText)[name].Value;
		else if (pendingText.StartsWith("_x0000_i"))
			value = (string)LoadRelationships("_x0000_i")[name].Value;
		else if (pendingText.StartsWith("_x0000_s"))
			value = (string)LoadRelationships("_x0000_s")[name].Value;
		else if (pendingText.StartsWith(""))
			value = (string)LoadRelationships("")[name].Value;
		else
			value = ResourceEntries[name].Value.ToString();
		if (value == null)
			return null;
		// A null replacement removes each match, so "_x0000_iabc" becomes "abc".
		value = value.Replace("_x0000_i", null);
		return FindPart("_x0000_i", value);
	}
	internal string RemovePlaceholders(string value)
	{
		// The plain Replace below removes only exact-case matches. When none is found, the
		// case-insensitive regex still removes variants such as "_X0000_I".
		string attValue = ResourceEntries[value].Value.ToString();
		if (attValue == null)
			return null;
		if (attValue.Contains("_x0000_i"))
			return attValue.Replace("_x0000_i", String.Empty);
		Regex r = new Regex("_x0000_i", RegexOptions.IgnoreCase);
		return r.Replace(attValue, String.Empty);
	}
	internal bool IsEmbeddedOleType(OleObjectType objType)
	{
		// Returns true only for the sixteen Excel, PowerPoint, Visio and Word types listed below.
		// Any other value falls through and returns false.
		bool isContian = false;
		switch (objType)
		{
			case OleObjectType.ExcelWorksheet:
			case OleObjectType.ExcelBinaryWorksheet:
			case OleObjectType.ExcelMacroWorksheet:
			case OleObjectType.ExcelChart:
			case OleObjectType.Excel_97_2003_Worksheet:
			case OleObjectType.PowerPointSlide:
			case OleObjectType.PowerPointMacroSlide:
			case OleObjectType.PowerPointPresentation:
			case OleObjectType.PowerPointMacroPresentation:
			case OleObjectType.PowerPoint_97_2003_Presentation:
			case OleObjectType.PowerPoint_97_2003_Slide:
			case OleObjectType.VisioDrawing:
			case OleObjectType.VisioDrawing_2013:
			case OleObjectType.WordDocument:
			case OleObjectType.WordMacroDocument:
			case OleObjectType.Word_97_2003_Document:
				isContian = true;
				break;
		}
		return isContian;
	}
	/// <summary>
	/// Indicates if the reader include the local name.
	/// </summary>
	private bool ContainsElement(Stream stream, string localName)
	{
		// Rewinding first makes the scan start at the top whatever was read before. Both exits
		// rewind again, so the caller can read the stream afresh. A match is any node read with
		// this local name, whatever its namespace.
		stream.Position = 0;

		XmlReader reader = XmlReaderFactory.Create(stream);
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
	private ParagraphBase ParseParagraph(XmlReader reader, ParagraphItemCollection items, MemoryStream thisStream, ShapeWrapper imagedata)
	{
		return ParseFormattedParagraph(reader, items, thisStream, imagedata, null);
	}
	private ParagraphBase ParseFormattedParagraph(XmlReader reader, ParagraphItemCollection items, MemoryStream thisStream, ShapeWrapper imagedata, CharacterFormat font)
	{
		const string elementName = "pict";
		// The reader must already be on a pict element.
		if (reader.LocalName != elementName)
			throw new XmlException("");

		// The node is copied to a standalone stream so the shape importer can parse it apart from
		// the outer reader.
		MemoryStream memStream = ReadNodeToStream(reader);
		memStream.Position = 0;
		ShapeBase autoNameShapeOf97 = ParseShape(memStream);
		if (autoNameShapeOf97 == null)
			return null;
		// Attribute 189 is set to true when there is no imagedata, and otherwise to the opposite
		// of imagedata.IsDisabled().
		autoNameShapeOf97.SetShapeAttr(189, imagedata == null ? true : !imagedata.IsDisabled());
		if (imagedata != null)
		{
			ShapeObject shapeObject = autoNameShapeOf97 as ShapeObject;
			shapeObject.Fill.Stretch = imagedata.GetStretch();
			shapeObject.Fill.Tiled = imagedata.GetTiled();
			shapeObject.Fill.Tile = imagedata.GetTile();
			// An empty alternative text or title from imagedata leaves the shape's own value in
			// place. The title goes to attribute 4103.
			if (!string.IsNullOrEmpty(imagedata.GetAlternativeText()))
				shapeObject.AlternativeText = imagedata.GetAlternativeText();
			if (!string.IsNullOrEmpty(imagedata.GetTitle()))
				shapeObject.SetShapeAttr(4103, imagedata.GetTitle());
		}
		// For OLE shapes the OLE format object is returned, not the shape itself.
		if (autoNameShapeOf97.ShapeType == ShapeType.OleObject)
		{
			DocOleObject ole = ((ShapeObject)autoNameShapeOf97).OleFormat;
			return ole;
		}
		ShapeObject shape = autoNameShapeOf97 as ShapeObject;
		if (shape != null && shape.ShapeType == ShapeType.TextBox && shape.HasInternalTextbox)
		{
			TextBox tb = shape.InternerTextbox;
			// Without thisStream the text box is returned as parsed. Otherwise thisStream is read
			// again from its start to apply wrap settings to the text box.
			if (thisStream == null)
				return tb;
			thisStream.Position = 0;
			XmlReader reader2 = XmlReaderFactory.Create(thisStream);
			ReadShapeWrap(reader2, tb);
			return tb;
		}
		HeaderFooter headerFooter = items.GetOwnerHeaderFooter();
		// Only even, odd and first-page headers count here; footers never do.
		bool isHeader = headerFooter != null
			&& (headerFooter.Type == HeaderFooterType.HeaderEven
				|| headerFooter.Type == HeaderFooterType.HeaderOdd
				|| headerFooter.Type == HeaderFooterType.HeaderFirstPage);
		// In a header, a shape with attribute 192 whose name starts with "_x0000_s" becomes a text
		// watermark. WriteWatermark is set only when the document has no watermark, and null tells
		// the caller to insert nothing.
		if (isHeader && autoNameShapeOf97.ShapePr.HasAttr(192) && autoNameShapeOf97.Name.StartsWith("_x0000_s"))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = ((ShapeObject)autoNameShapeOf97).ToTextWatermark();
			return null;
		}
		// Shapes that are not image, non-primitive or custom, and such shapes without an image,
		// are returned unchanged.
		if (autoNameShapeOf97.ShapeType != ShapeType.Image
			&& autoNameShapeOf97.ShapeType != ShapeType.NonPrimitive
			&& autoNameShapeOf97.ShapeType != ShapeType.CustomShape)
			return autoNameShapeOf97;
		if (!((ShapeObject)autoNameShapeOf97).HasImage)
			return autoNameShapeOf97;
		if (isHeader && autoNameShapeOf97.Name.StartsWith("_x0000_i"))
		{
			if (document.Watermark.Type == WatermarkType.NoWatermark)
				headerFooter.WriteWatermark = true;
			headerFooter.Watermark = ((ShapeObject)autoNameShapeOf97).ToPictureWatermark();
			return null;
		}
		// The character format is applied only when font is given; ParseParagraph passes null.
		DocPicture docPic = ((ShapeObject)autoNameShapeOf97).ImageData;
		docPic.IsShape = true;
		if (font != null)
			docPic.ApplyCharacterFormat(font);
		return docPic;
	}
	private ShapeBase ParseShape(MemoryStream memStream)
	{
		memStream.Position = 0;
		ShapeBase shapeBase = ShapeImporter.ReadShapeReference(new DocumentPartImporter(memStream, document, this));

		return shapeBase;
	}
	private ParagraphBase ParseWatermarkParagraph(MemoryStream memStream)
	{
		const string elementName = "pict";
		XmlReader reader;
		memStream.Position = 0;
		reader = XmlReaderFactory.Create(memStream);
		// Moves ahead to the first pict element. Reaching the end of the stream means there is
		// none, so null is returned.
		if (reader.LocalName != elementName)
			MoveToNamedElement(reader, elementName, elementName);
		if (reader.EOF)
			return null;
		ShapeBase shape = ParseShape(memStream);

		memStream.Position = 0;
		// The stream is rewound because ParseShape has read it. The shape is then attached to the
		// content read from it.
		ShapeWrapper imageData = ReadDocumentContent(memStream, true);
		imageData.SetShape(shape);
		return imageData;
	}
	private void ApplyWatermark(MemoryStream memStream, ParagraphItemCollection items)
	{
		const string elementName = "pict";
		WatermarkBase watermark = null;
		string name = FindAttributeValue(memStream, elementName, elementName, null);
		// The pict name prefix picks the watermark kind: "_x0000_s" gives ReadWatermark and
		// "_x0000_i" gives a picture. Any other name leaves the watermark null, and the method
		// returns without changes.
		if (name.StartsWith("_x0000_s"))
			watermark = ReadWatermark(memStream);
		else if (name.StartsWith("_x0000_i"))
			watermark = CreatePictureWatermark(memStream);
		if (watermark == null)
		{
			return;
		}

		HeaderFooter hf = items.GetOwnerHeaderFooter() as HeaderFooter;
		if (hf == null)
			return;
		// An existing watermark on the header or footer is kept. Only header types receive the new
		// one in the switch below.
		if (hf.HasWatermark)
			return;
		if (document.Watermark.Type == WatermarkType.NoWatermark)
			hf.WriteWatermark = true;
		switch (hf.Type)
		{
			case HeaderFooterType.HeaderEven:
			case HeaderFooterType.HeaderOdd:
			case HeaderFooterType.HeaderFirstPage:
				hf.Watermark = watermark; break;
		}
	}

	private WatermarkBase CreatePictureWatermark(MemoryStream memStream)
	{
		const string elementName = "pict";
		PictureWatermark watermark = new PictureWatermark(document);
		// The picture reference is read from the pict attribute in the namespace mapped to
		// "_x0000_i". It is then loaded into a new picture for the watermark.
		string evensort = FindAttributeValue(memStream, elementName, elementName, namespaceUris["_x0000_i"]);
		DocPicture img = new DocPicture((WelriTec.Interface.IDocument)document);
		AddPicture(img, evensort, true, false);
		watermark.WordPicture = img;
		string type = FindAttributeValue(memStream, elementName, elementName, null);
		string logoType = FindAttributeValue(memStream, elementName, elementName, null);
		// Washout is turned off only when both attribute lookups return null.
		if (type == null && logoType == null)
			watermark.IsWashout = false;
		// ReadPictureWatermark reads the rest of the settings from the start of the stream.
		memStream.Position = 0;
		XmlReader reader = XmlReaderFactory.Create(memStream);
		ReadPictureWatermark(reader, watermark);
		return watermark;
	}
}
