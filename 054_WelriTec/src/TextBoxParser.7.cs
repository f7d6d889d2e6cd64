/*
 * Reads the children of one XML element into the document model and sends each child element, by
 * its local name, to a reader for paragraphs, tables, bookmarks, permissions, comments, structured
 * tags or breaks. ReadElement drives the loop. Each time it creates a paragraph, the helpers below
 * move state that other readers left pending into that paragraph before its content is read, then
 * empty those stores. That state is bookmark starts, comment marks, permission starts and ends,
 * and names waiting for a bookmark end. GetOrCreateParagraph and ReadElement also share the open
 * field's IsFieldRange flag, setting and clearing it so new paragraphs join that field's range.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class TextBoxParser : IDisposable
{
    private void ReadElement(XmlReader reader, IDocumentObject container)
    {
        if (reader == null)
        {
            throw new ArgumentNullException("localName");
        }
        // Moves past any non-element nodes, such as a declaration or whitespace, so the reader
        // sits on the element whose children are wanted.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // A self-closing element has no children, so nothing is added to the container.
        if (reader.IsEmptyElement)
        {
            return;
        }
        // The container element's name is the stop condition for the loop below.
        string text = reader.LocalName;
        // Becomes true after the first paragraph or table met here that sits in SDTContent and
        // whose section is not the document's last. That first one stays where it is; each later
        // one is also added to the last section's body. For three such paragraphs, the second and
        // third are added and the first is not.
        bool firstSdtItemSeen = false;
        // Steps into the first child and records its name on nameStack before the first
        // SkipToEndElement check, which gets the container name and the stack.
        this.ReadNextNode(reader);
        Stack<string> nameStack = new Stack<string>();
        nameStack.Push(reader.LocalName);
        this.SkipToEndElement(reader, text, nameStack);
        // Stops on returning to a node with the container's name, or at end of input.
        while (reader.LocalName != text && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Records whether the open field's range already held the new paragraph or table
                // before its content was read.
                bool inField = false;
                string localName = reader.LocalName;
                int attrKind;
                if (localName != null)
                {
                    // The name table is built once on first use and reused by every later call;
                    // its capacity of 14 equals its entry count.
                    if (LookupTables.ahro == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(14)
                        {
                            { 
                                "body",
                                0
                            },
                            { 
                                "bookmarkEnd",
                                1
                            },
                            { 
                                "bookmarkStart",
                                2
                            },
                            { 
                                "break",
                                3
                            },
                            { 
                                "delete",
                                4
                            },
                            { 
                                "deleteText",
                                5
                            },
                            { 
                                "fieldText",
                                6
                            },
                            { 
                                "footnote",
                                7
                            },
                            { 
                                "endnote",
                                8
                            },
                            { 
                                "ins",
                                9
                            },
                            { 
                                "picture",
                                10
                            },
                            { 
                                "sdt",
                                11
                            },
                            { 
                                "sdtContent",
                                12
                            },
                            { 
                                "txbxContent",
                                13
                            }
                        };
                        LookupTables.ahro = dictionary;
                    }
                    // Names missing from the table are ignored, and the loop just advances to the
                    // next node.
                    if (LookupTables.ahro.TryGetValue(localName, out attrKind))
                    {
                        switch (attrKind)
                        {
                            case 0:
                                {
                                    // Inside a Comment, attribute values register the comment in
                                    // two lookups keyed by those values. Empty values and keys
                                    // already present are skipped, so the first comment registered
                                    // under a key is kept.
                                    if (container is Comment)
                                    {
                                        string s = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
                                        if (!string.IsNullOrEmpty(s) && !this.ResolvedComments().ContainsKey(s))
                                        {
                                            this.ResolvedComments().Add(s, container as Comment);
                                        }
                                        string p = reader.GetAttribute(BookmarkStart.b("", 15), this.namespaceUris[BookmarkStart.b("", 15)]);
                                        if (!string.IsNullOrEmpty(p) && !this.OrphanComments().ContainsKey(p))
                                        {
                                            this.OrphanComments().Add(p, container as Comment);
                                        }
                                    }
                                    IParagraph parent = this.GetOrCreateParagraph(container);
                                    // The default paragraph style is applied before the content is
                                    // read; any style named on the paragraph is applied
                                    // afterwards, so the named style comes last.
                                    if (this.document.Styles.DefaultParaStyle != null)
                                    {
                                        (parent as Paragraph).admy((IParagraphStyle)this.document.Styles.DefaultParaStyle);
                                    }
                                    Field field = this.CurrentField();
                                    if (field != null && field.Range.jdj().Contains(parent))
                                    {
                                        inField = true;
                                    }
                                    // Pending bookmark starts, comment marks and permission starts
                                    // and ends go in first, so they precede the paragraph's own
                                    // content. Pending names are resolved to bookmark ends and
                                    // pending breaks are flushed just after.
                                    this.AddBookmarkStarts(parent);
                                    this.AddPermissionStarts(parent);
                                    this.AddPermissionEnds(parent);
                                    this.ResetPendingNames(parent);
                                    this.FlushPendingBreaks(parent.Items);
                                    this.ReadContent(reader, parent.Items);
                                    // Clearing IsFieldRange lets GetOrCreateParagraph add the next
                                    // paragraph to the field's range as well.
                                    if (field != null && field.IsFieldRange && inField)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    if (!string.IsNullOrEmpty(parent.StyleName))
                                    {
                                        ((IStyleHolder)parent).ApplyStyle(parent.StyleName);
                                    }
                                    // The section returned by adoe is compared with the last
                                    // section to decide whether this structured-tag paragraph is
                                    // also added there.
                                    Section section = (parent as Paragraph).adoe();
                                    if (section != this.document.LastSection && parent.Owner is SDTContent)
                                    {
                                        if (firstSdtItemSeen)
                                        {
                                            this.document.LastSection.Body.ChildObjects.Add(parent);
                                        }
                                        firstSdtItemSeen = true;
                                    }
                                    break;
                                }
                            case 1:
                                {
                                    // Tables follow the same field-range and structured-tag
                                    // handling as paragraphs.
                                    ITable iTable = this.GetOrAddTable(container);
                                    Field field = this.CurrentField();
                                    if (field != null && field.Range.jdj().Contains(iTable))
                                    {
                                        inField = true;
                                    }
                                    this.ReadTable(reader, iTable as Table);
                                    if (field != null && field.IsFieldRange && inField)
                                    {
                                        field.IsFieldRange = false;
                                    }
                                    // A table that ends up with no rows is taken out of the
                                    // container rather than kept empty.
                                    if (iTable.Rows.Count > 0)
                                    {
                                        Section section2 = (iTable as Table).bzv();
                                        if (section2 != this.document.LastSection && iTable.Owner is SDTContent)
                                        {
                                            if (firstSdtItemSeen)
                                            {
                                                this.document.LastSection.Body.ChildObjects.Add(iTable);
                                            }
                                            firstSdtItemSeen = true;
                                        }
                                    }
                                    else
                                    {
                                        this.RemoveChildItem(container, iTable);
                                    }
                                    break;
                                }
                            case 2:
                                // Content for this kind is read into the document's last section,
                                // not into the container.
                                this.ReadContent(reader, (IDocumentObject)this.document.LastSection);
                                break;
                            case 3:
                                this.ReadBookmarkStart(reader, (ParagraphItemCollection)null);
                                break;
                            case 4:
                                this.ReadBookmarkEnd(reader, container);
                                break;
                            case 5:
                                this.ReadPermissionStart(reader, (ParagraphItemCollection)null);
                                break;
                            case 6:
                                this.ReadPermissionEndMarker(reader, container);
                                break;
                            case 7:
                                this.ReadComment(reader);
                                break;
                            case 8:
                                this.ReadCommentRange(reader, (ParagraphItemCollection)null);
                                break;
                            case 9:
                                this.ReadCommentEnd(reader, (ParagraphItemCollection)null);
                                break;
                            case 10:
                                {
                                    // A structured tag is created in the container and the
                                    // element's content is read into that tag.
                                    IStructureDocument tag = this.CreateStructureDocumentTag(container);
                                    this.ReadContent(reader, tag as StructureDocumentTag);
                                    break;
                                }
                            case 11:
                                // Structured-tag content goes into the container's child objects
                                // only when the container is itself a StructureDocumentTag.
                                if (container is StructureDocumentTag)
                                {
                                    this.ReadSdtContent(reader, (container as StructureDocumentTag).ChildObjects);
                                }
                                else
                                {
                                    this.ReadSdtContent(reader, (DocumentObjectCollection)null);
                                }
                                break;
                            case 12:
                            // Kinds 12 and 13 share the same break reader.
                            case 13:
                                this.ReadBreak(reader, (ParagraphItemCollection)null);
                                break;
                        }
                    }
                }
            }
            // Runs after every child, including unknown ones: advance, drop whitespace, then check
            // again for the container's end.
            reader.Read();
            this.SkipWhitespace(reader);
            this.SkipToEndElement(reader, text, nameStack);
        }
    }

    /// <summary>
    /// Adds a new paragraph to the body that fits the owner's type. Any owner that is not a
    /// header/footer, footnote, comment or structured tag falls back to the document's last
    /// section.
    /// </summary>
    private IParagraph GetOrCreateParagraph(IDocumentObject owner)
    {
        IParagraph lastPara = null;
        if (owner is HeaderFooter)
        {
            lastPara = ((HeaderFooter)owner).AddParagraph();
        }
        else if (owner is Footnote)
        {
            lastPara = ((Footnote)owner).TextBody.AddParagraph();
        }
        else if (owner is Comment)
        {
            lastPara = ((Comment)owner).Body.AddParagraph();
        }
        else if (owner is StructureDocumentTag)
        {
            lastPara = ((StructureDocumentTag)owner).SDTContent.AddParagraph();
        }
        else
        {
            lastPara = this.document.LastSection.AddParagraph();
        }
        // Only a paragraph created while a field is open and its IsFieldRange is false gets added
        // to the field's range; the flag then stays set until ReadElement clears it.
        if (this.CurrentField() != null && !this.CurrentField().IsFieldRange)
        {
            this.CurrentField().IsFieldRange = true;
            this.AddToFieldRange(lastPara as Paragraph);
        }
        return lastPara;
    }

    private void AddBookmarkStarts(IParagraph paragraph)
    {
        // Every pending bookmark start goes into the paragraph, and the pending store is then
        // emptied.
        if (this.nil.Count > 0)
        {
            foreach (KeyValuePair<string, BookmarkStart> pair in this.nil)
            {
                paragraph.Items.Add(pair.Value);
            }
            this.nil.Clear();
        }
        // When the paragraph has no owner, or its owner's owner is a Comment, comment marks stay
        // pending for a later paragraph.
        if (this.commentMarks.Count <= 0 || paragraph.Owner == null || paragraph.Owner.Owner is Comment)
        {
            return;
        }
        for (int i = 0; i < this.commentMarks.Count; i++)
        {
            paragraph.Items.Add(this.commentMarks[i]);
        }
        // Exactly one commentStack entry is popped per flush, however many marks were added.
        if (this.commentStack != null && this.commentStack.Count > 0)
        {
            this.commentStack.Pop();
        }
        this.commentMarks.Clear();
    }

    private void AddPermissionStarts(IParagraph paragraph)
    {
        // With nothing pending, the paragraph is left unchanged.
        if (this.permissionStarts.Count <= 0)
        {
            return;
        }
        // All pending permission starts are appended in the dictionary's enumeration order, then
        // the store is emptied.
        foreach (KeyValuePair<string, PermissionStart> current in this.permissionStarts)
        {
            paragraph.Items.Add(current.Value);
        }
        this.permissionStarts.Clear();
    }

    private void AddPermissionEnds(IParagraph paragraph)
    {
        if (this.permissionEnds.Count <= 0)
        {
            return;
        }
        // All pending permission ends are appended in the dictionary's enumeration order, then the
        // store is emptied.
        foreach (KeyValuePair<string, PermissionEnd> current in this.permissionEnds)
        {
            paragraph.Items.Add(current.Value);
        }
        this.permissionEnds.Clear();
    }

    private void ResetPendingNames(IParagraph paragraph)
    {
        // A bookmark end is appended only for names found in BookmarkMap. The list is cleared
        // either way, so names without an entry are dropped.
        foreach (string key in this.nameList)
        {
            if (this.BookmarkMap().ContainsKey(key))
            {
                this.AppendBookmarkEnd(key, paragraph.Items);
            }
        }
        this.nameList.Clear();
    }
}
