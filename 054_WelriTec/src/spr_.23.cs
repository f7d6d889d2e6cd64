/*
 * Reads one XML element's children into the document tree and attaches each recognised child to a
 * container chosen from the owner object. ReadDocumentXml walks the reader, maps each child
 * element's local name to an index through a lazily built shared table, and sends it to a reader
 * method or builds a paragraph or table itself. Before a paragraph's content is read, the helpers
 * below move pending bookmark starts, comment marks, permission starts and bookmark ends into it,
 * then clear those queues. The queues live on the instance, so what one element leaves pending
 * lands in the next paragraph that is built.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class sprἮ : IDisposable
{
    /// <summary>
    /// Reads the children of the element the reader is on, or reaches, until the closing tag with
    /// the same local name or end of input. The reader is moved through the whole subtree, and
    /// paragraphs and tables are added under owner or the document's last section.
    /// </summary>
    private void ReadDocumentXml(XmlReader reader, IDocumentObject owner)
    {
        // The same key goes to every BookmarkStart.b call in this method.
        int stringKey = 15;
        string elementName;
        bool sdtItemAdded;
        Stack<string> elementStack;
        Section paragraphSection = null;

        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("\x3fd\x403\x41f\x403\x408\x410\x40f", stringKey));
        }

        // Leading declarations, comments and whitespace are skipped so that LocalName below is the
        // root element's name.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        // An empty element has no children and no closing tag, so nothing is read and the reader
        // stays on it.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The root's name is kept as the stop marker for the main loop, and the stack goes to
        // NavigateToElement with it on each step.
        elementName = reader.LocalName;
        // Stays false until the first paragraph or table under SDT content outside the last
        // section is seen. Later such items are also added to the last section's body.
        sdtItemAdded = false;
        AdvancePastNode(reader);
        elementStack = new Stack<string>();
        elementStack.Push(reader.LocalName);
        NavigateToElement(reader, elementName, elementStack);

        // Ends on the root's closing tag or at end of input. Each pass handles at most one element
        // and then moves on.
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                bool inFieldRange = false;
                string localName = reader.LocalName;
                int itemType;

                if (localName != null)
                {
                    // The name-to-index table is built once and kept in a static field, so later
                    // calls only look names up. Names missing from it fall through and their
                    // elements are skipped.
                    if (AttributeLookup.lzs == null)
                    {
                        Dictionary<string, int> lookup = new Dictionary<string, int>(14);
                        lookup.Add("DocumentContent", 0);
                        lookup.Add("Body", 1);
                        lookup.Add("Section", 2);
                        lookup.Add("Paragraph", 3);
                        lookup.Add("ParagraphStyle", 4);
                        lookup.Add("Table", 5);
                        lookup.Add("Row", 6);
                        lookup.Add("Cell", 7);
                        lookup.Add("HeaderOrFooter", 8);
                        lookup.Add("BookmarkStart", 9);
                        lookup.Add("BookmarkEnd", 10);
                        lookup.Add("Style", 11);
                        lookup.Add("List", 12);
                        lookup.Add("ListLevel", 13);
                        AttributeLookup.lzs = lookup;
                    }

                    if (AttributeLookup.lzs.TryGetValue(localName, out itemType))
                    {
                        // The index picks the handler. Cases 12 and 13 share a handler, and every
                        // other index has its own.
                        switch (itemType)
                        {
                            case 0:
                            {
                                // When the owner is a comment, it is registered under two
                                // attribute values. A key that is already present keeps its first
                                // comment, and an empty or missing attribute registers nothing.
                                if (owner is Comment)
                                {
                                    string commentId = reader.GetAttribute(BookmarkStart.b("\x46f\x479\x449\x44a", stringKey), attributeNames["id"]);
                                    if (!string.IsNullOrEmpty(commentId) && !CommentIndex().ContainsKey(commentId))
                                    {
                                        CommentIndex().Add(commentId, owner as Comment);
                                    }

                                    string anchorId = reader.GetAttribute(BookmarkStart.b("", stringKey), attributeNames[BookmarkStart.b("", stringKey)]);
                                    if (!string.IsNullOrEmpty(anchorId) && !CommentAnchors().ContainsKey(anchorId))
                                    {
                                        CommentAnchors().Add(anchorId, owner as Comment);
                                    }
                                }

                                // The paragraph is created and attached before its content is
                                // read, so handlers called while reading can see its owner.
                                IParagraph paragraph = GetOrCreateParagraph(owner);
                                // The default paragraph style is set first. A style name read from
                                // the content is applied afterwards and overrides it.
                                if (document.Styles.DefaultParaStyle != null)
                                {
                                    (paragraph as Paragraph).ᜀ((IParagraphStyle)document.Styles.DefaultParaStyle);
                                }

                                // inFieldRange is only true when the open field's range already
                                // holds this paragraph, which GetOrCreateParagraph arranges when
                                // it starts a range.
                                Field field = CurrentField();
                                if (field != null && field.Range.ᜅ().Contains(paragraph))
                                {
                                    inFieldRange = true;
                                }

                                // Queued marks go in before ReadParagraphContent, so they come
                                // before the paragraph's own items.
                                AddCommentMarks(paragraph);
                                AddPermissionStarts(paragraph);
                                AddPendingItems(paragraph);
                                FlushBreaks(paragraph.Items);
                                ReadParagraphContent(reader, paragraph.Items);

                                // Once the paragraph holding the field's range start is read,
                                // IsFieldRange is cleared, so the next GetOrCreateParagraph can
                                // start a range again.
                                if (field != null && field.IsFieldRange && inFieldRange)
                                {
                                    field.IsFieldRange = false;
                                }

                                if (!string.IsNullOrEmpty(paragraph.StyleName))
                                {
                                    ((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                                }

                                paragraphSection = (paragraph as Paragraph).ᝎ();
                                // This branch only runs for a non-empty paragraph whose owner is a
                                // Body directly inside a Section other than the last one.
                                if (paragraph.Items != null && paragraph.Items.Count > 0
                                    && !(paragraph.Owner is HeaderFooter)
                                    && paragraph.Owner is Body
                                    && paragraph.Owner.Owner is Section
                                    && paragraphSection != document.LastSection)
                                {
                                    // Scans the items and stops at the first break that is not a
                                    // line break.
                                    for (int index = 0; index < paragraph.Items.Count; index++)
                                    {
                                        if (paragraph.Items[index] is Break
                                            && (paragraph.Items[index] as Break).BreakType != BreakType.LineBreak)
                                        {
                                            if (paragraph.Items.Count == 0)
                                            {
                                                (paragraph.Owner as Body).ChildObjects.Remove(paragraph);
                                            }
                                            break;
                                        }
                                    }
                                }
                                else if (paragraphSection != document.LastSection && paragraph.Owner is SDTContent)
                                {
                                    if (sdtItemAdded)
                                    {
                                        document.LastSection.Body.ChildObjects.Add(paragraph);
                                    }
                                    sdtItemAdded = true;
                                }
                                break;
                            }
                            case 1:
                            {
                                // Tables follow the same field-range steps as paragraphs above.
                                ITable table = GetOrCreateTable(owner);
                                Field field = CurrentField();
                                if (field != null && field.Range.ᜅ().Contains(table))
                                {
                                    inFieldRange = true;
                                }

                                ReadTable(reader, table as Table);

                                if (field != null && field.IsFieldRange && inFieldRange)
                                {
                                    field.IsFieldRange = false;
                                }

                                // A table that ends up with no rows is taken out of the owner
                                // again.
                                if (table.Rows.Count > 0)
                                {
                                    Section tableSection = (table as Table).ᝎ();
                                    if (tableSection != document.LastSection && table.Owner is SDTContent)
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
                                    RemoveChildItem(owner, (IDocumentObject)table);
                                }
                                break;
                            }
                            case 2:
                                ReadSectionProperties(reader, document.LastSection);
                                break;
                            case 3:
                                ReadBookmarkStart(reader, null);
                                break;
                            case 4:
                                ReadBookmarkContainer(reader, owner);
                                break;
                            case 5:
                                ReadPermissionStart(reader, null);
                                break;
                            case 6:
                                ReadPermissionEnd(reader, owner);
                                break;
                            case 7:
                                ReadComment(reader);
                                break;
                            case 8:
                                ReadCommentRangeStart(reader, null);
                                break;
                            case 9:
                                ReadCommentEnd(reader, null);
                                break;
                            case 10:
                            {
                                // The structure returned for owner is cast to
                                // StructureDocumentTag. If the cast fails, ReadTagProperties
                                // receives null.
                                IStructureDocument structure = GetStructureBody(owner);
                                ReadTagProperties(reader, structure as StructureDocumentTag);
                                break;
                            }
                            case 11:
                                // Items go into the tag's child collection when the owner is a
                                // StructureDocumentTag. Otherwise the handler gets null.
                                if (owner is StructureDocumentTag)
                                {
                                    ImportBodyItems(reader, (owner as StructureDocumentTag).ChildObjects);
                                }
                                else
                                {
                                    ImportBodyItems(reader, null);
                                }
                                break;
                            case 12:
                            case 13:
                                ReadBreak(reader, null);
                                break;
                        }
                    }
                }
            }

            // Moves past the handled node and skips whitespace. NavigateToElement then puts the
            // reader where the next loop check expects it.
            reader.Read();
            SkipWhitespaceNodes(reader);
            NavigateToElement(reader, elementName, elementStack);
        }
    }

    /// <summary>
    /// Picks the paragraph container from the owner's runtime type, checked in order:
    /// header/footer, footnote body, comment body, SDT content, else the document's last section.
    /// </summary>
    private IParagraph GetOrCreateParagraph(IDocumentObject owner)
    {
        IParagraph item;
        if (owner is HeaderFooter)
        {
            item = (owner as HeaderFooter).AddParagraph();
        }
        else if (owner is Footnote)
        {
            item = (owner as Footnote).TextBody.AddParagraph();
        }
        else if (owner is Comment)
        {
            item = (owner as Comment).Body.AddParagraph();
        }
        else if (owner is StructureDocumentTag)
        {
            item = (owner as StructureDocumentTag).SDTContent.AddParagraph();
        }
        else
        {
            item = document.LastSection.AddParagraph();
        }

        // An open field with no range start yet begins its range at this new paragraph. This is
        // the link ReadDocumentXml checks through inFieldRange.
        if (CurrentField() != null && !CurrentField().IsFieldRange)
        {
            CurrentField().IsFieldRange = true;
            AppendToRange(item as Paragraph);
        }

        return item;
    }

    /// <summary>
    /// Moves queued bookmark starts into the paragraph and empties that queue. Comment marks are
    /// moved only when the paragraph has an owner whose own owner is not a Comment, so marks wait
    /// for a paragraph outside comments.
    /// </summary>
    private void AddCommentMarks(IParagraph paragraph)
    {
        if (bookmarkStarts2.Count > 0)
        {
            Dictionary<string, BookmarkStart>.Enumerator enumerator = bookmarkStarts2.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, BookmarkStart> item = enumerator.Current;
                    paragraph.Items.Add(item.Value);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            bookmarkStarts2.Clear();
        }

        // All queued comment marks go in one pass, but at most one entry is popped from
        // commentStack, whatever the number of marks.
        if (commentMarks.Count > 0 && paragraph.Owner != null && !(paragraph.Owner.Owner is Comment))
        {
            for (int index = 0; index < commentMarks.Count; index++)
            {
                paragraph.Items.Add(commentMarks[index]);
            }
            if (commentStack != null && commentStack.Count > 0)
            {
                commentStack.Pop();
            }
            commentMarks.Clear();
        }
    }

    /// <summary>
    /// Adds every queued permission start in dictionary enumeration order, then empties the queue
    /// so no start is added twice.
    /// </summary>
    private void AddPermissionStarts(IParagraph paragraph)
    {
        if (permissionStarts.Count > 0)
        {
            Dictionary<string, PermissionStart>.Enumerator enumerator = permissionStarts.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    KeyValuePair<string, PermissionStart> lastValue = enumerator.Current;
                    paragraph.Items.Add(lastValue.Value);
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            permissionStarts.Clear();
        }
    }

    /// <summary>
    /// Adds queued permission ends to the paragraph and clears the queue. With nothing queued the
    /// paragraph is left unchanged.
    /// </summary>
    private void AddPermissionEnds(IParagraph paragraph)
    {
        if (this.permissionEnds.Count == 0)
            return;

        Dictionary<string, PermissionEnd>.Enumerator enumerator = default(Dictionary<string, PermissionEnd>.Enumerator);
        try
        {
            enumerator = this.permissionEnds.GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<string, PermissionEnd> current = enumerator.Current;
                paragraph.Items.Add(current.Value);
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        this.permissionEnds.Clear();
    }

    /// <summary>
    /// Adds a bookmark end for each pending name found in Bookmarks().
    /// </summary>
    private void AddPendingItems(IParagraph paragraph)
    {
        List<string>.Enumerator enumerator = default(List<string>.Enumerator);
        try
        {
            enumerator = this.pendingNames.GetEnumerator();
            while (enumerator.MoveNext())
            {
                string current = enumerator.Current;
                if (this.Bookmarks().ContainsKey(current))
                {
                    this.AddBookmarkEnd(current, paragraph.Items);
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        // The list is cleared in full, so a name with no matching bookmark is dropped rather than
        // kept for a later paragraph.
        pendingNames.Clear();
    }
}
