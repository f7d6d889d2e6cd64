/*
 * Reads field, bookmark and permission markers from the XML stream into paragraph item collections
 * as part of the text box parser. Fields get a start item, then a separator, their result content
 * and an end mark, except on a few special cases. Bookmark starts are recorded in BookmarkMap by
 * key so a later end element can find its start. Markers that arrive with no target collection or
 * paragraph are parked in the nil, nameList, permissionStarts or permissionEnds stores instead.
 * FieldStack and currentFieldCharType are shared state that nested ReadElement calls see while a
 * simple field's children are read.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
  /// <summary>
  /// Returns false only when the reader sits on an empty element at the IsEmptyElement check; every
  /// other path reads the element's children and returns true.
  /// </summary>
  private bool ReadField(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    bool hasContent = false;
    IStructureDocument structureDocument = null;
    // The field code comes from an attribute; if that is missing or empty it is taken from the
    // unescaped inner XML instead, and ReadInnerXml also moves the reader past the element.
    string attribute = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
    if (string.IsNullOrEmpty(attribute))
      attribute = this.UnescapeText(reader.ReadInnerXml());
    Field field = this.CreateField(attribute);
    // The code must be parsed here, because the Type checks below depend on it.
    field.ParseFieldCode(field.Code);
    if (this.characterFormat != null)
      field.ApplyCharacterFormat(this.characterFormat);
    this.AddParagraphItem(field, paragraphItems);
    // An empty element has no result content. For page-count and page-number fields, a separator,
    // an empty text range and an end mark are added so the field still has its full structure.
    // Other field types keep only the start item.
    if (reader.IsEmptyElement)
    {
      FieldType type = field.Type;
      if (type == FieldType.FieldNumPages || type == FieldType.FieldPage)
      {
        FieldMark fieldMark1 = new FieldMark((IDocument) this.document, FieldMarkType.FieldSeparator);
        this.AddParagraphItem(fieldMark1, paragraphItems);
        field.Separator = fieldMark1;
        TextRange textRange2 = new TextRange((IDocument) this.document);
        textRange2.ApplyCharacterFormat(this.characterFormat);
        this.AddParagraphItem(textRange2, paragraphItems);
        FieldMark fieldMark2 = new FieldMark((IDocument) this.document, FieldMarkType.FieldEnd);
        this.AddParagraphItem(fieldMark2, paragraphItems);
        field.End = fieldMark2;
      }
      return false;
    }
    // Merge fields are pushed on FieldStack and marked SimpleField before their children are read
    // into the same collection, then popped and reset afterwards. No separator or end mark is
    // added on this path.
    if (field.Type == FieldType.FieldMergeField)
    {
      this.FieldStack().Push(field);
      this.currentFieldCharType = FieldCharType.SimpleField;
      reader.Read();
      // The loop reads one child, advances and skips whitespace until it reaches the element with
      // the closing name.
      while (reader.LocalName != BookmarkStart.b("", 15))
      {
        this.ReadElement(reader, paragraphItems);
        reader.Read();
        this.SkipWhitespace(reader);
      }
      this.FieldStack().Pop();
      this.currentFieldCharType = FieldCharType.Unknown;
      return true;
    }
    // The children of a next-record field go into a new Paragraph that is never added to the
    // document. Only its text is kept, as both the formatting string and the field text.
    if (field.Type == FieldType.FieldNext)
    {
      Paragraph paragraph = new Paragraph(this.document);
      this.FieldStack().Push(field);
      this.currentFieldCharType = FieldCharType.SimpleField;
      reader.Read();
      while (reader.LocalName != BookmarkStart.b("", 15))
      {
        this.ReadElement(reader, paragraph.Items);
        reader.Read();
        this.SkipWhitespace(reader);
      }
      field.m_formattingString = paragraph.Text;
      field.Text = paragraph.Text;
      this.FieldStack().Pop();
      this.currentFieldCharType = FieldCharType.Unknown;
      return true;
    }
    // On the default path the separator goes in before the children, so the field result lies
    // between the separator and the end mark added after the loop.
    FieldMark separator = new FieldMark((IDocument) this.document, FieldMarkType.FieldSeparator);
    this.AddParagraphItem(separator, paragraphItems);
    field.Separator = separator;
    reader.Read();
    while (reader.LocalName != BookmarkStart.b("", 15) && reader.LocalName != BookmarkStart.b("", 15))
    {
      // This child element becomes an inline structure document tag. When the collection's owner
      // is a Paragraph, that paragraph's admf flag is set.
      if (reader.LocalName == BookmarkStart.b("", 15))
      {
        structureDocument = new StructureDocumentTagInline(this.document);
        this.AddParagraphItem(structureDocument as ParagraphBase, paragraphItems);
        if (paragraphItems.OwnerBase is Paragraph)
          (paragraphItems.OwnerBase as Paragraph).admf = true;
        this.ReadTextDirection(reader, structureDocument as StructureDocumentTagInline);
      }
      else
        this.ReadElement(reader, paragraphItems);
      reader.Read();
      this.SkipWhitespace(reader);
      hasContent = true;
    }
    // With no children, an empty text range is inserted, so the field result always holds at least
    // one item.
    if (!hasContent)
    {
      TextRange textRange = new TextRange((IDocument) this.document);
      if (this.characterFormat != null)
        textRange.ApplyCharacterFormat(this.characterFormat);
      this.AddParagraphItem(textRange, paragraphItems);
    }
    FieldMark fieldEnd = new FieldMark((IDocument) this.document, FieldMarkType.FieldEnd);
    this.AddParagraphItem(fieldEnd, paragraphItems);
    field.End = fieldEnd;
    return true;
  }

  /// <summary>
  /// End markers whose key was never recorded by ReadBookmarkStart are ignored.
  /// </summary>
  private void ReadBookmarkEnd(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 8), this.namespaceUris[BookmarkStart.b("", 8)]);
    if (!this.BookmarkMap().ContainsKey(attribute))
      return;
    this.AppendBookmarkEnd(attribute, paragraphItems);
  }

  /// <summary>
  /// Finds the paragraph that should receive the end. A Paragraph owner is used directly. A null
  /// owner uses the last paragraph inside a trailing structure tag, or else the document's last
  /// paragraph. Table, cell and row owners are resolved only when the key is not in nil. If no
  /// paragraph is found, the key goes into nameList.
  /// </summary>
  private void ReadBookmarkEnd(XmlReader reader, IDocumentObject owner)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
    if (!this.BookmarkMap().ContainsKey(attribute))
      return;
    Paragraph paragraph = null;
    if (owner is Paragraph)
      paragraph = owner as Paragraph;
    else if (owner == null && this.document.LastSection.Body.LastChild is StructureDocumentTag)
      paragraph = this.document.LastSection.Body.LastChild.LastChild as Paragraph;
    else if (owner == null)
      paragraph = this.document.LastParagraph;
    else if (!this.nil.ContainsKey(attribute))
    {
      if (owner is Table && (owner as Table).OwnerTextBody != null)
      {
        // A table with no rows gets a new paragraph appended to its owner text body to hold the
        // end.
        TableRow tableRow = (owner as Table).LastRow;
        if (tableRow == null)
          paragraph = (owner as Table).OwnerTextBody.AddParagraph();
        else
          paragraph = this.GetLastRowParagraph(tableRow);
      }
      else if (owner is TableCell)
        paragraph = this.GetLastCellParagraph(owner as TableCell);
      else if (owner is TableRow)
        paragraph = this.GetLastRowParagraph(owner as TableRow);
    }
    if (paragraph == null)
      this.nameList.Add(attribute);
    else
      this.AppendBookmarkEnd(attribute, paragraph.Items);
  }

  /// <summary>
  /// The end takes the stored start's Name rather than the map key. It is marked as a cell-group
  /// bookmark only when both column bounds are set, meaning both are above -1.
  /// </summary>
  private void AppendBookmarkEnd(string name, ParagraphItemCollection paragraphItems)
  {
    if (!this.BookmarkMap().ContainsKey(name))
      return;
    BookmarkStart bookmarkStart = this.BookmarkMap()[name];
    BookmarkEnd bookmarkEnd = new BookmarkEnd((IDocument) this.document, bookmarkStart.Name);
    if (bookmarkStart.ColumnFirst > -1 && bookmarkStart.ColumnLast > -1)
      bookmarkEnd.IsCellGroupBkmk = true;
    paragraphItems.Add(bookmarkEnd);
  }

  /// <summary>
  /// Returns null for a cell with no items, or when its last item is neither a Paragraph nor a
  /// structure tag whose last child is a Paragraph.
  /// </summary>
  private Paragraph GetLastCellParagraph(TableCell cell)
  {
    Paragraph paragraph = null;
    if (cell.Items != null && cell.Items.Count > 0)
    {
      DocumentObject documentObject = cell.Items[cell.Items.Count - 1];
      if (documentObject is Paragraph)
        paragraph = documentObject as Paragraph;
      else if (documentObject is StructureDocumentTag)
        paragraph = (documentObject as StructureDocumentTag).ChildObjects.LastItem as Paragraph;
    }
    return paragraph;
  }

  /// <summary>
  /// Uses the last cell of the row; returns null when the row has no cells.
  /// </summary>
  private Paragraph GetLastRowParagraph(TableRow row)
  {
    Paragraph paragraph = null;
    if (row.Cells.Count > 0)
    {
      int index = row.Cells.Count - 1;
      paragraph = this.GetLastCellParagraph(row.Cells[index]);
    }
    return paragraph;
  }

  /// <summary>
  /// Column bounds go through int.Parse, so a value that is not an integer throws. A later start
  /// with the same key replaces the earlier entry in BookmarkMap.
  /// </summary>
  private void ReadBookmarkStart(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    string attribute1 = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
    string attribute2 = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
    BookmarkStart bookmarkStart = new BookmarkStart((IDocument) this.document, attribute1);
    string attribute3 = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
    if (!string.IsNullOrEmpty(attribute3))
      bookmarkStart.ColumnFirst = int.Parse(attribute3);
    attribute3 = reader.GetAttribute(BookmarkStart.b("", 16), this.namespaceUris[BookmarkStart.b("", 16)]);
    if (!string.IsNullOrEmpty(attribute3))
      bookmarkStart.ColumnLast = int.Parse(attribute3);
    if (this.BookmarkMap().ContainsKey(attribute2))
      this.BookmarkMap()[attribute2] = bookmarkStart;
    else
      this.BookmarkMap().Add(attribute2, bookmarkStart);
    // With no target collection, the start is kept in nil under its key. ReadBookmarkEnd checks
    // nil before resolving table owners.
    if (paragraphItems != null)
      paragraphItems.Add(bookmarkStart);
    else
      this.nil.Add(attribute2, bookmarkStart);
  }

  /// <summary>
  /// With no target collection, the start is stored in permissionStarts under its id instead of
  /// being inserted.
  /// </summary>
  private void ReadPermissionStart(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    string attribute1 = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
    PermissionStart permissionStart = new PermissionStart((IDocument) this.document, attribute1);
    permissionStart.EditorGroup = this.ReadEditingGroup(reader);
    permissionStart.DisplacedByCustomXml = this.ReadDisplacement(reader);
    permissionStart.Editor = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
    string attribute2 = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
    if (!string.IsNullOrEmpty(attribute2))
      permissionStart.ColumnFirst = int.Parse(attribute2);
    if (!string.IsNullOrEmpty(attribute2))
      permissionStart.ColumnLast = int.Parse(attribute2);
    if (paragraphItems != null)
      paragraphItems.Add(permissionStart);
    else
      this.permissionStarts.Add(attribute1, permissionStart);
  }

  /// <summary>
  /// A structure tag owner sends the end to the last child of the last item among its owner's child
  /// objects. Any owner that does not resolve to a paragraph leaves the end in permissionEnds.
  /// </summary>
  private void ReadPermissionEndMarker(XmlReader reader, IDocumentObject owner)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 9), this.namespaceUris[BookmarkStart.b("", 9)]);
    PermissionEnd permissionEnd = new PermissionEnd((IDocument) this.document, attribute);
    permissionEnd.DisplacedByCustomXml = this.ReadDisplacement(reader);
    Paragraph paragraph = null;
    if (owner is Paragraph)
      paragraph = owner as Paragraph;
    else if (owner is StructureDocumentTag)
      paragraph = owner.Owner.ChildObjects.LastItem.LastChild as Paragraph;
    else if (owner == null)
      paragraph = this.document.LastParagraph;
    if (paragraph != null)
      paragraph.Items.Add(permissionEnd);
    else
      this.permissionEnds.Add(attribute, permissionEnd);
  }

  private void ReadPermissionEnd(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 6), this.namespaceUris[BookmarkStart.b("", 6)]);
    PermissionEnd permissionEnd = new PermissionEnd((IDocument) this.document, attribute);
    permissionEnd.DisplacedByCustomXml = this.ReadDisplacement(reader);
    if (paragraphItems != null)
      paragraphItems.Add(permissionEnd);
    else
      this.permissionEnds.Add(attribute, permissionEnd);
  }

  /// <summary>
  /// Returns the first group whose name matches the attribute. A null, empty or unmatched value
  /// yields EditingGroup.None.
  /// </summary>
  private EditingGroup ReadEditingGroup(XmlReader reader)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 19), this.namespaceUris[BookmarkStart.b("", 19)]);
    if (attribute != null && attribute != string.Empty)
    {
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Administrators;
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Contributors;
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Current;
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Editors;
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Everyone;
      if (attribute == BookmarkStart.b("", 19))
        return EditingGroup.Owners;
    }
    return EditingGroup.None;
  }

  /// <summary>
  /// Maps the attribute to Phase2.Next or Phase2.Previous. Anything else, including null or empty,
  /// gives Phase2.None.
  /// </summary>
  private Phase2 ReadDisplacement(XmlReader reader)
  {
    string attribute = reader.GetAttribute(BookmarkStart.b("", 17), this.namespaceUris[BookmarkStart.b("", 17)]);
    if (attribute != null && !(attribute == string.Empty))
    {
      string str;
      if ((str = attribute) != null)
      {
        if (str == BookmarkStart.b("", 17))
          return Phase2.Next;
        if (str == BookmarkStart.b("", 17))
          return Phase2.Previous;
      }
    }
    return Phase2.None;
  }

  /// <summary>
  /// ReadField uses this for each child element. It passes false for both flags and null for the
  /// last argument of ReadParagraphContent.
  /// </summary>
  private void ReadElement(XmlReader reader, ParagraphItemCollection paragraphItems)
  {
    this.ReadParagraphContent(reader, paragraphItems, false, false, null);
  }
}
