/*
 * Reads field, bookmark and permission markers from XML and turns them into paragraph items of the
 * document being built. A field becomes a start item, then separator, result and end marks, and
 * its children are read between them. Bookmark and permission starts go into lookup tables keyed
 * by id, so that a later end marker can find its start. When no target paragraph exists yet,
 * starts and ends are parked in side tables (bookmarkStarts, names, permissionStarts,
 * permissionEnds) instead of being added to items. Shared state includes the characterFormat
 * applied to new runs, the field stack and fieldCharType.
 */
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using System;
using System.Collections.Generic;
using WelriTec;

/// <summary>
/// Summary description for XmlParaItemsReader.
/// </summary>
internal partial class XmlParaItemsReader : IDisposable
{
	/// <summary>
	/// Parse Field
	/// </summary>
	bool GetField(System.Xml.XmlReader reader, ParagraphItemCollection items)
	{
		WelriTec.Fields.Field field = null;
		Paragraph p = null;
		string strBookmarkName;
		int bmid = 10;

		bool useResultRunSettings = false;

		IStructureDocument structureDocument = null;

		TextRange trRes = null;
		// When this attribute is absent or empty, the element's inner XML is decoded and used as
		// the field code instead.
		strBookmarkName = reader.GetAttribute(BookmarkStart.b("", bmid), namespaceUris[BookmarkStart.b("", bmid)]);
		if (string.IsNullOrEmpty(strBookmarkName))
			strBookmarkName = DecodeEscapes(reader.ReadInnerXml());
		// The field is appended before its separator, result and end marks, so items keeps the
		// order start, separator, result, end.
		field = CreateField(strBookmarkName);
		field.ParseFieldCode(field.Code);
		if (characterFormat != null)
			field.ApplyCharacterFormat(characterFormat);
		AppendItem(field, items);

		// An empty element has no result content, so false is returned here while every other path
		// returns true.
		if (reader.IsEmptyElement)
		{
			FieldType fieldType = field.Type;
			// Page and page-count fields still get a separator, an empty result run and an end
			// mark, so they have a result slot to fill later.
			if (fieldType == FieldType.FieldNumPages || fieldType == FieldType.FieldPage)
			{
				FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
				AppendItem(separator, items);
				field.Separator = separator;
				TextRange tr = new TextRange(document);
				tr.ApplyCharacterFormat(characterFormat);
				AppendItem(tr, items);
				FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
				AppendItem(end, items);
				field.End = end;
			}
			return false;
		}

		// Merge fields get no separator or end mark here; their children are read straight into
		// items while the field sits on the field stack as a simple field.
		if (field.Type == FieldType.FieldMergeField)
		{
			// Push and Pop must stay paired, and fieldCharType is reset to Unknown afterwards so
			// that later runs are not treated as part of this field.
			FieldStack().Push(field);
			fieldCharType = FieldCharType.SimpleField;
			reader.Read();
			// The loop runs until the reader reaches an element with the closing local name.
			// SkipToElement moves past non-element nodes after each Read.
			while (reader.LocalName != BookmarkStart.b("", bmid))
			{
				ReadParagraphItem(reader, items);
				reader.Read();
				SkipToElement(reader);
			}
			FieldStack().Pop();
			fieldCharType = FieldCharType.Unknown;
			return true;
		}

		// For this field type the children go into a scratch paragraph that is never added to
		// items; only its text is kept, as both the formatting string and the field text.
		if (field.Type == FieldType.FieldNext)
		{
			p = new Paragraph(document);
			FieldStack().Push(field);
			fieldCharType = FieldCharType.SimpleField;
			reader.Read();
			while (reader.LocalName != BookmarkStart.b("", bmid))
			{
				ReadParagraphItem(reader, p.Items);
				reader.Read();
				SkipToElement(reader);
			}
			field.m_formattingString = p.Text;
			field.Text = p.Text;
			FieldStack().Pop();
			fieldCharType = FieldCharType.Unknown;
			return true;
		}

		// All other field types get a real separator mark, and the result items read below follow
		// it.
		FieldMark fieldSeparator = new FieldMark(document, FieldMarkType.FieldSeparator);
		AppendItem(fieldSeparator, items);
		field.Separator = fieldSeparator;
		useResultRunSettings = false;
		reader.Read();
		while (reader.LocalName != BookmarkStart.b("", bmid) && reader.LocalName != BookmarkStart.b("", bmid))
		{
			if (reader.LocalName == BookmarkStart.b("", bmid))
			{
				structureDocument = new StructureDocumentTagInline(document);
				AppendItem(structureDocument as ParagraphBase, items);
				if (items.OwnerBase is Paragraph)
					(items.OwnerBase as Paragraph).kqv = true;
				ReadInlineSdt(reader, structureDocument as StructureDocumentTagInline);
			}
			else
			{
				ReadParagraphItem(reader, items);
			}
			reader.Read();
			SkipToElement(reader);
			// This flag records that at least one child was read as the field result.
			useResultRunSettings = true;
		}
		// With no child content the result would be empty, so an empty run carrying the current
		// character format is added between the separator and the end mark.
		if (!useResultRunSettings)
		{
			trRes = new TextRange(document);
			if (characterFormat != null)
				trRes.ApplyCharacterFormat(characterFormat);
			AppendItem(trRes, items);
		}
		FieldMark end_1 = new FieldMark(document, FieldMarkType.FieldEnd);
		AppendItem(end_1, items);
		field.End = end_1;
		return true;
	}

