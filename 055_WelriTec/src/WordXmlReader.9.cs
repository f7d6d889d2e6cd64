using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
	/// <summary>
	/// Expects the reader to be on an "object" element and throws XmlException otherwise. The
	/// element is copied into the ref stream, which the caller receives and which every later pass
	/// re-reads. If ReadFlagElement2 rejects it, the whole copy is handed to Parse. Otherwise it
	/// builds a DocPicture and returns it, or returns null once the picture and a closing field
	/// mark are already in items.
	/// </summary>
	private ParagraphBase ReadPictureParagraph(XmlReader reader, ParagraphItemCollection items, ref MemoryStream stream)
	{
		if (reader.LocalName != "object")
		{
			throw new XmlException("object");
		}
		stream = this.CopyNodeToStream(reader);
		XmlReader infoReader = XmlReaderFactory.Create(stream);
		// Skips non-element nodes, such as the XML declaration or whitespace, so the next call
		// starts on the copied root element.
		while (infoReader.NodeType != XmlNodeType.Element)
		{
			infoReader.Read();
		}
		// isField records whether TryReadParagraphItem consumed a field start. The first reader is
		// then spent, so a fresh one is created.
		bool isField = this.TryReadParagraphItem(infoReader, items);
		infoReader = XmlReaderFactory.Create(stream);
		while (infoReader.NodeType != XmlNodeType.Element)
		{
			infoReader.Read();
		}
		if (!this.ReadFlagElement2(infoReader))
		{
			stream.Position = 0L;
			// Rewinding is required because Parse reads the copied object from its start.
			return this.Parse(stream);
		}
		DocPicture docPicture = new DocPicture(this.document);
		string embedId = null;
		string linkPath = null;
		this.ReadToElement(infoReader, "id", "r");
		MemoryStream pictureStream = this.CopyNodeToStream(infoReader);
		// embedId and linkPath stay null unless the copied node is a "blip", and they decide how
		// the image is obtained below.
		this.ReadPictureEffects(pictureStream, docPicture, ref embedId, ref linkPath);
		bool isHeaderPicture = this.MarkupPrefix.StartsWith("") || this.MarkupPrefix.StartsWith("");
		docPicture.IsHeaderPicture = isHeaderPicture;
		if (embedId != null)
		{
			this.ResolveImage(docPicture, embedId, isHeaderPicture, false);
		}
		else
		{
			// With neither an embed id nor a link path, no picture is produced and nothing is
			// added to items.
			if (linkPath == null)
			{
				return null;
			}
			Image image = this.LoadImage(linkPath, isHeaderPicture, false);
			if (image == null)
			{
				return null;
			}
			docPicture.LoadImage(image);
		}
		// XmlReader is forward-only, so each optional lookup rewinds the copy and opens a new
		// reader. A missing element then leaves only that setting untouched.
		stream.Position = 0L;
		infoReader = XmlReaderFactory.Create(stream);
		if (this.ReadToElement(infoReader, "", ""))
		{
			using (MemoryStream blipStream = this.CopyNodeToStream(infoReader))
			{
				this.ReadBlipAttributes(blipStream, docPicture);
			}
		}
		stream.Position = 0L;
		infoReader = XmlReaderFactory.Create(stream);
		if (this.ReadToElement(infoReader, "", ""))
		{
			string cropBottom = infoReader.GetAttribute("");
			if (cropBottom != null && cropBottom.Trim().Length > 0)
			{
				// Blank or missing crop attributes are skipped. A value of "25000" becomes 25000 /
				// 100000 = 0.25.
				docPicture.CropFromBottom = float.Parse(cropBottom, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
			}
			string cropLeft = infoReader.GetAttribute("");
			if (cropLeft != null && cropLeft.Trim().Length > 0)
			{
				docPicture.CropFromLeft = float.Parse(cropLeft, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
			}
			string cropRight = infoReader.GetAttribute("");
			if (cropRight != null && cropRight.Trim().Length > 0)
			{
				docPicture.CropFromRight = float.Parse(cropRight, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
			}
			string cropTop = infoReader.GetAttribute("");
			if (cropTop != null && cropTop.Trim().Length > 0)
			{
				docPicture.CropFromTop = float.Parse(cropTop, NumberStyles.Float, CultureInfo.InvariantCulture) / 100000f;
			}
		}
		stream.Position = 0L;
		infoReader = XmlReaderFactory.Create(stream);
		if (this.ReadToElement(infoReader, "", ""))
		{
			string rotation = infoReader.GetAttribute("");
			if (rotation != null)
			{
				// For example, "5400000" / 60000 = 90.
				docPicture.Rotation = float.Parse(rotation, NumberStyles.Float, CultureInfo.InvariantCulture) / 60000f;
			}
		}
		stream.Position = 0L;
		infoReader = XmlReaderFactory.Create(stream);
		if (this.ReadToElement(infoReader, "", ""))
		{
			string lineWidth = infoReader.GetAttribute("");
			string lineStyle = infoReader.GetAttribute("");
			bool hasLine = false;
			infoReader.Read();
			this.SkipToElement(infoReader);
			// Walks the sibling elements until a non-element node or the named end element is
			// reached.
			while (infoReader.NodeType == XmlNodeType.Element && infoReader.LocalName != "")
			{
				string localName = infoReader.LocalName;
				if (localName == "noFill")
				{
					hasLine = false;
				}
				else if (localName == "")
				{
					hasLine = true;
					docPicture.Borders.BorderType = BorderStyle.Single;
					docPicture.Borders.LineWidth = 0.5f;
					docPicture.SetShapeAttr(459, UnitConverter.Convert(6350f, 2));
					docPicture.SetShapeAttr(508, true);
				}
				else if (localName == "")
				{
					hasLine = true;
					docPicture.Borders.BorderType = BorderStyle.Single;
					docPicture.Borders.LineWidth = 0.5f;
					docPicture.SetShapeAttr(459, UnitConverter.Convert(6350f, 2));
					docPicture.SetShapeAttr(508, true);
				}
				else if (localName == "")
				{
					string schemeName = infoReader.GetAttribute("");
					string schemeColor = this.ResolveColorScheme(schemeName, this.document);
					if (hasLine)
					{
						Color color = this.ParseColor2(schemeColor);
						if (!color.IsEmpty)
						{
							docPicture.Borders.Color = color;
							docPicture.SetShapeAttr(448, color);
						}
						docPicture.Borders.ColorShemeName = schemeName;
					}
				}
				else if (localName == "")
				{
					string colorValue = infoReader.GetAttribute("");
					if (colorValue != null && hasLine)
					{
						Color color2 = this.ParseColor2(colorValue);
						docPicture.Borders.Color = color2;
						docPicture.SetShapeAttr(448, color2);
					}
				}
				// The loop continues only while hasLine is true. It stops after the first child
				// that did not set a line, or at a "noFill", so colour children are read only
				// after a line element.
				if (!hasLine)
				{
					break;
				}
				infoReader.Read();
				this.SkipToElement(infoReader);
			}
			if (hasLine)
			{
				if (lineWidth != null)
				{
					// For example, "25400" / 12700 = 2. This is applied only when a line was
					// found, and it overrides the 0.5 default set in the loop.
					docPicture.Borders.LineWidth = Convert.ToSingle(lineWidth) / 12700f;
					docPicture.SetShapeAttr(459, UnitConverter.Convert(6350f, 2));
				}
				if (lineStyle != null)
				{
					docPicture.Borders.BorderType = this.ParseBorderStyle2(lineStyle);
				}
			}
		}
		infoReader.Close();
		stream.Position = 0L;
		infoReader = XmlReaderFactory.Create(stream);
		((ShapeObject)docPicture).ImageData = docPicture;
		// Outside a field, the block object goes back to the caller to be placed.
		if (!isField)
		{
			return this.ReadBlockObject(infoReader, docPicture);
		}
		// Inside a field, the picture is added directly, followed by a field end mark. If a field
		// is open on the stack, it takes that mark as its End and is popped. Null tells the caller
		// that nothing is left to add.
		this.AddItem(this.ReadBlockObject(infoReader, docPicture), items);
		FieldMark fieldEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
		if (this.FieldStack().Count > 0)
		{
			this.CurrentField().End = fieldEnd;
			this.FieldStack().Pop();
		}
		this.AddItem(fieldEnd, items);
		return null;
	}

	/// <summary>
	/// Tries the scheme name as a key first, then the key mapped by ColorSchemeKeys.GetKey. It
	/// returns null for an empty name or when neither key is present.
	/// </summary>
	private string ResolveColorScheme(string schemeName, Document targetDocument)
	{
		if (string.IsNullOrEmpty(schemeName))
		{
			return null;
		}
		if (targetDocument.ColorScheme.ContainsKey(schemeName))
		{
			return targetDocument.ColorScheme[schemeName];
		}
		string key = ColorSchemeKeys.GetKey(schemeName);
		if (targetDocument.ColorScheme.ContainsKey(key))
		{
			return targetDocument.ColorScheme[key];
		}
		return null;
	}

	private void ReadPictureEffects(MemoryStream stream, DocPicture picture, ref string embedId, ref string linkPath)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		// Leaves embedId, linkPath and the picture unchanged when the root element is not "blip".
		if (xmlReader.LocalName != "blip")
		{
			return;
		}
		embedId = xmlReader.GetAttribute("embed", this.attributeDefaults["embed"]);
		linkPath = xmlReader.GetAttribute("link", this.attributeDefaults["link"]);
		xmlReader.Read();
		this.SkipToElement(xmlReader);
		// Visits every element after the opening blip until the closing blip (same local name) or
		// the end of the stream, where LocalName is empty.
		while (xmlReader.LocalName != "blip" && !string.IsNullOrEmpty(xmlReader.LocalName))
		{
			string a = xmlReader.LocalName;
			if (a == "effect")
			{
				string attribute = xmlReader.GetAttribute("name");
				if (!string.IsNullOrEmpty(attribute))
				{
					// For example, "50000" / 1000 = 50.
					picture.AlphaModFix = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
				}
			}
			else if (a == "grayscl")
			{
				picture.Color = PictureColor.Grayscale;
			}
			else if (a == "biLevel")
			{
				picture.Color = PictureColor.BlackAndWhite;
			}
			else if (a == "")
			{
				Regex regex = new Regex("");
				Regex regex2 = new Regex("");
				string brightness = xmlReader.GetAttribute("name");
				// Which parse applies depends on which pattern the value matches. A value matching
				// the first pattern is parsed as-is after the replacement. A value matching the
				// second pattern is divided by 1000, so "20000" gives 20. If neither matches,
				// Brightness is left unchanged.
				if (!string.IsNullOrEmpty(brightness) && regex.IsMatch(brightness))
				{
					picture.Brightness = float.Parse(brightness.Replace("", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				else if (!string.IsNullOrEmpty(brightness) && regex2.IsMatch(brightness))
				{
					picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
				}
				string contrast = xmlReader.GetAttribute("");
				// Contrast follows the same two-pattern rule as brightness.
				if (!string.IsNullOrEmpty(contrast) && regex.IsMatch(contrast))
				{
					picture.Contrast = float.Parse(contrast.Replace("", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
				}
				else if (!string.IsNullOrEmpty(contrast) && regex2.IsMatch(contrast))
				{
					picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
				}
			}
			xmlReader.Read();
			this.SkipToElement(xmlReader);
		}
	}

	private void ReadBlipAttributes(MemoryStream stream, IDocumentObject documentObject)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		// Only pictures carry a chroma key, so other objects are ignored.
		if (!(documentObject is DocPicture))
		{
			return;
		}
		// Both nested elements must be found in turn. If either is missing, ChromaKey keeps its
		// previous value.
		if (!this.ReadToElement(xmlReader, "chromakey", "clrchange"))
		{
			return;
		}
		if (!this.ReadToElement(xmlReader, "", ""))
		{
			return;
		}
		string attribute = xmlReader.GetAttribute("val");
		(documentObject as DocPicture).ChromaKey = this.ParseColor2(attribute);
	}
}
