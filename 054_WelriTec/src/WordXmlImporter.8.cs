internal partial class WordXmlImporter : System.IDisposable
{
    /// <summary>
    /// Reads the children of the element at or after the reader's position into items, dispatching
    /// each child by its local name through a shared lookup table. Some children recurse back into
    /// this method. It returns once it reaches a node whose local name equals the container's, or
    /// at end of input.
    /// </summary>
    private void ReadParagraphContent(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        // The same key is passed to every DecodeString call in this method.
        int stringKey = 5;
        // Skips any leading non-element nodes so that elementName below is taken from the
        // container element itself.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        // A self-closing container has no children, so nothing is added to items.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Cases that move the reader themselves set handled to true. The loop then skips its own
        // Read, so the node after the child is not passed over.
        bool handled = false;
        string elementName = reader.LocalName;
        reader.Read();
        // The picture stream is shared between cases within one call. Case 13 fills it by ref, and
        // case 17 later hands it to the watermark builder, so it stays null unless a picture came
        // first.
        System.IO.MemoryStream pictureStream = null;
        SkipToElement(reader);
        // The loop stops at the first node whose local name matches the container's, normally its
        // end tag, or at end of input.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null)
            {
                // The table is built once, on first use, and kept in LookupTables for every later
                // call. Each of the 18 names maps to a case index from 0 to 17.
                if (LookupTables.ParagraphElementIndices == null)
                {
                    System.Collections.Generic.Dictionary<string, int> indices = new System.Collections.Generic.Dictionary<string, int>(18);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 0);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 1);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 2);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 3);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 4);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 5);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 6);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 7);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 8);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 9);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 10);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 11);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 12);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 13);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 14);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 15);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 16);
                    indices.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 17);
                    LookupTables.ParagraphElementIndices = indices;
                }

                int index;
                // A name missing from the table leaves handled false, so the element is stepped
                // over one node at a time.
                if (LookupTables.ParagraphElementIndices.TryGetValue(localName, out index))
                {
                    switch (index)
                    {
                        case 0:
                        {
                            // Inside inline structured-tag content, the paragraph is looked up
                            // three owners up rather than on the collection's direct owner.
                            WelriTec.Documents.Paragraph paragraph = items.OwnerBase as WelriTec.Documents.Paragraph;
                            if (items.Owner is WelriTec.Documents.SDTInlineContent)
                            {
                                paragraph = items.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
                            }

                            // Properties are applied only while the paragraph holds nothing but
                            // bookmark starts, bookmark ends and breaks. Otherwise the properties
                            // element is not read and the loop steps through it.
                            if (paragraph != null && HasNoBookmarksOrBreaks(items))
                            {
                                ReadParagraphProperties(reader, paragraph.Format);
                                // A style is applied only when the paragraph has no style name yet
                                // and the document defines that style.
                                if ((paragraph.StyleName == null || paragraph.StyleName == string.Empty)
                                    && document.Styles.FindByName(WelriTec.BookmarkStart.DecodeString("", stringKey)) != null)
                                {
                                    paragraph.ApplyStyle(WelriTec.BookmarkStart.DecodeString("", stringKey));
                                }
                            }

                            break;
                        }

                        case 1:
                        {
                            // The object built from the property group is added through
                            // AddParagraphItem rather than items.Add.
                            RubyAnnotation ruby = ReadPropertyGroup(reader, items);
                            AddParagraphItem(ruby, items);
                            break;
                        }

                        case 2:
                            ReadContent(reader, items);
                            // characterFormat is cleared after the content is read so that the
                            // next child does not reuse it.
                            characterFormat = null;
                            break;

                        case 3:
                            ReadBookmarkStart(reader, items);
                            break;

                        case 4:
                            ReadBookmarkEnd(reader, items);
                            break;

                        case 5:
                            ReadPermissionStart(reader, items);
                            break;

                        case 6:
                            ReadPermissionEndMarker(reader, items);
                            break;

                        case 7:
                            ReadCommentRangeStart(reader, items);
                            break;

                        case 8:
                            ReadCommentMark(reader, items);
                            break;

                        case 9:
                        {
                            // The parse mode stays Inserted while the nested content is read by
                            // the recursive call below. It is then set to None, not to whatever it
                            // was before.
                            ReaderStateHolder = ParseMode.Inserted;
                            // The stack is created lazily the first time any inserted or deleted
                            // span is met.
                            if (SpanStack == null)
                            {
                                SpanStack = new System.Collections.Generic.Stack<CloneableWrapper>();
                            }

                            string author = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
                            System.DateTime date = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
                            // A revision entry is pushed only when the lower-cased container name
                            // matches. The recursive read still runs either way.
                            if (elementName.ToLower() == WelriTec.BookmarkStart.DecodeString("", stringKey))
                            {
                                SpanStack.Push(new CloneableWrapper(RevisionKind.Inserted, author, date));
                            }

                            // The recursion starts with the reader on this child, so the child
                            // becomes the container of the nested call.
                            ReadParagraphContent(reader, items);
                            // After the nested read, one entry is popped whenever the stack is
                            // non-empty.
                            if (SpanStack != null && SpanStack.Count > 0)
                            {
                                SpanStack.Pop();
                            }

                            ReaderStateHolder = ParseMode.None;
                            break;
                        }

                        case 10:
                        {
                            // Mirrors case 9 but records deleted spans. The mode is Deleted during
                            // the nested read and None afterwards.
                            ReaderStateHolder = ParseMode.Deleted;
                            if (SpanStack == null)
                            {
                                SpanStack = new System.Collections.Generic.Stack<CloneableWrapper>();
                            }

                            string author = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
                            System.DateTime date = ValueConverter2.ParseDateUniversal(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
                            if (elementName.ToLower() == WelriTec.BookmarkStart.DecodeString("", stringKey))
                            {
                                SpanStack.Push(new CloneableWrapper(RevisionKind.Deleted, author, date));
                            }

                            ReadParagraphContent(reader, items);
                            if (SpanStack != null && SpanStack.Count > 0)
                            {
                                SpanStack.Pop();
                            }

                            ReaderStateHolder = ParseMode.None;
                            break;
                        }

                        case 11:
                            ReadHyperlinkField(reader, items);
                            break;

                        case 12:
                            // ReadField's own result decides whether the loop still needs to
                            // advance the reader.
                            handled = ReadField(reader, items);
                            break;

                        case 13:
                        {
                            // pictureStream is passed by ref, so whatever this call leaves in it
                            // is what a later watermark child in the same container receives.
                            WelriTec.Fields.ParagraphBase picture = ReadPicture(reader, items, ref pictureStream);
                            items.Add(picture);
                            characterFormat = null;
                            // handled is set so the loop does not call Read again after the
                            // picture is read.
                            handled = true;
                            break;
                        }

                        case 14:
                        {
                            // The inline tag is attached to items, and the owning paragraph is
                            // flagged, before the tag's content is read into it.
                            WelriTec.Documents.StructureDocumentTagInline inlineTag = new WelriTec.Documents.StructureDocumentTagInline(document);
                            AppendToCollection(inlineTag, items);
                            if (items.OwnerBase is WelriTec.Documents.Paragraph)
                            {
                                (items.OwnerBase as WelriTec.Documents.Paragraph).ContainsInlineSdt = true;
                            }

                            ReadInlineSdt(reader, inlineTag);
                            break;
                        }

                        case 15:
                        case 16:
                        {
                            // Both names are handled alike: the node is copied into a stream and a
                            // shape is built from that copy.
                            System.IO.Stream shapeStream = CopyNodeToStream(reader);
                            ShapeContainer3 shape = new ShapeContainer3(shapeStream, document);
                            items.Add(shape);
                            handled = true;
                            break;
                        }

                        case 17:
                        {
                            // The last argument is always null here, and pictureStream is null
                            // unless a picture child came earlier in this container.
                            WelriTec.Fields.ParagraphBase watermark = CreateWatermarkParagraph(reader, items, pictureStream, null);
                            items.Add(watermark);
                            handled = true;
                            break;
                        }
                    }
                }
            }

            // Only children not marked as handled are advanced by a single Read.
            if (!handled)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Returns true only when every item is a BookmarkStart, BookmarkEnd or Break, and true for an
    /// empty collection. For example, a bookmark start followed by a break gives true, while any
    /// other item type gives false at the first such item.
    /// </summary>
    private bool HasNoBookmarksOrBreaks(WelriTec.Collections.ParagraphItemCollection items)
    {
        bool result = true;
        foreach (WelriTec.Fields.ParagraphBase item in items)
        {
            if (!(item is WelriTec.BookmarkStart) && !(item is WelriTec.BookmarkEnd) && !(item is WelriTec.Break))
            {
                result = false;
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Builds a Comment from the attributes of the current element, registers it by its string id,
    /// and then reads the comment's body into it.
    /// </summary>
    private void ReadComment(System.Xml.XmlReader reader)
    {
        int stringKey = 5;
        // The dictionary is created on the first comment and kept for lookups by later comment
        // marks.
        if (CommentsById == null)
        {
            CommentsById = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment>();
        }

        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
        string id = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
        // int.Parse throws when this attribute is missing or not an integer, so a comment without
        // a numeric id stops the import.
        comment.Format.CommentId = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
        string author = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
        if (author != null)
        {
            comment.Format.Author = author;
        }

        string dateText = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
        System.DateTime date;
        // A missing or unparsable date is ignored and the comment keeps its default date. A parsed
        // value is read with invariant culture and adjusted to UTC.
        if (!string.IsNullOrEmpty(dateText)
            && System.DateTime.TryParse(dateText, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AdjustToUniversal, out date))
        {
            comment.Format.DateTime = date;
        }

        string initial = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
        if (initial != null)
        {
            comment.Format.Initial = initial;
        }

        // The comment is registered before its body is read. Dictionary.Add throws if the same id
        // appears twice.
        CommentsById.Add(id, comment);
        ReadDocumentElement(reader, comment);
    }

    /// <summary>
    /// Loads one package part and reads its document element with no owner, inside a pushed
    /// namespace, while BufferedText holds a decoded value. The auxiliary part is read afterwards.
    /// </summary>
    private void ReadPartStream()
    {
        int stringKey = 16;
        StreamHolder part = GetPackagePart(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
        // An absent or empty part returns early, and in that case ReadAuxiliaryPart is not reached
        // either.
        if (part == null || part.BaseStream() == null || part.BaseStream().Length == 0)
        {
            return;
        }

        // The stream is rewound so the XML reader starts at its beginning.
        part.BaseStream().Position = 0;
        System.Xml.XmlReader reader = XmlReaderFactory.CreateReader(part.BaseStream());
        BufferedText = WelriTec.BookmarkStart.DecodeString("", stringKey);
        EnterNamespace(reader, WelriTec.BookmarkStart.DecodeString("", stringKey));
        ReadDocumentElement(reader, null);
        PopNamespace();
        // BufferedText is reset only after PopNamespace, so it keeps its value for the whole read.
        BufferedText = string.Empty;
        ReadAuxiliaryPart();
    }

    /// <summary>
    /// Loads a second package part and applies its reply and done information to comments that are
    /// already registered.
    /// </summary>
    private void ReadAuxiliaryPart()
    {
        int stringKey = 19;
        StreamHolder part = GetPackagePart(WelriTec.BookmarkStart.DecodeString("", stringKey), WelriTec.BookmarkStart.DecodeString("", stringKey));
        // This part is optional, so it returns silently when absent or empty.
        if (part == null || part.BaseStream() == null || part.BaseStream().Length == 0)
        {
            return;
        }

        part.BaseStream().Position = 0;
        System.Xml.XmlReader reader = XmlReaderFactory.CreateReader(part.BaseStream());
        BufferedText = WelriTec.BookmarkStart.DecodeString("", stringKey);
        EnterNamespace(reader, WelriTec.BookmarkStart.DecodeString("", stringKey));
        ReadCommentReplies(reader);
        PopNamespace();
        BufferedText = string.Empty;
    }

    /// <summary>
    /// Walks the children of the current element. For each child whose name matches, it marks the
    /// referenced comment's done state and, when a parent reference resolves, links the comment as
    /// a reply to that parent.
    /// </summary>
    private void ReadCommentReplies(System.Xml.XmlReader reader)
    {
        int stringKey = 9;
        if (reader == null)
        {
            throw new System.ArgumentNullException(WelriTec.BookmarkStart.DecodeString("", stringKey));
        }

        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        ReadAndSkipWhitespace(reader);
        // The loop ends at the first node sharing the container's local name, or at end of input.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                if (localName != null && localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
                {
                    string commentRef = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
                    string parentRef = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
                    string doneValue = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
                    // A reference that is empty or unknown to GetCommentsByRef is skipped,
                    // together with its parent link.
                    if (!string.IsNullOrEmpty(commentRef) && GetCommentsByRef().ContainsKey(commentRef))
                    {
                        // The done flag is whatever IsKnownAttributeName returns for the raw
                        // attribute value, including when that value is null.
                        GetCommentsByRef()[commentRef].MarkCommentDone(IsKnownAttributeName(doneValue));
                        // A reply is linked only when its parent reference also resolves.
                        // Otherwise the comment just keeps its done state.
                        if (!string.IsNullOrEmpty(parentRef) && GetCommentsByRef().ContainsKey(parentRef))
                        {
                            WelriTec.Fields.Comment parent = GetCommentsByRef()[parentRef];
                            WelriTec.Fields.Comment reply = GetCommentsByRef()[commentRef];
                            parent.ReplyToComment(reply);
                        }
                    }
                }
            }

            // Each pass advances at least one node and then moves to the next element, so the loop
            // always makes progress.
            reader.Read();
            SkipToElement(reader);
        }
    }

    /// <summary>
    /// Places a comment mark for the current range-start element and opens a comment range the
    /// first time each numeric id is seen.
    /// </summary>
    private void ReadCommentRangeStart(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        int stringKey = 12;
        string id = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), attributeNames[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
        // int.Parse throws on a missing or non-numeric id.
        int commentId = int.Parse(id);
        WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId);
        // Marks outside an owned collection are kept in CommentMarks instead of being added to a
        // paragraph.
        if (items != null && items.OwnerBase != null)
        {
            items.Add(mark);
        }
        else
        {
            CommentMarks.Add(mark);
        }

        // Stack pushes look up the raw string id, while ranges use the parsed number. For example,
        // ids "05" and "5" share one range but are separate dictionary keys.
        if (GetCommentsById().ContainsKey(id))
        {
            GetCommentStack().Push(GetCommentsById()[id]);
        }

        // A repeated start for an id already in the exporter state adds another mark but keeps the
        // first mark as the range start.
        if (!GetExporterState().ContainsCommentRange(commentId))
        {
            CommentRange range = new CommentRange();
            range.SetStart(mark);
            GetExporterState().AddCommentRange(commentId, range);
        }
    }
}
