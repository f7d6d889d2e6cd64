/*
 * Turns paragraph-level XML into document objects: field runs with their separator, result and end
 * marks, bookmark starts and ends, and permission starts. ReadParagraphContent walks a paragraph's
 * child elements and hands field runs to ReadFieldRun and other items to ReadPermissionEndItems.
 * Bookmark starts are registered in the Bookmarks() map under their "id" attribute, and the end
 * readers look them up there by the same id. Starts read without a target collection wait in
 * bookmarkStarts or permissionStarts, and ids whose end finds no paragraph are added to names. The
 * readers share characterFormat, currentFieldCharType and FieldStack().
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
	/// <summary>
	/// Looks the name up in the relationships loaded for a part name taken from pendingText when
	/// pendingText matches one of several prefixes or isPreserving is set, and in ResourceEntries
	/// otherwise. A name found in neither gives default(DictionaryEntry), whose Key and Value are
	/// null.
	/// </summary>
	private DictionaryEntry GetNamedEntry(string name)
	{
		DictionaryEntry entry = default(DictionaryEntry);
		if (pendingText.StartsWith("") || pendingText.StartsWith("") || pendingText.StartsWith("") || isPreserving || pendingText.StartsWith("") || pendingText.StartsWith(""))
		{
			// If no inner branch matches, for example when only isPreserving opened this block,
			// the part name stays string.Empty.
			string partName = string.Empty;
			if (pendingText.StartsWith("") || pendingText.StartsWith(""))
			{
				partName = pendingText;
			}
			else if (pendingText.StartsWith(""))
			{
				partName = "";
			}
			else if (pendingText.StartsWith(""))
			{
				partName = "";
			}
			else if (pendingText.StartsWith(""))
			{
				partName = "";
			}
			Dictionary<string, DictionaryEntry> relationships = LoadRelationships(partName);
			if (relationships != null && relationships.ContainsKey(name))
			{
				entry = relationships[name];
			}
		}
		else if (ResourceEntries.ContainsKey(name))
		{
			entry = ResourceEntries[name];
		}
		return entry;
	}

	/// <summary>
	/// Throws XmlException unless the reader is on the expected element. A self-closing element
	/// returns at once and leaves characterFormat untouched.
	/// </summary>
	private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection paragraphItems)
	{
		reader.MoveToElement();
		if (reader.LocalName != "")
		{
			throw new XmlException("");
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		// Read moves one node at a time, so the children of an element not handled here are still
		// visited by this loop.
		while (reader.LocalName != "")
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == "")
				{
					ReadFieldRun(reader, paragraphItems);
				}
				else if (localName == "")
				{
					ReadPermissionEndItems(reader, paragraphItems);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		// Runs only when the loop ends normally, so runs read later in the document do not inherit
		// this paragraph's character format.
		characterFormat = null;
	}

	/// <summary>
	/// Returns false for a self-closing element and true once the element's children have been
	/// read.
	/// </summary>
	private bool ReadFieldRun(XmlReader reader, ParagraphItemCollection paragraphItems)
	{
		string fieldCode = reader.GetAttribute("", namespaceUris[""]);
		if (string.IsNullOrEmpty(fieldCode))
		{
			// Without the attribute, the field code comes from the element's inner XML after
			// ReplaceEscapes.
			fieldCode = ReplaceEscapes(reader.ReadInnerXml());
		}
		Field field = CreateField(fieldCode);
		field.ParseFieldCode(field.Code);
		if (characterFormat != null)
		{
			field.ApplyCharacterFormat(characterFormat);
		}
		AppendParagraphItem(field, paragraphItems);
		// A self-closing element gets separator, empty result and end marks only for page and
		// page-count fields. Other field types keep just the field item.
		if (reader.IsEmptyElement)
		{
			FieldType fieldType = field.Type;
			if (fieldType == FieldType.FieldNumPages || fieldType == FieldType.FieldPage)
			{
				FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
				AppendParagraphItem(separator, paragraphItems);
				field.Separator = separator;
				TextRange resultRange = new TextRange(document);
				resultRange.ApplyCharacterFormat(characterFormat);
				AppendParagraphItem(resultRange, paragraphItems);
				FieldMark end = new FieldMark(document, FieldMarkType.FieldEnd);
				AppendParagraphItem(end, paragraphItems);
				field.End = end;
			}
			return false;
		}
		// Merge fields are pushed on FieldStack() and marked SimpleField while their children are
		// read, so nested readers can see the open field. No separator or end mark is added.
		if (field.Type == FieldType.FieldMergeField)
		{
			FieldStack().Push(field);
			currentFieldCharType = FieldCharType.SimpleField;
			reader.Read();
			while (reader.LocalName != "")
			{
				ReadPermissionEndItems(reader, paragraphItems);
				reader.Read();
				SkipWhitespace(reader);
			}
			FieldStack().Pop();
			currentFieldCharType = FieldCharType.Unknown;
			return true;
		}
		// Children go into a scratch paragraph that is never appended. Only its text is kept, as
		// both the formatting string and the field text.
		if (field.Type == FieldType.FieldNext)
		{
			Paragraph resultParagraph = new Paragraph(document);
			FieldStack().Push(field);
			currentFieldCharType = FieldCharType.SimpleField;
			reader.Read();
			while (reader.LocalName != "")
			{
				ReadPermissionEndItems(reader, resultParagraph.Items);
				reader.Read();
				SkipWhitespace(reader);
			}
			field.m_formattingString = resultParagraph.Text;
			field.Text = resultParagraph.Text;
			FieldStack().Pop();
			currentFieldCharType = FieldCharType.Unknown;
			return true;
		}
		// General case, appended in this order: field, separator, the result items read from the
		// children, end mark.
		FieldMark separatorMark = new FieldMark(document, FieldMarkType.FieldSeparator);
		AppendParagraphItem(separatorMark, paragraphItems);
		field.Separator = separatorMark;
		bool hasResult = false;
		reader.Read();
		while (reader.LocalName != "" && reader.LocalName != "")
		{
			if (reader.LocalName == "")
			{
				// An inline content control inside the result is appended first and then filled by
				// ReadInlineSdt. Its owning paragraph is flagged as containing one.
				StructureDocumentTagInline inlineSdt = new StructureDocumentTagInline(document);
				AppendParagraphItem(inlineSdt, paragraphItems);
				if (paragraphItems.OwnerBase is Paragraph)
				{
					(paragraphItems.OwnerBase as Paragraph).ContainsInlineSdt = true;
				}
				ReadInlineSdt(reader, inlineSdt);
			}
			else
			{
				ReadPermissionEndItems(reader, paragraphItems);
			}
			reader.Read();
			SkipWhitespace(reader);
			hasResult = true;
		}
		// Keeps a result between separator and end. An element with no children yields field,
		// separator, empty TextRange, end.
		if (!hasResult)
		{
			TextRange emptyResult = new TextRange(document);
			if (characterFormat != null)
			{
				emptyResult.ApplyCharacterFormat(characterFormat);
			}
			AppendParagraphItem(emptyResult, paragraphItems);
		}
		FieldMark endMark = new FieldMark(document, FieldMarkType.FieldEnd);
		AppendParagraphItem(endMark, paragraphItems);
		field.End = endMark;
		return true;
	}

	/// <summary>
	/// Ids with no recorded start are ignored.
	/// </summary>
	private void ReadBookmarkReference(XmlReader reader, ParagraphItemCollection paragraphItems)
	{
		string id = reader.GetAttribute("id", namespaceUris["w"]);
		if (Bookmarks().ContainsKey(id))
		{
			AddBookmarkEnd(id, paragraphItems);
		}
	}

	/// <summary>
	/// Finds the paragraph that receives the bookmark end, in this order: the object itself if it
	/// is a paragraph; with no object, the last paragraph inside a trailing content control or the
	/// document's last paragraph; otherwise, only when the start is not pending in bookmarkStarts,
	/// the last paragraph of a table, cell or row.
	/// </summary>
	private void ReadBlockAnchor(XmlReader reader, IDocumentObject sectionDocumentobject)
	{
		string id = reader.GetAttribute("id", namespaceUris["w"]);
		if (!Bookmarks().ContainsKey(id))
		{
			return;
		}
		Paragraph paragraph = null;
		if (sectionDocumentobject is Paragraph)
		{
			paragraph = sectionDocumentobject as Paragraph;
		}
		else if (sectionDocumentobject == null && document.LastSection.Body.LastChild is StructureDocumentTag)
		{
			paragraph = document.LastSection.Body.LastChild.LastChild as Paragraph;
		}
		else if (sectionDocumentobject == null)
		{
			paragraph = document.LastParagraph;
		}
		else if (!bookmarkStarts.ContainsKey(id))
		{
			if (sectionDocumentobject is Table && (sectionDocumentobject as Table).OwnerTextBody != null)
			{
				TableRow tableRow = (sectionDocumentobject as Table).LastRow;
				if (tableRow == null)
				{
					// A table with no rows gets a new paragraph added to its owner body to hold
					// the end.
					paragraph = (sectionDocumentobject as Table).OwnerTextBody.AddParagraph();
				}
				else
				{
					paragraph = GetLastRowParagraph(tableRow);
				}
			}
			else if (sectionDocumentobject is TableCell)
			{
				paragraph = GetLastCellParagraph(sectionDocumentobject as TableCell);
			}
			else if (sectionDocumentobject is TableRow)
			{
				paragraph = GetLastRowParagraph(sectionDocumentobject as TableRow);
			}
		}
		if (paragraph == null)
		{
			// An unresolved end is recorded by id in names instead of being dropped.
			names.Add(id);
			return;
		}
		AddBookmarkEnd(id, paragraph.Items);
	}

	private void AddBookmarkEnd(string id, ParagraphItemCollection paragraphItems)
	{
		if (Bookmarks().ContainsKey(id))
		{
			BookmarkStart old = Bookmarks()[id];
			BookmarkEnd item = new BookmarkEnd(document, old.Name);
			// Both column indexes being zero or more marks a cell-group bookmark. For example,
			// colFirst 0 and colLast 2 set IsCellGroupBkmk.
			if (old.ColumnFirst > -1 && old.ColumnLast > -1)
			{
				item.IsCellGroupBkmk = true;
			}
			paragraphItems.Add(item);
		}
	}

	/// <summary>
	/// Returns the cell's last item if it is a paragraph, or the last child of a trailing content
	/// control if that is a paragraph. Otherwise, including for null or empty Items, it returns
	/// null.
	/// </summary>
	private Paragraph GetLastCellParagraph(TableCell lastCell)
	{
		Paragraph result;
		if (lastCell.Items == null || lastCell.Items.Count <= 0)
		{
			result = null;
		}
		else
		{
			DocumentObject obj = lastCell.Items[lastCell.Items.Count - 1];
			if (obj is Paragraph)
			{
				result = obj as Paragraph;
			}
			else if (obj is StructureDocumentTag)
			{
				result = ((obj as StructureDocumentTag).ChildObjects.LastItem as Paragraph);
			}
			else
			{
				result = null;
			}
		}
		return result;
	}

	/// <summary>
	/// Uses the row's last cell, and returns null for a row with no cells.
	/// </summary>
	private Paragraph GetLastRowParagraph(TableRow lastRow)
	{
		Paragraph result;
		if (lastRow.Cells.Count > 0)
		{
			result = GetLastCellParagraph(lastRow.Cells[lastRow.Cells.Count - 1]);
		}
		else
		{
			result = null;
		}
		return result;
	}

	private void ReadBookmarkStart(XmlReader reader, ParagraphItemCollection collection)
	{
		string name = reader.GetAttribute("", namespaceUris[""]);
		string text = reader.GetAttribute("id", namespaceUris["w"]);
		BookmarkStart bookmarkStart = new BookmarkStart(document, name);
		string attribute = reader.GetAttribute("colFirst", namespaceUris["w"]);
		if (!string.IsNullOrEmpty(attribute))
		{
			// int.Parse throws FormatException on a non-integer column value.
			bookmarkStart.ColumnFirst = int.Parse(attribute);
		}
		attribute = reader.GetAttribute("colLast", namespaceUris["w"]);
		if (!string.IsNullOrEmpty(attribute))
		{
			bookmarkStart.ColumnLast = int.Parse(attribute);
		}
		if (!Bookmarks().ContainsKey(text))
		{
			Bookmarks().Add(text, bookmarkStart);
		}
		else
		{
			// A repeated id replaces the earlier start, so later ends use the most recent one.
			Bookmarks()[text] = bookmarkStart;
		}
		// With a target collection, the start is placed inline. Otherwise it waits in
		// bookmarkStarts under its id, which ReadBlockAnchor checks.
		if (collection != null)
		{
			collection.Add(bookmarkStart);
			return;
		}
		bookmarkStarts.Add(text, bookmarkStart);
	}

	/// <summary>
	/// Builds a permission start from the id, editor group, custom-XML displacement, editor and
	/// optional column range. It is added inline when a collection is given, and otherwise held in
	/// permissionStarts under its id.
	/// </summary>
	private void ReadPermissionStart(XmlReader reader, ParagraphItemCollection collection)
	{
		string text = reader.GetAttribute("id", namespaceUris["w"]);
		PermissionStart permissionStart = new PermissionStart(document, text);
		permissionStart.EditorGroup = ParseEditingGroup(reader);
		permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(reader);
		permissionStart.Editor = reader.GetAttribute("ed", namespaceUris["w"]);
		string attribute = reader.GetAttribute("colFirst", namespaceUris["w"]);
		if (!string.IsNullOrEmpty(attribute))
		{
			permissionStart.ColumnFirst = int.Parse(reader.GetAttribute("colFirst", namespaceUris["w"]));
		}
		attribute = reader.GetAttribute("colLast", namespaceUris["w"]);
		if (!string.IsNullOrEmpty(attribute))
		{
			permissionStart.ColumnLast = int.Parse(reader.GetAttribute("colLast", namespaceUris["w"]));
		}
		if (collection != null)
		{
			collection.Add(permissionStart);
			return;
		}
		permissionStarts.Add(text, permissionStart);
	}
}
