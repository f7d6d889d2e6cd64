/*
 * Builds the document model from a WordprocessingML-style XML stream by walking an XmlReader
 * forward and sending each recognised element to a reader method that fills a paragraph item
 * collection, comment, table or other container. The methods share reader state: the open field
 * stack, a comment stack, pending bookmark and comment marks, the current character format and the
 * track-change type. Each method expects the reader to be on its start element. A handler that has
 * already moved the reader past its element must say so, so that the caller does not skip the next
 * sibling with a second Read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class ShapeXmlReader : IDisposable
{
    #region Document Processing...
    /// <summary>
    /// Appends a new paragraph to the body of the given container, or to the document's last
    /// section when the object is none of the listed types. If the innermost open field is not yet
    /// a range, it is marked as one and the new paragraph is tracked as its range object. The
    /// paragraph is passed through "as Paragraph", so another IParagraph implementation is tracked
    /// as null.
    /// </summary>
    private IParagraph GetTargetParagraph(IDocumentObject documentObject)
    {
        IParagraph paragraph;
        if (documentObject is HeaderFooter)
        {
            paragraph = ((HeaderFooter)documentObject).AddParagraph();
        }
        else if (documentObject is Comment)
        {
            paragraph = ((Comment)documentObject).Body.AddParagraph();
        }
        else if (documentObject is Footnote)
        {
            paragraph = ((Footnote)documentObject).TextBody.AddParagraph();
        }
        else if (documentObject is StructureDocumentTag)
        {
            paragraph = ((StructureDocumentTag)documentObject).SDTContent.AddParagraph();
        }
        else
        {
            paragraph = document.LastSection.AddParagraph();
        }

        if (PeekField() != null && !PeekField().IsFieldRange)
        {
            PeekField().IsFieldRange = true;
            TrackRangeObject(paragraph as Paragraph);
        }
        return paragraph;
    }

    /// <summary>
    /// Adds any bookmark or comment mark that was read while no owning paragraph existed to the
    /// given paragraph, bookmark first, and clears each so that it is added only once.
    /// </summary>
    private void FlushPendingMarks(IParagraph paragraph)
    {
        if (currentBookmark != null)
        {
            paragraph.Items.Add(currentBookmark);
            currentBookmark = null;
        }
        if (currentCommentMark != null)
        {
            paragraph.Items.Add(currentCommentMark);
            currentCommentMark = null;
        }
    }

    private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection items)
    {
        // Skips declarations, whitespace and other non-element nodes so that the element's name
        // can be captured; an empty element has no children and returns at once.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.IsEmptyElement)
        {
            return;
        }

        // Set by handlers that leave the reader already positioned past their element, so the loop
        // skips its own Read for that iteration.
        bool advanced = false;
        string name = reader.LocalName;
        reader.Read();
        MemoryStream ms = null;
        SkipWhitespace(reader);
        // Runs until the reader's local name matches the start element's name again, which is
        // normally that element's end tag.
        while (reader.LocalName != name)
        {
            advanced = false;
            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;
                int index;
                if (localName != null)
                {
                    // The tag table is built lazily, once, and stored on AlignmentLookup.TagIndex
                    // so later calls reuse it; a name not in it falls through to a plain Read and
                    // is skipped.
                    if (AlignmentLookup.TagIndex == null)
                    {
                        Dictionary<string, int> table = new Dictionary<string, int>(14);
                        table.Add("sectPr", 0);
                        table.Add("p", 1);
                        table.Add("p-ftr", 2);
                        table.Add("tbl", 3);
                        table.Add("h", 4);
                        table.Add("p-txbx", 5);
                        table.Add("sdt", 6);
                        table.Add("p-ftn-sep", 7);
                        table.Add("p-ftn-cont-sep", 8);
                        table.Add("p-ftn-cont-notice", 9);
                        table.Add("p-edn-sep", 10);
                        table.Add("p-edn-cont-sep", 11);
                        table.Add("p-edn-cont-notice", 12);
                        table.Add("p-comment", 13);
                        AlignmentLookup.TagIndex = table;
                    }
                    if (AlignmentLookup.TagIndex.TryGetValue(localName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                {
                                    // Properties attach to the paragraph that owns the collection;
                                    // for inline structured tag content the paragraph is three
                                    // Owner levels up. Heading1 is applied only when the paragraph
                                    // has no style name and the document defines that style.
                                    Paragraph paragraph = items.OwnerBase as Paragraph;
                                    if (items.Owner is SDTInlineContent)
                                    {
                                        paragraph = items.Owner.Owner.Owner as Paragraph;
                                    }
                                    if (paragraph != null)
                                    {
                                        ReadParagraphProperties(reader, paragraph.Format);
                                        if (string.IsNullOrEmpty(paragraph.StyleName)
                                            && document.Styles.FindByName(BuiltinStyle.Heading1.ToString()) != null)
                                        {
                                            paragraph.ApplyStyle(BuiltinStyle.Heading1.ToString());
                                        }
                                    }
                                    break;
                                }
                            case 1:
                                ReadParagraphItems2(reader, items);
                                // The character format is cleared after a run of items so that it
                                // does not carry over to the next run.
                                characterFormat = null;
                                break;
                            case 2:
                                ReadBookmarkStart(reader, items);
                                break;
                            case 3:
                                AddBookmarkEndIfKnown(reader, items);
                                break;
                            case 4:
                                ReadCommentRangeStart(reader, items);
                                break;
                            case 5:
                                ReadCommentRangeEnd(reader, items);
                                break;
                            case 6:
                                // Nested content is read recursively with the track-change type
                                // set, so its items are marked as deleted. Afterwards the type is
                                // reset to None, not to its earlier value.
                                trackChangeType = TrackChangeType.IsDelete;
                                ReadParagraphContent(reader, items);
                                trackChangeType = TrackChangeType.None;
                                break;
                            case 7:
                                trackChangeType = TrackChangeType.IsInsert;
                                ReadParagraphContent(reader, items);
                                trackChangeType = TrackChangeType.None;
                                break;
                            case 8:
                                ReadHyperlinkField(reader, items);
                                break;
                            case 9:
                                advanced = ReadFieldRun(reader, items);
                                break;
                            case 10:
                                {
                                    // The same MemoryStream reference is passed by ref to every
                                    // picture parsed in this call. Setting advanced means
                                    // ParsePicture has already moved the reader on.
                                    ParagraphBase paragraphBase = ParsePicture(reader, items, ref ms);
                                    items.Add(paragraphBase);
                                    characterFormat = null;
                                    advanced = true;
                                    break;
                                }
                            case 11:
                                {
                                    // The inline tag is added to the collection before its content
                                    // is read, so items read into it already have an owner.
                                    StructureDocumentTagInline sdt = new StructureDocumentTagInline(document);
                                    AddParagraphItem(sdt, items);
                                    if (items.OwnerBase is Paragraph)
                                    {
                                        (items.OwnerBase as Paragraph).bzj = true;
                                    }
                                    ReadInlineStructureTag(reader, sdt);
                                    break;
                                }
                            case 12:
                            case 13:
                                {
                                    // The whole node is copied into a stream and kept as a raw XML
                                    // item; the copy consumes the element, so no further Read is
                                    // needed.
                                    Stream pic = CopyNodeToStream(reader);
                                    XmlParagraphItem2 picItem = new XmlParagraphItem2(pic, document);
                                    items.Add(picItem);
                                    advanced = true;
                                    break;
                                }
                        }
                    }
                }
                if (!advanced)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }
        }
    }

    private void ReadComments(XmlReader reader)
    {
        // Creates a Comment, registers it in the comments dictionary under its id string, then
        // reads its body. int.Parse throws on a missing or non-numeric id, and Dictionary.Add
        // throws when the same id appears twice.
        int stringKey = 0;
        Comment comment = null;
        string key = null;
        string author = null;
        string initial = null;
        if (comments == null)
        {
            comments = new Dictionary<string, Comment>();
        }
        comment = new Comment(document);
        key = reader.GetAttribute("w-id", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        comment.Format.TagBkmk = int.Parse(reader.GetAttribute("w-id", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
        author = reader.GetAttribute("w-name", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        if (author != null)
        {
            comment.Format.Author = author;
        }
        // Only attributes that are present are copied; a missing author or initial leaves the
        // Comment's default.
        initial = reader.GetAttribute("xml:space", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        if (initial != null)
        {
            comment.Format.Initial = initial;
        }
        comments.Add(key, comment);
        ReadDocumentObject2(reader, comment);
    }

    private void ReadEmbeddedPart()
    {
        int stringKey = 10;
        // Returns quietly when the part is missing or has an empty stream. The stream is rewound
        // to position 0 first, because it may already have been read.
        ContentPart part = FindPackageStream(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        if (part == null || part.lye() == null || part.lye().Length == 0L)
        {
            return;
        }
        part.lye().Position = 0L;
        XmlReader partReader = TextFormatHelpers.OpenXmlReader(part.lye());
        // ClipboardText is set only while the part is read with no owning object and is reset to
        // empty afterwards.
        ClipboardText = Spire.CompoundFile.Doc.ClipboardData.b("", stringKey);
        ReadDocumentObject2(partReader, null);
        ClipboardText = string.Empty;
    }

    private void ReadCommentRangeStart(XmlReader reader, ParagraphItemCollection items)
    {
        int stringKey = 10;
        // The id is kept as a string for the dictionary lookup and parsed as an int for the mark;
        // int.Parse throws on a missing id.
        string _id = reader.GetAttribute("w-id", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        CommentMark commentStart = new CommentMark(document, int.Parse(_id));
        // With no collection or owner yet, the mark is held in currentCommentMark until
        // FlushPendingMarks adds it to the next paragraph.
        if (items != null && items.OwnerBase != null)
        {
            items.Add(commentStart);
        }
        else
        {
            currentCommentMark = commentStart;
        }
        // Pushing the already read comment makes it the target of AddToCurrentItems until the
        // matching range end pops it.
        if (GetComments().ContainsKey(_id))
        {
            GetCommentStack().Push(GetComments()[_id]);
        }
    }

    private void ReadCommentRangeEnd(XmlReader reader, ParagraphItemCollection items)
    {
        int stringKey = 1;
        int _id = int.Parse(reader.GetAttribute("w-id", Spire.CompoundFile.Doc.ClipboardData.b("", stringKey)));
        CommentMark commentEnd = new CommentMark(document, _id, CommentMarkType.CommentEnd);
        if (items.OwnerBase != null)
        {
            items.Add(commentEnd);
        }
        else
        {
            currentCommentMark = commentEnd;
        }
        // Pops the innermost open comment without checking that its id matches this end mark; an
        // empty or uncreated stack is left alone.
        if (commentStack != null && commentStack.Count > 0)
        {
            commentStack.Pop();
        }
    }

    /// <summary>
    /// Items go only to the innermost open comment; when none is open, the item is not added
    /// anywhere.
    /// </summary>
    private void AddToCurrentItems(ParagraphBase item)
    {
        if (PeekComment() != null)
        {
            PeekComment().Items.Add(item);
        }
    }

    private void ReadTable(XmlReader reader, Table table)
    {
        int contextFlag = 5;
        // The reader must be on the expected table element, or an XmlException is thrown. An empty
        // element returns before the null check, so a null table is rejected only when there is
        // content to read.
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
        {
            throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag));
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        if (table == null)
        {
            throw new ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag));
        }

        reader.Read();
        SkipWhitespace(reader);
        // Calls acu on the table's paddings once, before any child element is read.
        table.DocxTableFormat.Format.Paddings.acu();
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                ReadTableElement(reader, table);
                ClearTableBorders(table.DocxTableFormat);
            }
            else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                if (!reader.IsEmptyElement)
                {
                    // A zero-width column entry is appended before the grid's own columns are
                    // read.
                    table.TableGrid.Add(0f);
                    ReadTableGrid(reader, table, false);
                }
            }
            else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                TableRow tableRow = table.AddRow(false, false);
                ApplyRowFormat(tableRow, table);
                // The cell index is reset before each row so that cell counting starts again for
                // that row.
                cellIndex = -1;
                ReadTableRow(reader, tableRow);
            }
            else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                StructureDocumentTagRow sdtRow = new StructureDocumentTagRow(table);
                ReadRowContent(reader, sdtRow, table);
            }
            else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                ReadBookmarkStart(reader, null);
            }
            else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", contextFlag))
            {
                // ReadObjectContent leaves the reader positioned on the next node, so the loop
                // continues without the trailing Read that would skip it.
                ReadObjectContent(reader, table);
                continue;
            }
            reader.Read();
        }
    }

    #endregion
}