	/// <summary>
	/// Parse BookmarkEnd
	/// </summary>
	void GetBookmarkEnd(System.Xml.XmlReader reader, ParagraphItemCollection items)
	{
		string strBookmarkName = reader.GetAttribute(BookmarkStart.b("",18),namespaceUris[BookmarkStart.b("",18)]);
		// An end whose id has no registered start is ignored.
		if(Bookmarks().ContainsKey(strBookmarkName))
		{
			AddBookmarkEnd(strBookmarkName, items);
		}
	}

	/// <summary>
	/// Parse BookmarkEnd for the given owner
	/// </summary>
	void GetBookmarkEnd(System.Xml.XmlReader reader, IDocumentObject oItem)
	{
		Paragraph p = null;
		TableRow row;
		string id=reader.GetAttribute(BookmarkStart.b("",14),namespaceUris[BookmarkStart.b("",14)]);
		if (!Bookmarks().ContainsKey(id))
			return;
		if (oItem is Paragraph)
		{
			p = oItem as Paragraph;
		}
		else if (oItem == null)
		{
			if (document.LastSection.Body.LastChild is StructureDocumentTag)
				p = document.LastSection.Body.LastChild.LastChild as Paragraph;
			else
				p = document.LastParagraph;
		}
		else if (!bookmarkStarts.ContainsKey(id))
		{
			if (oItem is Table)
			{
				if ((oItem as Table).OwnerTextBody != null)
				{
					row = (oItem as Table).LastRow;
					if (row != null)
						p = GetLastParagraph(row);
					else
						p = (oItem as Table).OwnerTextBody.AddParagraph();
				}
			}
			else if (oItem is TableCell)
			{
				p = this.GetLastParagraph(oItem as TableCell);
			}
			else if (oItem is TableRow)
			{
				p = this.GetLastParagraph(oItem as TableRow);
			}
		}
		if (p == null)
		{
			names.Add(id);
			return;
		}
		AddBookmarkEnd(id, p.Items);
	}

	/// <summary>
	/// Adds the end of a known bookmark.
	/// </summary>
	void AddBookmarkEnd(string strBookmarkName, ParagraphItemCollection items)
	{
		if (!Bookmarks().ContainsKey(strBookmarkName))
			return;
		BookmarkStart ss = Bookmarks()[strBookmarkName];
		BookmarkEnd se = new BookmarkEnd(document, ss.Name);
		if (ss.ColumnFirst > -1 && ss.ColumnLast > -1)
			se.IsCellGroupBkmk = true;
		items.Add(se);
	}

