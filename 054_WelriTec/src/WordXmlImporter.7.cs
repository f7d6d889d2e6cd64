/*
 * Imports the children of one XML element into the document, going through them until the reader
 * reaches a node with the parent's local name or end of input. Each child's name is looked up in a
 * lazily built table that maps it to a numeric code, and the code picks a reader for paragraphs,
 * tables, bookmarks, permissions, comments, structured tags or breaks. Paragraphs are created by
 * GetOrAddParagraph, which picks the container from the owner's type. Pending bookmark starts,
 * comment marks, permission starts and queued bookmark ends are held in importer-wide collections;
 * the Append helpers move them into the next paragraph and then clear them, so each is placed only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlImporter : IDisposable
{
    /// <summary>
    /// Reads the child elements of the current element and imports them into the document.
    /// </summary>
    /// <param name="reader">XML reader positioned on the element</param>
    /// <param name="ownerObject">Document object that owns the imported content</param>
    private void ReadDocumentElement(XmlReader reader, IDocumentObject ownerObject)
    {
        // Locals are declared up front; _localName holds the parent element's name, which ends the
        // loop below, and _tempstack is handed with it to ReadToNamedElement on each step.
        string _localName = null;
        // _hasContentBlock lets the first paragraph or table found in structured content outside
        // the last section stay where it is, while every later one is also added to the last
        // section's body.
        bool _skipRead = false, _hasContentBlock = false;
        Stack<string> _tempstack = null;
        Field _preField = null;
        bool _inFieldRange = false;
        string _commentRef = null, _commentName = null;
        IParagraph _paragraph = null;
        Section _paragraphSection = null;
        ITable _table = null;
        Section _tableSection = null;
        IStructureDocument _structure = null;
        string _childName = null;
        int _type = 0;

        // A null reader throws before anything is read.
        if (reader == null)
        {
            throw new ArgumentNullException(BookmarkStart.b("", 10));
        }

        // Moves past non-element nodes so the reader sits on the parent element before its name is
        // taken.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        // An empty element has no children and no end tag, so there is nothing to import.
        if (reader.IsEmptyElement)
        {
            return;
        }

        // The parent name is captured before the reader moves into the children, so the loop can
        // recognise the parent's end node.
        _localName = reader.LocalName;
        _skipRead = false;
        _hasContentBlock = false;
        ReadAndSkipWhitespace(reader);
        _tempstack = new Stack<string>();
        _tempstack.Push(reader.LocalName);
        ReadToNamedElement(reader, _localName, _tempstack);

        while (reader.LocalName != _localName && !reader.EOF)
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                // Reset for every child so a field-range flag set by the previous child does not
                // carry over.
                _inFieldRange = false;
                if ((_childName = reader.LocalName) != null)
                {
                    // Built once and kept in LookupTables.ElementCodes for later calls; the 14
                    // entries map InfoTable[16] through InfoTable[29] to codes 0 through 13 in
                    // order, so InfoTable[21] maps to 5. Dictionary.Add throws if two of those
                    // entries are equal.
                    if (LookupTables.ElementCodes == null)
                    {
                        Dictionary<string, int> tabList = new Dictionary<string, int>(14);
                        tabList.Add(ObjectBase.InfoTable[16], 0);
                        tabList.Add(ObjectBase.InfoTable[17], 1);
                        tabList.Add(ObjectBase.InfoTable[18], 2);
                        tabList.Add(ObjectBase.InfoTable[19], 3);
                        tabList.Add(ObjectBase.InfoTable[20], 4);
                        tabList.Add(ObjectBase.InfoTable[21], 5);
                        tabList.Add(ObjectBase.InfoTable[22], 6);
                        tabList.Add(ObjectBase.InfoTable[23], 7);
                        tabList.Add(ObjectBase.InfoTable[24], 8);
                        tabList.Add(ObjectBase.InfoTable[25], 9);
                        tabList.Add(ObjectBase.InfoTable[26], 10);
                        tabList.Add(ObjectBase.InfoTable[27], 11);
                        tabList.Add(ObjectBase.InfoTable[28], 12);
                        tabList.Add(ObjectBase.InfoTable[29], 13);
                        LookupTables.ElementCodes = tabList;
                    }

                    // A name missing from the table is not dispatched; the reader simply moves on.
                    if (LookupTables.ElementCodes.TryGetValue(_childName, out _type))
                    {
                        switch (_type)
                        {
                            case 0:
                                // When the owner is a comment, it is registered under two
                                // attribute values in the by-ref and by-name maps. A missing or
                                // empty value is skipped, and an existing key is left in place, so
                                // the first comment registered under a value keeps it.
                                if (ownerObject is Comment)
                                {
                                    _commentRef = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
                                    if (!string.IsNullOrEmpty(_commentRef) && !GetCommentsByRef().ContainsKey(_commentRef))
                                    {
                                        GetCommentsByRef().Add(_commentRef, ownerObject as Comment);
                                    }
                                    _commentName = reader.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
                                    if (!string.IsNullOrEmpty(_commentName) && !GetCommentsByName().ContainsKey(_commentName))
                                    {
                                        GetCommentsByName().Add(_commentName, ownerObject as Comment);
                                    }
                                }

                                // The default paragraph style is applied before any content is
                                // read and before the paragraph's own StyleName is applied further
                                // down.
                                _paragraph = GetOrAddParagraph(ownerObject);
                                if (document.Styles.DefaultParaStyle != null)
                                {
                                    (_paragraph as Paragraph).adly((IParagraphStyle)document.Styles.DefaultParaStyle);
                                }

                                // Counts as in range only if the current field's range already
                                // holds this paragraph, which happens when GetOrAddParagraph has
                                // just added it.
                                _preField = GetCurrentField();
                                if (_preField != null && _preField.Range.jcw().Contains(_paragraph))
                                {
                                    _inFieldRange = true;
                                }

                                // Pending bookmark starts and comment marks go in first, then
                                // permission starts, then queued bookmark ends, then breaks, all
                                // ahead of the paragraph's own content.
                                AppendBookmarks(_paragraph);
                                AppendPermissionStarts(_paragraph);
                                AppendNestedItems(_paragraph);
                                FlushBreaks(_paragraph.Items);
                                ReadParagraphContent(reader, _paragraph.Items);

                                // Once the paragraph is read, the field's range flag is cleared,
                                // so the next paragraph made by GetOrAddParagraph is again added
                                // to the field's range.
                                if (_preField != null && _preField.IsFieldRange && _inFieldRange)
                                {
                                    _preField.IsFieldRange = false;
                                }
                                if (!string.IsNullOrEmpty(_paragraph.StyleName))
                                {
                                    ((IStyleHolder)_paragraph).ApplyStyle(_paragraph.StyleName);
                                }

                                _paragraphSection = (_paragraph as Paragraph).adne();
                                if (_paragraph.Items != null && _paragraph.Items.Count > 0
                                    && !(_paragraph.Owner is HeaderFooter)
                                    && _paragraph.Owner is Body
                                    && _paragraph.Owner.Owner is Section
                                    && _paragraphSection != document.LastSection)
                                {
                                    for (int i = 0; i < _paragraph.Items.Count; i++)
                                    {
                                        if (_paragraph.Items[i] is Break && (_paragraph.Items[i] as Break).BreakType != BreakType.LineBreak)
                                        {
                                            if (_paragraph.Items.Count == 0)
                                            {
                                                (_paragraph.Owner as Body).ChildObjects.Remove(_paragraph);
                                            }
                                            break;
                                        }
                                    }
                                }
                                else if (_paragraphSection != document.LastSection && _paragraph.Owner is SDTContent)
                                {
                                    if (_hasContentBlock)
                                    {
                                        document.LastSection.Body.ChildObjects.Add(_paragraph);
                                    }
                                    _hasContentBlock = true;
                                }
                                break;
                            case 1:
                                // Tables follow the same field-range steps as paragraphs: check
                                // membership, read the table, then clear the flag.
                                _table = GetOrCreateTable(ownerObject);
                                _preField = GetCurrentField();
                                if (_preField != null && _preField.Range.jcw().Contains(_table))
                                {
                                    _inFieldRange = true;
                                }

                                ReadTable(reader, _table as Table);

                                if (_preField != null && _preField.IsFieldRange && _inFieldRange)
                                {
                                    _preField.IsFieldRange = false;
                                }

                                // A table left with no rows after reading is removed from its
                                // owner; a non-empty one inside structured content outside the
                                // last section follows the paragraph rule for _hasContentBlock.
                                if (_table.Rows.Count > 0)
                                {
                                    _tableSection = (_table as Table).bzc();
                                    if (_tableSection != document.LastSection && _table.Owner is SDTContent)
                                    {
                                        if (_hasContentBlock)
                                        {
                                            document.LastSection.Body.ChildObjects.Add(_table);
                                        }
                                        _hasContentBlock = true;
                                    }
                                }
                                else
                                {
                                    RemoveChildItem(ownerObject, (IDocumentObject)_table);
                                }
                                break;
                            case 2:
                                // Code 2 always reads into the last section, whatever the owner
                                // is.
                                ReadDocumentObject(reader, document.LastSection);
                                break;
                            case 3:
                                // Starts, comment range starts and comment marks are read with a
                                // null second argument, while bookmark targets and permission ends
                                // receive the owner.
                                ReadBookmarkStart(reader, null);
                                break;
                            case 4:
                                ReadBookmarkTarget(reader, ownerObject);
                                break;
                            case 5:
                                ReadPermissionStart(reader, null);
                                break;
                            case 6:
                                ReadPermissionEnd(reader, ownerObject);
                                break;
                            case 7:
                                ReadComment(reader);
                                break;
                            case 8:
                                ReadCommentRangeStart(reader, null);
                                break;
                            case 9:
                                ReadCommentMark(reader, null);
                                break;
                            case 10:
                                _structure = GetStructureDocument(ownerObject);
                                ReadTagProperties(reader, _structure as StructureDocumentTag);
                                break;
                            case 11:
                                // Content goes into the tag's child objects only when the owner is
                                // a structured document tag; otherwise a null collection is
                                // passed.
                                if (ownerObject is StructureDocumentTag)
                                {
                                    ReadImportedContent(reader, (ownerObject as StructureDocumentTag).ChildObjects);
                                }
                                else
                                {
                                    ReadImportedContent(reader, null);
                                }
                                break;
                            case 12:
                            // Codes 12 and 13 share the same break reader.
                            case 13:
                                ReadBreak(reader, null);
                                break;
                            default:
                                break;
                        }
                    }
                }

                // Advances one node past the handled child before repositioning.
                if (!_skipRead)
                {
                    reader.Read();
                }
            }
            else
            {
                reader.Read();
            }

            // Each pass ends by repositioning, so the while test next sees either another child or
            // the parent's end node.
            SkipToElement(reader);
            ReadToNamedElement(reader, _localName, _tempstack);
        }
        _tempstack = null;
    }

    /// <summary>
    /// Chooses the container from the owner's type: header/footer, a tag's SDTContent, a comment
    /// body, a footnote's TextBody, or otherwise the document's last section. If a field is open
    /// whose IsFieldRange is false, the flag is set and the new paragraph is added to its range;
    /// while the flag stays set, later paragraphs are not added.
    /// </summary>
    private IParagraph GetOrAddParagraph(IDocumentObject getParentParagraph)
    {
        IParagraph paragraph = null;
        if (getParentParagraph is HeaderFooter)
        {
            paragraph = ((HeaderFooter)getParentParagraph).AddParagraph();
        }
        else if (getParentParagraph is StructureDocumentTag)
        {
            paragraph = ((StructureDocumentTag)getParentParagraph).SDTContent.AddParagraph();
        }
        else if (getParentParagraph is Comment)
        {
            paragraph = ((Comment)getParentParagraph).Body.AddParagraph();
        }
        else if (getParentParagraph is Footnote)
        {
            paragraph = ((Footnote)getParentParagraph).TextBody.AddParagraph();
        }
        else
        {
            paragraph = document.LastSection.AddParagraph();
        }

        if (GetCurrentField() != null && !GetCurrentField().IsFieldRange)
        {
            GetCurrentField().IsFieldRange = true;
            AddToRange((DocumentObject)paragraph);
        }
        return paragraph;
    }

    private void AppendBookmarks(IParagraph paragraph)
    {
        #region Add Paragraph BookmarkStarts
        // Pending bookmark starts are appended in the map's enumeration order, and the map is
        // cleared so none is placed twice.
        if (BookmarkMap.Count > 0)
        {
            foreach (KeyValuePair<string, BookmarkStart> pair in BookmarkMap)
            {
                paragraph.Items.Add(pair.Value);
            }
            BookmarkMap.Clear();
        }
        #endregion

        #region Add Paragraph CommentMarks
        // Comment marks are placed only when the paragraph's owner is not itself inside a comment;
        // otherwise they stay pending for a later paragraph. A single CommentStack entry is popped
        // for the whole batch, not one per mark.
        if (CommentMarks.Count > 0 && paragraph.Owner != null && !(paragraph.Owner.Owner is Comment))
        {
            for (int i = 0; i < CommentMarks.Count; i++)
            {
                paragraph.Items.Add(CommentMarks[i]);
            }
            if (CommentStack != null && CommentStack.Count > 0)
            {
                CommentStack.Pop();
            }
            CommentMarks.Clear();
        }
        #endregion
    }

    private void AppendPermissionStarts(IParagraph paragraph)
    {
        #region Add  PermissionStart
        // Same drain-then-clear pattern as bookmarks: every pending permission start goes into
        // this paragraph once.
        if (PermissionStarts.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionStart> pair in PermissionStarts)
            {
                paragraph.Items.Add(pair.Value);
            }
            PermissionStarts.Clear();
        }
        #endregion
    }

    private void AppendPermissionEnds(IParagraph paragraph)
    {
        #region Add  PermissionEnd
        // Moves every pending permission end into the paragraph and clears the map, in the same
        // drain-then-clear pattern.
        if (PermissionEnds.Count > 0)
        {
            foreach (KeyValuePair<string, PermissionEnd> pair in PermissionEnds)
            {
                paragraph.Items.Add(pair.Value);
            }
            PermissionEnds.Clear();
        }
        #endregion
    }
    /// <summary>
    /// Adds the pending bookmark ends to the paragraph
    /// </summary>
    /// <param name="paragraph">IParagraph</param>
    private void AppendNestedItems(IParagraph paragraph)
    {
        // Only queued names still present in the bookmark map get an end added; the others are
        // dropped when NameList is cleared.
        foreach (string tmp in NameList)
        {
            if (GetBookmarkMap().ContainsKey(tmp))
            {
                AddBookmarkEnd(tmp, paragraph.Items);
            }
        }
        NameList.Clear();
    }
}
