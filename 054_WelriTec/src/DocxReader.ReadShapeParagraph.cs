/*
 * Turns a shape element from a WordprocessingML stream into the matching document object.
 * ReadShapeParagraphWithFormat copies the element into its own stream, builds a shape through
 * ShapeImporter, and then decides what to return: an OLE object, a text box, a watermark stored on
 * the owning header, the plain shape, or a picture. LookupValue and StripMarkers resolve entries
 * in Entries or in part attributes. ReadFirstShapeParagraph and ReadPictureWatermark each read the
 * same in-memory stream more than once, so they rewind it before every pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using RPA = WelriTec.Documents;
using RPE = WelriTec.Fields;
using System.Drawing;
using System.Xml;
using System.Text.RegularExpressions;
using RPS = WelriTec.Fields.Shape;

internal partial class DocxReader : IDisposable
	{
		/// <summary>
		/// Chooses where to get the raw value by testing ValuePrefix against several prefixes in a
		/// fixed order. The longer prefixes are tested before the shorter ones they begin with, so
		/// a shorter test cannot catch them first. A key missing from the chosen dictionary throws
		/// KeyNotFoundException. The value is then cleaned and resolved to a package part.
		/// </summary>
		internal DocumentPart LookupValue(string key)
		{
			bool useOwnPart = ValuePrefix.StartsWith(BookmarkStart.b("스킻郭挱", 12)) || ValuePrefix.StartsWith(BookmarkStart.b("슥킠郘挜牞冄䅢", 12));
			string text = null;
			if (useOwnPart)
			{
				// This is the only branch that loads attributes using ValuePrefix itself rather
				// than a fixed part name.
				Dictionary<string, DictionaryEntry> dictionary5 = LoadPartAttributes(ValuePrefix);
				DictionaryEntry dictionaryEntry5 = dictionary5[key];
				text = (string)dictionaryEntry5.Value;
			}
			else if (ValuePrefix.StartsWith(BookmarkStart.b("スキ郰挙牓再䅦", 12)))
			{
				Dictionary<string, DictionaryEntry> dictionary2 = LoadPartAttributes(BookmarkStart.b("スキ", 12));
				DictionaryEntry dictionaryEntry2 = dictionary2[key];
				text = (string)dictionaryEntry2.Value;
			}
			else if (ValuePrefix.StartsWith(BookmarkStart.b("슥킠", 12)))
			{
				Dictionary<string, DictionaryEntry> dictionary3 = LoadPartAttributes(BookmarkStart.b("슰", 12));
				DictionaryEntry dictionaryEntry3 = dictionary3[key];
				text = (string)dictionaryEntry3.Value;
			}
			else if (ValuePrefix.StartsWith(BookmarkStart.b("スキ", 12)))
			{
				Dictionary<string, DictionaryEntry> dictionary4 = LoadPartAttributes(BookmarkStart.b("슬", 12));
				DictionaryEntry dictionaryEntry4 = dictionary4[key];
				text = (string)dictionaryEntry4.Value;
			}
			else
			{
				text = Entries[key].Value.ToString();
			}
			if (text == null)
			{
				return null;
			}
			// Removing a fixed substring first gives FindPackagePart the bare part reference.
			text = text.Replace(BookmarkStart.b("슥キ", 12), null);
			return FindPackagePart(BookmarkStart.b("슥", 12), text);
		}

		/// <summary>
		/// Returns the entry's text with one marker removed. If the literal marker occurs, only
		/// that marker is replaced. Otherwise the case-insensitive pattern removes any matches.
		/// </summary>
		internal string StripMarkers(string key)
		{
			DictionaryEntry dictionaryEntry = Entries[key];
			string text = dictionaryEntry.Value.ToString();
			Regex regex = new Regex(BookmarkStart.b("郪挗牝冉䅡", 18), RegexOptions.IgnoreCase);
			if (text != null)
			{
				if (text.Contains(BookmarkStart.b("スキ", 18)))
				{
					return text.Replace(BookmarkStart.b("スキ", 18), string.Empty);
				}
				return regex.Replace(text, string.Empty);
			}
			return null;
		}

		/// <summary>
		/// Reads nodes until any node's local name matches, so it does not check only the document
		/// element. The stream is rewound on both exits so the caller can parse it again from the
		/// start.
		/// </summary>
		private bool HasRootElement(Stream stream, string localName)
		{
			stream.Position = 0L;
			XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
			while (xmlReader.Read())
			{
				if (xmlReader.LocalName == localName)
				{
					stream.Position = 0L;
					return true;
				}
			}
			stream.Position = 0L;
			return false;
		}

		/// <summary>
		/// Same as the formatted overload, but no character format is applied to the picture.
		/// </summary>
		private ParagraphBase ReadShapeParagraph(XmlReader reader, WelriTec.Collections.ParagraphItemCollection items, MemoryStream textBoxStream, PictureParagraph paragraphItem)
		{
			return ReadShapeParagraphWithFormat(reader, items, textBoxStream, paragraphItem, null);
		}

		private ParagraphBase ReadShapeParagraphWithFormat(XmlReader reader, WelriTec.Collections.ParagraphItemCollection items, MemoryStream textBoxStream, PictureParagraph paragraphItem, CharacterFormat characterFormat)
		{
			// The reader must be positioned on the shape element, otherwise the method throws an
			// XmlException.
			if (reader.LocalName != BookmarkStart.b("キ", 18))
			{
				throw new XmlException(BookmarkStart.b("キ", 18));
			}
			// The element is copied to its own stream so the shape importer can read it
			// independently of the outer reader.
			MemoryStream stream = CopyNodeToStream(reader);
			stream.Position = 0L;
			RPS.ShapeBase shapeBase = ReadShapeBase(stream);
			if (shapeBase == null)
			{
				return null;
			}
			// A shape with no paragraph item is treated as visible. Otherwise visibility is the
			// inverse of the item's hidden flag.
			bool isVisible = paragraphItem == null ? true : !paragraphItem.IsHidden;
			shapeBase.SetShapeAttr(189, isVisible);
			if (paragraphItem != null)
			{
				ShapeObject shapeObject = shapeBase as ShapeObject;
				shapeObject.Fill.Stretch = paragraphItem.ShapeOptions;
				shapeObject.Fill.Tiled = paragraphItem.IsBehindText;
				shapeObject.Fill.Tile = paragraphItem.LayoutFormat;
				if (!string.IsNullOrEmpty(paragraphItem.Title))
				{
					shapeObject.AlternativeText = paragraphItem.Title;
				}
				if (!string.IsNullOrEmpty(paragraphItem.Description))
				{
					shapeObject.SetShapeAttr(4103, paragraphItem.Description);
				}
			}
			// The checks run in order and the first match wins. An OLE object is returned as its
			// OleFormat, before any text box or image handling.
			if (shapeBase.ShapeType == ShapeType.OleObject)
			{
				return (shapeBase as ShapeObject).OleFormat;
			}
			if (shapeBase is ShapeObject && shapeBase.ShapeType == ShapeType.TextBox && (shapeBase as ShapeObject).HasInternalTextbox)
			{
				TextBox internerTextbox = (shapeBase as ShapeObject).InternerTextbox;
				// The text box format is read again from the separate stream only when one is
				// supplied. The internal text box is returned either way.
				if (textBoxStream != null)
				{
					textBoxStream.Position = 0L;
					reader = DocumentIoHelpers.CreateXmlReader(textBoxStream);
					ReadTextBoxFormat(reader, internerTextbox);
				}
				return internerTextbox;
			}
			HeaderFooter headerFooter = items.GetOwnerHeaderFooter();
			// A named shape in a header that carries shape property 192 becomes a text watermark
			// on that header. The method returns null, so no inline item is added.
			if (headerFooter != null && (headerFooter.Type == HeaderFooterType.HeaderOdd || headerFooter.Type == HeaderFooterType.HeaderFirstPage || headerFooter.Type == HeaderFooterType.HeaderEven) && shapeBase.ShapePr.HasValue(192) && shapeBase.Name.StartsWith(BookmarkStart.b("キ", 18)))
			{
				// WriteWatermark is set only when the document has no watermark of its own.
				if (document.Watermark.Type == WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shapeBase as ShapeObject).CreateTextWatermark();
				return null;
			}
			// Only image, non-primitive and custom shapes can become pictures. Every other type is
			// returned unchanged.
			if (shapeBase.ShapeType != ShapeType.Image && shapeBase.ShapeType != ShapeType.NonPrimitive && shapeBase.ShapeType != ShapeType.CustomShape)
			{
				return shapeBase;
			}
			if (!(shapeBase as ShapeObject).HasImage)
			{
				return shapeBase;
			}
			// The same name test as for text watermarks, but property 192 is not required here, so
			// image shapes in headers become picture watermarks.
			if (headerFooter != null && shapeBase.Name.StartsWith(BookmarkStart.b("キ", 18)) && (headerFooter.Type == HeaderFooterType.HeaderEven || headerFooter.Type == HeaderFooterType.HeaderOdd || headerFooter.Type == HeaderFooterType.HeaderFirstPage))
			{
				if (document.Watermark.Type == WatermarkType.NoWatermark)
				{
					headerFooter.WriteWatermark = true;
				}
				headerFooter.Watermark = (shapeBase as ShapeObject).CreatePictureWatermark();
				return null;
			}
			DocPicture imageData = (shapeBase as ShapeObject).ImageData;
			// Flags the picture as having come from a shape, then applies the run formatting if
			// one was given.
			imageData.IsShape = true;
			if (characterFormat != null)
			{
				imageData.ApplyCharacterFormat(characterFormat);
			}
			return imageData;
		}

		private RPS.ShapeBase ReadShapeBase(MemoryStream stream)
		{
			stream.Position = 0L;
			return ShapeImporter.ReadShapeReference(new DocumentPartImporter(stream, document, this));
		}

		/// <summary>
		/// Returns null when no shape element is found before the end of the stream. Otherwise the
		/// stream is read twice: once for the shape and once as a paragraph, and the shape is then
		/// attached to that paragraph.
		/// </summary>
		private ParagraphBase ReadFirstShapeParagraph(MemoryStream stream)
		{
			stream.Position = 0L;
			XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
			if (xmlReader.LocalName != BookmarkStart.b("キ", 3))
			{
				FindElement(xmlReader, BookmarkStart.b("キ", 3), BookmarkStart.b("キ", 3));
			}
			if (xmlReader.EOF)
			{
				return null;
			}
			RPS.ShapeBase property = ReadShapeBase(stream);
			stream.Position = 0L;
			PictureParagraph paragraphItem = ParseDocument(stream, true);
			paragraphItem.Shape = property;
			return paragraphItem;
		}

		private WatermarkBase ReadPictureWatermark(MemoryStream stream)
		{
			PictureWatermark pictureWatermark = new PictureWatermark(document);
			string text = GetAttributeFromStream(stream, BookmarkStart.b("キ", 8), BookmarkStart.b("キ", 8), namespaceUris[BookmarkStart.b("キ", 8)]);
			DocPicture wordPicture = new DocPicture(document);
			LoadPictureImage(wordPicture, text, true, false);
			pictureWatermark.WordPicture = wordPicture;
			// If neither attribute is present, IsWashout is switched off. When either one exists,
			// the default is kept.
			string width = GetAttributeFromStream(stream, BookmarkStart.b("スキ", 8), BookmarkStart.b("キ", 8), null);
			string height = GetAttributeFromStream(stream, BookmarkStart.b("スキ", 8), BookmarkStart.b("キ", 8), null);
			if (width == null && height == null)
			{
				pictureWatermark.IsWashout = false;
			}
			// The stream is rewound because the attribute reads above have moved its position, and
			// the reader overload needs to start at the beginning.
			stream.Position = 0L;
			XmlReader xmlReader = DocumentIoHelpers.CreateXmlReader(stream);
			ReadPictureWatermark(xmlReader, pictureWatermark);
			return pictureWatermark;
		}
	}
