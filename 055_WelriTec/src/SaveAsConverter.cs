/*
 * Copies an XML part while giving selected identifier attributes fresh values, and writes pictures
 * and OLE objects during conversion. FilterXml streams the input's nodes into a new UTF-8 memory
 * stream and drops declarations, processing instructions and comments. For each element,
 * WriteElementAttributes picks an attribute helper by the element's local name. The helpers
 * replace non-empty matching values with values from NextFormattedId or NextBookmarkNumber, and
 * each formatted ID is also appended to the caller's XPaths list. WriteOleObject pushes an embed
 * field on the shared field stack and writes nested elements through the shared xmlWriter.
 */
using System.Xml;
using System;
using System.Collections;
using System.Text;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Fields;

using System.IO;
using WelriTec.Documents;

internal partial class SaveAsConverter : IDisposable
{
	#region Copy Tags

	/// <summary>
	/// The input must be seekable, because its Position is reset to 0 and its Length sets the
	/// starting capacity of the output stream.
	/// </summary>
	Stream FilterXml(Stream istream, ref List<string> XPaths)
	{
		XmlReader reader;
		XmlWriter writer;

		istream.Position = 0;

		reader = XmlFactory.CreateReader(istream);
		MemoryStream mstream = new MemoryStream((int)istream.Length);
		writer = XmlFactory.CreateWriter(mstream, Encoding.UTF8);

		while (reader.Read())
		{
			switch (reader.NodeType)
			{

				case XmlNodeType.Element:
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					WriteElementAttributes(reader, writer, ref XPaths);
					// Attribute copying leaves the reader on an attribute, so this moves it back
					// to the element; otherwise IsEmptyElement would be read from the attribute
					// node.
					reader.MoveToElement();

					// A non-empty element stays open until its EndElement node arrives, which
					// keeps the writer's nesting in step with the reader's.
					if (!reader.IsEmptyElement)
						continue;
					// An empty element yields no end node, so it is closed here.
					writer.WriteEndElement();

					continue;
				case XmlNodeType.Text:
					writer.WriteString(reader.Value);
					break;
				case XmlNodeType.XmlDeclaration:
				case XmlNodeType.ProcessingInstruction:
					break;
				case XmlNodeType.Comment:
					break;
				case XmlNodeType.EndElement:
					writer.WriteEndElement();
					break;

				// Only significant whitespace is kept; node types not listed here, such as plain
				// Whitespace, fall through the switch and are not written.
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;
			}
		}

		writer.Flush();
		mstream.Flush();

		return mstream;
	}

	/// <summary>
	/// The first group of element names, the next three single names and all other elements each
	/// take a different path; other elements get every attribute copied unchanged.
	/// </summary>
	void WriteElementAttributes(XmlReader reader, XmlWriter writer, ref List<string> XPaths)
	{
		if (reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2)
			|| reader.LocalName == BookmarkStart.b("", 2))
		{
			WriteGeneratedAttributes(reader, writer, ref XPaths);
			return;
		}

		if (reader.LocalName == BookmarkStart.b("", 2))
		{
			WriteAttributesUntilEnd(reader, writer, ref XPaths);
			return;
		}

		if (reader.LocalName == BookmarkStart.b("", 2))
		{
			WriteAttributesWithValues(reader, writer, ref XPaths);
			return;
		}