	/// <summary>
	/// Parse Bookmark
	/// </summary>
	void GetBookmarkStart(System.Xml.XmlReader reader, ParagraphItemCollection items)
	{
		// The start is registered under this id, and a later start with the same id replaces the
		// earlier one in Bookmarks().
		string name = reader.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
		string id = reader.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
		BookmarkStart bookmarkStart = new BookmarkStart(document, name);
		string ColumnlastAttr = reader.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
		if (!string.IsNullOrEmpty(ColumnlastAttr))
			bookmarkStart.ColumnFirst = int.Parse(ColumnlastAttr);
		ColumnlastAttr = reader.GetAttribute(BookmarkStart.b("", 14), namespaceUris[BookmarkStart.b("", 14)]);
		if (!string.IsNullOrEmpty(ColumnlastAttr))
			bookmarkStart.ColumnLast = int.Parse(ColumnlastAttr);
		if (Bookmarks().ContainsKey(id))
			Bookmarks()[id] = bookmarkStart;
		else
			Bookmarks().Add(id, bookmarkStart);
		// With no item list, the start is kept in bookmarkStarts so that the owner-based
		// GetBookmarkEnd can tell it was not placed in a paragraph.
		if (items != null)
			items.Add(bookmarkStart);
		else
			bookmarkStarts.Add(id, bookmarkStart);
	}

