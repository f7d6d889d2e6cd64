/*
 * Builds package parts for headers, footers and related content, and adds each one to the package
 * held in adis. Each writer method creates a new MemoryStream, points the shared writer and
 * namespaceMap fields at it, writes XML, flushes, and then stores the stream under a part path.
 * WriteHeaderFooterPart writes a part body first and then its relationships part through
 * WriteNamedParts. WriteNamedPart writes a node, then reads hyperlink lists from the node's target
 * parts and copies the items they point to into the package.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Searches rows, then cells, then cell items in order, and returns the first Paragraph found.
	/// If there is none and the table has rows, it adds a new paragraph to the first cell of the
	/// first row, so the call can change the table. A table with no rows gives null.
	/// </summary>
	private Paragraph GetTableParagraph(Table table)
	{
		foreach (TableRow row in table.Rows)
		{
			foreach (TableCell cell in row.Cells)
			{
				foreach (BodyRegion item in cell.Items)
				{
					if (item is Paragraph)
					{
						return item as Paragraph;
					}
				}
			}
		}
		if (table.Rows.Count <= 0)
		{
			return null;
		}
		return table.Rows[0].Cells[0].AddParagraph();
	}

	private void WriteHeaderFooterPart(HeaderFooter headerFooter, string folder, string partPath, string relationshipsPath)
	{
		// The writer and namespaceMap fields are shared, so any part that was being written before
		// this call is replaced here.
		this.namespaceMap = this.adit.DocxNameSpace.GetXmlNameSpace()[ColumnCollection.b("", 4)];
		MemoryStream stream = new MemoryStream();
		this.writer = this.CreateXmlWriter(stream);
		this.writer.WriteStartElement(ColumnCollection.b("", 4), ColumnCollection.b("", 4), this.namespaceMap[ColumnCollection.b("", 4)]);
		// Twelve attribute calls with a null prefix namespace declare the namespace mappings on
		// the root element before any body content is written.
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.writer.WriteAttributeString(ColumnCollection.b("", 4), ColumnCollection.b("", 4), null, this.namespaceMap[ColumnCollection.b("", 4)]);
		this.WriteBodyRegions(headerFooter.Items, true);
		this.writer.WriteEndElement();
		this.writer.Flush();
		// The part is added before its relationships part, which WriteNamedParts builds in a
		// separate stream.
		this.adis.AddFile(partPath, stream, false, FileAttributes.Archive);
		this.WriteNamedParts(folder, relationshipsPath);
	}

	private void WriteNamedParts(string folder, string path)
	{
		// A folder with neither parts nor relations produces no file, even if it has pictures,
		// embeddings or links.
		bool hasParts = this.EnsurePartsByFolder().ContainsKey(folder);
		bool hasRelations = this.GetRelationsByFolder().ContainsKey(folder);
		bool hasPictures = this.GetPicturesByFolder().ContainsKey(folder);
		if (!hasParts && !hasRelations)
		{
			return;
		}
		this.namespaceMap = this.adit.DocxNameSpace.GetXmlNameSpace()[ColumnCollection.b("", 8)];
		MemoryStream stream = new MemoryStream();
		this.writer = this.CreateXmlWriter(stream);
		this.writer.WriteStartElement(ColumnCollection.b("", 8), this.namespaceMap[ColumnCollection.b("", 8)]);
		// Entries are written in a fixed order: parts, relations, pictures, embedded files, then
		// links.
		if (hasParts)
		{
			this.WriteEntries(stream, this.EnsurePartsByFolder()[folder]);
		}
		if (hasRelations)
		{
			this.WriteEntries2(stream, this.GetRelationsByFolder()[folder]);
		}
		if (hasPictures)
		{
			this.WriteEntries(stream, this.GetPicturesByFolder()[folder]);
		}
		if (this.GetEmbeddingsByFolder().ContainsKey(folder))
		{
			this.WriteEmbeddedFiles(this.GetEmbeddingsByFolder()[folder]);
		}
		if (this.GetLinksByFolder().ContainsKey(folder))
		{
			this.WriteEntries2(stream, this.GetLinksByFolder()[folder]);
		}
		this.writer.WriteEndElement();
		this.writer.Flush();
		this.adis.AddFile(path, stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// Each value pairs its Key, used as the href, with its Value, used as the description, under
	/// the relationship id held in the dictionary key.
	/// </summary>
	private void WriteEntries2(MemoryStream stream, Dictionary<string, DictionaryEntry> lnkEntries)
	{
		foreach (KeyValuePair<string, DictionaryEntry> pair in lnkEntries)
		{
			string relId = pair.Key;
			DictionaryEntry dictionaryEntry = pair.Value;
			string hrefUrl = (string) dictionaryEntry.Key;
			string description = (string) dictionaryEntry.Value;
			this.WriteRelationship(stream, relId, hrefUrl, description);
		}
	}

	/// <summary>
	/// Returns true only for a paragraph of 1 to 4 items whose first item is a page Field and whose
	/// last item is an end FieldMark. For example, [Field(Page), run, FieldMark(End)] gives true,
	/// while the same pattern with 5 items gives false. Tables and structured document tags always
	/// give false.
	/// </summary>
	private bool IsPageFieldResult(BodyRegion region)
	{
		bool result = false;
		if (region is Table)
		{
			return result;
		}
		if (region is StructureDocumentTag)
		{
			return result;
		}
		Paragraph paragraph = region as Paragraph;
		if (paragraph.Items.Count > 0 && paragraph.Items.Count <= 4)
		{
			Field field = paragraph.Items[0] as Field;
			FieldMark mark = paragraph.Items[paragraph.Items.Count - 1] as FieldMark;
			if (field != null && mark != null && field.Type == FieldType.FieldPage && mark.Type == FieldMarkType.FieldEnd)
			{
				result = true;
			}
		}
		return result;
	}

	private void WriteFooterContent(PartContainer container)
	{
		this.WriteNamedPart(container, ColumnCollection.b("", 12));
	}

	private void WriteStylesPart(PartContainer container)
	{
		this.WriteNamedPart(container, ColumnCollection.b("", 2));
	}

	private void WriteNumberingPart(PartContainer container)
	{
		this.WriteNamedPart(container, ColumnCollection.b("", 11));
	}

	/// <summary>
	/// Does nothing if the container is null or has no node with the given name. The relationship
	/// scan runs only when the node has target package parts.
	/// </summary>
	private void WriteNamedPart(PartContainer container, string name)
	{
		if (container == null)
		{
			return;
		}
		ContentNode node = container.GetNode(name);
		if (node == null)
		{
			return;
		}
		this.WritePart(node, ColumnCollection.b("", 15));
		if (node.GetTargetPackageParts().Count <= 0)
		{
			return;
		}
		this.WriteContentParts(container, node);
	}

	private void WriteContentParts(PartContainer container, ContentNode node)
	{
		XmlReader reader = null;
		Dictionary<string, DictionaryEntry> lnkEntries = null;
		foreach (string current in node.GetTargetPackageParts().Keys)
		{
			PartReference packagePart = node.GetTargetPackageParts()[current];
			// Null or empty streams are skipped. The position is reset because the stream may
			// already have been read to its end.
			if (null == packagePart.GetStream() || packagePart.GetStream().Length <= 0L)
			{
				continue;
			}
			packagePart.GetStream().Position = 0L;
			reader = XmlReader.Create(packagePart.GetStream());
			// A new dictionary is used for each part, so a relationship id that is repeated across
			// parts does not collide.
			lnkEntries = new Dictionary<string, DictionaryEntry>();
			this.ReadRelationships(reader, lnkEntries);
			if (lnkEntries.Count > 0)
			{
				this.WriteRelationships(container, lnkEntries);
			}
		}
	}

	private void WriteRelationships(PartContainer container, Dictionary<string, DictionaryEntry> lnkEntries)
	{
		ContentItem item = null;
		foreach (DictionaryEntry dictionaryEntry in lnkEntries.Values)
		{
			// The url read from the hyperlink list, stored as the entry Value, is used as the
			// package target path.
			string target = (string) dictionaryEntry.Value;
			if (target.IndexOf(ColumnCollection.b("", 8)) != -1)
			{
				continue;
			}
			target = target.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
			item = container.GetItem(target);
			// The item is copied only if the container has it and the package has no entry with
			// that path yet, so a path that is shared is added once.
			if (item != null && this.adis.FindEntry(target) < 0)
			{
				this.adis.AddFile(target, item.GetStream() as MemoryStream, false, FileAttributes.Archive);
			}
			if (target.IndexOf(ColumnCollection.b("", 8)) != -1)
			{
				this.hasChanges = true;
				this.changeCount++;
			}
		}
	}

	private void ReadRelationships(XmlReader reader, Dictionary<string, DictionaryEntry> lnkEntries)
	{
		string id = null;
		string url = null;
		string reference = null;
		reader.MoveToContent();
		// Any root other than hyperlinks is consumed whole and adds no entries.
		if (reader.LocalName != "hyperlinks")
		{
			reader.ReadInnerXml();
			return;
		}
		do
		{
			if (!reader.Read())
			{
				break;
			}
			// The loop reads nodes until the end of the stream or until it reaches a node named
			// hyperlinks again. A node counts only if it has all three attributes. Each entry
			// stores ref as its Key and url as its Value. A duplicate id makes Dictionary.Add
			// throw.
			id = reader.GetAttribute("id");
			url = reader.GetAttribute("url");
			reference = reader.GetAttribute("ref");
			if (id != null && url != null && reference != null)
			{
				DictionaryEntry entry = new DictionaryEntry(reference, url);
				lnkEntries.Add(id, entry);
			}
		}
		while (reader.LocalName != "hyperlinks");
	}

	private void WriteOptionalPart(PartContainer container)
	{
		if (container == null)
		{
			return;
		}
		// The cast throws InvalidCastException if the container is not a ContentNode. Unlike
		// WriteNamedPart, this passes null as the second argument.
		this.WritePart((ContentNode) container, null);
	}
}
