internal partial class DocumentXmlReader : System.IDisposable
{
    #region Methods

    /// <summary>
    /// Reads the children of the element at or after the reader's position. Each child whose local
    /// name is in the lookup table goes to a matching reader method that adds to items. The loop
    /// ends at the first later node with the container's local name. The delete and insert cases
    /// call this method again for their own subtree.
    /// </summary>
    private void ReadParagraphContent(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        bool handled = false;
        string elementName = null;
        System.IO.MemoryStream pictureStream = null;
        WelriTec.Documents.Paragraph paragraph = null;
        WelriTec.Documents.IStructureDocument structureTag = null;
        // Skips declarations, whitespace and other non-element nodes so the container element is
        // the current node before its name is taken.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }

        // An empty element has no children and no separate end tag, so without this return the
        // loop below would look for a closing node that never comes.
        if (reader.IsEmptyElement)
        {
            return;
        }

        handled = false;
        // The container's name is kept so the loop can stop on its end tag. Any node with the same
        // local name, including a nested start tag, also ends the loop.
        elementName = reader.LocalName;
        reader.Read();
        pictureStream = null;
        SkipWhitespace(reader);
        while (reader.LocalName != elementName)
        {
            handled = false;
            // Text, whitespace and child end tags are passed over one node at a time; only element
            // nodes are dispatched.
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string localName = reader.LocalName;
            if (localName != null)
            {
                // The name-to-case table is built on first use and cached in LookupTables, so
                // later calls and other instances reuse it. Each key maps to one of the case
                // numbers 0 to 13 in the switch below.
                if (LookupTables.ParagraphContentKeys == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dic = new System.Collections.Generic.Dictionary<string, int>(14);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zPT", 1), 0);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zPT", 1), 1);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zPT9", 1), 2);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbXMW\u0090^", 1), 3);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbXMW", 1), 4);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbPWP^_O", 1), 5);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbXMW", 1), 6);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbPWP^", 1), 7);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zYUQP^", 1), 8);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zUTR[\u008d", 1), 9);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zUTR[\u008d", 1), 10);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zUTR[\u008d", 1), 11);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbRW\u008dZ_O", 1), 12);
                    dic.Add(Spire.CompoundFile.Doc.ClipboardData.b("zbRW\u008dZ_9", 1), 13);
                    LookupTables.ParagraphContentKeys = dic;
                }

                int value;
                // An unrecognized name falls through to the Read at the bottom, which steps into
                // that element. Its child elements are then visited by this same loop as if they
                // were direct children.
                if (LookupTables.ParagraphContentKeys.TryGetValue(localName, out value))
                {
                    switch (value)
                    {
                    case 0:
                        {
                            // Paragraph properties belong to the owning paragraph. When the items
                            // sit inside inline structure-tag content, that paragraph is three
                            // Owner steps up instead.
                            paragraph = items.OwnerBase as WelriTec.Documents.Paragraph;
                            if (items.Owner is WelriTec.Documents.SDTInlineContent)
                            {
                                paragraph = items.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
                            }

                            if (paragraph != null)
                            {
                                ReadParagraphFormat(reader, paragraph.Format);
                                // The named style is applied only when the paragraph has no style
                                // yet and the style exists in document.Styles.
                                if ((paragraph.StyleName == null) || (paragraph.StyleName == string.Empty))
                                {
                                    if (document.Styles.FindByName(Spire.CompoundFile.Doc.ClipboardData.b("", 1)) != null)
                                    {
                                        paragraph.ApplyStyle(Spire.CompoundFile.Doc.ClipboardData.b("", 1));
                                    }
                                }
                            }

                            break;
                        }

                    case 1:
                        {
                            ReadParagraphItems2(reader, items);
                            // characterFormat is a shared field; clearing it after each run keeps
                            // one run's formatting from carrying into the next item read.
                            characterFormat = null;
                            break;
                        }

                    case 2:
                        {
                            ReadBookmarkStart(reader, items);
                            break;
                        }

                    case 3:
                        {
                            ReadBookmarkEnd(reader, items);
                            break;
                        }

                    case 4:
                        {
                            ReadCommentReference(reader, items);
                            break;
                        }

                    case 5:
                        {
                            ReadCommentEnd(reader, items);
                            break;
                        }

                    case 6:
                        {
                            // trackChangeType is a shared field read while the nested content is
                            // parsed, so everything read inside this element is marked as deleted.
                            // After the nested call it returns to None.
                            trackChangeType = WelriTec.Documents.Converters.TrackChangeType.IsDelete;
                            ReadParagraphContent(reader, items);
                            trackChangeType = WelriTec.Documents.Converters.TrackChangeType.None;
                            break;
                        }

                    case 7:
                        {
                            // Same pattern as the delete case: the nested content is read with the
                            // insert marker set, then the field returns to None.
                            trackChangeType = WelriTec.Documents.Converters.TrackChangeType.IsInsert;
                            ReadParagraphContent(reader, items);
                            trackChangeType = WelriTec.Documents.Converters.TrackChangeType.None;
                            break;
                        }

                    case 8:
                        {
                            ReadHyperlink(reader, items);
                            break;
                        }

                    case 9:
                        {
                            // ReadFieldRun reports whether it has already moved the reader. When
                            // it returns true the bottom Read is skipped, so the next sibling is
                            // not jumped over.
                            handled = ReadFieldRun(reader, items);
                            break;
                        }

                    case 10:
                        {
                            // pictureStream is a local passed by ref, so a stream that ReadShape
                            // sets stays available to later shape elements in this same call.
                            WelriTec.Fields.ParagraphBase item = ReadShape(reader, items, ref pictureStream);
                            items.Add(item);
                            characterFormat = null;
                            handled = true;
                            break;
                        }

                    case 11:
                        {
                            // The tag is appended and the paragraph flagged before the tag's
                            // content is read, so the tag already sits in items while
                            // ReadStructureTagInline fills it.
                            structureTag = new WelriTec.Documents.StructureDocumentTagInline(document);
                            AppendParagraphItem(structureTag as WelriTec.Fields.ParagraphBase, items);
                            if (items.OwnerBase is WelriTec.Documents.Paragraph)
                            {
                                (items.OwnerBase as WelriTec.Documents.Paragraph).HasInlineStructureTag = true;
                            }

                            ReadStructureTagInline(reader, structureTag as WelriTec.Documents.StructureDocumentTagInline);
                            break;
                        }

                    case 12:
                    case 13:
                        {
                            // The element is taken as a raw stream and wrapped whole. handled is
                            // set so the loop does not call Read again after ReadElementStream has
                            // moved the reader.
                            System.IO.Stream stream = ReadElementStream(reader);
                            ContentWrapper wrapper = new ContentWrapper(stream, document);
                            items.Add(wrapper);
                            handled = true;
                            break;
                        }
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
    /// Builds a comment from the current element's attributes and reads its body. int.Parse throws
    /// if the numeric attribute is missing or not an integer. Dictionary.Add throws if the same id
    /// appears twice.
    /// </summary>
    private void ReadComment(System.Xml.XmlReader reader)
    {
        if (comments == null)
        {
            comments = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment>();
        }

        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
        string id = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        comment.Format.TagBkmk = int.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2)));
        string author = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        if (author != null)
        {
            comment.Format.Author = author;
        }

        string initial = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 2), Spire.CompoundFile.Doc.ClipboardData.b("", 2));
        if (initial != null)
        {
            comment.Format.Initial = initial;
        }

        // The comment is registered by its string id before its content is read.
        // ReadCommentReference looks it up by that id to push it onto the comment stack.
        comments.Add(id, comment);
        ReadContent(reader, (WelriTec.Interface.IDocumentObject)comment);
    }

    /// <summary>
    /// Reads one package part with the ordinary content reader. Returns without doing anything when
    /// the part is absent, has no stream, or has zero length.
    /// </summary>
    private void ReadEmbeddedPart()
    {
        StreamBuffer part = FindPart(Spire.CompoundFile.Doc.ClipboardData.b("", 4), Spire.CompoundFile.Doc.ClipboardData.b("", 4));
        if ((part == null) || (part.BaseStream == null) || (part.BaseStream.Length == 0L))
        {
            return;
        }

        // The stream is rewound because its position may not be at the start after earlier use,
        // and the XML reader reads from the current position.
        part.BaseStream.Position = 0L;
        System.Xml.XmlReader reader = XmlReaderFactory.Create(part.BaseStream);
        // header is set only for the duration of ReadContent, which runs with no owner object,
        // then reset to an empty string so later reads are not affected.
        header = Spire.CompoundFile.Doc.ClipboardData.b("", 4);
        ReadContent(reader, (WelriTec.Interface.IDocumentObject)null);
        header = string.Empty;
    }

    /// <summary>
    /// Adds a comment start mark, or stores it in commentMark when the items have no owner to hold
    /// it. If the id matches a comment already read, that comment is pushed so later items can be
    /// attached to it through AppendParagraphBase.
    /// </summary>
    private void ReadCommentReference(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        string id = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 9), Spire.CompoundFile.Doc.ClipboardData.b("", 9));
        // The id is parsed as an int for the mark but kept as a string for the dictionary lookup
        // below; a missing or non-numeric id makes int.Parse throw.
        WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, int.Parse(id));
        if ((items != null) && (items.OwnerBase != null))
        {
            items.Add(mark);
        }
        else
        {
            commentMark = mark;
        }

        if (GetComments().ContainsKey(id))
        {
            GetCommentStack().Push(GetComments()[id]);
        }
    }

    /// <summary>
    /// Adds a comment end mark the same way as a reference, then closes the innermost open comment.
    /// </summary>
    private void ReadCommentEnd(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
    {
        int id = int.Parse(reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 14), Spire.CompoundFile.Doc.ClipboardData.b("", 14)));
        WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, id, WelriTec.Documents.CommentMarkType.CommentEnd);
        if (items.OwnerBase != null)
        {
            items.Add(mark);
        }
        else
        {
            commentMark = mark;
        }

        // The pop removes the top comment whatever its id. The count check keeps an end without a
        // matching start from throwing on an empty stack.
        if ((commentStack != null) && (commentStack.Count > 0))
        {
            commentStack.Pop();
        }
    }

    /// <summary>
    /// Adds an item to the comment on top of the stack, if any; with no open comment the item is
    /// not added anywhere by this method.
    /// </summary>
    private void AppendParagraphBase(WelriTec.Fields.ParagraphBase item)
    {
        if (PeekComment() != null)
        {
            PeekComment().Items.Add(item);
        }
    }

    /// <summary>
    /// Reads a table element's children into table, dispatching on each child's local name. A wrong
    /// element name raises XmlException. The empty-element check comes before the null check, so an
    /// empty element returns even when table is null.
    /// </summary>
    private void ReadTable(System.Xml.XmlReader reader, WelriTec.Table table)
    {
        bool handled = false;
        string localName = null;
        WelriTec.TableRow row;
        WelriTec.Documents.StructureDocumentTagRow structureRow;
        if (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("zXTO", 18))
        {
            throw new System.Xml.XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        if (table == null)
        {
            throw new System.ArgumentException(Spire.CompoundFile.Doc.ClipboardData.b("", 18));
        }

        handled = false;
        reader.Read();
        SkipWhitespace(reader);
        // Paddings are cleared first so the table ends up with only the paddings read from this
        // element.
        table.DocxTableFormat.Format.Paddings.Clear();
        while (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 18))
        {
            handled = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            if ((localName = reader.LocalName) != null)
            {
                if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    // Table properties are read into the table first; ClearTableBorders then runs
                    // on the resulting DocxTableFormat.
                    ReadTableElement(reader, (WelriTec.Interface.IDocumentObject)table);
                    ClearTableBorders(table.DocxTableFormat);
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    if (!reader.IsEmptyElement)
                    {
                        // A zero entry is added to TableGrid before ReadTableRows runs, and only
                        // when the element has children.
                        table.TableGrid.Add(0f);
                        ReadTableRows(reader, table, false);
                    }
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    // The new row takes borders from the table before its content is read.
                    // cellIndex is a shared field reset to -1 so the cell position restarts for
                    // each row.
                    row = table.AddRow(false, false);
                    ApplyRowBorders(row, table);
                    cellIndex = -1;
                    ReadTable(reader, row);
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    // A row-level structure tag is created for the table, and ReadRowContent reads
                    // its content.
                    structureRow = new WelriTec.Documents.StructureDocumentTagRow(table);
                    ReadRowContent(reader, structureRow, table);
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    // No item collection is passed here, so ReadBookmarkStart gets null for this
                    // table-level bookmark.
                    ReadBookmarkStart(reader, (WelriTec.Collections.ParagraphItemCollection)null);
                }
                else if (localName == Spire.CompoundFile.Doc.ClipboardData.b("", 18))
                {
                    ReadBlockElement(reader, (WelriTec.Interface.IDocumentObject)table);
                }
            }

            if (!handled)
            {
                reader.Read();
            }
        }
    }

    #endregion
}
