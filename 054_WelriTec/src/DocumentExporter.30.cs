/*
 * Copies XML attributes from a reader to a writer, replacing matching non-empty values with fresh
 * ids from NextIdName or numbers from NextSectionNumber, and loads pictures from a package's
 * linked parts. It also writes OLE object and picture-property elements through the shared writer
 * and namespaceMap. WriteOleObject keys embedded objects by storage name in Titles, so a repeat
 * can reuse the earlier relation id instead of adding another stream. Body streams go to Streams,
 * while header/footer streams are grouped per key in NestedStreams.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentExporter : IDisposable
{
	/// <summary>
	/// Writes every attribute of the reader's current node to xmlWriter, substituting a new id for
	/// a matching non-empty value and appending that id to ids; the reader is left positioned on
	/// its last attribute, not on the element.
	/// </summary>
	private void CopyAttributesWithIdCapture(XmlReader reader, XmlWriter xmlWriter, ref List<string> ids)
	{
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string localName = reader.LocalName;
			if (localName == "name" && !string.IsNullOrEmpty(reader.Value))
			{
				string value = NextIdName();
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
				ids.Add(value);
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	private void CopyAttributesAndCollectIds(XmlReader reader, XmlWriter xmlWriter, ref List<string> ids)
	{
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string localName = reader.LocalName;
			bool isIdAttribute = localName == "name" || localName == "name" || localName == "name" || localName == "name";
			if (isIdAttribute && !string.IsNullOrEmpty(reader.Value))
			{
				string value = NextIdName();
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
				ids.Add(value);
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	private void CopyAttributes(XmlReader reader, XmlWriter xmlWriter)
	{
		// Each matching non-empty attribute makes its own NextSectionNumber call, and the number
		// is written as text in place of the old value.
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string localName = reader.LocalName;
			if (localName == "name" && !string.IsNullOrEmpty(reader.Value))
			{
				int number = NextSectionNumber();
				string value = number.ToString();
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, value);
			}
			else
			{
				xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
			}
		}
	}

	/// <summary>
	/// Tries four namespace-qualified lookups on the node; each attribute found is overwritten in
	/// place with a new id, which is also added to values. The loop order 0 to 3 fixes the order of
	/// the ids, whatever order the switch cases appear in.
	/// </summary>
	private void CollectAttributeValues(XmlNode node, List<string> values)
	{
		for (int i = 0; i < 4; i++)
		{
			XmlAttribute xmlAttribute = null;
			switch (i)
			{
			case 3:
				xmlAttribute = node.Attributes["name", namespaceMap["name"]];
				break;
			case 1:
				xmlAttribute = node.Attributes["name", namespaceMap["name"]];
				break;
			case 2:
				xmlAttribute = node.Attributes["name", namespaceMap["name"]];
				break;
			case 0:
				xmlAttribute = node.Attributes["name", namespaceMap["name"]];
				break;
			}
			if (xmlAttribute != null)
			{
				xmlAttribute.Value = NextIdName();
				values.Add(xmlAttribute.Value);
			}
		}
	}

	private void CollectPrefixedValue(string kind, string value)
	{
		if (kind == "name")
		{
			ActiveNames().Add("name" + value);
		}
		else if (kind == "name")
		{
			TrackedNames().Add("name" + value);
		}
	}

	/// <summary>
	/// Returns null when the document has no package, or when the resolved file name is absent from
	/// the package folder.
	/// </summary>
	private DocPicture LoadLinkedPicture(string relationId, ShapeParagraph item)
	{
		if (item.Document.DocxPackage == null)
		{
			return null;
		}
		DictionaryEntry dictionaryEntry = item.ᜂ()[relationId];
		string text = dictionaryEntry.Value.ToString();
		// A null replacement makes String.Replace remove every occurrence.
		text = text.Replace("name", null);
		VirtualFolder folder = item.Document.DocxPackage.ᜁ("name");
		if (folder == null || !folder.Files().ContainsKey(text))
		{
			return null;
		}
		return ReadPictureFromPart(folder.Files()[text]);
	}

	/// <summary>
	/// Copies the whole part stream into memory; rewinding to 0 lets a stream that was already read
	/// be read in full again.
	/// </summary>
	private DocPicture ReadPictureFromPart(PackagePart part)
	{
		int length = (int)part.ᜆ().Length;
		byte[] array = new byte[length];
		part.ᜆ().Position = 0L;
		part.ᜆ().Read(array, 0, length);
		DocPicture docPicture = new DocPicture(document);
		docPicture.LoadImage(array);
		return docPicture;
	}

	private void WriteEmbeddedField(DocOleObject oleObject)
	{
		// An existing XML item is re-parented to the object's owner and written as is, bypassing
		// the field path below.
		if (oleObject.OleXmlItem != null)
		{
			((OwnerHolder)oleObject.OleXmlItem).ᜀ(oleObject.Owner);
			WritePictureElement(oleObject.OleXmlItem);
			return;
		}
		if (oleObject.Container == null && oleObject.LinkType == OleLinkType.Embed)
		{
			return;
		}
		if (oleObject.OlePicture == null)
		{
			return;
		}
		// The embed field goes onto FieldStack and hasEmbeddedField is set before WriteShape runs,
		// so the shape is written with the field already open.
		Field field = new Field(document);
		field.Type = FieldType.FieldEmbed;
		FieldStack().Push(field);
		hasEmbeddedField = true;
		WriteShape(oleObject);
	}

	internal void WriteOleObject(DocOleObject oleObject, string shapeId)
	{
		writer.ᜃ("name", namespaceMap["name"]);
		string linkKind;
		if (oleObject.LinkType == OleLinkType.Embed)
		{
			linkKind = "name";
		}
		else
		{
			linkKind = "name";
		}
		writer.ᜂ("name", linkKind);
		writer.ᜂ("name", oleObject.ObjectType);
		writer.ᜂ("name", shapeId);
		if (!oleObject.DisplayAsIcon)
		{
			writer.ᜂ("name", "name");
		}
		else
		{
			writer.ᜂ("name", "name");
		}
		string relationId = null;
		string key = null;
		// Header/footer content gets a key; body content leaves key null.
		IDocumentObject container = FindAncestorContainer(oleObject);
		if (container.DocumentObjectType == DocumentObjectType.HeaderFooter)
		{
			key = FindHeaderFooterKey(container as HeaderFooter);
		}
		// Example: two embedded body objects share a storage name. The first gets a new relation
		// id, recorded in Titles. The second finds key null and the name in Titles, so it reuses
		// that id, writes no new stream and returns early.
		bool alreadyStored = (key == null || NestedStreams().ContainsKey(key))
			&& Titles().ContainsKey(oleObject.OleStorageName)
			&& oleObject.LinkType == OleLinkType.Embed;
		if (alreadyStored)
		{
			relationId = Titles()[oleObject.OleStorageName];
			writer.ᜂ("name", "name" + oleObject.OleStorageName);
			writer.ᜁ("name", namespaceMap["name"], relationId);
			writer.ᜁ();
			return;
		}
		relationId = NextIdName();
		writer.ᜁ("name", namespaceMap["name"], relationId);
		// Only the first embedded object with a given storage name is recorded; linked objects are
		// never recorded.
		if (!Titles().ContainsKey(oleObject.OleStorageName) && oleObject.LinkType == OleLinkType.Embed)
		{
			Titles().Add(oleObject.OleStorageName, relationId);
		}
		string target = null;
		if (oleObject.LinkType != OleLinkType.Embed)
		{
			writer.ᜂ("name", "name");
			WriteAttributeEntries();
			target = oleObject.LinkPath.Replace("name", "name");
			if (!string.IsNullOrEmpty(target) && !target.Contains("name"))
			{
				target = "name" + target;
			}
		}
		else
		{
			writer.ᜂ("name", "name" + oleObject.OleStorageName);
			string partName = ResolveTypeCode(oleObject.OleObjectType);
			// Body streams share one dictionary, while header/footer streams go into a per-key
			// dictionary that is created on first use.
			if (container.DocumentObjectType != DocumentObjectType.HeaderFooter)
			{
				Streams().Add(partName, CreateOleStream(oleObject));
			}
			else
			{
				if (!NestedStreams().ContainsKey(key))
				{
					NestedStreams().Add(key, new Dictionary<string, Stream>());
				}
				NestedStreams()[key].Add(partName, CreateOleStream(oleObject));
			}
			target = "name" + partName;
		}
		// The relationship pairs the type label with the target, either the adjusted link path or
		// the stream part name, and is registered under the relation id written above.
		string typeLabel = GetOleTypeLabel(oleObject.OleObjectType);
		DictionaryEntry dictionaryEntry = new DictionaryEntry(typeLabel, target);
		RegisterParagraphEntry(oleObject, relationId, dictionaryEntry);
		ResolveKeyword(oleObject.ObjectType);
		writer.ᜁ();
	}

	private void WriteOlePicture(DocOleObject oleObject)
	{
		DocPicture olePicture = oleObject.OlePicture;
		string text = GetPictureKey(olePicture, true, oleObject);
		WritePictureProperties(text, olePicture, true);
		// Records which picture kinds occurred during export.
		if (olePicture.IsMetaFile)
		{
			containsMetaFile = true;
		}
		else
		{
			containsBitmap = true;
		}
	}

	/// <summary>
	/// A key attribute is written only when key is non-empty. OLE pictures get an empty-valued
	/// attribute in place of a title.
	/// </summary>
	private void WritePictureProperties(string key, DocPicture picture, bool isOleObject)
	{
		writer.ᜃ("name", namespaceMap["name"]);
		if (!string.IsNullOrEmpty(key))
		{
			writer.ᜁ("name", namespaceMap["name"], key);
		}
		if (isOleObject)
		{
			writer.ᜁ("name", namespaceMap["name"], "");
		}
		else if (picture.Title != null)
		{
			writer.ᜁ("name", namespaceMap["name"], picture.Title);
		}
		if (picture.CropFromBottom != 0f)
		{
			// Crop fractions are scaled by 65536 and suffixed, e.g. 0.25 becomes 16384; zero crops
			// are omitted.
			float bottom = picture.CropFromBottom * 65536f;
			writer.ᜂ("name", bottom.ToString() + "name");
		}
		if (picture.CropFromTop != 0f)
		{
			float top = picture.CropFromTop * 65536f;
			writer.ᜂ("name", top.ToString() + "name");
		}
		if (picture.CropFromLeft != 0f)
		{
			float left = picture.CropFromLeft * 65536f;
			writer.ᜂ("name", left.ToString() + "name");
		}
		if (picture.CropFromRight != 0f)
		{
			float right = picture.CropFromRight * 65536f;
			writer.ᜂ("name", right.ToString() + "name");
		}
		Color chromaKey = picture.ChromaKey;
		// A chroma key is written only when the color is set.
		if (!chromaKey.IsEmpty)
		{
			writer.ᜂ("name", "name" + ColorToRgbString(picture.ChromaKey));
		}
		writer.ᜁ();
	}
}
