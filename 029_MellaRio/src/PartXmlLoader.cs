/*
 * Reads one XML part out of a record table and turns its top-level elements into drawing objects
 * on the item's schema: shapes, pictures, embedded objects and form controls. LoadDocument decodes
 * and parses the part, and if parsing fails it edits the text and parses it once more.
 * ReadDocumentElements walks the root's child elements; those with one specific local name go to
 * LoadShape, which creates or reuses an object from the element's client-data child, then applies
 * the element's attributes and then its child elements. Elements that yield no object are searched
 * for keys of the custom-XML table, and the matching values collect in a list without duplicates
 * that GetProcessedValues exposes. The constructor loads the document, so ReadDocumentElements
 * runs on whatever that load produced.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Xml;
using System.Text.RegularExpressions;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads one XML part per instance; ConvertLength and LoadDocument are static and hold no instance
/// state.
/// </summary>
internal class PartXmlLoader
{
	/// <summary>
	/// Taken from the item index's Document in the constructor; gives access to the workbook
	/// context for the DPI, the palette and the list of consumed file names.
	/// </summary>
	RecordIndex m_recordIndex;
	ItemIndex m_itemIndex;
	/// <summary>
	/// Assigned in ReadDocumentElements; CreateShape and CreatePicture fetch the collection from
	/// the schema again instead of reading this field.
	/// </summary>
	ShapeCollection m_shapes;
	/// <summary>
	/// Archive that every entry is read from: the XML part itself, image bytes, preview pictures
	/// and embedded packages.
	/// </summary>
	RecordTable6 m_dataStream;
	/// <summary>
	/// Null when both parse attempts in LoadDocument fail, in which case ReadDocumentElements
	/// creates nothing.
	/// </summary>
	XmlDocument m_doc;
	/// <summary>
	/// Keys are searched for as substrings of element markup; the same table also resolves relation
	/// ids to file paths through XmlEntryReader.FindEntryByName. May be null, which turns off the
	/// substring collection.
	/// </summary>
	Hashtable m_hashCustomXml;
	/// <summary>
	/// Read once from the workbook in the constructor and used for every length conversion except
	/// text-box insets, which use the shape's own DPI.
	/// </summary>
	int m_dpi;
	/// <summary>
	/// Keeps the values in the order they were first matched, and each value appears once because
	/// of the Contains check before Add.
	/// </summary>
	ArrayList m_arrUniqueCustomXmlElementName = new ArrayList();

	/// <summary>
	/// The item index's Document, its Context and the workbook must all be reachable, because the
	/// DPI is read here before the part is loaded.
	/// </summary>
	internal PartXmlLoader(ItemIndex itemIndex, Hashtable hashCustomXml, RecordTable6 dataStream, string xmlName)
	{
		m_itemIndex = itemIndex;
		m_recordIndex = itemIndex.Document;
		m_hashCustomXml = hashCustomXml;
		m_dataStream = dataStream;

		this.m_dpi = m_recordIndex.Context.GetWorkbook().GetDpi();
		m_doc = PartXmlLoader.LoadDocument(dataStream, xmlName);
	}

	/// <summary>
	/// Reads the whole entry into memory, decodes it as UTF-8 and parses it. A failed parse
	/// triggers a text repair pass and a second parse. Returns null when both attempts fail,
	/// because both parse exceptions are caught.
	/// </summary>
	internal static XmlDocument LoadDocument(RecordTable6 dataStream, string xmlName)
	{
		XmlDocument xmlDoc = null;
		ArchiveEntry entry = dataStream.GetEntry(xmlName);
		// The entry length decides how large the buffer is and how many bytes are decoded.
		int length = (int)entry.GetLength();
		Stream table = dataStream.OpenStream(entry);
		byte[] arrBytes = new byte[length];
		table.Read(arrBytes, 0, length);
		int startIndex = 0;
		int count = length;
		UTF8Encoding encode = new UTF8Encoding();
		string strContent;
		//Remove the bom of xml document
		if (length > 3 && arrBytes[0] == 0xef)
		{
			// Only the first byte is tested, and only when the part is longer than three bytes;
			// the three bytes are then skipped, so for bytes EF BB BF 3C, decoding starts at the
			// 3C.
			startIndex = 3;
			count = length - 3;
		}
		strContent = encode.GetString(arrBytes, startIndex, count);

		try
		{
			xmlDoc = XmlHelper2.ParseXml(strContent);
		}
		catch { }

		// The repair pass runs only when the first parse produced no document. The original text
		// is never parsed again after it.
		if (xmlDoc == null)
		{
			// Two literal substitutions are made on the whole text before the marker scan.
			strContent = strContent.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));
			strContent = strContent.Replace(RecordTableEnumerator.b("", 6), RecordTableEnumerator.b("", 6));

			// Each pass finds a start marker, then a closing marker and an inner marker searched
			// from eight characters after it. When the inner marker lies before the closing one,
			// the text between a tag found after the inner marker and the next tag end is cut out.
			// For example, with startTagIndex 100 and endTagIndex 140, characters 0 to 101 are
			// kept and the text continues from position 140.
			int firstPosIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6));
			while (firstPosIndex != -1)
			{
				int lastPosIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6), firstPosIndex + 8);
				// With no closing marker after the current one, the scan stops and the rest of the
				// text stays as it is.
				if (lastPosIndex == -1)
					break;
				int innerPosIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6), firstPosIndex + 8);
				if (innerPosIndex != -1 && innerPosIndex < lastPosIndex)
				{
					int startTagIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6), innerPosIndex + 12);
					// Each bound is checked against lastPosIndex, so a cut never reaches past the
					// closing marker of the current pair.
					if (startTagIndex != -1 && startTagIndex < lastPosIndex)
					{
						int endTagIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6), startTagIndex + 1);
						if (endTagIndex != -1 && endTagIndex < lastPosIndex)
							strContent = strContent.Substring(0, startTagIndex + 2) + strContent.Substring(endTagIndex);
					}
				}
				// The next search runs on the possibly shortened string, again from eight
				// characters past the current marker, so a later occurrence can still be found
				// after a cut.
				firstPosIndex = strContent.IndexOf(RecordTableEnumerator.b("", 6), firstPosIndex + 8);
			}

			try
			{
				xmlDoc = XmlHelper2.ParseXml(strContent);
			}
			catch { }
		}

		// The stream is closed whether or not either parse succeeded.
		table.Close();
		return xmlDoc;
	}

	internal void ReadDocumentElements()
	{
		// The shape collection is fetched before the null check, so it is set even when the part
		// failed to parse.
		m_shapes = m_itemIndex.Schema.GetShapes();
		if (m_doc == null)
			return;

		XmlElement node = this.m_doc.DocumentElement;
		foreach (object child in node)
		{
			// Whitespace, comment and other non-element children of the root are skipped.
			if (!(child is XmlElement))
				continue;
			XmlElement element = (XmlElement)child;
			if (element.LocalName == RecordTableEnumerator.b("", 18))
				this.LoadShape(element);
			else
				this.CollectReferencedEntries(element);
		}
	}

	/// <summary>
	/// Attributes are applied before child elements because the children depend on them. ApplyFill
	/// and ApplyStroke check the fill and border visibility that ApplyShapeAttributes sets, and
	/// ApplyPlacement relies on the Offset that CreateShape installs.
	/// </summary>
	private void LoadShape(XmlElement element)
	{
		DrawingObject shape = this.CreateShape(element);
		if (shape == null)
		{
			// An element that yields no object is treated like any other non-shape element and is
			// still searched for custom-XML keys.
			this.CollectReferencedEntries(element);
			return;
		}
		this.ApplyShapeAttributes(element, shape);
		this.ApplyChildren(element, shape);
	}

	/// <summary>
	/// Searches the element's whole serialized markup, child elements included, for each key. Each
	/// matched value is added to the list once, in the order the hashtable enumerates its keys.
	/// </summary>
	private void CollectReferencedEntries(XmlElement element)
	{
		if (m_hashCustomXml == null)
			return;

		string outerXml = element.OuterXml;
		foreach (DictionaryEntry entry in m_hashCustomXml)
		{
			string key = (string)entry.Key;
			if (outerXml.IndexOf(key) == -1)
				continue;
			if (!m_arrUniqueCustomXmlElementName.Contains(entry.Value))
				m_arrUniqueCustomXmlElementName.Add(entry.Value);
		}
	}

	/// <summary>
	/// Collects fill, stroke and flag values while walking the attributes and applies them only
	/// after the loop. This makes the result independent of attribute order and lets the
	/// control-type defaults below see whether an attribute was present at all. Every value is
	/// unescaped with CellTokenMapper.UnescapeName first.
	/// </summary>
	private void ApplyShapeAttributes(XmlElement element, DrawingObject shape)
	{
		string fillColor = null;
		string strokeColor = null;
		string strokeWeight = null;
		string filled = null;
		string stroked = null;

		foreach (XmlAttribute attr in element.Attributes)
		{
			string localName = attr.LocalName;
			string value = CellTokenMapper.UnescapeName(attr.Value);
			if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				// The naming attribute sets the shape key and Offset.Name. It also queues the name
				// in the pictures backlog for every kind except comments and pictures.
				shape.Key(value);
				if (shape.Mode() != ShapeKind.Comment && shape.Mode() != ShapeKind.Picture)
					m_itemIndex.Schema.Pictures.Backlog.Add(value);
				shape.Offset.Name = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				shape.Offset.SheetTitle = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				shape.Expression(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				// The style attribute is handed to ApplyStyle, which sets position, size, z-order
				// and hidden state from its name:value pairs.
				this.ApplyStyle(value, shape);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				shape.AddImage(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				if (value.Equals(RecordTableEnumerator.b("", 16)))
					shape.Fill().IsVisible(false);
				else if (value.Equals(RecordTableEnumerator.b("", 16)))
					shape.Fill().IsVisible(true);
				// The raw value is kept even when it matches neither literal, so the check-box and
				// option-button default below is skipped whenever the attribute is present.
				filled = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				fillColor = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				if (value.Equals(RecordTableEnumerator.b("", 16)))
					shape.Borders().Visible(false);
				else if (value.Equals(RecordTableEnumerator.b("", 16)))
					shape.Borders().Visible(true);
				// The same rule holds for stroked: a present attribute with an unrecognised value
				// leaves border visibility unchanged and also blocks the defaults below.
				stroked = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				strokeColor = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				strokeWeight = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 16)))
			{
				if (value == RecordTableEnumerator.b("", 16))
					shape.IsGrouped = true;
			}
		}

		// SheetTitle wins over Name when both are set; a shape with neither adds nothing to the
		// batch.
		if (shape.Offset.SheetTitle != null)
			m_itemIndex.Schema.Pictures.Batch.Add(shape.Offset.SheetTitle);
		else if (shape.Offset.Name != null)
			m_itemIndex.Schema.Pictures.Batch.Add(shape.Offset.Name);

		// Check boxes and option buttons default to a visible fill and border when the element
		// says nothing about them.
		if (shape.Mode() == ShapeKind.CheckBox || shape.Mode() == ShapeKind.OptionButton)
		{
			if (filled == null)
				shape.Fill().IsVisible(true);
			if (stroked == null)
				shape.Borders().Visible(true);
		}

		// OLE objects default to a hidden border when no stroked attribute is present.
		if (shape.Mode() == ShapeKind.OleObject && stroked == null)
			shape.Borders().Visible(false);

		// The fill colour is applied only when the fill is visible and the value lacks a
		// particular substring. A colour that ParseColor returns as empty leaves the fill mode and
		// colour untouched.
		if (shape.Fill().IsVisible() && fillColor != null && fillColor.IndexOf(RecordTableEnumerator.b("", 16)) == -1)
		{
			Color color = this.ParseColor(fillColor, m_recordIndex.Context.GetWorkbook());
			if (!color.IsEmpty)
			{
				shape.Drawing().SetMode(FillKind.Solid);
				shape.Drawing().GetFontHandler().SetForegroundColor(color);
			}
		}

		// With the border hidden, stroke colour and weight are skipped entirely.
		if (!shape.Borders().Visible())
			return;

		if (strokeColor != null && strokeColor.IndexOf(RecordTableEnumerator.b("", 16)) == -1)
		{
			Color color = this.ParseColor(strokeColor, m_recordIndex.Context.GetWorkbook());
			if (!color.IsEmpty)
				shape.Borders().FillColor(color);
		}

		if (strokeWeight != null)
			shape.Borders().LineWidth(ConvertLength(strokeWeight, RecordTableEnumerator.b("", 16), m_dpi));
	}

	/// <summary>
	/// Picks the object to create from the object-type attribute of the element's client-data
	/// child. Control types are added with all-zero bounds, which ApplyPlacement replaces later
	/// from the anchor. Returns null when there is no client-data child, the type is not
	/// recognised, or the chosen path finds nothing.
	/// </summary>
	private DrawingObject CreateShape(XmlElement element)
	{
		DrawingObject shape = null;
		ShapeCollection shapes = m_itemIndex.Schema.GetShapes();
		XmlElement clientData = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 9));
		if (clientData != null)
		{
			string objectType = EnumTextConverter2.GetAttributeValue(clientData, RecordTableEnumerator.b("", 9));
			// This type does not create a new object. It reuses the body of an existing cell-range
			// entry whose Span equals the row and whose Width equals the column; for example, row
			// text 3 and column text 1 select the first entry with Span 3 and Width 1.
			if (RecordTableEnumerator.b("", 9).Equals(objectType))
			{
				XmlElement rowElement = EnumTextConverter2.FindChildElement(clientData, RecordTableEnumerator.b("", 9));
				XmlElement columnElement = EnumTextConverter2.FindChildElement(clientData, RecordTableEnumerator.b("", 9));
				if (rowElement != null && columnElement != null)
				{
					string rowText = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(rowElement));
					string columnText = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(columnElement));
					if (rowText != null && columnText != null)
					{
						int row = EnumTextConverter2.ParseInt(rowText);
						int column = EnumTextConverter2.ParseInt(columnText);
						CellRangeCollection2 ranges = m_itemIndex.Schema.GetCellRanges();
						int count = ranges.Count;
						for (int index = 0; index < count; index++)
						{
							CellEntry2 entry = ranges.GetAt(index);
							if (entry.Span == row && entry.Width == column)
							{
								shape = entry.Body;
								break;
							}
						}
					}
				}
			}
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
			{
				// CreateEmbeddedObject is tried first. When it finds no matching link or no
				// preview entry it returns null, and the element is loaded as a plain picture
				// instead.
				shape = this.CreateEmbeddedObject(element);
				if (shape == null)
					shape = this.CreatePicture(element);
			}
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddButton(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddCheckBox(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddOptionButton(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddLabel(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddSpinner(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddScrollBar(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddListBox(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddShape(0, 0, 0, 0, 0, 0);
			else if (RecordTableEnumerator.b("", 9).Equals(objectType))
				shape = shapes.AddComboBox(0, 0, 0, 0, 0, 0);
		}

		if (shape == null)
			return null;
		// Every returned object gets a fresh SheetInfo, reused cell-range bodies included.
		// ApplyShapeAttributes then writes Name and SheetTitle into this new instance.
		shape.Offset = new SheetInfo();
		return shape;
	}

	/// <summary>
	/// Builds a picture from two attributes that each carry a name with a trailing integer and from
	/// the image data child's relation id. Returns null when neither attribute has a trailing
	/// integer or when no image bytes can be read.
	/// </summary>
	private DrawingObject CreatePicture(XmlElement element)
	{
		string firstName = null;
		string secondName = null;
		int firstIndex = -1;
		int secondIndex = -1;

		foreach (XmlAttribute attr in element.Attributes)
		{
			string localName = attr.LocalName;
			string value = attr.Value;
			if (localName.Equals(RecordTableEnumerator.b("", 2)))
			{
				firstName = CellTokenMapper.UnescapeName(value);
				firstIndex = EnumTextConverter2.ParseTrailingInteger(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 2)))
			{
				secondName = CellTokenMapper.UnescapeName(value);
				secondIndex = EnumTextConverter2.ParseTrailingInteger(value);
			}
		}

		// The indexes serve only as this guard; the picture is not looked up by them.
		if (firstIndex == -1 && secondIndex == -1)
			return null;

		string relationId = null;
		XmlElement imageData = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 2));
		if (imageData != null)
			relationId = EnumTextConverter2.GetAttributeValue(imageData, RecordTableEnumerator.b("", 2));

		byte[] data = this.ReadImageData(relationId);
		if (data == null)
			return null;

		// The picture is created free-floating with zero bounds and receives its real position
		// from the element's client data later.
		DrawingObject picture = m_itemIndex.Schema.GetShapes().AddShape(ShapeKind.Picture, ScaleMode.FreeFloating, 0, 0, 0, 0, 0, 0, 0, 0, data);
		// The two names are joined with a separator and recorded as outgoing; a missing name
		// contributes an empty string to the concatenation.
		m_itemIndex.Schema.Pictures.Outgoing.Add(firstName + RecordTableEnumerator.b("", 2) + secondName);
		return picture;
	}

	/// <summary>
	/// Resolves a relation id to an archive path and returns the entry's bytes. Returns null when
	/// the id is null, the id is not found, or the archive has no entry at the rebuilt path.
	/// </summary>
	private byte[] ReadImageData(string relationId)
	{
		byte[] data = null;
		if (relationId != null)
		{
			FilePathInfo pathInfo = XmlEntryReader.FindEntryByName(m_hashCustomXml, relationId);
			if (pathInfo != null)
			{
				// The first two characters of the resolved path are replaced by a fixed prefix to
				// form the archive entry name.
				string path = RecordTableEnumerator.b("", 14) + pathInfo.Path.Substring(2);
				ArchiveEntry entry = m_dataStream.GetEntry(path);
				if (entry == null)
					return null;
				Stream stream = m_dataStream.OpenStream(entry);
				data = new byte[(int)entry.GetLength()];
				stream.Read(data, 0, (int)entry.GetLength());
			}
		}
		return data;
	}

	/// <summary>
	/// Builds an embedded object from an element whose attributes carry trailing integers, matched
	/// against the item's pending links. Returns null, so the caller falls back to a picture, when
	/// neither index is present, no link matches, or the preview entry is missing.
	/// </summary>
	private EmbeddedObject CreateEmbeddedObject(XmlElement element)
	{
		int firstIndex = -1;
		int secondIndex = -1;

		foreach (XmlAttribute attr in element.Attributes)
		{
			string localName = attr.LocalName;
			string value = attr.Value;
			if (localName.Equals(RecordTableEnumerator.b("", 10)))
				firstIndex = EnumTextConverter2.ParseTrailingInteger(value);
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
				secondIndex = EnumTextConverter2.ParseTrailingInteger(value);
		}

		if (firstIndex == -1 && secondIndex == -1)
			return null;

		string relationId = null;
		XmlElement imageData = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 10));
		if (imageData != null)
			relationId = EnumTextConverter2.GetAttributeValue(imageData, RecordTableEnumerator.b("", 10));

		PackageInfo2 link = null;
		ArrayList links = m_itemIndex.Links;
		int count = links.Count;
		for (int index = 0; index < count; index++)
		{
			PackageInfo2 item = (PackageInfo2)links[index];
			// Product is compared with each index as an invariant string, so firstIndex 1025
			// matches a Product of "1025". An absent index is compared as "-1".
			if (item.Product == EnumTextConverter2.ToInvariantString(firstIndex) || item.Product == EnumTextConverter2.ToInvariantString(secondIndex))
			{
				link = item;
				break;
			}
		}

		if (link == null)
			return null;

		byte[] picture = null;
		string picturePath = null;
		if (relationId != null)
		{
			FilePathInfo pathInfo = XmlEntryReader.FindEntryByName(m_hashCustomXml, relationId);
			if (pathInfo != null)
			{
				// The preview path is the resolved path with a fixed regular-expression
				// replacement applied, and the result is read from the archive.
				picturePath = Regex.Replace(pathInfo.Path, RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
				ArchiveEntry pictureEntry = m_dataStream.GetEntry(picturePath);
				if (pictureEntry == null)
					return null;
				Stream pictureStream = m_dataStream.OpenStream(pictureEntry);
				picture = new byte[(int)pictureEntry.GetLength()];
				pictureStream.Read(picture, 0, (int)pictureEntry.GetLength());
			}
		}

		// The object is created with placeholder ones for its four bounds and a preview that is
		// null when no relation id was given; the returned index is used to fetch it.
		int objectIndex = m_itemIndex.Schema.GetEmbeddedObjects().WriteRange(1, 1, 1, 1, picture);
		EmbeddedObject embedded = m_itemIndex.Schema.GetEmbeddedObjects().GetItem(objectIndex);

		if (link.Version != null)
		{
			string packagePath = link.Version;
			// The package path drops its first two characters in favour of a fixed prefix, the
			// same rebuild that ReadImageData uses for images.
			packagePath = RecordTableEnumerator.b("", 10) + packagePath.Substring(2);
			ArchiveEntry packageEntry = m_dataStream.GetEntry(packagePath);
			if (packageEntry == null)
				return embedded;
			Stream packageStream = m_dataStream.OpenStream(packageEntry);
			byte[] packageData = new byte[(int)packageEntry.GetLength()];
			packageStream.Read(packageData, 0, (int)packageEntry.GetLength());
			embedded.LoadFromBytes(packageData);
			// Source information is set from the package file name only when the loaded package
			// does not report itself as linked.
			if (!embedded.IsLinked())
				embedded.SetSourceInfo(Path.GetFileName(packagePath), true, true);
			// The package file name is added to the context's name list so the package can be
			// recognised as consumed.
			m_recordIndex.Context.adae.glt.Add(Path.GetFileName(packagePath));
		}

		if (link.Trademark != null)
		{
			// When Trademark is set, it is parsed and Manufacturer decides the detached flag;
			// otherwise the link's encrypted, signed and raw data values are used directly.
			embedded.ParseEntry(link.Trademark);
			if (link.Manufacturer == RecordTableEnumerator.b("", 10))
				embedded.SetDetached(true);
			else if (link.Manufacturer == RecordTableEnumerator.b("", 10))
				embedded.SetDetached(false);
		}
		else
		{
			embedded.SetDetached(link.IsEncrypted);
			embedded.SetLocked(link.IsSigned);
			if (link.Data != null)
				embedded.ReadRecordBytes(link.Data);
		}

		if (link.Company != null)
			embedded.SetDisplayName(link.Company);

		if (link.WebUrl == RecordTableEnumerator.b("", 10))
			embedded.SetReadOnly(true);

		// Removing the link means each link is matched by only one element; a later element with
		// the same index finds nothing and falls back to a picture.
		links.Remove(link);
		if (picturePath != null)
			m_recordIndex.Context.adae.glt.Add(Path.GetFileName(picturePath));
		return embedded;
	}

	/// <summary>
	/// Parses a style string of name:value pairs separated by semicolons. Left and top start at -1,
	/// so the code can tell whether they were given. Width and height start at 0, which counts as
	/// not given.
	/// </summary>
	private void ApplyStyle(string style, DrawingObject shape)
	{
		short left = -1;
		short top = -1;
		short width = 0;
		short height = 0;

		string[] items = style.Split(';');
		for (int index = 0; index < items.Length; index++)
		{
			string[] pair = items[index].Split(':');
			// A pair must split into exactly two parts, so empty items, names without a colon and
			// values containing a colon are ignored.
			if (pair.Length != 2)
				continue;

			string name = pair[0].Trim();
			if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				// Lengths are converted with the workbook DPI and then cast to short, which drops
				// any fractional part.
				left = (short)ConvertLength(pair[1], RecordTableEnumerator.b("", 6), m_dpi);
			}
			else if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				top = (short)ConvertLength(pair[1], RecordTableEnumerator.b("", 6), m_dpi);
			}
			else if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				width = (short)ConvertLength(pair[1], RecordTableEnumerator.b("", 6), m_dpi);
			}
			else if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				height = (short)ConvertLength(pair[1], RecordTableEnumerator.b("", 6), m_dpi);
			}
			else if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				try
				{
					// A value that fails to parse leaves StartIndex unchanged because the
					// exception is caught.
					shape.Offset.StartIndex = EnumTextConverter2.ParseInt(pair[1]);
				}
				catch { }
			}
			else if (RecordTableEnumerator.b("", 6).Equals(name))
			{
				// For ordinary shapes a matching value hides the shape. For comments a matching
				// value instead makes the wrapped target visible.
				if (shape.Mode() != ShapeKind.Comment)
				{
					if (pair[1].Trim().Equals(RecordTableEnumerator.b("", 6)))
						shape.IsHidden(true);
				}
				else if (pair[1].Trim().Equals(RecordTableEnumerator.b("", 6)))
				{
					((ShapeWrapper)shape).GetTarget().IsVisible = true;
				}
			}
		}

		// Only when both left and top were given are position and size set together. Otherwise
		// only a positive width or height is applied and the position stays as it was.
		if (left >= 0 && top >= 0)
		{
			shape.SetPlacement(left, top, width, height);
			return;
		}

		if (width > 0)
			shape.SetWidthPixels(width);
		if (height > 0)
			shape.SetHeightPixels(height);
	}

	/// <summary>
	/// Converts a length string to the requested unit through points at 72 per inch. A two-letter
	/// suffix is the source unit when the string is longer than two characters and either of its
	/// last two characters is not a digit; otherwise the default unit applies. For example, 2.54
	/// under the unit with the 2.54 factor gives 72 points, and a target that multiplies by dpi/72
	/// turns that into 96 at a DPI of 96.
	/// </summary>
	internal static double ConvertLength(string value, string unit, int dpi)
	{
		double result;
		string sourceUnit = RecordTableEnumerator.b("", 2);
		if (value.Length > 2)
		{
			string suffix = value.Substring(value.Length - 2);
			char first = suffix[0];
			char second = suffix[1];
			if (first < '0' || first > '9' || second < '0' || second > '9')
			{
				// The suffix is removed before parsing, so "12" plus a two-letter unit parses as
				// 12. Strings of two characters or fewer are parsed whole with the default unit.
				sourceUnit = suffix;
				value = value.Substring(0, value.Length - 2);
			}
		}

		result = EnumTextConverter2.ParseDouble(value);
		if (RecordTableEnumerator.b("", 2).Equals(sourceUnit))
		{
			// This source unit is scaled by 72/dpi; at a DPI of 96, a value of 96 becomes 72
			// points.
			result = result * 72d / dpi;
		}
		else if (!RecordTableEnumerator.b("", 2).Equals(sourceUnit))
		{
			// A source unit that matches none of the listed units leaves the number unscaled, so
			// it is treated as points.
			if (RecordTableEnumerator.b("", 2).Equals(sourceUnit))
				result *= 72d;
			else if (RecordTableEnumerator.b("", 2).Equals(sourceUnit))
				result = result / 10d / 2.54 * 72d;
			else if (RecordTableEnumerator.b("", 2).Equals(sourceUnit))
				result = result / 2.54 * 72d;
		}

		// A target unit that matches none of these leaves the result in points.
		if (RecordTableEnumerator.b("", 2).Equals(unit))
			result = result * dpi / 72d;
		else if (RecordTableEnumerator.b("", 2).Equals(unit))
			result /= 72d;
		else if (RecordTableEnumerator.b("", 2).Equals(unit))
			result = result / 72d * 2.54 * 10d;
		else if (RecordTableEnumerator.b("", 2).Equals(unit))
			result = result / 72d * 2.54;

		return result;
	}

	/// <summary>
	/// Applies the attributes of a fill child element. Opacity is honoured only while the fill is
	/// visible, and a second attribute gives a relation id for image bytes.
	/// </summary>
	private void ApplyFill(XmlElement fill, DrawingObject shape)
	{
		foreach (XmlAttribute attr in fill.Attributes)
		{
			string localName = attr.LocalName;
			string value = CellTokenMapper.UnescapeName(attr.Value);
			if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				if (!shape.Fill().IsVisible())
					continue;
				double opacity = ParseOpacity(value);
				// ParseOpacity returns -1 on failure, so an unparsable value changes nothing. A
				// fill mode of None is switched to Solid before the opacity is set.
				if (opacity > -1d)
				{
					if (shape.Drawing().GetMode() == FillKind.None)
						shape.Drawing().SetMode(FillKind.Solid);
					shape.Fill().Opacity(opacity);
				}
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				// The value is treated as a relation id; when no bytes can be read, the fill image
				// is left as it was.
				byte[] image = this.ReadImageData(value);
				if (image != null)
					shape.Fill().ImageBytes(image);
			}
		}
	}

	/// <summary>
	/// Parses opacity either as a plain number or, when the value ends with a particular suffix, as
	/// a 16.16 fixed-point integer with its last character removed. For example, 32768 followed by
	/// that suffix gives 32768 / 65536 = 0.5. Returns -1 when parsing throws.
	/// </summary>
	private static double ParseOpacity(string value)
	{
		double result;
		try
		{
			if (value.EndsWith(RecordTableEnumerator.b("", 18)))
			{
				value = value.Substring(0, value.Length - 1);
				int fixedValue = EnumTextConverter2.ParseInt(value);
				result = fixedValue / 65536d;
			}
			else
			{
				result = EnumTextConverter2.ParseDouble(value);
			}
		}
		catch
		{
			result = -1d;
		}
		return result;
	}

	/// <summary>
	/// Dispatches each child element by local name to the fill, stroke, cropping, client-data or
	/// text-box handler, in document order.
	/// </summary>
	private void ApplyChildren(XmlElement element, DrawingObject shape)
	{
		XmlNodeList children = element.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;

			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				this.ApplyFill(child, shape);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				this.ApplyStroke(child, shape);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				this.ApplyCropping(child, shape);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				this.ApplyClientData(child, shape);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				// The text box gets the client-data child of the shape element itself, which is
				// where its alignment settings are read from.
				XmlElement clientData = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 15));
				this.ApplyTextBox(child, clientData, shape);
			}
		}
	}

	/// <summary>
	/// Attributes are matched on their qualified Name, prefix included, unlike the other handlers,
	/// which match LocalName.
	/// </summary>
	private void ApplyCropping(XmlElement element, DrawingObject shape)
	{
		foreach (XmlAttribute attr in element.Attributes)
		{
			string name = attr.Name;
			string value = CellTokenMapper.UnescapeName(attr.Value);
			if (name.Equals(RecordTableEnumerator.b("", 3)))
				shape.Handle().Leading(EntryListReader.ParseNumber(value));
			else if (name.Equals(RecordTableEnumerator.b("", 3)))
				shape.Handle().Trailing(EntryListReader.ParseNumber(value));
			else if (name.Equals(RecordTableEnumerator.b("", 3)))
				shape.Handle().Bottom(EntryListReader.ParseNumber(value));
			else if (name.Equals(RecordTableEnumerator.b("", 3)))
				shape.Handle().Hanging(EntryListReader.ParseNumber(value));
		}
	}

	/// <summary>
	/// Applies alignment, text runs, insets and a style flag only to check boxes, labels, buttons,
	/// option buttons and group boxes; every other kind returns before anything is applied.
	/// </summary>
	private void ApplyTextBox(XmlElement textBox, XmlElement clientData, DrawingObject shape)
	{
		RangeSegmenter text = null;
		switch (shape.Mode())
		{
			case ShapeKind.CheckBox:
				text = ((VisibilityController)shape).GetProps();
				break;
			case ShapeKind.Label:
				text = ((PageView2)shape).GetProps();
				break;
			case ShapeKind.Button:
				text = ((Link2)shape).GetProps();
				break;
			case ShapeKind.OptionButton:
				text = ((DataItem)shape).GetProps();
				break;
			case ShapeKind.GroupBox:
				text = ((ChildCollector)shape).GetProps();
				break;
			default:
				return;
		}

		if (clientData != null)
		{
			XmlElement horizontal = EnumTextConverter2.FindChildElement(clientData, RecordTableEnumerator.b("", 1));
			if (horizontal != null)
			{
				string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(horizontal));
				// Horizontal and vertical alignment come from two children of the client data,
				// each unescaped and mapped through ParseLookupResult.
				text.Alignment(EnumTextConverter2.ParseLookupResult(value));
			}
			XmlElement vertical = EnumTextConverter2.FindChildElement(clientData, RecordTableEnumerator.b("", 1));
			if (vertical != null)
			{
				string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(vertical));
				text.Kind(EnumTextConverter2.ParseLookupResult(value));
			}
		}

		XmlElement content = EnumTextConverter2.FindChildElement(textBox, RecordTableEnumerator.b("", 1));
		if (content != null)
		{
			int position = 0;
			StringBuilder builder = new StringBuilder();
			XmlNodeList runs = content.ChildNodes;
			// Each run is added as a formatted segment at the running character offset. For
			// example, runs "Ab" and "cde" give segments at 0 with length 2 and at 2 with length
			// 3, and the final text "Abcde" is set once, after all segments exist.
			for (int index = 0; index < runs.Count; index++)
			{
				if (!(runs[index] is XmlElement))
					continue;
				XmlElement run = (XmlElement)runs[index];
				if (!run.LocalName.Equals(RecordTableEnumerator.b("", 1)))
					continue;

				ValidationPrompt prompt = this.ReadFormattedRun(run);
				builder.Append(prompt.Message);
				int length = prompt.Message.Length;
				CellReference segment = text.FindOrAddSegment(position, length);
				if (prompt.Rule != null)
					prompt.Rule.ExportTo(segment.Target());
				position += length;
			}
			text.UpdateText(builder.ToString());
		}

		string inset = EnumTextConverter2.GetAttributeValue(textBox, RecordTableEnumerator.b("", 1));
		if (inset != null)
		{
			string[] margins = inset.Split(',');
			// The inset must have exactly four comma-separated lengths, each converted with the
			// shape's own DPI. Any other count leaves the text frame margins unchanged.
			if (margins.Length == 4)
			{
				StyleProperties2 frame = shape.TextFrame();
				frame.Width(ConvertLength(margins[0], RecordTableEnumerator.b("", 1), shape.GetColumnInfo().GetDpi()));
				frame.Spacing(ConvertLength(margins[1], RecordTableEnumerator.b("", 1), shape.GetColumnInfo().GetDpi()));
				frame.Height(ConvertLength(margins[2], RecordTableEnumerator.b("", 1), shape.GetColumnInfo().GetDpi()));
				frame.Padding(ConvertLength(margins[3], RecordTableEnumerator.b("", 1), shape.GetColumnInfo().GetDpi()));
				frame.FlagThree(false);
			}
		}

		string style = EnumTextConverter2.GetAttributeValue(textBox, RecordTableEnumerator.b("", 1));
		// The flag is set only when the text box's style attribute contains a particular
		// substring; otherwise it is left as it is.
		if (style != null && style.IndexOf(RecordTableEnumerator.b("", 1)) != -1)
			shape.TextFrame().FlagOne(true);
	}

	/// <summary>
	/// Reads one text run into a prompt whose Rule carries the font name, size and colour, and
	/// whose Message holds the collapsed text from AppendText. Rule is always created, so callers
	/// may export it without a null check.
	/// </summary>
	private ValidationPrompt ReadFormattedRun(XmlElement element)
	{
		ValidationPrompt prompt = new ValidationPrompt();
		prompt.Rule = new CellStyle8();

		string face = EnumTextConverter2.GetAttributeValue(element, RecordTableEnumerator.b("", 2));
		if (face != null)
			prompt.Rule.Value = face;

		string size = EnumTextConverter2.GetAttributeValue(element, RecordTableEnumerator.b("", 2));
		if (size != null)
			prompt.Rule.Width = (int)(EnumTextConverter2.ParseDouble(size) / 20d);

		string color = EnumTextConverter2.GetAttributeValue(element, RecordTableEnumerator.b("", 2));
		if (color != null && color != RecordTableEnumerator.b("", 2))
		{
			try
			{
				// A colour with a particular prefix is read as hex from its second character
				// onward; any other colour is read as a palette index and converted to ARGB. Parse
				// failures are caught and leave the border colour unset.
				if (color.StartsWith(RecordTableEnumerator.b("", 2)))
				{
					int argb = int.Parse(color.Substring(1), NumberStyles.HexNumber);
					ColorValue2 value = new ColorValue2(false);
					value.SetColor(FormulaErrorKind.Rgb, argb);
					prompt.Rule.Border = value;
				}
				else
				{
					int paletteIndex = EnumTextConverter2.ParseInt(color);
					ColorValue2 value = new ColorValue2(false);
					Color paletteColor = m_recordIndex.Context.GetWorkbook().GetPalette().GetColor(paletteIndex);
					value.SetColor(FormulaErrorKind.Rgb, paletteColor.ToArgb());
					prompt.Rule.Border = value;
				}
			}
			catch { }
		}

		StringBuilder builder = new StringBuilder();
		AppendText(builder, element);
		prompt.Message = builder.ToString();
		return prompt;
	}

	/// <summary>
	/// Appends an element's text to the builder, recursing into child elements and turning one
	/// particular child element into a fixed string. Text and significant-whitespace nodes are
	/// normalised as they are copied.
	/// </summary>
	private static void AppendText(StringBuilder builder, XmlElement element)
	{
		foreach (XmlNode node in element)
		{
			XmlNodeType nodeType = node.NodeType;
			if (nodeType == XmlNodeType.Element)
			{
				if (node.LocalName == RecordTableEnumerator.b("", 19))
					builder.Append(RecordTableEnumerator.b("", 19));
				else
					AppendText(builder, (XmlElement)node);
				continue;
			}
			if (nodeType != XmlNodeType.Text && nodeType != XmlNodeType.SignificantWhitespace)
				continue;

			string value = node.Value;
			if (value == null)
				continue;

			char[] chars = value.ToCharArray();
			int index = 0;
			while (index < chars.Length)
			{
				char ch = chars[index];
				// A space or non-breaking space (160) starts a run; that run, together with any
				// spaces, non-breaking spaces or line breaks after it, becomes one space. The
				// first other character ends the run. For example, "a \n  b" becomes "a b".
				if (ch == ' ' || ch == (char)160)
				{
					builder.Append(' ');
					index++;
					while (index < chars.Length)
					{
						char next = chars[index];
						if (next == ' ' || next == (char)160 || next == '\n' || next == '\r')
						{
							index++;
							continue;
						}
						builder.Append(next);
						break;
					}
					// This step skips the character that ended the run, which the inner loop has
					// already appended. If the text ends inside a run, index passes the end and
					// the outer loop stops.
					index++;
				}
				else if (ch == '\n' || ch == '\r')
				{
					// A line break that does not follow a space is dropped, so "a\nb" becomes
					// "ab".
					index++;
				}
				else
				{
					builder.Append(ch);
					index++;
				}
			}
		}
	}

	/// <summary>
	/// Placement is applied for every shape first; only the kinds listed below then receive
	/// control-specific settings.
	/// </summary>
	private void ApplyClientData(XmlElement clientData, DrawingObject shape)
	{
		this.ApplyPlacement(clientData, shape);
		switch (shape.Mode())
		{
			case ShapeKind.Button:
				this.ApplyControl(clientData, (Link2)shape);
				break;
			case ShapeKind.CheckBox:
				this.ApplyControl(clientData, (VisibilityController)shape);
				break;
			case ShapeKind.OptionButton:
				this.ApplyControl(clientData, (DataItem)shape);
				break;
			case ShapeKind.Label:
				this.ApplyControl(clientData, (PageView2)shape);
				break;
			case ShapeKind.Spinner:
				this.ApplyControl(clientData, (ColumnRange2)shape);
				break;
			case ShapeKind.ScrollBar:
				this.ApplyControl(clientData, (ScrollBarState)shape);
				break;
			case ShapeKind.ListBox:
				this.ApplyControl(clientData, (FormulaRecord2)shape);
				break;
			case ShapeKind.GroupBox:
				this.ApplyControl(clientData, (ChildCollector)shape);
				break;
			case ShapeKind.ComboBox:
				this.ApplyControl(clientData, (SharedString)shape);
				break;
			case ShapeKind.OleObject:
				this.ApplyControl(clientData, (EmbeddedObject)shape);
				break;
		}
	}

	private void ApplyControl(XmlElement clientData, EmbeddedObject embedded)
	{
		// An absent element leaves the object closed. A present element with empty text opens it,
		// and any other text is read as a boolean.
		bool open = false;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 6)))
			{
				if (value == null || value == "")
					open = true;
				else
					open = EnumTextConverter2.IsBooleanText(value);
			}
		}
		embedded.SetOpen(open);
	}

	private void ApplyControl(XmlElement clientData, ChildCollector groupBox)
	{
		bool enabled = true;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			// Either of two elements with a value that is not boolean-true disables the group box;
			// enabled is only ever cleared, never set back.
			if (localName.Equals(RecordTableEnumerator.b("", 10)) || localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				groupBox.SetFormulaText(value);
			}
		}
		groupBox.Expanded(enabled);
	}

	private void ApplyControl(XmlElement clientData, DataItem optionButton)
	{
		bool enabled = true;
		bool isChecked = false;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 12)) || localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				optionButton.SetReference(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				if (EnumTextConverter2.IsBooleanText(value))
					isChecked = true;
			}
		}
		// The enabled result goes to SetLockedState and the checked result to SetLocked.
		optionButton.SetLockedState(enabled);
		optionButton.SetLocked(isChecked);
	}

	/// <summary>
	/// Reads list-box client data. Selection values are 1-based in the markup and are stored
	/// 0-based. Without an accepted source element, the selection and the formula are not applied.
	/// </summary>
	private void ApplyControl(XmlElement clientData, FormulaRecord2 listBox)
	{
		bool enabled = true;
		bool hasSource = false;
		int selected = -1;
		string selection = null;
		string formula = null;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 19)) || localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				formula = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetSheetIndex(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetRowOffset2(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetColumnOffset2(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetFormatVersion(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetBufferCapacity(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				// A source that contains a particular substring is ignored, and the selection and
				// formula steps below then do not run.
				if (value.IndexOf(RecordTableEnumerator.b("", 19)) == -1)
				{
					listBox.SetFormulaText2(value);
					hasSource = true;
				}
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				selected = EnumTextConverter2.ParseInt(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				selection = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 19)))
			{
				listBox.SetReferenceStyle(EnumTextConverter2.ParseTriState(value));
			}
		}

		listBox.SetIsShared(enabled);
		if (!hasSource)
			return;

		// The reference style read in the loop decides which selection is used: TwoCell uses the
		// single selected value, OneCell uses the comma list, and Absolute applies both.
		switch (listBox.GetReferenceStyle())
		{
			case AnchorKind.TwoCell:
				if (selected > 0)
					listBox.ResetColumnIndexes(selected - 1);
				break;
			case AnchorKind.OneCell:
				if (selection != null)
				{
					string[] parts = selection.Split(',');
					ArrayList indexes = new ArrayList(parts.Length);
					for (int index = 0; index < parts.Length; index++)
						indexes.Add((ushort)(ushort.Parse(parts[index].Trim(), CultureInfo.InvariantCulture) - 1));
					listBox.SetColumnIndexes(indexes);
				}
				break;
			case AnchorKind.Absolute:
				if (selected > 0)
					listBox.ResetColumnIndexes(selected - 1);
				if (selection != null)
				{
					string[] parts = selection.Split(',');
					ArrayList indexes = new ArrayList(parts.Length);
					for (int index = 0; index < parts.Length; index++)
						indexes.Add((ushort)(ushort.Parse(parts[index].Trim(), CultureInfo.InvariantCulture) - 1));
					listBox.SetColumnIndexes(indexes);
				}
				break;
		}

		if (formula != null)
			listBox.SetFormulaText(formula);
	}

	/// <summary>
	/// Copies each spinner setting as it is read; the value, minimum, maximum, step and default are
	/// parsed as integers in document order.
	/// </summary>
	private void ApplyControl(XmlElement clientData, ColumnRange2 spinner)
	{
		bool enabled = true;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 11)) || localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetFormulaText(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetCurrent(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetMinimum(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetMaximum(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetStep(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 11)))
			{
				spinner.SetDefaultValue(EnumTextConverter2.ParseInt(value));
			}
		}
		spinner.SetIsEnabled(enabled);
	}

	/// <summary>
	/// Maximum, minimum and current value are stored during the loop and applied afterwards in that
	/// order, so UpdateValue sees the final bounds whatever order the elements appear in.
	/// </summary>
	private void ApplyControl(XmlElement clientData, ScrollBarState scrollBar)
	{
		bool enabled = true;
		string currentValue = null;
		string minimum = null;
		string maximum = null;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 15)) || localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				minimum = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				maximum = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				currentValue = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				scrollBar.SetFormulaText(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				scrollBar.SetSmallChange(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				scrollBar.SetLargeChange(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 15)))
			{
				// The mere presence of this element marks the scroll bar read-only; its text is
				// not looked at.
				scrollBar.SetReadOnly(true);
			}
		}

		scrollBar.SetVisible3(enabled);
		if (maximum != null)
			scrollBar.SetMaximum(EnumTextConverter2.ParseInt(maximum));
		if (minimum != null)
			scrollBar.SetMinimum(EnumTextConverter2.ParseInt(minimum));
		if (currentValue != null)
			scrollBar.UpdateValue(EnumTextConverter2.ParseInt(currentValue));
	}

	/// <summary>
	/// Reads combo-box client data. The selected value is 1-based. It is applied once when a source
	/// was accepted, and again after literal items are copied into the items array.
	/// </summary>
	private void ApplyControl(XmlElement clientData, SharedString comboBox)
	{
		bool enabled = true;
		bool hasSource = false;
		int selected = -1;
		string formula = null;
		ArrayList items = new ArrayList();
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 0)) || localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				formula = value;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				if (value.IndexOf(RecordTableEnumerator.b("", 0)) == -1)
				{
					comboBox.ResolveSource(value);
					hasSource = true;
				}
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				selected = EnumTextConverter2.ParseInt(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				comboBox.DefaultWidth(EnumTextConverter2.ParseInt(value));
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 0)))
			{
				items.Add(value);
			}
		}

		comboBox.IsHidden2(enabled);
		// A selected value of 0 or less, or an absent one, leaves the index unchanged.
		if (hasSource && selected > 0)
			comboBox.SetIndex(selected - 1);

		int count = items.Count;
		if (count > 0)
		{
			comboBox.items = new string[count];
			for (int index = 0; index < count; index++)
			{
				string item = (string)items[index];
				comboBox.items[index] = item;
			}
			if (selected > 0)
				comboBox.SetIndex(selected - 1);
		}

		if (formula != null)
			comboBox.SetFormulaText(formula);
	}

	private void ApplyControl(XmlElement clientData, Link2 button)
	{
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 16)))
				button.SetFormulaText(value);
		}
	}

	private void ApplyControl(XmlElement clientData, PageView2 label)
	{
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 17)))
				label.SetFormulaText(value);
		}
	}

	/// <summary>
	/// Reads the anchor, the move and size flags, two disable flags and two caption texts from
	/// client data. It then sets the scale mode and bounds for every kind except comments.
	/// </summary>
	private void ApplyPlacement(XmlElement clientData, DrawingObject shape)
	{
		bool moveWithCells = true;
		bool sizeWithCells = true;
		string[] anchor = null;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = XmlHelper2.GetInnerText(child).Trim();
			if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				// The anchor is a comma list of at least eight integers; it is passed to
				// ApplyScaledBounds reordered as items 2, 3, 0, 1, 6, 7, 4, 5.
				anchor = value.Split(',');
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				// A present element with empty text turns the flag off; otherwise the flag is the
				// negation of the boolean text. An absent element keeps the default of true.
				if (value == null || value == "")
					moveWithCells = false;
				else
					moveWithCells = !EnumTextConverter2.IsBooleanText(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				if (value == null || value == "")
					sizeWithCells = false;
				else
					sizeWithCells = !EnumTextConverter2.IsBooleanText(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				if (RecordTableEnumerator.b("", 10).Equals(value))
					shape.Active(false);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				if (RecordTableEnumerator.b("", 10).Equals(value))
					shape.Enabled2(false);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				shape.Caption(value);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 10)))
			{
				shape.Caption2(value);
			}
		}

		if (shape.Mode() == ShapeKind.Comment)
			return;

		// Sizing with cells always gives MoveAndSize, moving alone gives Move, and neither gives
		// FreeFloating.
		if (moveWithCells)
			shape.State(sizeWithCells ? ScaleMode.MoveAndSize : ScaleMode.Move);
		else
			shape.State(sizeWithCells ? ScaleMode.MoveAndSize : ScaleMode.FreeFloating);

		shape.ApplyScaledBounds(EnumTextConverter2.ParseInt(anchor[2]), EnumTextConverter2.ParseInt(anchor[3]), EnumTextConverter2.ParseInt(anchor[0]), EnumTextConverter2.ParseInt(anchor[1]), EnumTextConverter2.ParseInt(anchor[6]), EnumTextConverter2.ParseInt(anchor[7]), EnumTextConverter2.ParseInt(anchor[4]), EnumTextConverter2.ParseInt(anchor[5]));
	}

	private void ApplyControl(XmlElement clientData, VisibilityController checkBox)
	{
		bool enabled = true;
		XmlNodeList children = clientData.ChildNodes;
		for (int index = 0; index < children.Count; index++)
		{
			if (!(children[index] is XmlElement))
				continue;
			XmlElement child = (XmlElement)children[index];
			string localName = child.LocalName;
			string value = CellTokenMapper.UnescapeName(XmlHelper2.GetInnerText(child));
			if (localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				// Only three literal check values set a state; any other value leaves the state
				// unchanged.
				if (RecordTableEnumerator.b("", 12).Equals(value))
					checkBox.SetState(PriorityKind.Checked);
				else if (RecordTableEnumerator.b("", 12).Equals(value))
					checkBox.SetState(PriorityKind.Unchecked);
				else if (RecordTableEnumerator.b("", 12).Equals(value))
					checkBox.SetState(PriorityKind.Mixed);
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 12)) || localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				if (!EnumTextConverter2.IsBooleanText(value))
					enabled = false;
			}
			else if (localName.Equals(RecordTableEnumerator.b("", 12)))
			{
				checkBox.SetFormulaText(value);
			}
		}
		checkBox.IsQueued(enabled);
	}

	/// <summary>
	/// Applies line style and dash style from a stroke child element, but only while the border is
	/// visible.
	/// </summary>
	private void ApplyStroke(XmlElement stroke, DrawingObject shape)
	{
		string dashStyle = EnumTextConverter2.GetAttributeValue(stroke, RecordTableEnumerator.b("", 4));
		string lineStyle = EnumTextConverter2.GetAttributeValue(stroke, RecordTableEnumerator.b("", 4));
		ShapeFormat2 borders = shape.Borders();
		if (!borders.Visible())
			return;

		if (lineStyle != null)
			borders.FillMode(EnumTextConverter2.ParseFormatName(lineStyle));

		if (dashStyle == null)
			return;

		// A single-word dash style goes through ParseCode. A style with a space is recognised only
		// as one of two literal values, and any other is ignored.
		if (dashStyle.IndexOf(' ') == -1)
		{
			borders.LineStyle(EnumTextConverter2.ParseCode(dashStyle));
			return;
		}

		if (dashStyle == RecordTableEnumerator.b("", 4))
			borders.LineStyle(ChartMarkerKind.DashDot);
		else if (dashStyle == RecordTableEnumerator.b("", 4))
			borders.LineStyle(ChartMarkerKind.Dot);
	}

	/// <summary>
	/// Resolves a colour string in three ways, tried in order. A bracketed palette index is used
	/// when a workbook is given, a leading '#' means hex, and otherwise a lowercase name is looked
	/// up among 16 named colours. Any exception, such as on an empty string, returns Color.Empty.
	/// </summary>
	private Color ParseColor(string value, WorkbookContext workbook)
	{
		Color result = Color.Empty;
		try
		{
			int openIndex = value.IndexOf('[');
			int closeIndex = value.IndexOf(']');
			if (openIndex != -1 && closeIndex != -1 && workbook != null)
			{
				// The index is the text between the first '[' and the first ']', so "x [5]" reads
				// palette entry 5.
				int paletteIndex = EnumTextConverter2.ParseInt(value.Substring(openIndex + 1, closeIndex - openIndex - 1));
				result = workbook.GetPalette().GetColor(paletteIndex);
				return result;
			}

			if (value[0] == '#')
			{
				if (value.Length == 4)
					value = string.Concat(RecordTableEnumerator.b("", 16), value[1], value[1], value[2], value[2], value[3], value[3]);
				result = EnumTextConverter2.ParseHexColor(value.Substring(1));
				return result;
			}

			string lowerName = value.ToLower();
			if (lowerName == null)
				return Color.Empty;

			// The name table is built on first use and stored in a static field, so every instance
			// shares it; names that are not in it return Color.Empty.
			if (LookupTables.LookupTable104 == null)
			{
				Dictionary<string, int> names = new Dictionary<string, int>(16);
				names.Add(RecordTableEnumerator.b("", 16), 0);
				names.Add(RecordTableEnumerator.b("", 16), 1);
				names.Add(RecordTableEnumerator.b("", 16), 2);
				names.Add(RecordTableEnumerator.b("", 16), 3);
				names.Add(RecordTableEnumerator.b("", 16), 4);
				names.Add(RecordTableEnumerator.b("", 16), 5);
				names.Add(RecordTableEnumerator.b("", 16), 6);
				names.Add(RecordTableEnumerator.b("", 16), 7);
				names.Add(RecordTableEnumerator.b("", 16), 8);
				names.Add(RecordTableEnumerator.b("", 16), 9);
				names.Add(RecordTableEnumerator.b("", 16), 10);
				names.Add(RecordTableEnumerator.b("", 16), 11);
				names.Add(RecordTableEnumerator.b("", 16), 12);
				names.Add(RecordTableEnumerator.b("", 16), 13);
				names.Add(RecordTableEnumerator.b("", 16), 14);
				names.Add(RecordTableEnumerator.b("", 16), 15);
				LookupTables.LookupTable104 = names;
			}

			int colorIndex;
			if (!LookupTables.LookupTable104.TryGetValue(lowerName, out colorIndex))
				return Color.Empty;

			switch (colorIndex)
			{
				case 0:
					return Color.Black;
				case 1:
					return Color.Silver;
				case 2:
					return Color.Gray;
				case 3:
					return Color.White;
				case 4:
					return Color.Maroon;
				case 5:
					return Color.Red;
				case 6:
					return Color.Purple;
				case 7:
					return Color.Fuchsia;
				case 8:
					return Color.Green;
				case 9:
					return Color.Lime;
				case 10:
					return Color.Olive;
				case 11:
					return Color.Yellow;
				case 12:
					return Color.Navy;
				case 13:
					return Color.Blue;
				case 14:
					return Color.Teal;
				case 15:
					return Color.Aqua;
				default:
					return Color.Empty;
			}
		}
		catch
		{
			return result;
		}
	}

	/// <summary>
	/// Returns the list field itself rather than a copy, so callers see any later additions and
	/// their changes affect this loader.
	/// </summary>
	internal ArrayList GetProcessedValues()
	{
		return m_arrUniqueCustomXmlElementName;
	}
}
