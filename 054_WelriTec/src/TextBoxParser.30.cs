/*
 * Reads picture and shape markup from XML streams into document objects. Brightness and contrast
 * values are parsed onto a DocPicture, images are loaded from a web or file path, and hyperlink
 * fields are found in a reader. Shape elements become XmlParagraphItem objects: names from
 * ReadAttributeValues are matched against EntryTable or part attributes, and then an embedded
 * DocPicture, adjustments and layout are read. Several readers are made over one shared stream, so
 * methods that start a fresh pass set Position to 0 before creating their reader.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// Only acts when target is a DocPicture and the reader's first element has the expected local
	/// name. Each attribute is tested against percentPattern first, then valuePattern, so a value
	/// matching both takes the first branch. A value matching neither leaves the property
	/// unchanged.
	/// </summary>
	private void ApplyPictureAdjustments(MemoryStream stream, IDocumentObject target)
	{
		int key = 0;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		DocPicture picture = target as DocPicture;
		if (picture == null || !(reader.LocalName == BookmarkStart.b("", key)))
		{
			return;
		}
		Regex percentPattern = new Regex(BookmarkStart.b("\0\0?", key));
		Regex valuePattern = new Regex(BookmarkStart.b("\0\0?", key));
		string brightness = reader.GetAttribute(BookmarkStart.b("\0\0?", key));
		if (!string.IsNullOrEmpty(brightness) && percentPattern.IsMatch(brightness))
		{
			// The first form removes the given substring and keeps the number unscaled. Invariant
			// culture keeps the decimal point independent of locale.
			picture.Brightness = float.Parse(brightness.Replace(BookmarkStart.b("\0\0?", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		else if (!string.IsNullOrEmpty(brightness) && valuePattern.IsMatch(brightness))
		{
			// The second form is scaled by 1/1000, so "500" becomes 0.5.
			picture.Brightness = float.Parse(brightness, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
		}
		// Contrast follows the same two-branch rule as brightness.
		string contrast = reader.GetAttribute(BookmarkStart.b("\0\0?", key));
		if (!string.IsNullOrEmpty(contrast) && percentPattern.IsMatch(contrast))
		{
			picture.Contrast = float.Parse(contrast.Replace(BookmarkStart.b("\0\0?", key), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		else if (!string.IsNullOrEmpty(contrast) && valuePattern.IsMatch(contrast))
		{
			picture.Contrast = float.Parse(contrast, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
		}
	}

	/// <summary>
	/// The reader is advanced by SeekElement whether or not it succeeds. True is returned only when
	/// it stops on the hyperlink element, after ReadHyperlinkField has added to items.
	/// </summary>
	private bool TryReadParagraphItem(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 9;
		SeekElement(reader, BookmarkStart.b("Xtq|{tvxL~|tBuver|rA", key), BookmarkStart.b("uvwy\\vyz", key));
		if (reader.LocalName == BookmarkStart.b("uvwy\\vyz", key))
		{
			ReadHyperlinkField(reader, items);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Null or empty paths give null. The two prefixes checked first send the path through
	/// HttpWebRequest, and the image is built from the response stream before the response is
	/// closed. Any other path is opened with Image.FromFile.
	/// </summary>
	private Image LoadImage(string path)
	{
		int key = 3;
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		Image image = null;
		try
		{
			if (path.StartsWith(BookmarkStart.b("Fsrw", key)) || path.StartsWith(BookmarkStart.b("\0", key)))
			{
				HttpWebRequest request = (HttpWebRequest)WebRequest.Create(path);
				request.AllowWriteStreamBuffering = true;
				WebResponse response = request.GetResponse();
				Stream responseStream = response.GetResponseStream();
				image = Image.FromStream(responseStream);
				response.Close();
			}
			else
			{
				if (path.StartsWith(BookmarkStart.b("k\0", key)))
				{
					// Empty entries are dropped, so "a//b" still gives two parts. A path with
					// three or more segments is left whole.
					string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 2)
					{
						path = parts[1].Replace(BookmarkStart.b("Fsrw", key), BookmarkStart.b("Fsrw", key));
					}
				}
				image = Image.FromFile(path);
			}
		}
		catch
		{
			new FileLoadException(BookmarkStart.b("Fsrw", key) + path);
		}
		// Image is null when the path was empty or when any step above threw.
		return image;
	}

	/// <summary>
	/// Three nested SeekElement steps must all succeed, or item is left unchanged. Each of the four
	/// attributes is divided by 1000, so "-20000" gives -20. Missing attributes stay 0 from
	/// default(Vector4). Parsing follows the current culture's number format.
	/// </summary>
	private void ReadPictureAdjustments(Stream stream, XmlParagraphItem item)
	{
		int key = 10;
		// Rewinding is needed because ReadShapeContent has already read this stream with other
		// readers.
		stream.Position = 0L;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		if (!SeekElement(reader, BookmarkStart.b("gf}kjk", key), BookmarkStart.b("jqxjwx", key)))
		{
			return;
		}
		if (!SeekElement(reader, BookmarkStart.b("gf}kjk", key), BookmarkStart.b("jqxjwx", key)))
		{
			return;
		}
		if (!SeekElement(reader, BookmarkStart.b("gf}kjk", key), BookmarkStart.b("jqxjwx", key)))
		{
			return;
		}
		Vector4 values = default(Vector4);
		string x = reader.GetAttribute(BookmarkStart.b("gf}kjk", key));
		string y = reader.GetAttribute(BookmarkStart.b("gf}kjk", key));
		string z = reader.GetAttribute(BookmarkStart.b("gf}kjk", key));
		string w = reader.GetAttribute(BookmarkStart.b("gf}kjk", key));
		if (!string.IsNullOrEmpty(x))
		{
			values.X = float.Parse(x, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(y))
		{
			values.Y = float.Parse(y, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(z))
		{
			values.Z = float.Parse(z, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(w))
		{
			values.W = float.Parse(w, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		item.yms(values);
	}

	/// <summary>
	/// Two SeekElement steps must succeed. Once they do, item.ymv(true) is called before any
	/// attribute is parsed, so the flag is set even when every attribute is absent.
	/// </summary>
	private void ReadShapeLayout(Stream stream, XmlParagraphItem item)
	{
		int key = 11;
		stream.Position = 0L;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		if (!SeekElement(reader, BookmarkStart.b("tsx||w\"wuyto", key), BookmarkStart.b("yortz~l", key)))
		{
			return;
		}
		if (!SeekElement(reader, BookmarkStart.b("tsx||w\"wuyto", key), BookmarkStart.b("yortz~l", key)))
		{
			return;
		}
		item.ymv(true);
		// Fields with no matching attribute keep the values this constructor set.
		Placement2 placement = new Placement2(100f, 100f);
		string offsetX = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		string offsetY = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		string width = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		string height = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		string pivot = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		string anchor = reader.GetAttribute(BookmarkStart.b("tsx||w\"wuyto", key));
		if (!string.IsNullOrEmpty(offsetX))
		{
			// Offsets are divided by 12700, so "254000" gives 20. Width and height are divided by
			// 1000, so "50000" gives 50.
			placement.OffsetX = float.Parse(offsetX, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		if (!string.IsNullOrEmpty(offsetY))
		{
			placement.OffsetY = float.Parse(offsetY, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		if (!string.IsNullOrEmpty(width))
		{
			placement.Width = float.Parse(width, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(height))
		{
			placement.Height = float.Parse(height, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(pivot))
		{
			// Pivot and anchor strings are converted by EnumConverter2.aexa and aewt respectively.
			placement.Pivot = EnumConverter2.aexa(pivot);
		}
		if (!string.IsNullOrEmpty(anchor))
		{
			placement.Anchor = EnumConverter2.aewt(anchor);
		}
		item.yms(placement);
	}

	/// <summary>
	/// Passing false means an embedded picture is read whenever one is present.
	/// </summary>
	private XmlParagraphItem ReadShape(Stream stream)
	{
		return ReadShapeContent(stream, false);
	}

	/// <summary>
	/// The item is bound to the stream and document, and takes the current characterFormat. Names
	/// are collected only when some exist and EntryTable is set. The picture, adjustment and layout
	/// steps run only when item.yna() is non-empty. Two final passes read attributes and the
	/// element name, and then the last reader is closed.
	/// </summary>
	private XmlParagraphItem ReadShapeContent(Stream stream, bool skipShapePicture)
	{
		int key = 8;
		XmlParagraphItem item = new XmlParagraphItem(stream, document);
		item.yms(characterFormat);
		List<string> names = ReadAttributeValues(stream);
		if (names.Count > 0 && EntryTable != null)
		{
			AssignNames(item, names);
			int count = names.Count;
			for (int i = 0; i < count; i++)
			{
				string name = names[i];
				// A name that RegisterImage handles gets no entry in item.ynb().
				if (RegisterImage(item, name))
				{
					continue;
				}
				System.Collections.DictionaryEntry entry = default(System.Collections.DictionaryEntry);
				// When partName is set, entries come from LoadPartAttributes instead of
				// EntryTable, and its indexer throws KeyNotFoundException for an absent name.
				// Under EntryTable, an absent name keeps a default entry with null key and value.
				if (partName != null && partName != string.Empty)
				{
					Dictionary<string, System.Collections.DictionaryEntry> attributes = LoadPartAttributes(partName);
					if (attributes != null)
					{
						entry = attributes[name];
					}
				}
				else if (EntryTable.ContainsKey(name))
				{
					entry = EntryTable[name];
				}
				// The ContainsKey guard keeps only the first entry for a repeated name, since Add
				// would throw on a duplicate key.
				if (!item.ynb().ContainsKey(name))
				{
					item.ynb().Add(name, entry);
				}
			}
			XmlReader shapeReader = DocumentIoHelpers.CreateXmlReader(stream);
			if (item.yna().Count > 0)
			{
				if (!skipShapePicture
					&& SeekElement(shapeReader, BookmarkStart.b("lmnno", key), BookmarkStart.b("ghij`eegmnk", key))
					&& shapeReader.LocalName == BookmarkStart.b("ghij`eegmnk", key))
				{
					MemoryStream nodeStream = CopyNodeToStream(shapeReader);
					// The node is copied to its own MemoryStream so the picture can be re-read
					// from the start. This happens only when ReadPart reports
					// ExportFormat.Picture.
					if (ReadPart(nodeStream) == ExportFormat.Picture)
					{
						DocPicture picture = new DocPicture(document);
						nodeStream.Position = 0L;
						XmlReader pictureReader = DocumentIoHelpers.CreateXmlReader(nodeStream);
						// Attributes are read before the element on the same reader, with IsShape
						// set in between.
						ReadPictureAttributes(pictureReader, picture);
						picture.IsShape = true;
						ReadPictureElement(pictureReader, picture);
						item.yms(picture);
					}
				}
				// Both of these calls rewind the shared stream themselves.
				ReadPictureAdjustments(stream, item);
				ReadShapeLayout(stream, item);
			}
		}
		// The stream is rewound because earlier readers moved it. Each attribute is passed on only
		// when it is non-empty.
		stream.Position = 0L;
		XmlReader reader = DocumentIoHelpers.CreateXmlReader(stream);
		if (SeekElement(reader, BookmarkStart.b("lmnno", key), BookmarkStart.b("ghij`eegmnk", key)))
		{
			string value = reader.GetAttribute(BookmarkStart.b("lmnno", key));
			if (!string.IsNullOrEmpty(value))
			{
				item.yms(value);
			}
			value = reader.GetAttribute(BookmarkStart.b("lmnno", key));
			if (!string.IsNullOrEmpty(value))
			{
				item.ymv(value);
			}
		}
		// A second fresh reader is needed because the first one has advanced past the element.
		stream.Position = 0L;
		reader = DocumentIoHelpers.CreateXmlReader(stream);
		if (SeekElement(reader, BookmarkStart.b("lmnno", key), BookmarkStart.b("ghij`eegmnk", key)))
		{
			string elementName = reader.GetAttribute(BookmarkStart.b("lmnno", key));
			if (!string.IsNullOrEmpty(elementName))
			{
				item.yms(IsKnownTableElement(elementName));
			}
		}
		reader.Close();
		return item;
	}

	/// <summary>
	/// Names are gathered as in ReadShapeContent, but the caller's reader is used and advanced.
	/// Every failed check returns the item as built so far. No adjustment, layout or attribute
	/// passes run here.
	/// </summary>
	private XmlParagraphItem ReadShapeElements(XmlReader reader, Stream stream)
	{
		int key = 0;
		XmlParagraphItem item = new XmlParagraphItem(stream, document);
		item.yms(characterFormat);
		List<string> names = ReadAttributeValues(stream);
		if (names.Count > 0 && EntryTable != null)
		{
			AssignNames(item, names);
			int count = names.Count;
			for (int i = 0; i < count; i++)
			{
				string name = names[i];
				if (RegisterImage(item, name))
				{
					continue;
				}
				System.Collections.DictionaryEntry entry = default(System.Collections.DictionaryEntry);
				if (partName != null && partName != string.Empty)
				{
					Dictionary<string, System.Collections.DictionaryEntry> attributes = LoadPartAttributes(partName);
					if (attributes != null)
					{
						entry = attributes[name];
					}
				}
				else if (EntryTable.ContainsKey(name))
				{
					entry = EntryTable[name];
				}
				if (!item.ynb().ContainsKey(name))
				{
					item.ynb().Add(name, entry);
				}
			}
		}
		if (item.yna().Count <= 0)
		{
			return item;
		}
		if (!SeekElement(reader, BookmarkStart.b("lmnno", key), BookmarkStart.b("ghij`eegmnk", key)))
		{
			return item;
		}
		if (!(reader.LocalName == BookmarkStart.b("lmnno", key)))
		{
			return item;
		}
		// The picture is built from a copy of the node so that the caller's reader is not read
		// twice.
		MemoryStream nodeStream = CopyNodeToStream(reader);
		if (ReadPart(nodeStream) != ExportFormat.Picture)
		{
			return item;
		}
		DocPicture picture = new DocPicture(document);
		nodeStream.Position = 0L;
		XmlReader pictureReader = DocumentIoHelpers.CreateXmlReader(nodeStream);
		ReadPictureAttributes(pictureReader, picture);
		picture.IsShape = true;
		ReadPictureElement(pictureReader, picture);
		item.yms(picture);
		return item;
	}
}
