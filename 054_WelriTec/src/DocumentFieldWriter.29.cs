/*
 * Copies XML while handing out fresh identifiers, and writes OLE objects and pictures. The three
 * attribute-copy loops stream every attribute of the reader's current element to the writer and
 * swap selected non-empty values for a new generated name or comment id. Two of those loops also
 * append each replacement to the caller's list. CollectAttributeValues does the same for four
 * qualified attributes of an in-memory node. The OLE and picture methods write through the shared
 * writer and namespaceMap, and WriteOleObjectProperties fills the OleStorageIds, OleStreams and
 * HeaderFooterOleStreams tables so that a later embedded object with a known storage name reuses
 * the stored id.
 */
using System;
using System.Xml;
using System.IO;
using WelriTec;
using System.Collections;
using System.Collections.Generic;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System.Drawing;

internal partial class DocumentFieldWriter : IDisposable
{
	/// <summary>
	/// Copies each attribute unchanged, except that a non-empty "id" gets a value from
	/// NextGeneratedName and that value is appended to values. An empty id is copied as it is and
	/// is not recorded. Because the loop moves the reader onto the attributes, the reader ends on
	/// the last attribute when there is one.
	/// </summary>
	private void CopyAttributesRecordingValues(System.Xml.XmlReader reader, System.Xml.XmlWriter xmlWriter, ref System.Collections.Generic.List<string> values)
	{
		for (int i=0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string currentAttributeName;
			// The null branch and the plain branch both write the original value, so only the id
			// test changes the output.
			if ((currentAttributeName = reader.LocalName) != null)
			{
				string newAttributeValue;
				if (currentAttributeName == "id" && !string.IsNullOrEmpty(reader.Value))
				{
					newAttributeValue = NextGeneratedName();
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newAttributeValue);
					values.Add(newAttributeValue);
				}
				else
				{	
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
				}
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	/// <summary>
	/// Works like CopyAttributesRecordingValues, but the replacement also covers "name" and the
	/// names returned by BookmarkStart.b. Replacements are appended to values in attribute order.
	/// </summary>
	private void CopyAttributesWithGeneratedValues(System.Xml.XmlReader reader, System.Xml.XmlWriter xmlWriter, ref System.Collections.Generic.List<string> values)
	{
		for (int i=0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string currentAttributeName;
			if ((currentAttributeName = reader.LocalName) != null)
			{
				string newAttributeValue;
				if ((currentAttributeName == "id" || currentAttributeName == "name"
					|| currentAttributeName == BookmarkStart.b("", 2) || currentAttributeName == BookmarkStart.b("", 2))
					&& !string.IsNullOrEmpty(reader.Value))
				{
					newAttributeValue = NextGeneratedName();
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newAttributeValue);
					values.Add(newAttributeValue);
				}
				else
				{	
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
				}
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	/// <summary>
	/// Replaces a non-empty "id" with whatever NextCommentId returns, in the order the attributes
	/// are met, and records nothing.
	/// </summary>
	private void CopyAttributesWithCounter(XmlReader reader, System.Xml.XmlWriter xmlWriter)
	{
		for (int i=0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string currentAttributeName;
			if ((currentAttributeName = reader.LocalName) != null)
			{
				string newAttributeValue;
				if (currentAttributeName == "id" && !string.IsNullOrEmpty(reader.Value))
				{
					int bookmarkID = this.NextCommentId();
					newAttributeValue = bookmarkID.ToString();
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newAttributeValue);
				}
				else
				{	
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
				}
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	/// <summary>
	/// Each of the four attributes is looked up by local name and by the namespace that
	/// namespaceMap gives for that name. Any attribute that exists has its value replaced in place
	/// by a generated name, which is then appended to values. Missing attributes are skipped, so
	/// values grows by zero to four entries. The default case is not reached because i runs only
	/// from 0 to 3.
	/// </summary>
	private void CollectAttributeValues(XmlNode node, List<string> values)
	{
		for (int i = 0; i < 4; i++)
		{
			XmlAttribute currentAttribute;
			switch (i) 
			{
				case 0:
					currentAttribute = node.Attributes[BookmarkStart.b("", 214), this.namespaceMap[BookmarkStart.b("", 214)]];
					break;
				case 1:
					currentAttribute = node.Attributes[BookmarkStart.b("", 215), this.namespaceMap[BookmarkStart.b("", 215)]];
					break;
				case 2:
					currentAttribute = node.Attributes[BookmarkStart.b("", 195), this.namespaceMap[BookmarkStart.b("", 195)]];
					break;
				case 3:
					currentAttribute = node.Attributes[BookmarkStart.b("", 216), this.namespaceMap[BookmarkStart.b("", 216)]];
					break;
				default:
					continue;
			}
			if (currentAttribute != null)
			{
				currentAttribute.Value = NextGeneratedName();
				values.Add(currentAttribute.Value);
			}
		}
	}

	/// <summary>
	/// Adds the value, prefixed with the matching name, to EditInfoValues or UserInfoValues; any
	/// other name is ignored.
	/// </summary>
	private void RecordNamedValue(string name, string value)
	{
		if (name == BookmarkStart.b("", 214))
		{
			EditInfoValues().Add(BookmarkStart.b("", 214) + value);
			return;
		}
		if (name == BookmarkStart.b("", 219))
		{
			UserInfoValues().Add(BookmarkStart.b("", 219) + value);
			return;
		}
	}

	/// <summary>
	/// Resolves relationKey through the item's relation entries, removes a fixed string from the
	/// stored path to get the part key, and looks that key up in one package folder. Returns null
	/// when there is no package, no folder or no part with that key.
	/// </summary>
	private DocPicture LoadPicture(string relationKey, XmlParagraphItem item)
	{
		if (item.Document.DocxPackage != null)
		{
			DictionaryEntry currentStoragePath = item.GetRelationEntries()[relationKey];
			string currentImgRelationshipID = currentStoragePath.Value.ToString().Replace(BookmarkStart.b("", 217), null);
			PartContainer relationships = item.Document.DocxPackage.GetFolder(BookmarkStart.b("", 217));
			if (relationships != null && relationships.GetParts().ContainsKey(currentImgRelationshipID))
			{
				return LoadPictureFromStream(relationships.GetParts()[currentImgRelationshipID]);
			}
		}
		return null;
	}

	/// <summary>
	/// Loads a picture from the data of a package part.
	/// </summary>
	/// <param name="imgStorageItem">The part holding the picture data.</param>
	private DocPicture LoadPictureFromStream(DocumentPart imgStorageItem)
	{
		// The stream is rewound to position 0 before reading, so the bytes loaded do not depend on
		// where earlier readers left the position.
		int currentImgStreamLength = (int)imgStorageItem.GetStream().Length;
		byte[] buffer = new byte[currentImgStreamLength];
		imgStorageItem.GetStream().Position = 0;
		imgStorageItem.GetStream().Read(buffer, 0, currentImgStreamLength);
		// The picture is created for this writer's document, not for the item's.
		DocPicture picture = new DocPicture(this.document);
		picture.LoadImage(buffer);
		return picture;
	}

	/// <summary>
	/// Serializes the ole object.
	/// </summary>
	/// <param name="ole">The ole object to serialize.</param>
	private void WriteOleObject(WelriTec.Fields.DocOleObject ole)
	{
		// An object that carries its own XML is written only as a shape, with its owner set first.
		// An embedded object without a container is dropped. Otherwise a picture, when present, is
		// exported after a FieldEmbed field is pushed onto the field stack and hasEmbeddedOle is
		// set.
		if (ole.OleXmlItem != null)
		{
			ole.OleXmlItem.SetOwner(ole.Owner);
			WriteShape(ole.OleXmlItem);
			return;
		}
		if (ole.LinkType == OleLinkType.Embed && ole.Container == null)
		{
			return;
		}
		if (ole.OlePicture != null)
		{
			WelriTec.Fields.Field field = new Field(document);
			field.Type = FieldType.FieldEmbed;
			EnsureFieldStack().Push(field);
			hasEmbeddedOle = true;
			ExportShape(ole);
		}
	}

	/// <summary>
	/// Serializes the specified ole object.
	/// </summary>
	/// <param name="ole"></param>
	/// <param name="shapeId"></param>
	internal void WriteOleObjectProperties(WelriTec.Fields.DocOleObject ole, string shapeId)
	{
		writer.StartElementInNamespace(BookmarkStart.b("", 220), this.namespaceMap[BookmarkStart.b("", 220)]);

		string oleLinkType;
		if (ole.LinkType == OleLinkType.Embed)
		{
			oleLinkType = BookmarkStart.b("", 220);
		}
		else
		{
			oleLinkType = BookmarkStart.b("", 220);
		}
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), oleLinkType);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), ole.ObjectType);
		writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), shapeId);
		if (ole.DisplayAsIcon)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), BookmarkStart.b("", 220));
		}
		else
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), BookmarkStart.b("", 220));
		}

		string oleGuid = null;
		string currentOleStorageName = null;

		// The owning story decides where the object stream is stored: header/footer objects are
		// grouped under the key from FindHeaderFooterKey, and all others go to OleStreams.
		IDocumentObject headerFooter = GetOwningStory(ole);
		if (headerFooter.DocumentObjectType == DocumentObjectType.HeaderFooter)
		{
			currentOleStorageName = FindHeaderFooterKey(headerFooter as HeaderFooter);
		}

		// Reuse path: an embedded object whose storage name already has an id writes that id and
		// closes the element without storing its stream again. For objects outside headers and
		// footers currentOleStorageName is null, so only the storage-name check applies.
		if ((currentOleStorageName == null || this.HeaderFooterOleStreams().ContainsKey(currentOleStorageName))
			&& this.OleStorageIds().ContainsKey(ole.OleStorageName)
			&& ole.LinkType == OleLinkType.Embed)
		{
			oleGuid = this.OleStorageIds()[ole.OleStorageName];
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), BookmarkStart.b("", 220) + ole.OleStorageName);
			writer.WriteEncodedAttribute(BookmarkStart.b("", 220), this.namespaceMap[BookmarkStart.b("", 220)], oleGuid);
			writer.EndElement();
			return;
		}

		// Otherwise a new id is generated and written. For an embedded object it is remembered
		// under its storage name so that a later object with the same name takes the reuse path;
		// linked objects are never remembered.
		oleGuid = NextGeneratedName();
		writer.WriteEncodedAttribute(BookmarkStart.b("", 220), this.namespaceMap[BookmarkStart.b("", 220)], oleGuid);
		if (!this.OleStorageIds().ContainsKey(ole.OleStorageName) && ole.LinkType == OleLinkType.Embed)
		{
			this.OleStorageIds().Add(ole.OleStorageName, oleGuid);
		}

		string oleLinkPath = null;
		string oleStorageKey = null;
		if (ole.LinkType != OleLinkType.Embed)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), BookmarkStart.b("", 220));
			WriteEntries();
			// The link path has "t:" replaced and is prefixed with a fixed string when it does not
			// already contain it. An empty path stays empty.
			oleLinkPath = ole.LinkPath.Replace(@"t:", BookmarkStart.b("", 146));

			if (!string.IsNullOrEmpty(oleLinkPath) && !oleLinkPath.Contains(BookmarkStart.b("", 147)))
			{
				oleLinkPath = BookmarkStart.b("", 147) + oleLinkPath;
			}
		}
		else
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 220), BookmarkStart.b("", 220) + ole.OleStorageName);
			// OleStreams and each inner dictionary are filled with Dictionary.Add, which throws on
			// a duplicate storage key.
			oleStorageKey = ResolveStorageKey(ole.OleObjectType);

			if (headerFooter.DocumentObjectType != DocumentObjectType.HeaderFooter)
			{
				this.OleStreams().Add(oleStorageKey, GetObjectStream(ole));
			}
			else if (!this.HeaderFooterOleStreams().ContainsKey(currentOleStorageName))
			{
				this.HeaderFooterOleStreams().Add(currentOleStorageName, new Dictionary<string, Stream>());
				this.HeaderFooterOleStreams()[currentOleStorageName].Add(oleStorageKey, GetObjectStream(ole));
			}
			else
			{
				this.HeaderFooterOleStreams()[currentOleStorageName].Add(oleStorageKey, GetObjectStream(ole));
			}
			oleLinkPath = BookmarkStart.b("", 146) + oleStorageKey;
		}

		// After either branch, an entry pairing the type name with the link path is registered
		// together with the id.
		string oleTypeName = ResolveTypeName(ole.OleObjectType);
		DictionaryEntry oleEntry = new DictionaryEntry(oleTypeName, oleLinkPath);
		AddToTypedCollection(ole, oleGuid, oleEntry);
		ResolveFieldName(ole.ObjectType);
		writer.EndElement();
	}

	/// <summary>
	/// Writes the picture element using the relation id from GetPictureMarkup. It then sets
	/// hasFootnoteParts for a metafile and HasWatermark for any other picture.
	/// </summary>
	private void WritePictureOfOleObject(WelriTec.Fields.DocOleObject ole)
	{
		DocPicture picture = ole.OlePicture;
		string id = GetPictureMarkup(picture, true, ole);
		WritePictureProperties(id, picture, true);
		if (picture.IsMetaFile)
		{
			this.hasFootnoteParts = true;
		}
		else
		{
			this.HasWatermark = true;
		}
	}

	/// <summary>
	/// Writes each attribute only when its value is set: the relation id when it is non-empty, an
	/// empty title for OLE pictures or otherwise the picture title when it is not null, each
	/// non-zero crop, and the chroma key when it is not empty.
	/// </summary>
	private void WritePictureProperties(string relationId, DocPicture picture, bool isOlePicture)
	{
		writer.StartElementInNamespace(BookmarkStart.b("", 221), this.namespaceMap[BookmarkStart.b("", 221)]);

		if (!string.IsNullOrEmpty(relationId))
		{
			writer.WriteEncodedAttribute(BookmarkStart.b("", 221), this.namespaceMap[BookmarkStart.b("", 221)], relationId);
		}

		if (isOlePicture)
		{
			writer.WriteEncodedAttribute(BookmarkStart.b("", 221), this.namespaceMap[BookmarkStart.b("", 221)], "");
		}
		else if (picture.Title != null)
		{
			writer.WriteEncodedAttribute(BookmarkStart.b("", 221), this.namespaceMap[BookmarkStart.b("", 221)], picture.Title);
		}

		// Crop values are scaled by 65536 and given a suffix. For example, a CropFromBottom of
		// 0.25 is written as 16384 followed by that suffix.
		if (picture.CropFromBottom != 0.0f)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 221), (picture.CropFromBottom*65536).ToString() + BookmarkStart.b("", 221));
		}

		if (picture.CropFromTop != 0.0f)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 221), (picture.CropFromTop*65536).ToString() + BookmarkStart.b("", 221));
		}

		if (picture.CropFromLeft != 0.0f)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 221), (picture.CropFromLeft*65536).ToString() + BookmarkStart.b("", 221));
		}

		if (picture.CropFromRight != 0.0f)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 221), (picture.CropFromRight*65536).ToString() + BookmarkStart.b("", 221));
		}

		// Color.IsEmpty is true only for the default Color, so any colour that has been set, black
		// included, is written as hex.
		Color transparent = picture.ChromaKey;
		if (transparent.IsEmpty == false)
		{
			writer.WriteQualifiedAttribute(BookmarkStart.b("", 221), BookmarkStart.b("", 221) + ColorToHex(picture.ChromaKey));
		}
		writer.EndElement();
	}
}
