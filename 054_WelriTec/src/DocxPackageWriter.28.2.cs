/*
 * Copies XML part streams into the package output and gives shape relationship identifiers fresh
 * values. CopyXmlStream replays a stream node by node into the writer field, substituting
 * namespaceMap URIs for known prefixes. ProcessEntries reads a shape container's identifiers,
 * rewrites its content or alternate stream through RewriteXml and CopyElement so that each
 * identifier gets a new value from NextIdentifier, then pairs the old and new identifiers by
 * position. Images are then filed by RegisterPart and GetOwnerContainer into the collection of
 * their owning story, and the other entries set flags such as hasCustomParts and hasFontTable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// The checkRoot test runs before the first Read, so it sees whatever node the reader from
	/// XmlReaderFactory starts on, and a match returns without writing anything.
	/// </summary>
	private void CopyXmlStream(Stream stream, bool checkRoot)
	{
		int key = 7;
		// Rewinding lets the same stream be copied after earlier reads.
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		if (checkRoot && reader.LocalName == BookmarkStart.DecodeText("", key))
			return;
		// Only element, text, significant-whitespace and end-element nodes are copied; all other
		// node kinds are dropped.
		while (reader.Read())
		{
			XmlNodeType nodeType = reader.NodeType;
			if (nodeType == XmlNodeType.Element)
			{
				// A prefix found in namespaceMap takes the mapped URI instead of the one declared
				// in the source.
				if (namespaceMap.ContainsKey(reader.Prefix))
					writer.WriteStartElement(reader.Prefix, reader.LocalName, namespaceMap[reader.Prefix]);
				else
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
				string elementName = reader.LocalName;
				if (reader.HasAttributes)
				{
					while (reader.MoveToNextAttribute())
					{
						// Attributes with this prefix are skipped and not written.
						if (reader.Prefix == BookmarkStart.DecodeText("", key))
							continue;
						if (namespaceMap.ContainsKey(reader.Prefix))
						{
							writer.WriteAttribute(reader.Prefix, reader.LocalName, namespaceMap[reader.Prefix], reader.Value);
						}
						else if (elementName.Equals(BookmarkStart.DecodeText("", key)) && reader.LocalName.Equals(BookmarkStart.DecodeText("", key)))
						{
							writer.WriteAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, ResolveNamespace(reader.Value));
						}
						else
						{
							writer.WriteAttribute(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
						}
					}
				}
				// MoveToElement leaves the attribute so IsEmptyElement describes the element; a
				// self-closing element yields no EndElement node, so its end is written here to
				// keep the writer balanced.
				reader.MoveToElement();
				if (reader.IsEmptyElement)
					writer.WriteEndElement();
			}
			else if (nodeType == XmlNodeType.Text)
			{
				writer.WriteText(reader.Value);
			}
			else if (nodeType == XmlNodeType.SignificantWhitespace)
			{
				writer.WriteWhitespace(reader.Value);
			}
			else if (nodeType == XmlNodeType.EndElement)
			{
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// A null or empty value becomes an empty string; a value with a matching suffix is replaced by
	/// the namespaceMap entry for that key, and any other value is returned as given.
	/// </summary>
	private string ResolveNamespace(string value)
	{
		int key = 19;
		if (string.IsNullOrEmpty(value))
			return string.Empty;
		if (value.EndsWith(BookmarkStart.DecodeText("", key)))
			return namespaceMap[BookmarkStart.DecodeText("", key)];
		if (value.EndsWith(BookmarkStart.DecodeText("", key)))
			return namespaceMap[BookmarkStart.DecodeText("", key)];
		return value;
	}

	/// <summary>
	/// The old identifiers come from ReadBookmarkNames and the new ones are appended by RewriteXml
	/// in document order, so index i pairs them; for example, old ["a","b"] with new ["x","y"] maps
	/// "a" to "x".
	/// </summary>
	private Stream ProcessEntries(ShapeContainer3 container, bool useAlternate)
	{
		int key = 17;
		List<string> newIds = new List<string>();
		List<string> oldIds;
		if (useAlternate)
			oldIds = ReadBookmarkNames(container.GetAlternateStream());
		else
			oldIds = ReadBookmarkNames(container.GetContentStream());
		Stream result;
		if (useAlternate)
			result = RewriteXml(container.GetAlternateStream(), ref newIds);
		else
			result = RewriteXml(container.GetContentStream(), ref newIds);
		// The loop runs to the length of oldIds, so newIds[i] throws ArgumentOutOfRangeException
		// if the rewrite produced fewer identifiers.
		int count = oldIds.Count;
		for (int i = 0; i < count; i++)
		{
			string oldId = oldIds[i];
			string newId = newIds[i];
			// Identifiers found among the images go to RegisterPart; every other identifier must
			// exist in GetEntries().
			if (container.GetImages().ContainsKey(oldId))
			{
				RegisterPart(container, oldId, newId);
				continue;
			}
			DictionaryEntry entry = container.GetEntries()[oldId];
			string entryType = entry.Key.ToString();
			// The cast requires the container to be a ParagraphBase, and it runs for each
			// non-image entry before its type is checked.
			CollectEntryIntoStory((ParagraphBase)container, newId, entry);
			if (entryType == BookmarkStart.DecodeText("", key) || entryType == BookmarkStart.DecodeText("", key))
			{
				AddPrefixedEntry(entryType, entry.Value.ToString());
			}
			else if (entryType == BookmarkStart.DecodeText("", key) || entryType == BookmarkStart.DecodeText("", key))
			{
				hasCustomParts = true;
				// This always receives the content stream, even when useAlternate chose the
				// alternate stream.
				ProcessXmlStream(container.GetContentStream());
			}
			else
			{
				hasFontTable = true;
			}
		}
		return result;
	}

	/// <summary>
	/// The ContainsKey check lets callers pass any identifier; unknown ones are ignored.
	/// </summary>
	private void RegisterPart(ShapeContainer3 container, string oldId, string newId)
	{
		ImageReference image = null;
		if (!container.GetImages().ContainsKey(oldId))
			return;
		image = container.GetImages()[oldId];
		DocumentObject owner = GetOwnerContainer(container);
		// A header or footer is tested first, both as the owner itself and as the owner's owner;
		// footnotes are then split from endnotes by FootnoteType.
		if (owner is HeaderFooter)
		{
			RegisterHeaderFooter(newId, owner as HeaderFooter, image);
		}
		else if (owner.Owner != null && owner.Owner is HeaderFooter)
		{
			RegisterHeaderFooter(newId, owner.Owner as HeaderFooter, image);
		}
		else if (owner is Footnote)
		{
			if ((owner as Footnote).FootnoteType == FootnoteType.Footnote)
				GetFootnoteImages().Add(newId, image);
			else
				GetEndnoteImages().Add(newId, image);
		}
		else if (owner is Comment)
		{
			GetCommentImages().Add(newId, image);
		}
		else
		{
			GetBodyImages().Add(newId, image);
		}
		// An external image sets hasExtraParts and returns, so hasBitmap is set only for embedded
		// images.
		if (image.IsExternal())
		{
			hasExtraParts = true;
			return;
		}
		hasBitmap = true;
	}

	/// <summary>
	/// Starts from the OLE object's paragraph when there is one, climbs from inline content-control
	/// content or a table cell to the enclosing text body, and returns the header or footer when
	/// one is found, otherwise the body's owner. The owner must resolve to a paragraph, or
	/// paragraph.Owner is read through null.
	/// </summary>
	private DocumentObject GetOwnerContainer(ShapeContainer3 container)
	{
		DocumentObject owner = container.Owner;
		Paragraph paragraph = null;
		if (container.Owner is DocOleObject)
			owner = (container.Owner as DocOleObject).OwnerParagraph;
		if (owner.DocumentObjectType == DocumentObjectType.SDTInlineContent)
			paragraph = owner.Owner.Owner as Paragraph;
		else if (owner.DocumentObjectType == DocumentObjectType.Paragraph)
			paragraph = owner as Paragraph;
		TableCell cell = paragraph.Owner as TableCell;
		DocumentObject body;
		if (cell == null)
			body = paragraph.Owner;
		else
			body = cell.OwnerRow.OwnerTable.OwnerTextBody;
		DocumentObject bodyOwner = body.Owner;
		HeaderFooter headerFooter;
		if (bodyOwner is TextBox && (bodyOwner as TextBox).OwnerParagraph != null)
			headerFooter = (bodyOwner as TextBox).OwnerParagraph.OwnerTextBody as HeaderFooter;
		else
			headerFooter = body as HeaderFooter;
		if (headerFooter == null)
			return bodyOwner;
		return headerFooter;
	}

	/// <summary>
	/// Nothing is stored when FindHeaderFooterKey gives null; the inner dictionary for a key is
	/// created on first use, and a repeated id throws ArgumentException.
	/// </summary>
	private void AddToPartMap(string id, HeaderFooter headerFooter, DictionaryEntry entry)
	{
		Dictionary<string, DictionaryEntry> entries;
		string key = FindHeaderFooterKey(headerFooter);
		if (key == null)
			return;
		if (GetHeaderFooterEntries().ContainsKey(key))
		{
			entries = GetHeaderFooterEntries()[key];
		}
		else
		{
			entries = new Dictionary<string, DictionaryEntry>();
			GetHeaderFooterEntries().Add(key, entries);
		}
		entries.Add(id, entry);
	}

	private Stream RewriteXml(Stream stream, ref List<string> ids)
	{
		stream.Position = 0L;
		XmlReader reader = XmlReaderFactory.CreateReader(stream);
		// The capacity is taken from the input length, and the result is left positioned after the
		// written bytes, so readers must rewind it.
		MemoryStream output = new MemoryStream((int)stream.Length);
		XmlWriter xmlWriter = XmlReaderFactory.CreateWriter(output, Encoding.UTF8);
		while (reader.Read())
		{
			XmlNodeType type = reader.NodeType;
			if (type == XmlNodeType.SignificantWhitespace)
			{
				xmlWriter.WriteWhitespace(reader.Value);
			}
			else if (type == XmlNodeType.EndElement)
			{
				xmlWriter.WriteEndElement();
			}
			else if (type == XmlNodeType.Element)
			{
				//Write start element
				xmlWriter.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);

				//Write element attributes
				CopyElement(reader, xmlWriter, ref ids);
				reader.MoveToElement();
				//Check for empty element
				if (reader.IsEmptyElement)
				{
					//If there is an empty element, write the end tag
					xmlWriter.WriteEndElement();
				}
			}
			else if (type == XmlNodeType.Text)
			{
				// WriteString escapes the text again when it is written.
				xmlWriter.WriteString(reader.Value);
			}
		}
		xmlWriter.Flush();
		output.Flush();
		return output;
	}

	/// <summary>
	/// The listed element names go to dedicated handlers; all other elements have their attributes
	/// copied verbatim. Every path leaves the reader on an attribute, which is why RewriteXml calls
	/// MoveToElement.
	/// </summary>
	private void CopyElement(XmlReader reader, XmlWriter xmlWriter, ref List<string> ids)
	{
		int key = 11;
		if (reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key)
			|| reader.LocalName == BookmarkStart.DecodeText("", key))
		{
			CopyAttributes(reader, xmlWriter, ref ids);
			return;
		}
		if (reader.LocalName == BookmarkStart.DecodeText("", key))
		{
			CopyAttributesWithReplacement(reader, xmlWriter, ref ids);
			return;
		}
		if (reader.LocalName == BookmarkStart.DecodeText("", key))
		{
			CopyAttributesTracked(reader, xmlWriter, ref ids);
			return;
		}
		if (reader.LocalName == BookmarkStart.DecodeText("", key))
		{
			CopyAttributesWithNumbering(reader, xmlWriter);
			return;
		}
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
		}
	}

	private void CopyAttributes(XmlReader reader, XmlWriter xmlWriter, ref List<string> ids)
	{
		int key = 6;
		for (int i = 0; i < reader.AttributeCount; i++)
		{
			reader.MoveToAttribute(i);
			string name = reader.LocalName;
			// Each non-empty matching attribute gets a new identifier, which is appended to ids in
			// document order. Empty values are copied and do not take a slot.
			if (name != null && (name == BookmarkStart.DecodeText("", key) || name == BookmarkStart.DecodeText("", key)))
			{
				if (reader.Value != null && reader.Value.Length > 0)
				{
					string newId = NextIdentifier();
					xmlWriter.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, newId);
					ids.Add(newId);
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
}
