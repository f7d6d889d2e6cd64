/*
 * Reads XML into a document model, covering paragraph content, revisions and comments.
 * ReadParagraphContent walks the child elements of one container element and looks each local name
 * up in a table that is built once and maps 18 names to indices 0 to 17. It hands each element to
 * a matching reader, and for revision wrappers it calls itself again. LoadComments parses the main
 * comment part through ParseElement, and ReadComment registers each comment by key. After that
 * part, and only when it was read, LoadCommentsExtended marks comments done and links replies to
 * their parents. Instance fields such as characterFormat, trackChangeType, revisionStack,
 * ValuePrefix and the comment collections carry context from one call to the next, so the order of
 * the calls matters.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxXmlReader : IDisposable {
    /// <summary>
    /// Model the reader builds into: new items, comments and structure tags are created against it,
    /// and its styles are searched.
    /// </summary>
    private Document document;
    /// <summary>
    /// Set while a package part is parsed and reset to an empty string when that part is finished.
    /// </summary>
    private string ValuePrefix;
    /// <summary>
    /// Cleared after run-level items and pictures are read, so a format picked up for one item does
    /// not carry over to the next sibling.
    /// </summary>
    private CharacterFormat characterFormat;
    /// <summary>
    /// Set only while a revision wrapper's children are read by the recursive call, and reset to
    /// None when that call returns.
    /// </summary>
    private WelriTec.Documents.Converters.TrackChangeType trackChangeType;//flag to check track changes status
    /// <summary>
    /// Receives comment marks that have no owning paragraph collection to go into.
    /// </summary>
    private List<CommentMark> commentMarks;
    /// <summary>
    /// Keyed by the comment's key attribute string and created lazily in ReadComment;
    /// Dictionary.Add throws if the same key appears twice.
    /// </summary>
    private Dictionary<string, Comment> commentsById;//for comment
    /// <summary>
    /// Maps a lookup key to the namespace URI that is passed as the second argument of
    /// XmlReader.GetAttribute.
    /// </summary>
    private Dictionary<string, string> attributeNames;
    /// <summary>
    /// Created lazily by the first revision wrapper; an entry is pushed only when the container
    /// name matches, and one is popped after each wrapper's recursive read.
    /// </summary>
    private Stack<EditRevision> revisionStack;//track change stack

    /// <summary>
    /// Reads the children of the current container element into items, stopping at the first node
    /// whose local name equals the container's; the reader is left on that end node, or at EOF.
    /// </summary>
    private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection items)
    {
        const int cs = 7;
        // Skips declarations, whitespace and other non-element nodes until the reader is on the
        // container's start tag.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // An empty element has no children, so the reader stays on it and the caller is
        // responsible for advancing.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set to true by branches whose reader already moved past the element, so the loop's own
        // single Read at the bottom is skipped for them.
        bool handled = false;
        string endName = reader.LocalName;
        reader.Read();
        // Shared by the picture branch, which fills it through ref, and the later paragraph
        // branch, which passes it on, within this one container.
        MemoryStream pictureStream = null;
        SkipWhitespace(reader);

        while (reader.LocalName != endName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string elementName = reader.LocalName;
            int elementIndex;
            if (elementName != null)
            {
                // Built on first use and stored for later calls; the capacity of 18 matches the
                // indices 0 to 17 handled by the switch.
                if (ElementIndexTable.RunContentIndices == null)
                {
                    Dictionary<string, int> indices = new Dictionary<string, int>(18);
                    indices.Add(BookmarkStart.b("", cs), 0);
                    indices.Add(BookmarkStart.b("", cs), 1);
                    indices.Add(BookmarkStart.b("", cs), 2);
                    indices.Add(BookmarkStart.b("", cs), 3);
                    indices.Add(BookmarkStart.b("", cs), 4);
                    indices.Add(BookmarkStart.b("", cs), 5);
                    indices.Add(BookmarkStart.b("", cs), 6);
                    indices.Add(BookmarkStart.b("", cs), 7);
                    indices.Add(BookmarkStart.b("", cs), 8);
                    indices.Add(BookmarkStart.b("", cs), 9);
                    indices.Add(BookmarkStart.b("", cs), 10);
                    indices.Add(BookmarkStart.b("", cs), 11);
                    indices.Add(BookmarkStart.b("", cs), 12);
                    indices.Add(BookmarkStart.b("", cs), 13);
                    indices.Add(BookmarkStart.b("", cs), 14);
                    indices.Add(BookmarkStart.b("", cs), 15);
                    indices.Add(BookmarkStart.b("", cs), 16);
                    indices.Add(BookmarkStart.b("", cs), 17);
                    ElementIndexTable.RunContentIndices = indices;
                }

                // Element names not in the table fall through to the bottom of the loop and are
                // skipped with one Read.
                if (ElementIndexTable.RunContentIndices.TryGetValue(elementName, out elementIndex))
                {
                    switch (elementIndex)
                    {
                        case 0:
                            {
                                // Inside inline structure-tag content the real paragraph sits
                                // three Owner levels up, so the properties apply to that paragraph
                                // and not to the tag.
                                Paragraph paragraph = items.OwnerBase as Paragraph;
                                if (items.Owner is SDTInlineContent)
                                {
                                    paragraph = items.Owner.Owner.Owner as Paragraph;
                                }
                                // Properties are applied only while the collection holds nothing
                                // but bookmarks and breaks, that is, before any real content has
                                // been read.
                                if (paragraph != null && HasOnlyMarkers(items))
                                {
                                    ReadParagraphProperties(reader, paragraph.Format);
                                    // A style is applied only when the paragraph has no style name
                                    // and the document defines a style under that looked-up name.
                                    if ((paragraph.StyleName == null || paragraph.StyleName == string.Empty)
                                        && document.Styles.FindByName(BookmarkStart.b("", cs)) != null)
                                    {
                                        paragraph.ApplyStyle(BookmarkStart.b("", cs));
                                    }
                                }
                            }
                            break;
                        case 1:
                            BorderSettings borderSettings = ReadBorderSettings(reader, items);
                            AppendItem(borderSettings, items);
                            break;
                        case 2:
                            // handled stays false here, so after ReadParagraphItems returns the
                            // loop still calls Read once.
                            ReadParagraphItems(reader, items);
                            characterFormat = null;
                            break;
                        case 3:
                            ReadBookmarkStart(reader, items);
                            break;
                        case 4:
                            ReadBookmarkRef(reader, items);
                            break;
                        case 5:
                            ReadPermissionStart(reader, items);
                            break;
                        case 6:
                            ReadPermissionEndItem(reader, items);
                            break;
                        case 7:
                            ReadCommentStart(reader, items);
                            break;
                        case 8:
                            ReadCommentEnd(reader, items);
                            break;
                        case 9:
                            {
                                // The deletion branch reads author and date from the wrapper, then
                                // reads the wrapper's children into the same items collection
                                // while trackChangeType marks them as deleted.
                                trackChangeType = TrackChangeType.IsDelete;
                                if (revisionStack == null)
                                {
                                    revisionStack = new Stack<EditRevision>();
                                }
                                string author = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
                                DateTime date = XmlConvertBack.ToDateTime(reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]));
                                // A revision is pushed only when the container's lowercased local
                                // name equals the looked-up name; otherwise content is still read
                                // as deleted but no EditRevision is added.
                                if (endName.ToLower() == BookmarkStart.b("", cs))
                                {
                                    revisionStack.Push(new EditRevision(EditRevisionType.Deletion, author, date));
                                }
                                ReadParagraphContent(reader, items);
                                // The Count check keeps Pop from throwing when nothing was pushed
                                // for this wrapper.
                                if (revisionStack != null && revisionStack.Count > 0)
                                {
                                    revisionStack.Pop();
                                }
                                trackChangeType = TrackChangeType.None;
                            }
                            break;
                        case 10:
                            {
                                // Same flow as the deletion branch, but the recursive read is
                                // marked as an insertion and pushes an Insertion revision.
                                trackChangeType = TrackChangeType.IsInsert;
                                if (revisionStack == null)
                                {
                                    revisionStack = new Stack<EditRevision>();
                                }
                                string author = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
                                DateTime date = XmlConvertBack.ToDateTime(reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]));
                                if (endName.ToLower() == BookmarkStart.b("", cs))
                                {
                                    revisionStack.Push(new EditRevision(EditRevisionType.Insertion, author, date));
                                }
                                ReadParagraphContent(reader, items);
                                if (revisionStack != null && revisionStack.Count > 0)
                                {
                                    revisionStack.Pop();
                                }
                                trackChangeType = TrackChangeType.None;
                            }
                            break;
                        case 11:
                            ReadHyperlink(reader, items);
                            break;
                        case 12:
                            // ReadField reports whether it consumed the element itself, which
                            // decides whether the loop advances.
                            handled = ReadField(reader, items);
                            break;
                        case 13:
                            // The picture is always added, even when other content precedes it,
                            // and pictureStream keeps whatever ReadPicture stores for a later
                            // paragraph element.
                            ParagraphBase picture = ReadPicture(reader, items, ref pictureStream);
                            items.Add(picture);
                            characterFormat = null;
                            handled = true;
                            break;
                        case 14:
                            StructureDocumentTagInline structureTag = new StructureDocumentTagInline(document);
                            // The tag is appended before its content is read, so items created
                            // inside it already have an owner in the paragraph.
                            AppendParagraph(structureTag, items);
                            if (items.OwnerBase is Paragraph)
                            {
                                (items.OwnerBase as Paragraph).HasInlineStructureTag = true;
                            }
                            ReadStructureTagInline(reader, structureTag);
                            break;
                        case 15:
                        case 16:
                            // Both of these element kinds are captured whole into a stream and
                            // wrapped unparsed as a PictureParagraph.
                            Stream nodeStream = CaptureNode(reader);
                            PictureParagraph pictureParagraph = new PictureParagraph(nodeStream, document);
                            items.Add(pictureParagraph);
                            handled = true;
                            break;
                        case 17:
                            // Receives the pictureStream left by an earlier picture element in
                            // this container, or null if there was none.
                            ParagraphBase paragraphItem = ReadParagraph(reader, items, pictureStream, null);
                            items.Add(paragraphItem);
                            handled = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Branches that leave the reader on the element they handled need this single Read to
            // move on.
            if (!handled)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Returns true when every item is a BookmarkStart, BookmarkEnd or Break; an empty collection
    /// also returns true.
    /// </summary>
    private bool HasOnlyMarkers(ParagraphItemCollection items) {
        bool onlyMarkers = true;
        foreach (ParagraphBase item in items)
        {
            switch (item)
            {
                case BookmarkStart _:
                case BookmarkEnd _:
                case Break _:
                    // continue here moves on to the next item in the foreach loop.
                    continue;
                default:
                    onlyMarkers = false;
                    break;
            }
            // Reached only after the default case, so the first other item ends the scan with
            // false.
            break;
        }
        return onlyMarkers;
    }

    /// <summary>
    /// Builds a Comment from the current element's attributes, registers it under its key, then
    /// lets ParseElement read its body into it.
    /// </summary>
    private void ReadComment(XmlReader reader) {
        const int cs = 8;
        if (commentsById == null)
            commentsById = new Dictionary<string, Comment>();

        Comment comment = new Comment(document);
        string commentKey = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);

        // int.Parse throws when the id attribute is missing or not numeric, which stops the
        // comment from being registered.
        comment.Format.CommentId = int.Parse(reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]));

        string author = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
        if (author != null)
        {
            comment.Format.Author = author;
        }

        string date = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
        if (!string.IsNullOrEmpty(date))
        {
            DateTime commentDate;
            // The date is parsed with invariant culture and converted to UTC; an unparseable value
            // leaves the comment's date unset.
            bool parsed = DateTime.TryParse(date, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out commentDate);
            if (parsed)
            {
                comment.Format.DateTime = commentDate;
            }
        }

        string initial = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
        if (initial != null)
        {
            comment.Format.Initial = initial;
        }

        // Registered before the body is parsed, so anything reading the body can already find the
        // comment by key.
        commentsById.Add(commentKey, comment);
        ParseElement(reader, comment);
    }

    /// <summary>
    /// Returns without reading anything, including the extended part, when the part is missing, has
    /// no stream or has an empty stream.
    /// </summary>
    private void LoadComments() {
        PackagePart part = FindPart(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        if (part == null)
            return;
        if (part.GetStream() == null)
            return;
        if (part.GetStream().Length == 0)
            return;
        // Rewinds the stream, which may have been read before, so the XmlReader starts at the
        // beginning.
        part.GetStream().Position = 0;
        XmlReader reader = XmlReaderFactory.Create(part.GetStream());
        ValuePrefix = BookmarkStart.b("", 13);
        PushNamespace(reader, BookmarkStart.b("", 13));
        // A null parent is passed, so comments found in this part go through ReadComment, not into
        // an existing item.
        ParseElement(reader, null);
        PopNamespace();
        ValuePrefix = string.Empty;
        LoadCommentsExtended();
    }

    /// <summary>
    /// Uses the same guards as LoadComments, then links replies and done flags among comments that
    /// are already loaded.
    /// </summary>
    private void LoadCommentsExtended() {
        PackagePart part = FindPart(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        if (part == null)
            return;
        if (part.GetStream() == null)
            return;
        if (part.GetStream().Length == 0)
            return;
        part.GetStream().Position = 0;
        XmlReader reader = XmlReaderFactory.Create(part.GetStream());
        ValuePrefix = BookmarkStart.b("", 12);
        PushNamespace(reader, BookmarkStart.b("", 12));
        ReadCommentsExtended(reader);
        PopNamespace();
        ValuePrefix = string.Empty;
    }

    /// <summary>
    /// Walks the sibling entries of the current element; for each matching entry it looks up the
    /// comment by paragraph id, sets its done state and links it to its parent.
    /// </summary>
    private void ReadCommentsExtended(XmlReader reader) {
        const int cs = 11;
        if (reader == null)
            throw new ArgumentNullException(BookmarkStart.b("", cs));

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string endName = reader.LocalName;
        // Moves the reader to the first child node past whitespace, so the loop starts on content
        // rather than on the container itself.
        AdvancePastWhitespace(reader);

        while (reader.LocalName != endName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", cs))
            {
                string paragraphId = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
                string parentParagraphId = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
                string done = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);

                // Entries whose paragraph id is empty or not known are ignored, including any
                // parent link they carry.
                if (!string.IsNullOrEmpty(paragraphId) && GetCommentsByParagraphId().ContainsKey(paragraphId))
                {
                    GetCommentsByParagraphId()[paragraphId].MarkCommentDone(IsKnownTableAttribute(done));
                    // Example: an entry with paragraph id A and parent id B, both known, results
                    // in B.ReplyToComment with A's comment; if B is unknown, A is only marked.
                    if (!string.IsNullOrEmpty(parentParagraphId) && GetCommentsByParagraphId().ContainsKey(parentParagraphId))
                    {
                        Comment parent = GetCommentsByParagraphId()[parentParagraphId];
                        Comment reply = GetCommentsByParagraphId()[paragraphId];
                        parent.ReplyToComment(reply);
                    }
                }
            }
            // Every iteration moves forward at least one node, so an entry that does not match is
            // skipped without stopping the loop.
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    /// <summary>
    /// Places a comment mark for the key on the current element and records the first mark seen for
    /// each numeric id.
    /// </summary>
    private void ReadCommentStart(XmlReader reader, ParagraphItemCollection items) {
        const int cs = 17;

        string commentKey = reader.GetAttribute(BookmarkStart.b("", cs), attributeNames[BookmarkStart.b("", cs)]);
        // int.Parse throws when the key is missing or not numeric.
        int commentId = int.Parse(commentKey);
        CommentMark commentMark = new CommentMark(document, commentId);

        // When there is no owning collection, the mark goes to the reader's own commentMarks list
        // and not into a paragraph.
        if (items == null || items.OwnerBase == null)
        {
            commentMarks.Add(commentMark);
        }
        else
        {
            items.Add(commentMark);
        }

        // A start registered earlier under the same key is pushed as open, so later end handling
        // can pair with it.
        if (GetPendingCommentStarts().ContainsKey(commentKey))
        {
            GetOpenCommentStack().Push(GetPendingCommentStarts()[commentKey]);
        }

        // Only the first mark for an id creates a holder; later marks with the same id leave the
        // existing holder unchanged.
        if (!GetCommentMarkHolders().Contains(commentId))
        {
            CommentMarkHolder holder = new CommentMarkHolder();
            holder.SetMark(commentMark);
            GetCommentMarkHolders().Add(commentId, holder);
        }
    }
}
