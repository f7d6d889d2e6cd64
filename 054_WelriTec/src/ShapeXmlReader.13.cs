/*
 * Reads table-grid and hyperlink-field markup from an XmlReader into the document model, and
 * places new tables under the current owner object. ReadTableGrid turns width attributes into
 * running column offsets. ReadHyperlinkField builds a hyperlink Field, resolves a relationship id
 * through ResolveEntry, appends a separator mark, then reads the result runs through
 * ReadFieldContent and closes the field with an end mark. GetOrCreateTable, RemoveChildItem and
 * TrackRangeObject keep the range of the field returned by PeekField in step with the items they
 * add or remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

internal partial class ShapeXmlReader : IDisposable
{
	private void ReadTableGrid(XmlReader reader, Table table, bool isTracked)
	{
		if (reader.LocalName != ClipboardData.b("", 4) && reader.LocalName != ClipboardData.b("", 4))
		{
			throw new XmlException(ClipboardData.b("", 4));
		}
		string localName = reader.LocalName;
		bool skipRead = false;
		// The chosen list must already hold a base offset, because each width is added to the last
		// entry. For example, with grid [0] and widths 100 then 200, grid becomes [0, 100, 300]
		// and _ColumnWidths becomes [100, 200].
		List<float> grid = isTracked ? table.TrackTableGrid : table.TableGrid;
		reader.Read();
		SkipWhitespace(reader);
		// The loop stops at any end element, and also at any node whose local name equals the
		// starting element's name.
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName)
		{
			skipRead = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName;
				if (name != null)
				{
					if (name == ClipboardData.b("", 4))
					{
						string width = reader.GetAttribute(ClipboardData.b("", 4), ClipboardData.b("", 4));
						if (!string.IsNullOrEmpty(width))
						{
							// On an empty list this index throws. float.Parse uses the current
							// culture and throws on text it cannot parse.
							float last = grid[grid.Count - 1];
							grid.Add(float.Parse(width) + last);
							table._ColumnWidths.Add(float.Parse(width));
						}
					}
					else if (name == ClipboardData.b("", 4))
					{
						// Seeds the tracked grid with 0 so that the nested call has a base offset.
						// The recursion stops on the nested end element, and the Read below then
						// moves past it.
						table.TrackTableGrid.Add(0f);
						ReadTableGrid(reader, table, true);
					}
				}
				if (!skipRead)
				{
					reader.Read();
				}
			}
			else
			{
				reader.Read();
			}
			SkipWhitespace(reader);
		}
	}

	private ITable GetOrCreateTable(IDocumentObject owner)
	{
		ITable table = null;
		if (owner is HeaderFooter)
		{
			table = (owner as HeaderFooter).AddTable();
		}
		else if (owner is Footnote)
		{
			table = (owner as Footnote).TextBody.AddTable();
		}
		else if (owner is Comment)
		{
			table = (owner as Comment).Body.AddTable();
		}
		else if (owner is StructureDocumentTag)
		{
			table = (owner as StructureDocumentTag).SDTContent.AddTable();
		}
		else
		{
			table = document.LastSection.AddTable();
		}
		// Only the first table created while the field is not yet a range marks it as a range and
		// records the table in it.
		if (PeekField() != null && !PeekField().IsFieldRange)
		{
			PeekField().IsFieldRange = true;
			TrackRangeObject(table as Table);
		}
		return table;
	}

	private void RemoveChildItem(IDocumentObject owner, IDocumentObject item)
	{
		if (owner is HeaderFooter && (owner as HeaderFooter).Items.Contains(item))
		{
			(owner as HeaderFooter).Items.Remove(item);
		}
		else if (owner is Footnote && (owner as Footnote).TextBody.Items.Contains(item))
		{
			(owner as Footnote).TextBody.Items.Remove(item);
		}
		else if (owner is Comment && (owner as Comment).Body.Items.Contains(item))
		{
			(owner as Comment).Body.Items.Remove(item);
		}
		else if (owner is StructureDocumentTag && (owner as StructureDocumentTag).SDTContent.Items.Contains(item))
		{
			(owner as StructureDocumentTag).SDTContent.Items.Remove(item);
		}
		else if (document.LastSection.Body.Items.Contains(item))
		{
			document.LastSection.Body.Items.Remove(item);
		}
		// The item is also removed from the field's range when it is listed there.
		if (PeekField() != null && PeekField().IsFieldRange && PeekField().Range.mru().Contains(item))
		{
			PeekField().Range.mru().Remove(item);
		}
	}

	private void TrackRangeObject(DocumentObject obj)
	{
		PeekField().Range.mru().Add(obj);
	}

	private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection items)
	{
		string relationshipId = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
		string anchor = reader.GetAttribute(ClipboardData.b("", 8), ClipboardData.b("", 8));
		// When neither attribute is present, no field or mark is appended.
		if (relationshipId == null && anchor == null)
		{
			return;
		}
		Field field = new Field(document);
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		if (relationshipId != null)
		{
			DictionaryEntry entry = ResolveEntry(relationshipId);
			// ResolveEntry returns a default entry with a null Key when the id is unknown. A
			// missing entry or a key that does not match stops the method before anything is
			// appended.
			if (entry.Key == null || entry.Key.ToString() != ClipboardData.b("", 8))
			{
				return;
			}
			AppendItem(field, items);
			string target = (string)entry.Value;
			// A target starting with this prefix becomes a bookmark link with the prefix stripped.
			// Any other target is wrapped into the field code text.
			if (target.StartsWith(ClipboardData.b("", 8)))
			{
				hyperlink.Type = HyperlinkType.Bookmark;
				hyperlink.BookmarkName = target.Replace(ClipboardData.b("", 8), string.Empty);
			}
			else
			{
				field.m_fieldValue = ClipboardData.b("", 8) + target.Replace(ClipboardData.b("", 8), ClipboardData.b("", 8)) + ClipboardData.b("", 8);
				// The field is marked local only when options exist and the flag for this
				// relationship id is false.
				if (booleanOptions != null && RelationshipMap.ContainsKey(relationshipId) && !GetBooleanOptions()[relationshipId])
				{
					field.IsLocal = true;
				}
			}
		}
		else
		{
			hyperlink.Type = HyperlinkType.Bookmark;
			hyperlink.BookmarkName = anchor;
			AppendItem(field, items);
		}
		FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
		AppendItem(separator, items);
		field.Separator = separator;
		// The comparison ignores case. When it fails, the field is left with a separator but no
		// End mark.
		if (reader.LocalName.ToLower() == ClipboardData.b("", 8))
		{
			ReadFieldContent(reader, items);
			FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
			AppendItem(end, items);
			field.End = end;
		}
	}

	private DictionaryEntry ResolveEntry(string id)
	{
		DictionaryEntry entry = default(DictionaryEntry);
		// For these clipboard-text prefixes, or for embedded content, the id is looked up in the
		// entries of a package part chosen from the prefix. Otherwise RelationshipMap is used.
		if (ClipboardText.StartsWith(ClipboardData.b("", 14)) || ClipboardText.StartsWith(ClipboardData.b("", 14)) || ClipboardText.StartsWith(ClipboardData.b("", 14)) || isEmbedded)
		{
			string partName = string.Empty;
			if (ClipboardText.StartsWith(ClipboardData.b("", 14)) || ClipboardText.StartsWith(ClipboardData.b("", 14)))
			{
				partName = ClipboardText;
			}
			else if (ClipboardText.StartsWith(ClipboardData.b("", 14)))
			{
				partName = ClipboardData.b("", 14);
			}
			else
			{
				partName = isEmbedded ? ClipboardData.b("", 14) : ClipboardData.b("", 14);
			}
			Dictionary<string, DictionaryEntry> entries = LoadPackageEntries(partName);
			if (entries != null && entries.ContainsKey(id))
			{
				entry = entries[id];
			}
		}
		else if (RelationshipMap.ContainsKey(id))
		{
			entry = RelationshipMap[id];
		}
		return entry;
	}

	private void ReadFieldContent(XmlReader reader, ParagraphItemCollection items)
	{
		reader.MoveToElement();
		if (reader.LocalName != ClipboardData.b("", 15))
		{
			throw new XmlException(ClipboardData.b("", 15));
		}
		// An empty element returns before characterFormat is cleared.
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != ClipboardData.b("", 15))
		{
			string name = reader.LocalName;
			if (name != null)
			{
				if (name == ClipboardData.b("", 15))
				{
					ReadFieldRun(reader, items);
				}
				else if (name == ClipboardData.b("", 15))
				{
					ReadParagraphItems2(reader, items);
				}
			}
			// Each child reader is expected to leave the reader on the child's last node, so this
			// Read moves to the next sibling.
			reader.Read();
			SkipWhitespace(reader);
		}
		// Clears characterFormat so that run formatting from the field result does not carry over
		// to later content.
		characterFormat = null;
	}
}
