/*
 * Reads inline paragraph content and comment data from XML into the document model.
 * ParseParagraphItemsFromXml walks the children of the current element, maps each element name
 * through a lazily built table to a handler, and appends the results to a ParagraphItemCollection,
 * recursing for revision wrappers. Comments come from their own part: ReadCommentsPart reads it,
 * ReadComment registers each Comment in njk under its id attribute, and ReadCommentsExtendedPart
 * then sets done flags and reply links, so it runs only after that part is loaded. A comment range
 * start met inside a paragraph adds a CommentMark, pushes the matching comment onto OpenComments
 * and registers a CommentRange with Tracker. Shared fields such as njf, nkk, niu and nih are set
 * and reset around the nested reads.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class CharacterFormatReader : IDisposable
{
    //解析内部结构的标签
    private void ParseParagraphItemsFromXml(XmlReader reader, ParagraphItemCollection items)
    {
        MemoryStream shapeStream;
        Paragraph paragraph;
        string author;
        DateTime date;
        int tagType;

        // Advances to the first element node, which the method treats as the container whose
        // children it parses.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing container has no children, so nothing is added and the reader stays where
        // it is.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The container's local name is the stop marker: the loop ends at the first node with this
        // name, normally the container's end tag, or at end of input.
        string parentName = reader.LocalName;
        reader.Read();
        // shapeStream lives across iterations: case 13 may set it through the ref parameter, and a
        // later case 17 element passes it to ParseParagraph.
        shapeStream = null;
        SkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            bool isCurrentNodeEmpty = false;
            //标签起始
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name != null)
            {
                // The name table is built once and reused by every later call; it maps 18 element
                // names to the case numbers 0 to 17, and Dictionary.Add throws ArgumentException
                // if two keys are equal.
                if (LookupTables.ahsl == null)
                {
                    Dictionary<string, int> tagNames = new Dictionary<string, int>(18);
                    tagNames.Add(BookmarkStart.b("", 2), 0);
                    tagNames.Add(BookmarkStart.b("", 2), 1);
                    tagNames.Add(BookmarkStart.b("", 2), 2);
                    tagNames.Add(BookmarkStart.b("", 2), 3);
                    tagNames.Add(BookmarkStart.b("", 2), 4);
                    tagNames.Add(BookmarkStart.b("", 2), 5);
                    tagNames.Add(BookmarkStart.b("", 2), 6);
                    tagNames.Add(BookmarkStart.b("", 2), 7);
                    tagNames.Add(BookmarkStart.b("", 2), 8);
                    tagNames.Add(BookmarkStart.b("", 2), 9);
                    tagNames.Add(BookmarkStart.b("", 2), 10);
                    tagNames.Add(BookmarkStart.b("", 2), 11);
                    tagNames.Add(BookmarkStart.b("", 2), 12);
                    tagNames.Add(BookmarkStart.b("", 2), 13);
                    tagNames.Add(BookmarkStart.b("", 2), 14);
                    tagNames.Add(BookmarkStart.b("", 2), 15);
                    tagNames.Add(BookmarkStart.b("", 2), 16);
                    tagNames.Add(BookmarkStart.b("", 2), 17);
                    LookupTables.ahsl = tagNames;
                }

                // Names missing from the table fall through to the trailing Read, so the element
                // is skipped and its children are visited one by one by this same loop.
                if (LookupTables.ahsl.TryGetValue(name, out tagType))
                {
                    switch (tagType)
                    {
                        case 0:
                            // When the items belong to SDTInlineContent, the paragraph whose
                            // format is read is found three Owner steps up instead of being the
                            // collection's direct owner.
                            paragraph = items.OwnerBase as Paragraph;
                            if (items.Owner is SDTInlineContent)
                            {
                                paragraph = items.Owner.Owner.Owner as Paragraph;
                            }
                            // Paragraph format is read only while the collection holds nothing but
                            // bookmark starts, bookmark ends and breaks; once other content
                            // exists, the element is not read as paragraph format.
                            if (paragraph != null && IsBookMarkStackEmpty(items))
                            {
                                ReadParagraphFormat(reader, paragraph.Format);
                                // A paragraph left without a style name gets a fixed style, but
                                // only when the document's style collection finds one under that
                                // name.
                                if ((paragraph.StyleName == null || paragraph.StyleName == string.Empty)
                                    && nhx.Styles.FindByName(BookmarkStart.b("", 2)) != null)
                                {
                                    paragraph.ApplyStyle(BookmarkStart.b("", 2));
                                }
                            }
                            break;
                        case 1:
                            BlockProperties block = ReadBlock(reader, items);
                            AddParagraphItems((ParagraphBase)block, items);
                            break;
                        case 2:
                            ReadPermissionEndItems(reader, items);
                            niu = null;
                            break;
                        case 3:
                            ReadBookmarkStart(reader, items);
                            break;
                        case 4:
                            ReadBookmarkReference(reader, items);
                            break;
                        case 5:
                            ReadPermissionStart(reader, items);
                            break;
                        case 6:
                            ReadPermissionEndInto(reader, items);
                            break;
                        case 7:
                            ParseCommentRangeStartFromXml(reader, items);
                            break;
                        case 8:
                            ReadCommentEnd(reader, items);
                            break;
                        case 9:
                            // njf holds the deletion state only while the wrapped content is
                            // parsed recursively into the same collection, and is reset to None
                            // afterwards.
                            njf = ImportState.Deletion;
                            if (nkk == null)
                            {
                                nkk = new Stack<RevisionInfo>();
                            }
                            author = reader.GetAttribute(BookmarkStart.b("", 2), nke[BookmarkStart.b("", 2)]);
                            date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", 2), nke[BookmarkStart.b("", 2)]));
                            // A RevisionInfo is pushed only when the enclosing container's
                            // lowercased name equals a fixed name.
                            if (parentName.ToLower() == BookmarkStart.b("", 2))
                            {
                                nkk.Push(new RevisionInfo(RevisionType.Deletion, author, date));
                            }
                            // The recursive call takes this wrapper as its own container and
                            // returns on the wrapper's end tag; the trailing Read of this loop
                            // then moves past it.
                            ParseParagraphItemsFromXml(reader, items);
                            if (nkk != null && nkk.Count > 0)
                            {
                                nkk.Pop();
                            }
                            njf = ImportState.None;
                            break;
                        case 10:
                            // Insertions follow the same steps as case 9, with
                            // ImportState.Insertion and RevisionType.Insertion.
                            njf = ImportState.Insertion;
                            if (nkk == null)
                            {
                                nkk = new Stack<RevisionInfo>();
                            }
                            author = reader.GetAttribute(BookmarkStart.b("", 2), nke[BookmarkStart.b("", 2)]);
                            date = NumberParser.adfh(reader.GetAttribute(BookmarkStart.b("", 2), nke[BookmarkStart.b("", 2)]));
                            if (parentName.ToLower() == BookmarkStart.b("", 2))
                            {
                                nkk.Push(new RevisionInfo(RevisionType.Insertion, author, date));
                            }
                            ParseParagraphItemsFromXml(reader, items);
                            if (nkk != null && nkk.Count > 0)
                            {
                                nkk.Pop();
                            }
                            njf = ImportState.None;
                            break;
                        case 11:
                            ReadHyperlinkField(reader, items);
                            break;
                        case 12:
                            // ReadFieldRun's result decides whether the trailing Read is skipped,
                            // that is, whether it already left the reader past its element.
                            isCurrentNodeEmpty = ReadFieldRun(reader, items);
                            break;
                        case 13:
                            // Shape handlers move the reader past their element themselves, so the
                            // flag skips the extra Read that would otherwise pass over the next
                            // sibling.
                            ParagraphBase shape = ReadShapeParagraph(reader, items, ref shapeStream);
                            items.Add(shape);
                            niu = null;
                            isCurrentNodeEmpty = true;
                            break;
                        case 14:
                            // The inline SDT is appended before its content is read, and the
                            // owning paragraph's admy flag is set when the owner is a Paragraph.
                            StructureDocumentTagInline sdt = new StructureDocumentTagInline(nhx);
                            AppendParagraphItem(sdt, items);
                            if (items.OwnerBase is Paragraph)
                            {
                                (items.OwnerBase as Paragraph).admy = true;
                            }
                            ReadInlineSdt(reader, sdt);
                            break;
                        case 15:
                        case 16:
                            // Both names are handled alike: the whole node is copied into a stream
                            // and wrapped in a ShapeWrapper.
                            Stream shapeData = ReadNodeToStream(reader);
                            ShapeWrapper shapeWrapper = new ShapeWrapper(shapeData, nhx);
                            items.Add(shapeWrapper);
                            isCurrentNodeEmpty = true;
                            break;
                        case 17:
                            ParagraphBase field = ParseParagraph(reader, items, shapeStream, null);
                            items.Add(field);
                            isCurrentNodeEmpty = true;
                            break;
                        default:
                            break;
                    }
                }
            }

            // Handlers that leave the flag false leave the reader on their element or its end, and
            // this Read moves on to the next node.
            if (!isCurrentNodeEmpty)
            {
                reader.Read();
            }
        }
    }

    /// <summary>
    /// Example: [BookmarkStart, Break, BookmarkEnd] gives true; [BookmarkStart, any other item]
    /// gives false at the first other item; an empty collection gives true.
    /// </summary>
    private bool IsBookMarkStackEmpty(ParagraphItemCollection items)
    {
        bool flag = true;
        foreach (ParagraphBase item in items)
        {
            if (item is BookmarkStart || item is BookmarkEnd || item is Break)
            {
                continue;
            }
            flag = false;
            break;
        }
        return flag;
    }

    private void ReadComment(XmlReader reader)
    {
        // njk is created on first use; Add below throws ArgumentException for a second comment
        // with the same id string.
        if (njk == null)
        {
            njk = new Dictionary<string, Comment>();
        }

        Comment comment = new Comment(nhx);
        string id = reader.GetAttribute(BookmarkStart.b("", 4), nke[BookmarkStart.b("", 4)]);
        // int.Parse throws FormatException for a non-integer value and ArgumentNullException when
        // the attribute is absent.
        comment.Format.CommentId = int.Parse(reader.GetAttribute(BookmarkStart.b("", 4), nke[BookmarkStart.b("", 4)]));
        string author = reader.GetAttribute(BookmarkStart.b("", 4), nke[BookmarkStart.b("", 4)]);
        if (author != null)
        {
            comment.Format.Author = author;
        }

        string dateText = reader.GetAttribute(BookmarkStart.b("", 4), nke[BookmarkStart.b("", 4)]);
        DateTime date;
        // The date is parsed with invariant culture and adjusted to UTC; a missing or unparsable
        // value leaves the comment's DateTime unchanged without error.
        if (!string.IsNullOrEmpty(dateText)
            && DateTime.TryParse(dateText, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out date))
        {
            comment.Format.DateTime = date;
        }

        string initial = reader.GetAttribute(BookmarkStart.b("", 4), nke[BookmarkStart.b("", 4)]);
        if (initial != null)
        {
            comment.Format.Initial = initial;
        }

        // The comment is registered before ReadXmlContent reads its body with the comment as
        // target.
        njk.Add(id, comment);
        ReadXmlContent(reader, comment);
    }

    private void ReadCommentsPart()
    {
        ContentPart part = FindPart(BookmarkStart.b("", 12), BookmarkStart.b("", 12));
        // A missing part or an empty stream means no comments, and the method returns without
        // reading the extended part.
        if (part == null || part.fch() == null || part.fch().Length == 0L)
        {
            return;
        }

        // Rewinding makes reading start at the part's first byte whatever position earlier use
        // left on the stream.
        part.fch().Position = 0L;
        XmlReader reader = XmlReaderFactory.cnm(part.fch());
        // nih holds this value only while the part is parsed and is set back to empty afterwards;
        // EnterNamespace and ExitNamespace are paired around the read.
        nih = BookmarkStart.b("", 12);
        EnterNamespace(reader, BookmarkStart.b("", 12));
        ReadXmlContent(reader, null);
        ExitNamespace();
        nih = string.Empty;
        // The extended part is read last, so its ids are matched against comments this part just
        // loaded.
        ReadCommentsExtendedPart();
    }

    private void ReadCommentsExtendedPart()
    {
        ContentPart part = FindPart(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        if (part == null || part.fch() == null || part.fch().Length == 0L)
        {
            return;
        }

        part.fch().Position = 0L;
        XmlReader reader = XmlReaderFactory.cnm(part.fch());
        nih = BookmarkStart.b("", 13);
        EnterNamespace(reader, BookmarkStart.b("", 13));
        ReadCommentsExtended(reader);
        ExitNamespace();
        nih = string.Empty;
    }

    private void ReadCommentsExtended(XmlReader reader)
    {
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 19));
        }

        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        string parentName = reader.LocalName;
        ReadAndSkipWhitespace(reader);

        while (reader.LocalName != parentName && !reader.EOF)
        {
            // Only elements with one fixed name are handled; all other nodes are passed over by
            // the Read and SkipWhitespace below.
            if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", 19))
            {
                string paraId = reader.GetAttribute(BookmarkStart.b("", 19), nke[BookmarkStart.b("", 19)]);
                string parentParaId = reader.GetAttribute(BookmarkStart.b("", 19), nke[BookmarkStart.b("", 19)]);
                string done = reader.GetAttribute(BookmarkStart.b("", 19), nke[BookmarkStart.b("", 19)]);
                // Entries whose id matches no loaded comment are ignored, and a reply link is made
                // only when the parent id also matches.
                if (!string.IsNullOrEmpty(paraId) && CommentsById().ContainsKey(paraId))
                {
                    // The done attribute is turned into a boolean through IsTableOptionName.
                    CommentsById()[paraId].MarkCommentDone(IsTableOptionName(done));
                    if (!string.IsNullOrEmpty(parentParaId) && CommentsById().ContainsKey(parentParaId))
                    {
                        Comment parentComment = CommentsById()[parentParaId];
                        Comment reply = CommentsById()[paraId];
                        parentComment.ReplyToComment(reply);
                    }
                }
            }
            reader.Read();
            SkipWhitespace(reader);
        }
    }

    private void ParseCommentRangeStartFromXml(XmlReader reader, ParagraphItemCollection items)
    {
        string id = reader.GetAttribute(BookmarkStart.b("", 3), nke[BookmarkStart.b("", 3)]);
        int commentId = int.Parse(id);
        CommentMark mark = new CommentMark(nhx, commentId);
        // The mark goes into the collection only when it has an owner; otherwise, including when
        // items is null, it is added to njj.
        if (items != null && items.OwnerBase != null)
        {
            items.Add(mark);
        }
        else
        {
            njj.Add(mark);
        }

        // A comment whose id is already loaded is pushed onto OpenComments; with no match nothing
        // is pushed.
        if (Comments().ContainsKey(id))
        {
            OpenComments().Push(Comments()[id]);
        }

        // Only the first start seen for an id creates a CommentRange; it holds this mark through
        // vll and is registered with Tracker under the id.
        if (!Tracker().vln(commentId))
        {
            CommentRange range = new CommentRange();
            range.vll(mark);
            Tracker().vln(commentId, range);
        }
    }
}