	/// <summary>
	/// Parse Permission
	/// </summary>
	void GetPermissionStart(System.Xml.XmlReader reader, ParagraphItemCollection items)
	{
		string id = reader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);
		PermissionStart permStart = new PermissionStart(document, id);
		permStart.EditorGroup = GetEditorGroup(reader);
		permStart.DisplacedByCustomXml = GetDisplaceByCustomXml(reader);
		permStart.Editor = reader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);
		string ColumnlastAttr = reader.GetAttribute(BookmarkStart.b("", 15), namespaceUris[BookmarkStart.b("", 15)]);

		if (!string.IsNullOrEmpty(ColumnlastAttr))
			permStart.ColumnFirst = int.Parse(ColumnlastAttr);
		if (!string.IsNullOrEmpty(ColumnlastAttr))
			permStart.ColumnLast = int.Parse(ColumnlastAttr);
		// A null item list means there is no paragraph to hold the start yet, so it is stored by
		// id in permissionStarts.
		if (items == null)
			permissionStarts.Add(id, permStart);
		else
			items.Add(permStart);
	}

	/// <summary>
	/// Parse Permission end for the given owner
	/// </summary>
	void GetPermissionEndInParagraph(System.Xml.XmlReader reader, IDocumentObject item)
	{
		string id = reader.GetAttribute(BookmarkStart.b("", 8), namespaceUris[BookmarkStart.b("", 8)]);
		PermissionEnd permEnd = new PermissionEnd(document, id);
		permEnd.DisplacedByCustomXml = GetDisplaceByCustomXml(reader);
		Paragraph para = null;

		// A structure tag owner takes the last child of the last item in the tag owner's child
		// list. That child is used only if it is a paragraph; otherwise para stays null and the
		// end is parked below.
		if (item is Paragraph)
			para = item as Paragraph;
		else if (item == null)
			para = document.LastParagraph;
		else if (item is StructureDocumentTag)
			para = item.Owner.ChildObjects.LastItem.LastChild as Paragraph;

		if (para != null)
		{
			para.Items.Add(permEnd);
			return;
		}
		// Ends that found no paragraph are kept by id in permissionEnds.
		permissionEnds.Add(id, permEnd);
	}

	/// <summary>
	/// Parse Permission end
	/// </summary>
	void GetPermissionEnd(System.Xml.XmlReader reader, ParagraphItemCollection items)
	{
		int id = 12;
		string permissionId = reader.GetAttribute(BookmarkStart.b("", id), namespaceUris[BookmarkStart.b("", id)]);
		PermissionEnd permEnd = new PermissionEnd(document, permissionId);
		permEnd.DisplacedByCustomXml = GetDisplaceByCustomXml(reader);
		// With no item list, the end is stored by id in permissionEnds instead of being added.
		if (items == null)
		{
			permissionEnds.Add(permissionId, permEnd);
			return;
		}
		items.Add(permEnd);
	}

	/// <summary>
	/// A missing or empty attribute yields None. Otherwise the value is looked up in a token table
	/// built once and cached in KeywordTables.TokenTable063; indices 0 to 5 map to the six named
	/// groups, and any unknown token also yields None.
	/// </summary>
	private EditingGroup GetEditorGroup(System.Xml.XmlReader reader)
	{
		string s = reader.GetAttribute(BookmarkStart.b("",17),namespaceUris[BookmarkStart.b("",17)]);
		int i;
		if (s == null)
			return EditingGroup.None;
		if (s == string.Empty)
			return EditingGroup.None;
		if (KeywordTables.TokenTable063 == null)
		{
			System.Collections.Generic.Dictionary<string, int> ts = new Dictionary<string, int>(6);
			ts.Add(BookmarkStart.b("",17), 0);
			ts.Add(BookmarkStart.b("",17), 1);
			ts.Add(BookmarkStart.b("",17), 2);
			ts.Add(BookmarkStart.b("",17), 3);
			ts.Add(BookmarkStart.b("",17), 4);
			ts.Add(BookmarkStart.b("",17), 5);
			KeywordTables.TokenTable063 = ts;
		}
		if (KeywordTables.TokenTable063.TryGetValue(s, out i))
		{
			switch (i)
			{
				case 0: return EditingGroup.Administrators;
				case 1: return EditingGroup.Contributors;
				case 2: return EditingGroup.Current;
				case 3: return EditingGroup.Editors;
				case 4: return EditingGroup.Everyone;
				case 5: return EditingGroup.Owners;
				default:
					break;
			}
		}
		return EditingGroup.None;
	}

	/// <summary>
	/// A missing or empty attribute yields None. A value that matches one of the two compared
	/// tokens yields Prev or Next, and anything else yields None.
	/// </summary>
	private DisplacedByCustomXml GetDisplaceByCustomXml(System.Xml.XmlReader reader)
	{
		string s = reader.GetAttribute(BookmarkStart.b("",14),namespaceUris[BookmarkStart.b("",14)]);
		if (s == null)
			return DisplacedByCustomXml.None;
		if (s == string.Empty)
			return DisplacedByCustomXml.None;
		if (s == BookmarkStart.b("",14))
			return DisplacedByCustomXml.Prev;
		if (s == BookmarkStart.b("",14))
			return DisplacedByCustomXml.Next;
		return DisplacedByCustomXml.None;
	}

	/// <summary>
	/// Gets the last paragraph in TableCell.
	/// </summary>
	/// <param name="cell">The tablecell.</param>
	private Paragraph GetLastParagraph(TableCell cell)
	{
		Paragraph para = null;

		// Only the cell's final child is examined: a paragraph is returned directly, and a
		// structure tag yields its last child if that is a paragraph. Any other final child, or an
		// empty cell, gives null.
		if (cell.Items != null && cell.Items.Count > 0)
		{
			IDocumentObject childObject = cell.Items[cell.Items.Count - 1];
			if (childObject is Paragraph)
				para = childObject as Paragraph;
			else if (childObject is StructureDocumentTag)
				para = (childObject as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
		}
		return para;
	}

	/// <summary>
	/// Gets the last paragraph in tablerow.
	/// </summary>
	/// <param name="row">The row.</param>
	private Paragraph GetLastParagraph(TableRow row)
	{
		Paragraph para = null;
		// Only the row's last cell is searched, so a row with no cells gives null.
		if (row.Cells.Count > 0)
		{
			para = GetLastParagraph(row.Cells[row.Cells.Count - 1]);
		}
		return para;
	}
}
