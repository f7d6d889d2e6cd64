/*
 * Walks the XML content of one element and turns its child elements into document objects under a
 * given owner. Paragraphs and tables are built inline, and other recognised element names go to
 * specialised readers. Paragraph creation goes through GetOrCreateParagraph, which picks the
 * container from the owner's type and may enrol the new paragraph in the current field's range;
 * the content loop clears that range flag once the paragraph's items are read. Pending markers
 * (bookmark starts, comment marks, permission starts and bookmark names awaiting an end) are held
 * in shared collections, flushed into the next paragraph and then cleared, so each is placed at
 * most once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Reads from the current position until the loop meets the first element's name again or end
    /// of file, dispatching each recognised child element by name. It throws ArgumentNullException
    /// when target is null and returns at once for an empty element.
    /// </summary>
    private void ReadDocumentContent(XmlReader target, IDocumentObject owner)
    {
        #region Variables
        string eleName = null;
        // Set by the first paragraph or table that lies in structured-tag content outside the last
        // section; from the second such item on, the item is also added to the last section's
        // body.
        bool sdtItemAdded = false;
        Stack<string> eleStack = null;
        Field field = null;
        bool inField = false;
        string commentId = null;
        string commentName = null;
        IParagraph par = null;
        Section sec = null;
        int index = 0;
        ITable table = null;
        Section tabSec = null;
        string eName = null;
        #endregion
        if (target == null)
        {
            throw new ArgumentNullException(nameof(target));
        }
        // Skips declarations, whitespace and other non-element nodes so that the first element
        // found is the one whose contents are read.
        while (target.NodeType != XmlNodeType.Element)
        {
            target.Read();
        }
        if (target.IsEmptyElement)
        {
            return;
        }
        // The outer element's name is the stop condition: the loop ends at the first later node
        // whose local name equals it, normally its end tag.
        eleName = target.LocalName;
        AdvanceToNextNode(target);
        eleStack = new Stack<string>();
        eleStack.Push(target.LocalName);
        TrackElementPath(target, eleName, eleStack);
        while (target.LocalName != eleName && !target.EOF)
        {
            switch (target.NodeType)
            {
                case XmlNodeType.Element:
                    // Reset for each element so that a field flag from an earlier paragraph or
                    // table cannot carry over to the next one.
                    inField = false;
                    eName = target.LocalName;
                    if (eName != null)
                    {
                        // The name-to-index table is built once on first use and reused by every
                        // later call; its capacity of 14 matches the 14 entries added.
                        if (KeywordTables.TokenTable055 == null)
                        {
                            Dictionary<string, int> dic = new Dictionary<string, int>(14);
                            dic.Add(ele.Paragraph, 0);
                            dic.Add(ele.Table, 1);
                            dic.Add(ele.Row, 2);
                            dic.Add(ele.Cel, 3);
                            dic.Add(ele.Text, 4);
                            dic.Add(ele.Field, 5);
                            dic.Add(ele.Delete, 6);
                            dic.Add(ele.bookmarkEnd, 7);
                            dic.Add(ele.bookmarkStart, 8);
                            dic.Add(ele.Comment, 9);
                            dic.Add(ele.CommentRangeStart, 10);
                            dic.Add(ele.CommentRangeEnd, 11);
                            dic.Add(ele.Pic, 12);
                            dic.Add(ele.GraphicData, 13);
                            KeywordTables.TokenTable055 = dic;
                        }
                        // Names missing from the table are skipped, and the reader still advances
                        // past the node below.
                        if (KeywordTables.TokenTable055.TryGetValue(eName, out index))
                        {
                            switch (index)
                            {
                                #region P
                                case 0:
                                    if (owner is Comment)
                                    {
                                        // When the owner is a comment, the paragraph's id and uuid
                                        // attributes in the w namespace register that comment in
                                        // two lookups; empty values are ignored, and the first
                                        // comment registered under a key keeps it.
                                        commentId = target.GetAttribute(ele.ID, namespaceUris["w"]);
                                        if (!string.IsNullOrEmpty(commentId) && !CommentsById.ContainsKey(commentId))
                                        {
                                            CommentsById.Add(commentId, owner as Comment);
                                        }
                                        commentName = target.GetAttribute(ele.uuid, namespaceUris["w"]);
                                        if (!string.IsNullOrEmpty(commentName) && !CommentsByName.ContainsKey(commentName))
                                        {
                                            CommentsByName.Add(commentName, owner as Comment);
                                        }
                                    }
                                    // The container comes from the owner's type, and
                                    // GetOrCreateParagraph may also add the paragraph to the
                                    // current field's range.
                                    par = GetOrCreateParagraph(owner);
                                    if (document.Styles.DefaultParaStyle != null)
                                    {
                                        (par as Paragraph).SetDefaultStyle(document.Styles.DefaultParaStyle);
                                    }
                                    // inField is true only when this paragraph is in the current
                                    // field's range, for example the paragraph
                                    // GetOrCreateParagraph has just added.
                                    field = CurrentField;
                                    if (field != null && field.Range.GetItems().Contains(par))
                                    {
                                        inField = true;
                                    }
                                    // Pending markers are attached before the paragraph's own
                                    // items are read, so they come first in its item list.
                                    AppendBookmarks(par);
                                    AppendPermissionStarts(par);
                                    AppendCommentRanges(par);
                                    FlushBreaks(par.Items);
                                    ReadParagraphItems(target, par.Items);
                                    // Once a paragraph inside the field range is fully read, range
                                    // mode is turned off, so GetOrCreateParagraph will enrol the
                                    // next new paragraph as well while this field stays current.
                                    if (field != null && field.IsFieldRange && inField)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    // Applied after the items are read, so any style name set
                                    // while reading them is used; a paragraph without a style name
                                    // keeps the default style set above.
                                    if (!string.IsNullOrEmpty(par.StyleName))
                                    {
                                        ((IStyleHolder)par).ApplyStyle(par.StyleName);
                                    }
                                    sec = (par as Paragraph).GetOwnerSection();
                                    // Example: for three paragraphs in structured-tag content
                                    // whose section is not the last section, the first only sets
                                    // sdtItemAdded, and the second and third are also added to the
                                    // last section's body.
                                    if (sec != document.LastSection && par.Owner is SDTContent)
                                    {
                                        if (sdtItemAdded)
                                        {
                                            document.LastSection.Body.ChildObjects.Add(par);
                                        }
                                        sdtItemAdded = true;
                                    }
                                    break;
                                #endregion
                                #region Table
                                case 1:
                                    table = CreateTable(owner);
                                    field = CurrentField;
                                    if (field != null && field.Range.GetItems().Contains(table))
                                    {
                                        inField = true;
                                    }
                                    ReadTable(target, table as Table);
                                    if (field != null && field.IsFieldRange && inField)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    // A table that ends with no rows is removed from its owner
                                    // rather than kept empty, and only tables with rows get the
                                    // section check.
                                    if (table.Rows.Count > 0)
                                    {
                                        tabSec = (table as Table).GetOwnerSection();
                                        if (tabSec != document.LastSection && table.Owner is SDTContent)
                                        {
                                            if (sdtItemAdded)
                                            {
                                                document.LastSection.Body.ChildObjects.Add(table);
                                            }
                                            sdtItemAdded = true;
                                        }
                                    }
                                    else
                                    {
                                        RemoveChild(owner, table);
                                    }
                                    break;
                                #endregion
                                // The remaining table entries are handed to dedicated readers,
                                // each given the reader positioned at the element's start tag.
                                case 2:
                                    ReadSection(target, document.LastSection);
                                    break;
                                case 3:
                                    ReadRangeStart(target, null);
                                    break;
                                case 4:
                                    ReadTrackedBlock(target, owner);
                                    break;
                                case 5:
                                    ReadRangeEnd(target, null);
                                    break;
                                case 6:
                                    ReadNestedBlock(target, owner);
                                    break;
                                case 7:
                                    ReadComment(target);
                                    break;
                                case 8:
                                    ReadCommentRange(target, null);
                                    break;
                                case 9:
                                    ReadCommentEnd(target, null);
                                    break;
                                case 10:
                                    // The structure container is derived from the owner and its
                                    // properties are read into it; the cast yields null when the
                                    // container is not a StructureDocumentTag.
                                    IStructureDocument sdt = GetStructureContainer(owner);
                                    ReadSdtProperties(target, sdt as StructureDocumentTag);
                                    break;
                                case 11:
                                    // Embedded content goes into the tag's child objects when the
                                    // owner is a tag; otherwise the reader is given no collection.
                                    if (owner is StructureDocumentTag)
                                    {
                                        ReadEmbeddedContent(target, (owner as StructureDocumentTag).ChildObjects);
                                    }
                                    else
                                    {
                                        ReadEmbeddedContent(target, null);
                                    }
                                    break;
                                case 12:
                                case 13:
                                    ReadBreak(target, null);
                                    break;
                                default:
                                    break;
                            }
                        }
                    }
                    // One Read after handling moves off the current node; SkipToElement and
                    // TrackElementPath below then position the reader for the next pass and keep
                    // the element stack in step.
                    target.Read();
                    break;
                default:
                    target.Read();
                    break;
            }
            SkipToElement(target);
            TrackElementPath(target, eleName, eleStack);
        }
    }
    /// <summary>
    /// Creates the paragraph in the body that matches the owner's type (header/footer, comment
    /// body, footnote text body or tag content), and otherwise in the document's last section,
    /// whatever other owner was passed.
    /// </summary>
    private IParagraph GetOrCreateParagraph(IDocumentObject code)
    {
        #region Variables
        IParagraph par = null;
        #endregion
        if (code is HeaderFooter)
        {
            par = (code as HeaderFooter).AddParagraph() as IParagraph;
        }
        else if (code is Comment)
        {
            par = (code as Comment).Body.AddParagraph() as IParagraph;
        }
        else if (code is Footnote)
        {
            par = (code as Footnote).TextBody.AddParagraph() as IParagraph;
        }
        else if (code is StructureDocumentTag)
        {
            par = (code as StructureDocumentTag).SDTContent.AddParagraph() as IParagraph;
        }
        else
        {
            par = document.LastSection.AddParagraph();
        }
        // Only the first paragraph created after a field becomes current starts range mode and is
        // added to the range; while IsFieldRange stays true, later paragraphs are not added here.
        if (CurrentField != null && !CurrentField.IsFieldRange)
        {
            CurrentField.IsFieldRange = true;
            AddToFieldRange(par as Paragraph);
        }
        return par;
    }
    /// <summary>
    /// Moves all pending bookmark starts into the paragraph and clears them. Comment marks are
    /// added only when the paragraph has an owner whose own owner is not a Comment, so marks stay
    /// pending inside comment bodies.
    /// </summary>
    private void AppendBookmarks(IParagraph par)
    {
        if (bookmarkStarts.Count > 0)
        {
            foreach (KeyValuePair<string, BookmarkStart> item in bookmarkStarts)
            {
               par.Items.Add(item.Value);
            }
            bookmarkStarts.Clear();
        }
        if (commentMarks.Count > 0 && par.Owner != null && !(par.Owner.Owner is Comment))
        {
            for (int i = 0; i < commentMarks.Count; i++)
            {
                par.Items.Add(commentMarks[i]);
            }
            // Each flush of comment marks pops a single entry from commentStack no matter how many
            // marks were added; for example, three marks flushed together pop one entry.
            if (commentStack != null && commentStack.Count > 0)
            {
                commentStack.Pop();
            }
            commentMarks.Clear();
        }
    }
    /// <summary>
    /// Flushes pending permission starts into the paragraph in the dictionary's enumeration order,
    /// then empties the pending set so they are not added again.
    /// </summary>
    private void AppendPermissionStarts(IParagraph par)
    {
        if (permissionStarts.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionStart> item in permissionStarts)
            {
                par.Items.Add(item.Value);
            }
            permissionStarts.Clear();
        }
    }
    /// <summary>
    /// Works like the permission-start flush, but for pending permission ends.
    /// </summary>
    private void AppendPermissionEnds(IParagraph par)
    {
        if (permissionEnds.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionEnd> item in permissionEnds)
            {
                par.Items.Add(item.Value);
            }
            permissionEnds.Clear();
        }
    }
    /// <summary>
    /// Each pending name that matches a known bookmark gets a bookmark end appended to the
    /// paragraph; names with no matching bookmark are dropped when the list is cleared.
    /// </summary>
    private void AppendCommentRanges(IParagraph par)
    {
        foreach (var item in names)
        {
            if (Bookmarks().ContainsKey(item))
            {
                AppendBookmarkEnd(item, par.Items);
            }
        }
        names.Clear();
    }
}
