/*
 * Builds shape paragraphs and picture settings from drawing XML, and loads images from web or file
 * paths. ParseShapes and ParseShapeTree create a ShapeParagraph from a stream and attach attribute
 * values and bookmark entries. When the paragraph has relationships, they also extract a nested
 * picture and read crop and tile settings. They then rewind the stream to scan for the control and
 * pict elements. ParseShapeTreeReader does the same entry work but searches a caller-supplied
 * reader for the picture and skips those later scans.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections;
using System.Security.Cryptography;
using System.Drawing;
using System.Globalization;
using System.Net;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxParser : IDisposable
{
	/// <summary>
	/// Sets Brightness from the duotone attribute and Contrast from the satMod attribute of an
	/// a14:imgLayer element, only for a DocPicture. A value containing "duotone" has that word
	/// stripped before parsing, so "duotone5" yields 5. A value containing "satMod" is parsed whole
	/// and divided by 1000.
	/// </summary>
	private void ApplyPictureEffects(MemoryStream stream, IDocumentObject documentObject)
	{
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		if (!(documentObject is DocPicture))
		{
			return;
		}
		// Only acts when the reader is positioned on the image layer element; otherwise the
		// picture is left as it was.
		if (xmlReader.LocalName == "a14:imgLayer")
		{
			Regex regex = new Regex("duotone");
			Regex regex2 = new Regex("satMod");
			string attribute = xmlReader.GetAttribute("duotone");
			if (!string.IsNullOrEmpty(attribute) && regex.IsMatch(attribute))
			{
				(documentObject as DocPicture).Brightness = float.Parse(attribute.Replace("duotone", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			else if (!string.IsNullOrEmpty(attribute) && regex2.IsMatch(attribute))
			{
				(documentObject as DocPicture).Brightness = float.Parse(attribute, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
			}
			string attribute2 = xmlReader.GetAttribute("satMod");
			if (!string.IsNullOrEmpty(attribute2) && regex.IsMatch(attribute2))
			{
				(documentObject as DocPicture).Contrast = float.Parse(attribute2.Replace("duotone", string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			else if (!string.IsNullOrEmpty(attribute2) && regex2.IsMatch(attribute2))
			{
				(documentObject as DocPicture).Contrast = float.Parse(attribute2, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
			}
		}
	}

	/// <summary>
	/// Returns true after handing a blip element to ReadHyperlinkField; otherwise returns false and
	/// leaves items untouched by this method.
	/// </summary>
	private bool TryReadParagraphItem(XmlReader reader, ParagraphItemCollection items)
	{
		FindElement(reader, "r:embed", "r:id");
		if (reader.LocalName == "blip")
		{
			ReadHyperlinkField(reader, items);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null for a null or empty path, and also when loading throws, because the catch
	/// leaves image unset. http and ftp prefixes go through a web request; anything else is read as
	/// a file.
	/// </summary>
	private Image LoadImage(string path)
	{
		if (!string.IsNullOrEmpty(path))
		{
			Image image = null;
			try
			{
				if (path.StartsWith("http://") || path.StartsWith("ftp://"))
				{
					HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
					httpWebRequest.AllowWriteStreamBuffering = true;
					WebResponse response = httpWebRequest.GetResponse();
					Stream responseStream = response.GetResponseStream();
					image = Image.FromStream(responseStream);
					response.Close();
				}
				else
				{
					// A path starting with "@" that splits on '/' into exactly two parts keeps
					// only the second part with "@" removed, so "@res/pic.png" becomes "pic.png".
					if (path.StartsWith("@"))
					{
						string[] array = path.Split(new char[1]
						{
							'/'
						}, StringSplitOptions.RemoveEmptyEntries);
						// Any other segment count leaves the path unchanged, "@" included.
						if (array.Length == 2)
						{
							path = array[1].Replace("@", "");
						}
					}
					image = Image.FromFile(path);
				}
			}
			catch
			{
				new FileLoadException("" + path);
			}
			return image;
		}
		return null;
	}

	/// <summary>
	/// Reads crop values from the srcRect element found after the a and blipFill elements. If any
	/// of the three is missing, the paragraph gets no crop rectangle.
	/// </summary>
	private void ReadPictureAttributes(Stream stream, ShapeParagraph shapeParagraph)
	{
		// Rewinds the shared stream, since earlier passes may have left it at the end.
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		if (!FindElement(xmlReader, "p", "a") || !FindElement(xmlReader, "p", "blipFill") || !FindElement(xmlReader, "p", "srcRect"))
		{
			return;
		}
		CropRectangle cropRectangle = default(CropRectangle);
		string attribute = xmlReader.GetAttribute("l");
		string attribute2 = xmlReader.GetAttribute("t");
		string attribute3 = xmlReader.GetAttribute("b");
		string attribute4 = xmlReader.GetAttribute("r");
		// Each present edge is parsed in the current culture and divided by 1000, so l="25000"
		// gives Left 25. Absent edges keep the default 0.
		if (!string.IsNullOrEmpty(attribute))
		{
			cropRectangle.Left = float.Parse(attribute, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(attribute2))
		{
			cropRectangle.Top = float.Parse(attribute2, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(attribute3))
		{
			cropRectangle.Right = float.Parse(attribute3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(attribute4))
		{
			cropRectangle.Bottom = float.Parse(attribute4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		shapeParagraph.SetCropRectangle(cropRectangle);
	}

	/// <summary>
	/// Marks the paragraph as tiled as soon as blipFill is found, even if it carries none of the
	/// tile attributes. In that case the constructor's 100 and 100 values stand.
	/// </summary>
	private void ReadDrawingShape(Stream stream, ShapeParagraph shapeParagraph)
	{
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.Create(stream);
		if (!FindElement(xmlReader, "p", "a") || !FindElement(xmlReader, "p", "blipFill"))
		{
			return;
		}
		shapeParagraph.SetTiled(true);
		TileSettings tileSettings = new TileSettings(100f, 100f);
		string attribute = xmlReader.GetAttribute("fract");
		string attribute2 = xmlReader.GetAttribute("x");
		string attribute3 = xmlReader.GetAttribute("y");
		string attribute4 = xmlReader.GetAttribute("sx");
		string attribute5 = xmlReader.GetAttribute("sy");
		string attribute6 = xmlReader.GetAttribute("ang");
		// fract and x are divided by 12700, the EMU count per point, so 25400 gives 2.
		if (!string.IsNullOrEmpty(attribute))
		{
			tileSettings.OffsetX = float.Parse(attribute, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		if (!string.IsNullOrEmpty(attribute2))
		{
			tileSettings.OffsetY = float.Parse(attribute2, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		// y and sx are divided by 1000, so 50000 gives 50.
		if (!string.IsNullOrEmpty(attribute3))
		{
			tileSettings.Width = float.Parse(attribute3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(attribute4))
		{
			tileSettings.Height = float.Parse(attribute4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(attribute5))
		{
			tileSettings.Orientation = EditAsConverter.ParseOrientation(attribute5);
		}
		if (!string.IsNullOrEmpty(attribute6))
		{
			tileSettings.Alignment = EditAsConverter.ParseAlignment(attribute6);
		}
		shapeParagraph.SetTile(tileSettings);
	}

	/// <summary>
	/// Parses the full shape tree with nested picture extraction enabled.
	/// </summary>
	private ShapeParagraph ParseShapes(Stream stream)
	{
		return ParseShapeTree(stream, false);
	}

    /// <summary>
    /// With skipPicture true, no nested DocPicture is built, but the crop and tile readers still
    /// run when relationships exist.
    /// </summary>
    private ShapeParagraph ParseShapeTree(Stream stream, bool skipPicture)
    {
        ShapeParagraph shapeParagraph = new ShapeParagraph(stream, this.document);
        shapeParagraph.ApplyCharacterFormat(this.characterFormat);
        List<string> list = this.ReadAttributeValues(stream);
        // An empty value list or null bookmarkEntries skips the entries and all picture work; the
        // control and pict scans below still run.
        if (list.Count > 0 && this.bookmarkEntries != null)
        {
            this.ApplyAttributeValue(shapeParagraph, list);
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                string item = list[i];
                // Items that ResolveImage accepts are not recorded as entries.
                if (!this.ResolveImage(shapeParagraph, item))
                {
                    DictionaryEntry value = default(DictionaryEntry);
                    // With a non-empty prefix, entries come from LoadEntries and the indexer
                    // throws KeyNotFoundException for a missing item. Without a prefix, a missing
                    // key leaves a default DictionaryEntry.
                    if (this.bookmarkPrefix != null && this.bookmarkPrefix != string.Empty)
                    {
                        Dictionary<string, DictionaryEntry> dictionary = this.LoadEntries(this.bookmarkPrefix);
                        if (dictionary != null)
                        {
                            value = dictionary[item];
                        }
                    }
                    else if (this.bookmarkEntries.ContainsKey(item))
                    {
                        value = this.bookmarkEntries[item];
                    }
                    // For a repeated item only the first value is kept.
                    if (!shapeParagraph.GetEntries().ContainsKey(item))
                    {
                        shapeParagraph.GetEntries().Add(item, value);
                    }
                }
                i++;
            }
            XmlReader xmlReader = XmlReaderFactory.Create(stream);
            // Picture extraction and crop and tile reading all depend on the paragraph having at
            // least one relationship.
            if (shapeParagraph.Relationships().Count > 0)
            {
                if (!skipPicture && this.FindElement(xmlReader, "p", "pict") && xmlReader.LocalName == "pict")
                {
                    // The pict node is copied to its own stream so its shape type can be tested
                    // and then reread from the start.
                    MemoryStream memoryStream = this.CopyNodeToStream(xmlReader);
                    DocxParserShapeType docxParserShapeType = this.ParseShapeType(memoryStream);
                    if (docxParserShapeType == DocxParserShapeType.PictureShape)
                    {
                        DocPicture docPicture = new DocPicture(this.document);
                        memoryStream.Position = 0L;
                        XmlReader reader = XmlReaderFactory.Create(memoryStream);
                        // Attributes and picture data are read in this order from one reader, so
                        // the picture read continues where the attribute read stopped.
                        this.ReadPictureAttributes(reader, docPicture);
                        DocPicture docPicture2 = docPicture;
                        docPicture2.IsShape = true;
                        this.ReadPicture(reader, docPicture);
                        shapeParagraph.SetPicture(docPicture2);
                    }
                }
                this.ReadPictureAttributes(stream, shapeParagraph);
                this.ReadDrawingShape(stream, shapeParagraph);
            }
        }
        // Rewinds so the control search starts from the top, whatever earlier reads consumed.
        stream.Position = 0L;
        XmlReader xmlReader2 = XmlReaderFactory.Create(stream);
        if (this.FindElement(xmlReader2, "p", "control"))
        {
            string attribute = xmlReader2.GetAttribute("r:id");
            if (!string.IsNullOrEmpty(attribute))
            {
                shapeParagraph.SetRelationId(attribute);
            }
            string attribute2 = xmlReader2.GetAttribute("w:name");
            if (!string.IsNullOrEmpty(attribute2))
            {
                shapeParagraph.SetName(attribute2);
            }
        }
        // Rewinds again because the control search may already have passed the pict element.
        stream.Position = 0L;
        xmlReader2 = XmlReaderFactory.Create(stream);
        if (this.FindElement(xmlReader2, "p", "pict"))
        {
            string attribute3 = xmlReader2.GetAttribute("r:id");
            if (!string.IsNullOrEmpty(attribute3))
            {
                // The pict element's r:id decides, through IsTableElementName, whether the
                // paragraph is marked as in a table.
                shapeParagraph.SetInTable(this.IsTableElementName(attribute3));
            }
        }
        xmlReader2.Close();
        return shapeParagraph;
    }

    /// <summary>
    /// Unlike ParseShapeTree, this searches the caller's reader for pict, reads no crop, tile,
    /// control or table data, and leaves the reader open.
    /// </summary>
    private ShapeParagraph ParseShapeTreeReader(XmlReader reader, Stream stream)
    {
        ShapeParagraph shapeParagraph = new ShapeParagraph(stream, this.document);
        shapeParagraph.ApplyCharacterFormat(this.characterFormat);
        List<string> list = this.ReadAttributeValues(stream);
        if (list.Count > 0 && this.bookmarkEntries != null)
        {
            this.ApplyAttributeValue(shapeParagraph, list);
            int i = 0;
            int count = list.Count;
            while (i < count)
            {
                string item = list[i];
                if (!this.ResolveImage(shapeParagraph, item))
                {
                    DictionaryEntry value = default(DictionaryEntry);
                    if (bookmarkPrefix != null && bookmarkPrefix != String.Empty)
                    {
                        Dictionary<string, DictionaryEntry> dictionary = this.LoadEntries(this.bookmarkPrefix);
                        if (dictionary != null)
                        {
                            value = dictionary[item];
                        }
                    }
                    else if (bookmarkEntries.ContainsKey(item))
                    {
                        value = bookmarkEntries[item];
                    }
                    if (!shapeParagraph.GetEntries().ContainsKey(item))
                    {
                        shapeParagraph.GetEntries().Add(item, value);
                    }
                }
                i++;
            }
        }
        // The picture step here runs even when the value list is empty, provided relationships
        // exist.
        if (shapeParagraph.Relationships().Count > 0 && this.FindElement(reader, "p", "pict") && reader.LocalName == "pict")
        {
            MemoryStream memoryStream = this.CopyNodeToStream(reader);
            DocxParserShapeType docxParserShapeType = this.ParseShapeType(memoryStream);
            if (docxParserShapeType == DocxParserShapeType.PictureShape)
            {
                var docPicture = new DocPicture(this.document);
                memoryStream.Position = 0L;
                var pictureReader = XmlReaderFactory.Create(memoryStream);
                this.ReadPictureAttributes(pictureReader, docPicture);
                var docPicture2 = docPicture;
                docPicture2.IsShape = true;
                this.ReadPicture(pictureReader, docPicture);
                shapeParagraph.SetPicture(docPicture2);
            }
        }
        return shapeParagraph;
    }
}