		if (reader.LocalName == BookmarkStart.b("", 2))
		{
			WriteNumberedAttributes(reader, writer);
			return;
		}

		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);

			writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	/// <summary>
	/// A matching attribute with a non-empty value gets a fresh NextFormattedId value, which is
	/// also appended to XPaths; empty or unmatched attributes are copied as read. For example, two
	/// matching non-empty attributes on one element use two IDs and add two list entries.
	/// </summary>
	void WriteGeneratedAttributes(XmlReader reader, XmlWriter writer, ref List<string> XPaths)
	{
		string str;

		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);

			if ((str = reader.LocalName) != null)
			{
				if (str == BookmarkStart.b("", 10) || str == BookmarkStart.b("", 10))
				{
					if (reader.Value != null)
						if (reader.Value.Length > 0)
						{
							string s = NextFormattedId();
							writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, s);
							XPaths.Add(s);

							continue;
						}
				}
			}

			writer.WriteAttributeString(
				reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	/// <summary>
	/// Same scheme as WriteGeneratedAttributes, but with a single matched attribute name.
	/// </summary>
	void WriteAttributesUntilEnd(XmlReader reader, XmlWriter writer, ref List<string> XPaths)
	{
		string str;

		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);

			if ((str = reader.LocalName) != null)
			{
				if (str == BookmarkStart.b("", 12))
				{
					if (reader.Value != null)
						if (reader.Value.Length > 0)
						{
							string xpath = NextFormattedId();
							writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, xpath);
							XPaths.Add(xpath);

							continue;
						}
				}
			}

			writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	/// <summary>
	/// Same scheme again, with four candidate attribute names.
	/// </summary>
	void WriteAttributesWithValues(XmlReader reader, XmlWriter writer, ref List<string> XPaths)
	{
		string str;

		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);

			if ((str = reader.LocalName) != null)
			{
				if (str == BookmarkStart.b("", 11)
					|| str == BookmarkStart.b("", 11)
					|| str == BookmarkStart.b("", 11)
					|| str == BookmarkStart.b("", 11))
				{
					if (reader.Value != null)
						if (reader.Value.Length > 0)
						{
							string xpath = NextFormattedId();
							writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, xpath);
							XPaths.Add(xpath);

							continue;
						}
				}
			}

			writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	/// <summary>
	/// A matching non-empty value becomes the decimal text of NextBookmarkNumber; unlike the other
	/// helpers, nothing is added to a list.
	/// </summary>
	void WriteNumberedAttributes(XmlReader reader, XmlWriter writer)
	{
		string str;

		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);

			if ((str = reader.LocalName) != null)
			{
				if (str == BookmarkStart.b("", 0))
				{
					if (reader.Value != null)
						if (reader.Value.Length > 0)
						{
							int number = NextBookmarkNumber();
							string xpath = number.ToString();
							writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, xpath);

							continue;
						}
				}
			}

			writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	/// <summary>
	/// Works on a loaded DOM node instead of a reader. Each of four fixed name and namespace
	/// lookups that finds an attribute has its value overwritten in place with a new formatted ID,
	/// which also goes into XPaths. A missing attribute uses no ID.
	/// </summary>
	void CollectAttributeValues(XmlNode node, List<string> XPaths)
	{
		XmlAttribute attrib;

		for (int i = 0; i < 4; i++)
		{
			attrib = null;

			switch (i)
			{

				case 0:
					attrib = node.Attributes[BookmarkStart.b("", 17), BookmarkStart.b("", 17)];


					break;
				case 1:
					attrib = node.Attributes[BookmarkStart.b("", 17), BookmarkStart.b("", 17)];

					break;
				case 2:
					attrib = node.Attributes[BookmarkStart.b("", 17), BookmarkStart.b("", 17)];

					break;
				case 3:
					attrib = node.Attributes[BookmarkStart.b("", 17), BookmarkStart.b("", 17)];

					break;


			}


			if (attrib == null)
				continue;


			attrib.Value = NextFormattedId();
			XPaths.Add(attrib.Value);
		}
	}

	/// <summary>
	/// Adds the prefixed value to one of two ID collections, chosen by name; a name that matches
	/// neither test is ignored.
	/// </summary>
	void AddRelationship(string name, string val)
	{
		if (name == BookmarkStart.b("", 9))
		{
			GetRelationshipIds().Add(BookmarkStart.b("", 9) + val);
			return;
		}

		if (name == BookmarkStart.b("", 9))
		{
			GetPendingRelationshipIds().Add(BookmarkStart.b("", 9) + val);
		}
	}

	#endregion


	#region Pictures

	/// <summary>
	/// Turns a relationship id into a picture from the package's image folder. Returns null when
	/// there is no DocxPackage, when the folder is not found, or when the derived item path is not
	/// among its items.
	/// </summary>
	DocPicture FindPicture(string id, XmlParagraph main)
	{
		string path;
		ContentFolder entry;

		if (main.Document.DocxPackage != null)
		{
			DictionaryEntry od;

			od = main.GetRelationships()[id];

			path = od.Value.ToString();
			// Removes every occurrence of a fixed substring from the relationship target, because
			// the result is looked up as a key among the folder's items.
			path = path.Replace(BookmarkStart.b("", 1), null);
			entry = main.Document.DocxPackage.FindImageFromPath(BookmarkStart.b("", 1));


			if (entry != null)
			{
				if (entry.GetItems().ContainsKey(path))
				{
					return CreatePictureFromStream(entry.GetItems()[path]);
				}
			}

			return null;
		}
		else
		{
			return null;
		}
	}

	/// <summary>
	/// Rewinds the entry's stream, copies it into a byte array of its length, and loads that array
	/// into a new DocPicture for the converter's document.
	/// </summary>
	DocPicture CreatePictureFromStream(BookmarkEntry image)
	{
		int l = (int)image.GetStream().Length;
		byte[] data = new byte[l];
		image.GetStream().Position = 0;
		image.GetStream().Read(data, 0, l);


		DocPicture docimage = new DocPicture(document);
		docimage.LoadImage(data);
		return docimage;
	}

	#endregion

	#region OLE objects

	/// <summary>
	/// If an XML item is already attached, it is given the object's owner and written directly. An
	/// embedded object without a container, or any object without a picture, writes nothing.
	/// Otherwise the method pushes a field, opens elements and writes the picture and the object.
	/// </summary>
	void WriteOleObject(DocOleObject oleObject)
	{
		if (oleObject.OleXmlItem != null)
		{
			((OwnerHolder)oleObject.OleXmlItem).SetOwner(oleObject.Owner);
			WriteItem(oleObject.OleXmlItem);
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

		Field field = new Field(document);
		field.Type = FieldType.FieldEmbed;
		GetFieldStack().Push(field);
		// The pushed field is still on the shared stack when this method returns.
		hasOleEmbedded = true;

		xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));

		// The shape id is this prefix followed by NextHyperlinkNumber; number 7, for example,
		// gives the prefix plus "7". It is written as an attribute and also passed to the object
		// writer, so both refer to the same shape.
		string idPrefix = BookmarkStart.b("", 6);
		int number = NextHyperlinkNumber();
		string shapeId = string.Concat(idPrefix, number.ToString());
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), shapeId);
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6));

		string size = FormatPictureSize(oleObject.OlePicture);
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), size);
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), "");

		WriteOlePicture(oleObject);
		// Closes only the innermost of the three opened elements. The object is written inside the
		// second element, and the last two WriteEndElement calls close the remaining two.
		xmlWriter.WriteEndElement();

		WriteOleObject(oleObject, shapeId);
		xmlWriter.WriteEndElement();
		xmlWriter.WriteEndElement();
	}

	#endregion
}
