/*
 * Builds tables and hyperlink fields of the document model from an XmlReader placed on the
 * matching elements. Shared reader state decides where values go. hasContent and hasRowContext
 * send formatting to the RowFormat obtained through FormatRevision instead of the live table or
 * row format. CurrentField and FieldStack tie new tables and hyperlink fields to the field being
 * read. Ids are resolved through StyleNameIds, Entries or LoadEntries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable {
	/// <summary>
	/// An empty or missing attribute leaves the table untouched. Under hasContent the value is
	/// stored only on the FormatRevision RowFormat. Otherwise attribute 4006 always keeps the raw
	/// text, even when no style is applied.
	/// </summary>
	private void ReadTableStyle(XmlReader reader, Table table) {
		string text = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
		if (string.IsNullOrEmpty(text)) {
			return;
		}

		if (hasContent) {
			(table.TableFormat.FormatRevision.ᜀ() as RowFormat).SetAttr(4006, text);
			return;
		}
		// The id must map to a name in StyleNameIds, and that name must match an existing
		// TableStyle before table.ᜀ is called with it.
		if (StyleNameIds().ContainsKey(text) && document.Styles.FindByName(StyleNameIds()[text], StyleType.TableStyle) != null) {
			table.ᜀ(StyleNameIds()[text]);
		}
		table.TableFormat.SetAttr(4006, text);
	}

	/// <summary>
	/// Returns null for owners that are neither Table nor TableRow. For rows, hasRowContext also
	/// selects the FormatRevision copy; for tables only hasContent does.
	/// </summary>
	private RowFormat GetRowFormat(IDocumentObject owner) {
		RowFormat rowFormat = null;
		Table table = null;
		if (owner is Table) {
			table = owner as Table;
			if (hasContent) {
				rowFormat = table.TableFormat.FormatRevision.ᜀ() as RowFormat;
			} else {
				rowFormat = table.TableFormat;
			}
		} else if (owner is TableRow) {
			table = ((TableRow)owner).OwnerTable;
			if (hasRowContext || hasContent) {
				rowFormat = ((TableRow)owner).RowFormat.FormatRevision.ᜀ() as RowFormat;
			} else {
				rowFormat = ((TableRow)owner).RowFormat;
			}
		}
		return rowFormat;
	}

	/// <summary>
	/// Reads child elements until an end element is reached. Each width child appends a running
	/// offset. For example, a list holding [0] with widths of 2000 and 3000 twips becomes [0, 2000,
	/// 5000].
	/// </summary>
	private void ReadTableGrid(XmlReader reader, Table table, bool isParsingTableGrid) {
		if (reader.LocalName != BookmarkStart.b("", 2) && reader.LocalName != BookmarkStart.b("", 2)) {
			throw new XmlException(BookmarkStart.b("", 2));
		}
		string localName = reader.LocalName;
		bool flag = false;
		// A nested grid fills TrackTableGrid and the main grid fills TableGrid, so the two offset
		// lists never mix.
		List<float> list = isParsingTableGrid ? table.TrackTableGrid : table.TableGrid;
		ArrayList arrayList = (ArrayList)table.TableFormat.ᜀ(5103);
		reader.Read();
		SkipWhitespaceNodes(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != localName) {
			flag = false;
			if (reader.NodeType != XmlNodeType.Element) {
				reader.Read();
				SkipWhitespaceNodes(reader);
				continue;
			}
			string name = reader.LocalName;
			if (name != null) {
				if (name == BookmarkStart.b("", 2)) {
					string text = reader.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
					if (!string.IsNullOrEmpty(text)) {
						// The list must already hold a base offset. For the nested grid, the 0f
						// added before the recursive call supplies it.
						float num4 = list[list.Count - 1];
						int num3 = ParseLengthToTwips(text);
						list.Add(num3 + num4);
						// Raw widths, not running offsets, go into the list held under attribute
						// 5103, and only for the main grid.
						if (!isParsingTableGrid) {
							arrayList.Add(num3);
						}
					}
				} else if (name == BookmarkStart.b("", 2)) {
					table.TrackTableGrid.Add(0f);
					ReadTableGrid(reader, table, isParsingTableGrid: true);
				}
			}
			if (!flag) {
				reader.Read();
			}
			SkipWhitespaceNodes(reader);
		}
	}

	/// <summary>
	/// Appends a new table to the owner's body. Any other owner, null included, puts the table in
	/// the document's last section.
	/// </summary>
	private ITable GetOrCreateTable(IDocumentObject owner) {
		ITable table = null;
		if (owner is HeaderFooter) {
			table = ((HeaderFooter)owner).AddTable();
		} else if (owner is Footnote) {
			table = ((Footnote)owner).TextBody.AddTable();
		} else if (owner is Comment) {
			table = ((Comment)owner).Body.AddTable();
		} else if (owner is StructureDocumentTag) {
			table = ((StructureDocumentTag)owner).SDTContent.AddTable();
		} else {
			table = document.LastSection.AddTable();
		}
		// Only the first table created while a field is open marks it as a range. Once
		// IsFieldRange is set, later tables are not added to the range here.
		if (CurrentField() != null && !CurrentField().IsFieldRange) {
			CurrentField().IsFieldRange = true;
			AppendToRange(table as Table);
		}
		return table;
	}

	/// <summary>
	/// Removes the item from the first container that both matches the owner type and holds it. It
	/// then also drops the item from the open field's range, undoing AppendToRange.
	/// </summary>
	private void RemoveChildItem(IDocumentObject owner, IDocumentObject item) {
		if (owner is HeaderFooter && ((HeaderFooter)owner).Items.Contains(item)) {
			((HeaderFooter)owner).Items.Remove(item);
		} else if (owner is StructureDocumentTag && ((StructureDocumentTag)owner).SDTContent.Items.Contains(item)) {
			((StructureDocumentTag)owner).SDTContent.Items.Remove(item);
		} else if (owner is Footnote && ((Footnote)owner).TextBody.Items.Contains(item)) {
			((Footnote)owner).TextBody.Items.Remove(item);
		} else if (owner is Comment && ((Comment)owner).Body.Items.Contains(item)) {
			((Comment)owner).Body.Items.Remove(item);
		} else if (document.LastSection.Body.Items.Contains(item)) {
			document.LastSection.Body.Items.Remove(item);
		}
		if (CurrentField() != null && CurrentField().IsFieldRange && CurrentField().Range.ᜅ().Contains(item)) {
			CurrentField().Range.ᜅ().Remove(item);
		}
	}

	/// <summary>
	/// Expects CurrentField() to be non-null, as checked by its callers here.
	/// </summary>
	private void AppendToRange(DocumentObject item) {
		CurrentField().Range.ᜅ().Add(item);
	}

	/// <summary>
	/// Returns without creating anything when neither attribute is present. The field is pushed
	/// onto FieldStack before any content is read.
	/// </summary>
	private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection items) {
		string text = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		string text2 = reader.GetAttribute(BookmarkStart.b("", 5), attributeNames[BookmarkStart.b("", 5)]);
		if (text == null && text2 == null) {
			return;
		}
		Field field = new Field(document);
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		FieldStack().Push(field);
		if (text != null) {
			DictionaryEntry item = LookupFieldEntry(text);
			// A key with no entry yields a default DictionaryEntry whose Key is null, so that case
			// also ends here.
			if (item.Key == null || item.Key.ToString() != BookmarkStart.b("", 5)) {
				return;
			}
			AddParagraphItem(field, items);
			string value = (string)item.Value;
			// A value with this prefix becomes a bookmark link, with the prefix stripped. Any
			// other value is wrapped into m_fieldValue and Code.
			if (value.StartsWith(BookmarkStart.b("", 5))) {
				hyperlink.Type = HyperlinkType.Bookmark;
				hyperlink.BookmarkName = value.Replace(BookmarkStart.b("", 5), string.Empty);
			} else {
				field.m_fieldValue = BookmarkStart.b("", 5) + value.Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
				field.Code = BookmarkStart.b("", 5) + field.m_fieldValue;
				// IsLocal is set only when BoolFlags holds false for this id.
				if (boolFlags != null && Entries.ContainsKey(text) && !BoolFlags()[text]) {
					field.IsLocal = true;
				}
			}
		} else {
			hyperlink.Type = HyperlinkType.Bookmark;
			hyperlink.BookmarkName = text2;
			AddParagraphItem(field, items);
		}
		FieldMark item3 = new FieldMark(document, FieldMarkType.FieldSeparator);
		AddParagraphItem(item3, items);
		field.Separator = item3;
		// The end mark is added and the field popped only when the reader sits on this element.
		if (reader.LocalName.ToLower() == BookmarkStart.b("", 5)) {
			ReadFieldContent(reader, items);
			FieldMark item2 = new FieldMark(document, FieldMarkType.FieldEnd);
			AddParagraphItem(item2, items);
			field.End = item2;
			FieldStack().Pop();
		}
	}

	/// <summary>
	/// When a listed prefix matches or isLegacyMode is set, entries come from LoadEntries under a
	/// name picked by prefix. That name is empty when only isLegacyMode applies. Otherwise the
	/// shared Entries map is used. A missing key returns a DictionaryEntry with null Key and Value.
	/// </summary>
	private DictionaryEntry LookupFieldEntry(string key) {
		DictionaryEntry result = default(DictionaryEntry);
		string name = null;
		Dictionary<string, DictionaryEntry> dictionary = null;
		if (elementPrefix.StartsWith(BookmarkStart.b("", 11))
			|| elementPrefix.StartsWith(BookmarkStart.b("", 11))
			|| elementPrefix.StartsWith(BookmarkStart.b("", 11))
			|| isLegacyMode
			|| elementPrefix.StartsWith(BookmarkStart.b("", 11))
			|| elementPrefix.StartsWith(BookmarkStart.b("", 11))) {
			name = string.Empty;
			if (elementPrefix.StartsWith(BookmarkStart.b("", 11)) || elementPrefix.StartsWith(BookmarkStart.b("", 11))) {
				name = elementPrefix;
			} else if (elementPrefix.StartsWith(BookmarkStart.b("", 11))) {
				name = BookmarkStart.b("", 11);
			} else if (elementPrefix.StartsWith(BookmarkStart.b("", 11))) {
				name = BookmarkStart.b("", 11);
			} else if (elementPrefix.StartsWith(BookmarkStart.b("", 11))) {
				name = BookmarkStart.b("", 11);
			}
			dictionary = LoadEntries(name);
			if (dictionary != null && dictionary.ContainsKey(key)) {
				result = dictionary[key];
			}
		} else if (Entries.ContainsKey(key)) {
			result = Entries[key];
		}
		return result;
	}

	/// <summary>
	/// Returns the reader to the element node first, since it may be sitting on an attribute.
	/// </summary>
	private void ReadFieldContent(XmlReader reader, ParagraphItemCollection items) {
		reader.MoveToElement();
		if (reader.LocalName != BookmarkStart.b("", 3)) {
			throw new XmlException(BookmarkStart.b("", 3));
		}
		// An empty element returns before characterFormat is reset.
		if (reader.IsEmptyElement) {
			return;
		}
		reader.Read();
		SkipWhitespaceNodes(reader);
		// Children are sent to ReadField or ReadInlineItem, and any other nodes are skipped. The
		// loop stops at the first node carrying the closing name.
		while (reader.LocalName != BookmarkStart.b("", 3)) {
			string localName = reader.LocalName;
			if (localName != null) {
				if (localName == BookmarkStart.b("", 3)) {
					ReadField(reader, items);
				} else if (localName == BookmarkStart.b("", 3)) {
					ReadInlineItem(reader, items);
				}
			}
			reader.Read();
			SkipWhitespaceNodes(reader);
		}
		characterFormat = null;
	}
}
