/*
 * Reads the block-level children of one XML element into a document object, creating paragraphs,
 * tables, structured tags and markers as their elements arrive. ReadXmlContent walks the sibling
 * elements until the reader returns to a node with the parent's name, and dispatches each
 * recognized name through a cached name-to-index table. Markers met before a paragraph exists
 * (bookmark starts, permission starts, comment marks, pending bookmark names) wait in reader-wide
 * collections, and the helpers move them into the next paragraph and clear them. The open field
 * from CurrentField is shared state: each new paragraph is added to its range while it is open.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class CharacterFormatReader
{
    private void ReadXmlContent(XmlReader reader, IDocumentObject owner)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("w", 12));
        }
        // Nodes before the first element, such as the declaration or whitespace, are passed over
        // so the parent's name can be taken from a start tag.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing parent has no children, so returning here leaves the owner unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string parentTagName = reader.LocalName;
        // Set by the first paragraph or table found inside structured-tag content that belongs to
        // a section other than the last one. That first item stays where it is; every later one is
        // also added to the last section's body.
        bool sdtContentAdded = false;
        ReadAndSkipWhitespace(reader);
        // The stack and the parent's name go together to ReadUntilElementEnd, both before the loop
        // and after each child, to position the reader for the next test of the loop condition.
        Stack<string> stack = new Stack<string>();
        stack.Push(reader.LocalName);
        ReadUntilElementEnd(reader, parentTagName, stack);
        while (reader.LocalName != parentTagName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Records whether the new paragraph or table was already in the open field's range
                // before its content was read, so the range flag is reset only for an item that
                // belongs to the range.
                bool inFieldRange = false;
                string tagName = reader.LocalName;
                int index;
                if (tagName != null)
                {
                    // The table is built on first use and kept in LookupTables, so later calls
                    // reuse it. It maps each recognized local name to one of the case numbers 0 to
                    // 13, and unknown names fall through and are skipped.
                    if (LookupTables.ContentElements == null)
                    {
                        Dictionary<string, int> elements = new Dictionary<string, int>(14);
                        elements.Add(BookmarkStart.b("", 12), 0);
                        elements.Add(BookmarkStart.b("", 12), 1);
                        elements.Add(BookmarkStart.b("", 12), 2);
                        elements.Add(BookmarkStart.b("", 12), 3);
                        elements.Add(BookmarkStart.b("", 12), 4);
                        elements.Add(BookmarkStart.b("", 12), 5);
                        elements.Add(BookmarkStart.b("", 12), 6);
                        elements.Add(BookmarkStart.b("", 12), 7);
                        elements.Add(BookmarkStart.b("", 12), 8);
                        elements.Add(BookmarkStart.b("", 12), 9);
                        elements.Add(BookmarkStart.b("", 12), 10);
                        elements.Add(BookmarkStart.b("", 12), 11);
                        elements.Add(BookmarkStart.b("", 12), 12);
                        elements.Add(BookmarkStart.b("", 12), 13);
                        LookupTables.ContentElements = elements;
                    }
                    if (LookupTables.ContentElements.TryGetValue(tagName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                {
                                    /* 段落 */
                                    if (owner is Comment)
                                    {
                                        string commentId = reader.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
                                        // Both registrations keep the first comment seen for a
                                        // key. A missing or empty attribute and a key that is
                                        // already present are ignored.
                                        if (!string.IsNullOrEmpty(commentId) && !CommentsById().ContainsKey(commentId))
                                        {
                                            CommentsById().Add(commentId, owner as Comment);
                                        }
                                        string parentId = reader.GetAttribute(BookmarkStart.b("", 12), namespaceUris[BookmarkStart.b("", 12)]);
                                        if (!string.IsNullOrEmpty(parentId) && !CommentsByParent().ContainsKey(parentId))
                                        {
                                            CommentsByParent().Add(parentId, owner as Comment);
                                        }
                                    }
                                    // Choosing the container from the owner's type lets the same
                                    // case serve headers, footers, footnotes, comments, structured
                                    // tags and the main body.
                                    IParagraph paragraph = GetOrAddParagraph(owner);
                                    // The default paragraph style goes on before the items are
                                    // read, and any named style is applied only after reading, so
                                    // a style given in the element overrides the default.
                                    if (document.Styles.DefaultParaStyle != null)
                                    {
                                        (paragraph as Paragraph).ApplyDefaultStyle((IParagraphStyle)document.Styles.DefaultParaStyle);
                                    }
                                    // GetOrAddParagraph may already have added this paragraph to
                                    // the open field's range, and that is what the Contains check
                                    // detects.
                                    Field field = CurrentField();
                                    if (field != null && field.Range.GetItems().Contains(paragraph))
                                    {
                                        inFieldRange = true;
                                    }
                                    // These four calls place markers collected before this
                                    // paragraph existed at its start, ahead of the items read from
                                    // its own element.
                                    AddBookmarkItems(paragraph);
                                    AddPermissionStarts(paragraph);
                                    ApplyPendingKeys(paragraph);
                                    FlushPendingBreaks(paragraph.Items);
                                    ReadParagraphItems(reader, paragraph.Items);
                                    // Clearing the flag after the paragraph is read lets the next
                                    // paragraph created while the field is open start a new range
                                    // entry in GetOrAddParagraph.
                                    if (field != null && field.IsFieldRange && inFieldRange)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    if (!string.IsNullOrEmpty(paragraph.StyleName))
                                    {
                                        ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                                    }
                                    Section section = (paragraph as Paragraph).GetOwnerSection();
                                    // Example: with content spread over two sections, the first
                                    // such paragraph only sets the flag, and the second is also
                                    // added to the last section's body.
                                    if (section != document.LastSection && paragraph.Owner is SDTContent)
                                    {
                                        if (sdtContentAdded)
                                        {
                                            document.LastSection.Body.ChildObjects.Add(paragraph);
                                        }
                                        sdtContentAdded = true;
                                    }
                                    break;
                                }
                            case 1:
                                {
                                    /* 表格 */
                                    ITable table = InsertTable(owner);
                                    Field field = CurrentField();
                                    if (field != null && field.Range.GetItems().Contains(table))
                                    {
                                        inFieldRange = true;
                                    }
                                    ReadTable(reader, table as Table);
                                    if (field != null && field.IsFieldRange && inFieldRange)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    // A table that ended with no rows is taken out of its owner,
                                    // so no empty table remains.
                                    if (table.Rows.Count > 0)
                                    {
                                        Section section = (table as Table).GetOwnerSection();
                                        if (section != document.LastSection && table.Owner is SDTContent)
                                        {
                                            if (sdtContentAdded)
                                            {
                                                document.LastSection.Body.ChildObjects.Add(table);
                                            }
                                            sdtContentAdded = true;
                                        }
                                    }
                                    else
                                    {
                                        RemoveChildItem(owner, table);
                                    }
                                    break;
                                }
                            case 2:
                                // Always reads into the last section, whatever the owner is.
                                ReadBlock(reader, (IDocumentObject)document.LastSection);
                                break;
                            case 3:
                                /* 书签 */
                                ReadBookmarkStart(reader, (ParagraphItemCollection)null);
                                break;
                            case 4:
                                ReadBlockAnchor(reader, owner);
                                break;
                            case 5:
                                /* 编辑者范围 */
                                ReadPermissionStart(reader, (ParagraphItemCollection)null);
                                break;
                            case 6:
                                ReadPermissionEnd(reader, owner);
                                break;
                            case 7:
                                /* 批注 */
                                ReadComment(reader);
                                break;
                            case 8:
                                /* 批注标记 */
                                ReadCommentMarks(reader, (ParagraphItemCollection)null);
                                break;
                            case 9:
                                ReadCommentEnd(reader, (ParagraphItemCollection)null);
                                break;
                            case 10:
                                {
                                    IStructureDocument sdt = AddStructureDocumentTag(owner);
                                    ReadStructureDocumentTag(reader, sdt as StructureDocumentTag);
                                    break;
                                }
                            case 11:
                                // Inside a structured tag the items go to its child objects.
                                // Anywhere else, no collection is given.
                                if (owner is StructureDocumentTag)
                                {
                                    ReadBlockItems(reader, (owner as StructureDocumentTag).ChildObjects);
                                }
                                else
                                {
                                    ReadBlockItems(reader, (DocumentObjectCollection)null);
                                }
                                break;
                            case 12:
                            case 13:
                                ReadBreak(reader, (ParagraphItemCollection)null);
                                break;
                        }
                    }
                }
            }
            // After each child the reader steps past the current node and any whitespace, so the
            // loop test sees the next sibling or the parent's end.
            reader.Read();
            SkipWhitespace(reader);
            ReadUntilElementEnd(reader, parentTagName, stack);
        }
    }

    /// <summary>
    /// Picks the container by testing the owner against header/footer, footnote, comment and
    /// structured tag, in that order. Any other owner gets a paragraph in the document's last
    /// section.
    /// </summary>
    private IParagraph GetOrAddParagraph(IDocumentObject owner)
    {
        IParagraph para = null;
        if (owner is HeaderFooter)
        {
            para = (owner as HeaderFooter).AddParagraph();
        }
        else if (owner is Footnote)
        {
            para = (owner as Footnote).TextBody.AddParagraph();
        }
        else if (owner is Comment)
        {
            para = (owner as Comment).Body.AddParagraph();
        }
        else if (owner is StructureDocumentTag)
        {
            para = (owner as StructureDocumentTag).SDTContent.AddParagraph();
        }
        else
        {
            para = document.LastSection.AddParagraph();
        }
        // With a field open and no range marked, the new paragraph joins the field's range and the
        // flag is set. ReadXmlContent clears the flag once the paragraph has been read.
        if (CurrentField() != null && !CurrentField().IsFieldRange)
        {
            CurrentField().IsFieldRange = true;
            AddToRange(para as Paragraph);
        }
        return para;
    }

    /// <summary>
    /// Appends every pending bookmark start in dictionary enumeration order and clears them, so
    /// each start is placed only once.
    /// </summary>
    private void AddBookmarkItems(IParagraph para)
    {
        if (bookmarkStarts.Count > 0)
        {
            foreach (KeyValuePair<string, BookmarkStart> item in bookmarkStarts)
            {
                para.Items.Add(item.Value);
            }
            bookmarkStarts.Clear();
        }
        // Comment marks are placed only in a paragraph whose container has an owner that is not a
        // Comment. For a paragraph inside a comment body, or one with no owner, the marks stay
        // pending for a later paragraph. Each placement pops at most one entry from commentStack,
        // however many marks were added.
        if (commentMarks.Count > 0 && para.Owner != null && !(para.Owner.Owner is Comment))
        {
            for (int i = 0; i < commentMarks.Count; i++)
            {
                para.Items.Add(commentMarks[i]);
            }
            if (commentStack != null && commentStack.Count > 0)
            {
                commentStack.Pop();
            }
            commentMarks.Clear();
        }
    }

    /// <summary>
    /// Moves every pending permission start into the paragraph and empties the collection.
    /// </summary>
    private void AddPermissionStarts(IParagraph para)
    {
        if (permissionStarts.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionStart> item in permissionStarts)
            {
                para.Items.Add(item.Value);
            }
            permissionStarts.Clear();
        }
    }

    /// <summary>
    /// Same pattern for pending permission ends: all are appended, then the collection is cleared.
    /// </summary>
    private void AddPermissionEnds(IParagraph para)
    {
        if (permissionEnds.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionEnd> item in permissionEnds)
            {
                para.Items.Add(item.Value);
            }
            permissionEnds.Clear();
        }
    }

    /// <summary>
    /// Each pending name that matches a known bookmark gets its end added to this paragraph.
    /// Unmatched names are cleared too, so they are not retried on a later paragraph.
    /// </summary>
    private void ApplyPendingKeys(IParagraph para)
    {
        foreach (string name in names)
        {
            if (Bookmarks().ContainsKey(name))
            {
                AddBookmarkEnd(name, para.Items);
            }
        }
        names.Clear();
    }
}
