/*
 * Walks the XML parts of a document package with an XmlReader and builds paragraph items, comments
 * and comment reply links in the document model. ReadDocumentBody opens the main part and wraps
 * the body pass in a MarkupPrefix and namespace scope. It then calls ReadCommentsPart, which uses
 * the same pattern to link replies to comments returned by CommentsById(). ReadParagraphItems
 * sends each child element through a lazily built tag table to a specialised reader, and recurses
 * for revision wrappers. Reader state such as characterFormat, trackChangeType, revisionStack,
 * pendingNames and commentMap is kept in fields that these methods set and reset as they go.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Closes the bookmarks whose names were queued in pendingNames by adding a bookmark end to the
    /// given paragraph's items. Queued names missing from Bookmarks() are skipped. The queue is
    /// emptied in every case, so each name is handled at most once.
    /// </summary>
    private void ApplyPendingNames(IParagraph paragraph)
    {
        string id = null;
        foreach (String guid in pendingNames)
        {
            if (!Bookmarks().ContainsKey(guid))
            {
                continue;
            }
            id = guid;
            AddBookmarkEnd(id, paragraph.Items);
        }
        pendingNames.Clear();
    }

    /// <summary>
    /// Reads the children of the current element into items until the reader comes back to an
    /// element with the same local name, or reaches EOF. The handled flag records whether a
    /// sub-reader has already moved the reader past its element. In that case the extra Read at the
    /// bottom of the loop is skipped, so the next sibling is not lost.
    /// </summary>
    private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
    {
        bool handled = false;
        Paragraph paragraph = null;
        MemoryStream pictureStream = null;
        string author;
        DateTime date;
        int index;

        // Skips leading whitespace, declarations and other non-element nodes so that endName is
        // taken from the real container element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing container has no children and no end tag to wait for.
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != endName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            string name = reader.LocalName;
            if (name != null)
            {
                // The tag table is built once and stored in LookupTables, so later calls reuse the
                // same name-to-index mapping.
                if (LookupTables.ParagraphItemTags == null)
                {
                    Dictionary<string, int> tags = new Dictionary<string, int>(16);
                    tags.Add(ColumnCollection.b("", 13), 0);
                    tags.Add(ColumnCollection.b("", 13), 1);
                    tags.Add(ColumnCollection.b("", 13), 2);
                    tags.Add(ColumnCollection.b("", 13), 3);
                    tags.Add(ColumnCollection.b("", 13), 4);
                    tags.Add(ColumnCollection.b("", 13), 5);
                    tags.Add(ColumnCollection.b("", 13), 6);
                    tags.Add(ColumnCollection.b("", 13), 7);
                    tags.Add(ColumnCollection.b("", 13), 8);
                    tags.Add(ColumnCollection.b("", 13), 9);
                    tags.Add(ColumnCollection.b("", 13), 10);
                    tags.Add(ColumnCollection.b("", 13), 11);
                    tags.Add(ColumnCollection.b("", 13), 12);
                    tags.Add(ColumnCollection.b("", 13), 13);
                    tags.Add(ColumnCollection.b("", 13), 14);
                    tags.Add(ColumnCollection.b("", 13), 15);
                    LookupTables.ParagraphItemTags = tags;
                }
                if (LookupTables.ParagraphItemTags.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                            // Paragraph properties go to the owning paragraph. Inside inline
                            // structured content, that paragraph is three owners up from the
                            // collection.
                            paragraph = items.OwnerBase as Paragraph;
                            if (items.Owner is SDTInlineContent)
                            {
                                paragraph = items.Owner.Owner.Owner as Paragraph;
                            }
                            // Properties are applied only while the collection holds nothing but
                            // bookmarks and breaks. Once a run or any other item has been read, a
                            // later element of this kind is ignored.
                            if (paragraph != null && HasOnlyBookmarks(items))
                            {
                                ReadParagraph(reader, paragraph.Format);
                                // A paragraph left without a style name gets a fallback style, but
                                // only if the document's style table already contains that style.
                                if (string.IsNullOrEmpty(paragraph.StyleName)
                                    && document.Styles.FindByName(ColumnCollection.b("", 13)) != null)
                                {
                                    paragraph.ApplyStyle(ColumnCollection.b("", 13));
                                }
                            }
                            break;
                        case 1:
                            DocumentBuilder structuredBlock = ReadStructuredBlock(reader, items);
                            AddItem((ParagraphBase)structuredBlock, items);
                            break;
                        case 2:
                            // After the content is read, the shared characterFormat field is
                            // cleared so that it is not carried into the next item.
                            ReadParagraphContent2(reader, items);
                            characterFormat = null;
                            break;
                        case 3:
                            ReadBookmarkStart(reader, items);
                            break;
                        case 4:
                            ReadBookmarkReference(reader, items);
                            break;
                        case 5:
                            ReadCommentStart(reader, items);
                            break;
                        case 6:
                            ReadCommentEnd(reader, items);
                            break;
                        case 7:
                            // Deletion wrapper: the revision with its author and parsed date is
                            // pushed for the duration of the recursive read. Children are added
                            // directly to the same items collection, not to a separate container.
                            trackChangeType = TrackChangeType.IsDelete;
                            if (revisionStack == null)
                            {
                                revisionStack = new Stack<EditRevision>();
                            }
                            author = reader.GetAttribute(ColumnCollection.b("", 13), attributeDefaults[ColumnCollection.b("", 13)]);
                            date = DateFormatter.ParseDate(reader.GetAttribute(ColumnCollection.b("", 13), attributeDefaults[ColumnCollection.b("", 13)]));
                            revisionStack.Push(new EditRevision(EditRevisionType.Deletion, author, date));
                            ReadParagraphItems(reader, items);
                            // The pop is guarded so that a stack emptied during the recursion does
                            // not throw. trackChangeType then returns to None, not to any outer
                            // value.
                            if (revisionStack != null && revisionStack.Count > 0)
                            {
                                revisionStack.Pop();
                            }
                            trackChangeType = TrackChangeType.None;
                            break;
                        case 8:
                            // Insertion wrapper, handled in the same way as the deletion case
                            // above but with an insertion revision.
                            trackChangeType = TrackChangeType.IsInsert;
                            if (revisionStack == null)
                            {
                                revisionStack = new Stack<EditRevision>();
                            }
                            author = reader.GetAttribute(ColumnCollection.b("", 13), attributeDefaults[ColumnCollection.b("", 13)]);
                            date = DateFormatter.ParseDate(reader.GetAttribute(ColumnCollection.b("", 13), attributeDefaults[ColumnCollection.b("", 13)]));
                            revisionStack.Push(new EditRevision(EditRevisionType.Insertion, author, date));
                            ReadParagraphItems(reader, items);
                            if (revisionStack != null && revisionStack.Count > 0)
                            {
                                revisionStack.Pop();
                            }
                            trackChangeType = TrackChangeType.None;
                            break;
                        case 9:
                            ParseHyperlinkField(reader, items);
                            break;
                        case 10:
                            // ReadField2 reports whether it has already advanced the reader. Its
                            // result decides whether the loop still needs to call Read.
                            handled = ReadField2(reader, items);
                            break;
                        case 11:
                            // pictureStream is passed by reference and kept across loop
                            // iterations. A picture read earlier in this call therefore supplies
                            // the stream that a later shape element gets in the shape case.
                            ParagraphBase picture = ReadPictureParagraph(reader, items, ref pictureStream);
                            items.Add(picture);
                            characterFormat = null;
                            handled = true;
                            break;
                        case 12:
                            // The inline tag is attached to items before its content is read, and
                            // the owning paragraph is flagged, so nested readers see it already in
                            // place.
                            StructureDocumentTagInline inlineTag = new StructureDocumentTagInline(document);
                            AppendParagraphItem(inlineTag, items);
                            if (items.OwnerBase is Paragraph)
                            {
                                (items.OwnerBase as Paragraph).HasInlineStructureTag = true;
                            }
                            ReadInlineTag(reader, inlineTag);
                            break;
                        case 13:
                        case 14:
                            // Both tag indices copy the whole node into a stream, which consumes
                            // it. That is why handled is set to true.
                            Stream oleStream = CopyNodeToStream(reader);
                            ShapeObject oleObj = new ShapeObject(oleStream, document);
                            items.Add(oleObj);
                            handled = true;
                            break;
                        case 15:
                            ParagraphBase shape = ReadShapeParagraph(reader, items, pictureStream, null);
                            items.Add(shape);
                            handled = true;
                            break;
                    }
                }
            }
            if (!handled)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Returns true when the collection holds nothing but bookmarks and breaks.
    /// </summary>
    private bool HasOnlyBookmarks(ParagraphItemCollection items)
    {
        // An empty collection returns true. For example, a collection holding a bookmark start and
        // a break returns true, while adding any run makes it false at that item.
        ParagraphBase item = null;
        bool result = true;
        foreach (ParagraphBase current in items)
        {
            item = current;
            if (item is BookmarkStart || item is BookmarkEnd)
            {
                continue;
            }
            else if (!(item is Break))
            {
                result = false;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Reads a comment and adds it to the comment map.
    /// </summary>
    private void ReadComment(XmlReader reader)
    {
        // The comment map is created on first use. Comments are keyed by the raw id attribute
        // string.
        if (commentMap == null)
        {
            commentMap = new Dictionary<string, Comment>();
        }
        Comment com = new Comment(document);

        string id = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
        // int.Parse throws if the id attribute is missing or not numeric, so this comment is never
        // registered in that case.
        com.Format.CommentId = int.Parse(reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]));
        string author = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
        if (author != null)
        {
            com.Format.Author = author;
        }

        String date = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
        DateTime time;
        // The date is set only when it parses. An empty or malformed value leaves the comment's
        // default DateTime.
        if (!string.IsNullOrEmpty(date) && DateTime.TryParse(date, out time))
        {
            com.Format.DateTime = time;
        }

        String initials = reader.GetAttribute(ColumnCollection.b("", 18), attributeDefaults[ColumnCollection.b("", 18)]);
        if (initials != null)
        {
            com.Format.Initial = initials;
        }

        // Dictionary.Add throws on a repeated id, so each id can be added once per reader. The
        // comment is registered before its body is read by ReadElement2.
        commentMap.Add(id, com);
        ReadElement2(reader, com);
    }

    private void ReadDocumentBody()
    {
        // The body is read only when the part exists and its stream is non-empty. Otherwise the
        // comments part is also never read.
        PackageEntry entry = GetPackageStream(ColumnCollection.b("", 16), ColumnCollection.b("", 16));
        if (entry != null && entry.GetStream() != null && entry.GetStream().Length != 0)
        {
            // The position is reset to zero so that reading starts at the beginning even if the
            // stream was consumed before.
            entry.GetStream().Position = 0;
            XmlReader reader = XmlReaderFactory.CreateReader(entry.GetStream());
            // MarkupPrefix and the pushed namespace are scoped to this pass and restored
            // afterwards, so later parts start from an empty prefix.
            MarkupPrefix = ColumnCollection.b("", 16);
            PushNamespace(reader, ColumnCollection.b("", 16));
            ReadElement2(reader, null);
            PopNamespace();
            MarkupPrefix = string.Empty;
            // Reply links are resolved only after the whole body pass has finished.
            ReadCommentsPart();
        }
    }

    private void ReadCommentsPart()
    {
        PackageEntry entry = GetPackageStream(ColumnCollection.b("", 12), ColumnCollection.b("", 12));
        if (entry != null && entry.GetStream() != null && entry.GetStream().Length != 0)
        {
            // Same guard, rewind and scoping pattern as the body part, applied to the part that
            // holds reply and done information.
            entry.GetStream().Position = 0;
            XmlReader reader = XmlReaderFactory.CreateReader(entry.GetStream());
            MarkupPrefix = ColumnCollection.b("", 12);
            PushNamespace(reader, ColumnCollection.b("", 12));
            ReadCommentReplies(reader);
            PopNamespace();
            MarkupPrefix = string.Empty;
        }
    }

    /// <summary>
    /// Walks the child elements of the root and, for each matching element, applies its done state
    /// and parent link to comments that are already known. Entries whose id is empty or unknown are
    /// skipped without error.
    /// </summary>
    private void ReadCommentReplies(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(ColumnCollection.b("", 0));
        }
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        string endName = reader.LocalName;
        // Moves into the container's children before the loop checks the end name.
        AdvanceToElement(reader);

        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == ColumnCollection.b("", 0))
            {
                string commentId = reader.GetAttribute(ColumnCollection.b("", 0), attributeDefaults[ColumnCollection.b("", 0)]);
                string parentId = reader.GetAttribute(ColumnCollection.b("", 0), attributeDefaults[ColumnCollection.b("", 0)]);
                string done = reader.GetAttribute(ColumnCollection.b("", 0), attributeDefaults[ColumnCollection.b("", 0)]);
                if (!string.IsNullOrEmpty(commentId) && CommentsById().ContainsKey(commentId))
                {
                    // The done flag is set from whether IsKnownAttribute accepts the raw attribute
                    // value, including when that value is null.
                    CommentsById()[commentId].MarkCommentDone(IsKnownAttribute(done));
                    // The reply is linked only when both the comment and its parent id resolve. A
                    // reply naming a missing parent keeps its done state but stays unlinked.
                    if (!string.IsNullOrEmpty(parentId) && CommentsById().ContainsKey(parentId))
                    {
                        Comment parent = CommentsById()[parentId];
                        Comment reply = CommentsById()[commentId];
                        parent.ReplyToComment(reply);
                    }
                }
            }
            // Each pass reads one node and then skips to the next element, so non-element nodes
            // between entries are never examined.
            reader.Read();
            SkipToElement(reader);
        }
    }
}
