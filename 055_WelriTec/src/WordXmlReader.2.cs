internal partial class WordXmlReader : System.IDisposable
{
    private void ReadDocument(System.IO.Stream stream)
    {
        int stringKey = 7;
        System.Xml.XmlReader reader = XmlReaderFactory.ᜀ(stream);
        if (reader == null)
        {
            throw new System.Exception(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != WelriTec.Collections.ColumnCollection.b("", stringKey))
        {
            throw new System.Xml.XmlException(WelriTec.Collections.ColumnCollection.b("", stringKey) + reader.LocalName);
        }
        if (reader.IsEmptyElement)
        {
            return;
        }
        PushNamespace(reader, WelriTec.Collections.ColumnCollection.b("", stringKey));
        hasNestedContent = ReadDefaultAttributes(reader);
        string rootName = reader.LocalName;
        bool handled = false;
        bool firstBody = true;
        reader.Read();
        SkipToElement(reader);
        while (reader.LocalName != rootName && !reader.EOF)
        {
            handled = false;
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                string name = reader.LocalName;
                if (name != null)
                {
                    if (name == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        ReadDocumentBackground(reader);
                        handled = true;
                    }
                    else if (name == WelriTec.Collections.ColumnCollection.b("", stringKey))
                    {
                        if (firstBody)
                        {
                            document.AddSection();
                            firstBody = false;
                        }
                        ReadElement2(reader, null);
                    }
                }
                if (!handled)
                {
                    reader.Read();
                }
            }
            SkipToElement(reader);
        }
        PopNamespace();
    }

    private bool ReadDefaultAttributes(System.Xml.XmlReader reader)
    {
        int stringKey = 15;
        if (!attributeDefaults.ContainsKey(WelriTec.Collections.ColumnCollection.b("", stringKey)))
        {
            attributeDefaults.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        string value = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
        if (string.IsNullOrEmpty(value))
        {
            return true;
        }
        return value != WelriTec.Collections.ColumnCollection.b("", stringKey);
    }

    /// <summary>
    /// Reads the children of the current element and sends each one to a handler chosen through a
    /// twelve-entry name table. The owner decides where new paragraphs, tables and tags go; a null
    /// owner sends paragraphs to the document's last section.
    /// </summary>
    private void ReadElement2(System.Xml.XmlReader reader, WelriTec.Interface.IDocumentObject owner)
    {
        int stringKey = 4;
        if (reader == null)
        {
            // A null reader is rejected at once, before any node is touched.
            throw new System.ArgumentNullException(WelriTec.Collections.ColumnCollection.b("", stringKey));
        }
        // Moves past non-element nodes so that the element's name and emptiness are read from the
        // element itself.
        while (reader.NodeType != System.Xml.XmlNodeType.Element)
        {
            reader.Read();
        }
        // An empty element has no children, so there is nothing to dispatch.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The name is kept because the reader moves on; reaching a node with this local name again
        // ends the loop below.
        string elementName = reader.LocalName;
        // The first paragraph or non-empty table found in SDT content that belongs to a section
        // other than the last one stays where it is. Each later one is also added to the last
        // section's body.
        bool blockSeen = false;
        AdvanceToElement(reader);
        // The stack starts with the first child's name. ReadUntilEndElement gets it before the
        // loop and again after each child.
        System.Collections.Generic.Stack<string> openElements = new System.Collections.Generic.Stack<string>();
        openElements.Push(reader.LocalName);
        ReadUntilEndElement(reader, elementName, openElements);
        while (reader.LocalName != elementName && !reader.EOF)
        {
            if (reader.NodeType != System.Xml.XmlNodeType.Element)
            {
                reader.Read();
            }
            else
            {
                // Reset for each child, so the field flag is cleared only for the block that was
                // inside the field range when its reading began.
                bool inFieldRange = false;
                string name = reader.LocalName;
                int index;
                if (name != null)
                {
                    // The table is built once and then reused through LookupTables.pbm.
                    // Dictionary.Add throws on a duplicate key, so the twelve names looked up here
                    // must be distinct.
                    if (LookupTables.pbm == null)
                    {
                        System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(12);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 0);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 1);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 2);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 3);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 4);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 5);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 6);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 7);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 8);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 9);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 10);
                        table.Add(WelriTec.Collections.ColumnCollection.b("", stringKey), 11);
                        LookupTables.pbm = table;
                    }
                    // A name that is not in the table gets no handler; the reader just steps past
                    // it at the end of the iteration.
                    if (LookupTables.pbm.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                            {
                                // When reading inside a Comment, the comment is registered under
                                // two attribute ids. An empty id is ignored, and for a repeated id
                                // the first registration is kept.
                                if (owner is WelriTec.Fields.Comment)
                                {
                                    string commentId = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
                                    if (!string.IsNullOrEmpty(commentId) && !CommentsById().ContainsKey(commentId))
                                    {
                                        CommentsById().Add(commentId, owner as WelriTec.Fields.Comment);
                                    }
                                    string rangeId = reader.GetAttribute(WelriTec.Collections.ColumnCollection.b("", stringKey), attributeDefaults[WelriTec.Collections.ColumnCollection.b("", stringKey)]);
                                    if (!string.IsNullOrEmpty(rangeId) && !RangeComments().ContainsKey(rangeId))
                                    {
                                        RangeComments().Add(rangeId, owner as WelriTec.Fields.Comment);
                                    }
                                }
                                WelriTec.Interface.IParagraph paragraph = GetOrCreateParagraph(owner);
                                WelriTec.Fields.Field field = CurrentField();
                                // Containment is checked before the items are read. Only a field
                                // whose range already held this paragraph has IsFieldRange cleared
                                // afterwards.
                                if (field != null && field.Range.ᜅ().Contains(paragraph))
                                {
                                    inFieldRange = true;
                                }
                                // Pending bookmarks, names and breaks go in before the paragraph's
                                // own items, so they come first in its content.
                                FlushPendingMarks(paragraph);
                                ApplyPendingNames(paragraph);
                                FlushPendingBreaks(paragraph.Items);
                                ReadParagraphItems(reader, paragraph.Items);
                                if (field != null && field.IsFieldRange && inFieldRange)
                                {
                                    field.IsFieldRange = false;
                                }
                                // The style is applied only after the items are read, so it works
                                // on the finished paragraph.
                                if (!string.IsNullOrEmpty(paragraph.StyleName))
                                {
                                    ((WelriTec.Interface.IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
                                }
                                WelriTec.Section paragraphSection = (paragraph as WelriTec.Documents.Paragraph).ᝊ();
                                // True only for a paragraph that has items and sits directly in a
                                // Body owned by a Section, not in a header or footer.
                                bool inSectionBody = paragraph.Items != null && paragraph.Items.Count > 0
                                    && !(paragraph.Owner is WelriTec.HeaderFooter)
                                    && paragraph.Owner is WelriTec.Body
                                    && paragraph.Owner.Owner is WelriTec.Section;
                                if (!inSectionBody && paragraphSection != document.LastSection && paragraph.Owner is WelriTec.Documents.SDTContent)
                                {
                                    if (blockSeen)
                                    {
                                        document.LastSection.Body.ChildObjects.Add(paragraph);
                                    }
                                    blockSeen = true;
                                }
                                break;
                            }
                            case 1:
                            {
                                WelriTec.Interface.ITable table = GetTable(owner);
                                WelriTec.Fields.Field field = CurrentField();
                                // Mirrors the paragraph case: the field range is checked before
                                // reading and cleared after reading when it held this table.
                                if (field != null && field.Range.ᜅ().Contains(table))
                                {
                                    inFieldRange = true;
                                }
                                ReadTable(reader, table as WelriTec.Table);
                                if (field != null && field.IsFieldRange && inFieldRange)
                                {
                                    field.IsFieldRange = false;
                                }
                                // A table that ended up with no rows is taken out of its owner
                                // instead of being kept.
                                if (table.Rows.Count > 0)
                                {
                                    WelriTec.Section tableSection = (table as WelriTec.Table).ᝊ();
                                    if (tableSection != document.LastSection && table.Owner is WelriTec.Documents.SDTContent)
                                    {
                                        if (blockSeen)
                                        {
                                            document.LastSection.Body.ChildObjects.Add(table);
                                        }
                                        blockSeen = true;
                                    }
                                }
                                else
                                {
                                    RemoveFromParent(owner, table);
                                }
                                break;
                            }
                            case 2:
                                // Section properties are always applied to the last section,
                                // whatever the owner is.
                                ReadSectionElement(reader, document.LastSection);
                                break;
                            case 3:
                                ReadBookmarkStart(reader, null);
                                break;
                            case 4:
                                ReadBlockObject(reader, owner);
                                break;
                            case 5:
                                ReadComment(reader);
                                break;
                            case 6:
                                ReadCommentStart(reader, null);
                                break;
                            case 7:
                                ReadCommentEnd(reader, null);
                                break;
                            case 8:
                            {
                                WelriTec.Documents.IStructureDocument structureDocument = ResolveStructureDocument(owner);
                                ReadBlockTag(reader, structureDocument as WelriTec.Documents.StructureDocumentTag);
                                break;
                            }
                            case 9:
                                // Content inside a structure tag goes into that tag's child
                                // collection; otherwise the handler gets null.
                                if (owner is WelriTec.Documents.StructureDocumentTag)
                                {
                                    ReadDocumentContent(reader, (owner as WelriTec.Documents.StructureDocumentTag).ChildObjects);
                                }
                                else
                                {
                                    ReadDocumentContent(reader, null);
                                }
                                break;
                            // Two element names share the same break handler.
                            case 10:
                            case 11:
                                ReadBreakItems(reader, null);
                                break;
                        }
                    }
                }
                // Every child gets one more Read after its handler, whether or not it had one.
                reader.Read();
            }
            SkipToElement(reader);
            ReadUntilEndElement(reader, elementName, openElements);
        }
    }

    /// <summary>
    /// Adds a new paragraph to the owner's container. The checks run in order: header/footer,
    /// footnote text body, comment body, SDT content, and otherwise the last section. If a current
    /// field is not yet in range mode, the paragraph opens that range. For example, across a field
    /// that spans paragraphs, the first new paragraph sets IsFieldRange and is appended.
    /// ReadElement2 then clears the flag after reading it, so the next paragraph is appended too.
    /// </summary>
    private WelriTec.Interface.IParagraph GetOrCreateParagraph(WelriTec.Interface.IDocumentObject owner)
    {
        WelriTec.Interface.IParagraph paragraph;
        if (owner is WelriTec.HeaderFooter)
        {
            paragraph = (owner as WelriTec.HeaderFooter).AddParagraph();
        }
        else if (owner is WelriTec.Fields.Footnote)
        {
            paragraph = (owner as WelriTec.Fields.Footnote).TextBody.AddParagraph();
        }
        else if (owner is WelriTec.Fields.Comment)
        {
            paragraph = (owner as WelriTec.Fields.Comment).Body.AddParagraph();
        }
        else if (owner is WelriTec.Documents.StructureDocumentTag)
        {
            paragraph = (owner as WelriTec.Documents.StructureDocumentTag).SDTContent.AddParagraph();
        }
        else
        {
            paragraph = document.LastSection.AddParagraph();
        }
        if (CurrentField() != null && !CurrentField().IsFieldRange)
        {
            CurrentField().IsFieldRange = true;
            AppendToRange(paragraph as WelriTec.Documents.Paragraph);
        }
        return paragraph;
    }

    /// <summary>
    /// Bookmark starts are always moved into the paragraph, in dictionary order, and the pending
    /// set is then emptied.
    /// </summary>
    private void FlushPendingMarks(WelriTec.Interface.IParagraph paragraph)
    {
        if (bookmarkStarts.Count > 0)
        {
            foreach (System.Collections.Generic.KeyValuePair<string, WelriTec.BookmarkStart> pair in bookmarkStarts)
            {
                paragraph.Items.Add(pair.Value);
            }
            bookmarkStarts.Clear();
        }
        // Comment marks stay pending when the paragraph has no owner or lies in a Comment's body,
        // so they wait for a later paragraph.
        if (commentMarks.Count <= 0 || paragraph.Owner == null || paragraph.Owner.Owner is WelriTec.Fields.Comment)
        {
            return;
        }
        for (int i = 0; i < commentMarks.Count; i++)
        {
            paragraph.Items.Add(commentMarks[i]);
        }
        // One entry is popped per flush, however many marks were added. For example, three pending
        // marks are all appended, but the stack shrinks by only one.
        if (commentStack != null && commentStack.Count > 0)
        {
            commentStack.Pop();
        }
        commentMarks.Clear();
    }
}
