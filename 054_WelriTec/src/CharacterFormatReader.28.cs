/*
 * Builds picture and shape objects for character formatting from XML read out of streams.
 * ReadDocumentContent and ReadBodyContent gather attribute values from the stream and resolve each
 * to a loaded image or a resource entry kept in the ShapeWrapper. When any are kept, they can pull
 * out an embedded picture, and ReadDocumentContent also reads graphic and shape properties. Each
 * helper opens a new XmlReader on the shared stream, so positions are reset to zero before
 * re-reading. LoadImage fetches images from the web or from disk depending on the path prefix.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Applies only to a DocPicture whose current element name matches. Brightness is read, then
	/// contrast. A value matching the first pattern has a substring removed and is parsed as is. A
	/// value matching the second pattern is divided by 1000, so "50000" becomes 50. A missing
	/// brightness value still lets contrast be read.
	/// </summary>
	private void ReadPictureAdjustments(MemoryStream stream, IDocumentObject documentObject)
	{
		int num = 11;
		XmlReader xmlReader = XmlReaderFactory.cnm(stream);
		if (!(documentObject is DocPicture))
		{
			return;
		}
		if (!(xmlReader.LocalName == BookmarkStart.b("", num)))
		{
			return;
		}
		// The first pattern is tested first, so a value matching both is parsed the first way.
		Regex regex = new Regex(BookmarkStart.b("", num));
		Regex regex2 = new Regex(BookmarkStart.b("", num));
		string text = xmlReader.GetAttribute(BookmarkStart.b("", num));
		if (!string.IsNullOrEmpty(text))
		{
			if (regex.IsMatch(text))
			{
				(documentObject as DocPicture).Brightness = float.Parse(text.Replace(BookmarkStart.b("", num), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
			}
			else if (regex2.IsMatch(text))
			{
				(documentObject as DocPicture).Brightness = float.Parse(text, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
			}
		}
		string text2 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		if (string.IsNullOrEmpty(text2))
		{
			return;
		}
		if (regex.IsMatch(text2))
		{
			(documentObject as DocPicture).Contrast = float.Parse(text2.Replace(BookmarkStart.b("", num), string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture);
		}
		else if (regex2.IsMatch(text2))
		{
			(documentObject as DocPicture).Contrast = float.Parse(text2, NumberStyles.Float, CultureInfo.InvariantCulture) / 1000f;
		}
	}

	/// <summary>
	/// The result of MoveToNamedElement is ignored here. True comes only from the name check on the
	/// reader's current element, and in that case ReadHyperlinkField reads that element into items.
	/// </summary>
	private bool TryReadParagraphItem(XmlReader reader, ParagraphItemCollection items)
	{
		int num = 6;
		MoveToNamedElement(reader, BookmarkStart.b("", num), BookmarkStart.b("", num));
		if (reader.LocalName == BookmarkStart.b("", num))
		{
			ReadHyperlinkField(reader, items);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns null for a null or empty path. Two prefixes lead to an HTTP download. Any other path
	/// is loaded with Image.FromFile, after being rewritten when it has the third prefix.
	/// </summary>
	private Image LoadImage(string path)
	{
		int num2 = 16;
		if (string.IsNullOrEmpty(path))
		{
			return null;
		}
		Image result = null;
		try
		{
			if (path.StartsWith(BookmarkStart.b("", num2)) || path.StartsWith(BookmarkStart.b("", num2)))
			{
				HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(path);
				httpWebRequest.AllowWriteStreamBuffering = true;
				WebResponse response = httpWebRequest.GetResponse();
				Stream responseStream = response.GetResponseStream();
				// The image is built from the response stream before the response is closed.
				result = Image.FromStream(responseStream);
				response.Close();
			}
			else
			{
				if (path.StartsWith(BookmarkStart.b("", num2)))
				{
					// Empty entries are dropped, so "a//b" still yields two parts. A path with
					// three or more segments is left unchanged.
					string[] parts = path.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					if (parts.Length == 2)
					{
						path = parts[1].Replace(BookmarkStart.b("", num2), BookmarkStart.b("", num2));
					}
				}
				result = Image.FromFile(path);
			}
			return result;
		}
		catch
		{
			new FileLoadException(BookmarkStart.b("", num2) + path);
			// Any exception in download, rewriting or loading ends here, and the method returns
			// result, which is null unless the image was already built.
			return result;
		}
	}

	/// <summary>
	/// Rewinds the stream and descends through three named elements, returning quietly if any is
	/// missing.
	/// </summary>
	private void ReadGraphicProperties(Stream stream, ShapeWrapper shape)
	{
		int num = 8;
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.cnm(stream);
		if (!MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return;
		}
		if (!MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return;
		}
		if (!MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return;
		}
		Spacing spacing = default(Spacing);
		// Each of the four attributes is optional and divided by 1000, so "250" becomes 0.25.
		// Absent ones leave the Spacing field at 0. Parsing uses the current culture, so the
		// decimal separator follows the thread's culture.
		string text = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text2 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text3 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text4 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		if (!string.IsNullOrEmpty(text))
		{
			spacing.agrm = float.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(text2))
		{
			spacing.agrn = float.Parse(text2, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(text3))
		{
			spacing.agro = float.Parse(text3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(text4))
		{
			spacing.agrp = float.Parse(text4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		// Spacing is applied even when all four attributes were absent.
		shape.ynn(spacing);
	}

	/// <summary>
	/// Rewinds the stream and needs two nested named elements. The flag is set on the shape as soon
	/// as they are found, before any attribute is parsed.
	/// </summary>
	private void ReadShapeProperties(Stream stream, ShapeWrapper shape)
	{
		int num = 6;
		stream.Position = 0L;
		XmlReader xmlReader = XmlReaderFactory.cnm(stream);
		if (!MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return;
		}
		if (!MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return;
		}
		shape.ynq(true);
		// Absent attributes leave the fields as this constructor set them.
		ShapeSize2 size = new ShapeSize2(100f, 100f);
		string text = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text2 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text3 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text4 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text5 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		string text6 = xmlReader.GetAttribute(BookmarkStart.b("", num));
		if (!string.IsNullOrEmpty(text))
		{
			// The first two values are divided by 12700, so 127000 gives 10. The next two are
			// divided by 1000. The last two go through EnumFormatter.
			size.agrv = float.Parse(text, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		if (!string.IsNullOrEmpty(text2))
		{
			size.agrw = float.Parse(text2, NumberStyles.Float, CultureInfo.CurrentCulture) / 12700f;
		}
		if (!string.IsNullOrEmpty(text3))
		{
			size.agrt = float.Parse(text3, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(text4))
		{
			size.agru = float.Parse(text4, NumberStyles.Float, CultureInfo.CurrentCulture) / 1000f;
		}
		if (!string.IsNullOrEmpty(text5))
		{
			size.agrs = EnumFormatter.aexx(text5);
		}
		if (!string.IsNullOrEmpty(text6))
		{
			size.agrr = EnumFormatter.aexq(text6);
		}
		shape.ynn(size);
	}

	/// <summary>
	/// Same as ReadDocumentContent with picture extraction enabled.
	/// </summary>
	private ShapeWrapper ReadDocument2(Stream stream)
	{
		return ReadDocumentContent(stream, false);
	}

	/// <summary>
	/// skipPicture suppresses only the embedded-picture step. The final two attribute passes run
	/// even when no values were collected.
	/// </summary>
	private ShapeWrapper ReadDocumentContent(Stream stream, bool skipPicture)
	{
		int num = 1;
		ShapeWrapper shape = new ShapeWrapper(stream, document);
		shape.ynn(characterFormat);
		List<string> list = ReadAttributeValues(stream);
		if (list.Count > 0 && ResourceEntries != null)
		{
			SelectFirstAvailable(shape, list);
			int count = list.Count;
			for (int num3 = 0; num3 < count; num3++)
			{
				string text = list[num3];
				// A value that loads as an image is not added to the entry map.
				bool flag = TryLoadImage(shape, text);
				if (flag)
				{
					continue;
				}
				DictionaryEntry dictionaryEntry = default(DictionaryEntry);
				// A non-empty pendingText sends lookups to the relationships loaded from it, not
				// to ResourceEntries. If that load returns null, the entry stays default.
				if (pendingText != null && pendingText != string.Empty)
				{
					Dictionary<string, DictionaryEntry> dictionary = LoadRelationships(pendingText);
					if (dictionary != null)
					{
						dictionaryEntry = dictionary[text];
					}
				}
				else if (ResourceEntries.ContainsKey(text))
				{
					dictionaryEntry = ResourceEntries[text];
				}
				// For duplicate values only the first entry is stored.
				if (!shape.ynw().ContainsKey(text))
				{
					shape.ynw().Add(text, dictionaryEntry);
				}
			}
			XmlReader xmlReader = XmlReaderFactory.cnm(stream);
			if (shape.ynv().Count > 0)
			{
				if (!skipPicture && MoveToNamedElement(xmlReader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
				{
					if (xmlReader.LocalName == BookmarkStart.b("", num))
					{
						// The element is copied into its own stream so it can be classified and
						// then read again. Only the Picture kind produces a DocPicture.
						MemoryStream memoryStream = ReadNodeToStream(xmlReader);
						ContentKind contentKind = ParseTextBoxXml(memoryStream);
						if (contentKind == ContentKind.Picture)
						{
							DocPicture picture = new DocPicture(document);
							// ParseTextBoxXml has read the copy, so it is rewound before
							// attributes and picture data are read from one reader in that order.
							memoryStream.Position = 0L;
							XmlReader pictureReader = XmlReaderFactory.cnm(memoryStream);
							ReadPictureAttributes(pictureReader, picture);
							picture.IsShape = true;
							ReadPicture(pictureReader, picture);
							shape.ynn(picture);
						}
					}
				}
				// Both helpers rewind the stream themselves, so they don't depend on where
				// xmlReader stopped.
				ReadGraphicProperties(stream, shape);
				ReadShapeProperties(stream, shape);
			}
		}
		// Earlier readers have advanced the stream, so it must be rewound before this search.
		stream.Position = 0L;
		XmlReader xmlReader3 = XmlReaderFactory.cnm(stream);
		if (MoveToNamedElement(xmlReader3, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			string text2 = xmlReader3.GetAttribute(BookmarkStart.b("", num));
			if (!string.IsNullOrEmpty(text2))
			{
				shape.ynn(text2);
			}
			text2 = xmlReader3.GetAttribute(BookmarkStart.b("", num));
			if (!string.IsNullOrEmpty(text2))
			{
				shape.ynq(text2);
			}
		}
		stream.Position = 0L;
		xmlReader3 = XmlReaderFactory.cnm(stream);
		if (MoveToNamedElement(xmlReader3, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			string text3 = xmlReader3.GetAttribute(BookmarkStart.b("", num));
			if (!string.IsNullOrEmpty(text3))
			{
				// The attribute is not stored as text. The result of IsTableOptionName is applied
				// to the shape.
				shape.ynn(IsTableOptionName(text3));
			}
		}
		// Only this last reader is closed before the shape is returned.
		xmlReader3.Close();
		return shape;
	}

	/// <summary>
	/// Resolves values the same way as ReadDocumentContent. It looks for the picture with the
	/// caller's reader, so that reader is advanced. It reads no graphic, shape or trailing
	/// attributes.
	/// </summary>
	private ShapeWrapper ReadBodyContent(XmlReader reader, Stream stream)
	{
		int num = 12;
		ShapeWrapper shape = new ShapeWrapper(stream, document);
		shape.ynn(characterFormat);
		List<string> list = ReadAttributeValues(stream);
		if (list.Count > 0 && ResourceEntries != null)
		{
			SelectFirstAvailable(shape, list);
			int count = list.Count;
			for (int num3 = 0; num3 < count; num3++)
			{
				string text = list[num3];
				bool flag = TryLoadImage(shape, text);
				if (flag)
				{
					continue;
				}
				DictionaryEntry dictionaryEntry = default(DictionaryEntry);
				if (pendingText != null && pendingText != string.Empty)
				{
					Dictionary<string, DictionaryEntry> dictionary = LoadRelationships(pendingText);
					if (dictionary != null)
					{
						dictionaryEntry = dictionary[text];
					}
				}
				else if (ResourceEntries.ContainsKey(text))
				{
					dictionaryEntry = ResourceEntries[text];
				}
				if (!shape.ynw().ContainsKey(text))
				{
					shape.ynw().Add(text, dictionaryEntry);
				}
			}
		}
		// If the shape holds no entries, the picture search is skipped and the caller's reader is
		// not moved.
		if (shape.ynv().Count <= 0)
		{
			return shape;
		}
		if (!MoveToNamedElement(reader, BookmarkStart.b("", num), BookmarkStart.b("", num)))
		{
			return shape;
		}
		if (!(reader.LocalName == BookmarkStart.b("", num)))
		{
			return shape;
		}
		// Returns the shape unchanged when the copied element is not classified as a picture.
		MemoryStream memoryStream = ReadNodeToStream(reader);
		ContentKind contentKind = ParseTextBoxXml(memoryStream);
		if (contentKind == ContentKind.Picture)
		{
			DocPicture picture = new DocPicture(document);
			memoryStream.Position = 0L;
			XmlReader pictureReader = XmlReaderFactory.cnm(memoryStream);
			ReadPictureAttributes(pictureReader, picture);
			picture.IsShape = true;
			ReadPicture(pictureReader, picture);
			shape.ynn(picture);
		}
		return shape;
	}
}
