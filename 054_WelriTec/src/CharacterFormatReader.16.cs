/*
 * Reads an XML run container into a paragraph's item collection: ReadContent walks the child nodes
 * and sends each element to a reader chosen by looking its name up in a table of indexes that is
 * built once and then cached. The active character format is saved on CharacterFormatStack when
 * ReadContent starts and restored when it ends, and the case readers share it along with fields
 * such as memory streams, shape wrappers and the field-open state. ReadBlock and ReadProperties
 * use one pattern: note the element's own name, step inside, and handle children until the reader
 * reaches a node with that name again. A nested run element is copied to a memory stream and read
 * again by a separate XmlReader.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class CharacterFormatReader : IDisposable
{
    private void ReadContent(XmlReader reader, ParagraphItemCollection items,
        bool firstOption, bool secondOption, BlockProperties blockProperties)
    {
        // Every name and attribute lookup in this method passes this key to BookmarkStart.b.
        int stringKey = 15;

        //Find the node whose type is an element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.IsEmptyElement)
        {
            return;
        }

        // Saves the value jeb() derives from the current format, or null when there is none, so
        // that the pop at the end restores the caller's format after the children have changed
        // characterFormat.
        CharacterFormatStack.Push(characterFormat != null ? (CharacterFormat)characterFormat.jeb() : characterFormat);
        // While content is re-read from a nested stream, the inherited format is kept; at the top
        // level each run starts with no format.
        if (!ReadingNestedContent)
        {
            characterFormat = null;
        }

        // flag1 means the case reader has already moved the XmlReader past the element, so the
        // generic Read after the switch is skipped. flag2 and flag3 are set by cases 21 and 22 and
        // decide whether a shape read in case 3 is discarded.
        bool flag1 = false;
        bool flag2 = false;
        bool flag3 = false;
        //Move to the next element.
        reader.Read();
        // memoryStream is filled by ReadShapeParagraph in case 3 and used and then cleared by case
        // 5. shapeWrapper keeps the last shape for case 5.
        MemoryStream memoryStream = null;
        ShapeWrapper shapeWrapper = null;
        SkipWhitespace(reader);

        // The loop runs until the reader sits on a node with this local name, which ends the run's
        // content.
        while (reader.LocalName != BookmarkStart.b("BookmarkStart", stringKey))
        {
            ParagraphBase item = null;
            flag1 = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                // An end element with this name resets both shape flags, so their effect lasts
                // until that end element.
                if (reader.LocalName == BookmarkStart.b("R", stringKey) && reader.NodeType == XmlNodeType.EndElement)
                {
                    flag2 = false;
                    flag3 = false;
                }
                reader.Read();
            }
            else
            {
                string name = reader.LocalName;
                int index;
                if (name != null)
                {
                    // The table is built on the first call only and shared after that through
                    // LookupTables. It maps 26 names to the indexes 0 to 25, and Dictionary.Add
                    // throws if two of the names are equal.
                    if (LookupTables.ElementIndex == null)
                    {
                        Dictionary<string, int> elementIndex = new Dictionary<string, int>(26);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 0);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 1);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 2);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 3);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 4);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 5);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 6);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 7);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 8);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 9);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 10);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 11);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 12);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 13);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 14);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 15);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 16);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 17);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 18);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 19);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 20);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 21);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 22);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 23);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 24);
                        elementIndex.Add(BookmarkStart.b("", stringKey), 25);
                        LookupTables.ElementIndex = elementIndex;
                    }

                    // A name that is not in the table matches no case, so flag1 stays false and
                    // the reader simply moves one node on.
                    if (LookupTables.ElementIndex.TryGetValue(name, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                {
                                    // The owning paragraph is either the paragraph that holds the
                                    // inline content control or the owner itself, and it is null
                                    // for any other owner.
                                    Paragraph paragraph = items.Owner is SDTInlineContent
                                        ? (items.Owner as SDTInlineContent).OwnerParagraph
                                        : items.Owner as Paragraph;
                                    // An empty property element leaves an existing format
                                    // unchanged. Otherwise a format is created if needed, the
                                    // paragraph style's character format is applied as its base,
                                    // and the run properties are then read over it.
                                    if (!reader.IsEmptyElement || characterFormat == null)
                                    {
                                        characterFormat = characterFormat == null ? new CharacterFormat(document) : characterFormat;
                                        if (paragraph != null && paragraph.ParaStyle != null)
                                        {
                                            characterFormat.ApplyBase(paragraph.ParaStyle.CharacterFormat);
                                        }
                                        ReadRunProperties(reader, characterFormat);
                                    }
                                    break;
                                }
                            case 1:
                            case 2:
                                item = ReadRunContent(reader, items, blockProperties, firstOption, secondOption);
                                break;
                            case 3:
                                item = ReadShapeParagraph(reader, items, ref memoryStream);
                                shapeWrapper = item as ShapeWrapper;
                                // When both flags are set, the shape is still read, so the reader
                                // and memoryStream advance, but no item is added for it.
                                if (flag2 && flag3)
                                {
                                    item = null;
                                }
                                flag1 = true;
                                break;
                            case 4:
                                item = ReadInlineElement(reader);
                                flag1 = true;
                                break;
                            case 5:
                                // This case uses the stream and shape left by case 3. The stream
                                // is set to null afterwards so that a later element of this kind
                                // cannot use it again.
                                item = ParseFormattedParagraph(reader, items, memoryStream, shapeWrapper, characterFormat);
                                flag1 = true;
                                memoryStream = null;
                                break;
                            case 6:
                            case 7:
                                ReadBreak(reader, items);
                                break;
                            case 8:
                                ReadBookmarkElement(reader, items);
                                flag1 = true;
                                break;
                            case 9:
                            case 10:
                                ProcessFieldChar(reader, items);
                                // Clearing SkipPendingFlag after each field character lets the
                                // next field character be processed.
                                SkipPendingFlag = false;
                                break;
                            case 11:
                            case 12:
                                {
                                    // The format is captured before ReadNoteReference runs and
                                    // then imported into the note's marker format.
                                    CharacterFormat markerFormat = characterFormat;
                                    item = ReadNoteReference(reader);
                                    if (markerFormat != null)
                                    {
                                        (item as Footnote).MarkerCharacterFormat.ImportContainer(markerFormat);
                                    }
                                    break;
                                }
                            case 13:
                            case 14:
                                item = CreateSeparatorItem();
                                break;
                            case 15:
                                {
                                    // Three attributes give the tab's relative position, alignment
                                    // and leader.
                                    OnOffValue location = ParseTabRelativePosition(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));
                                    TabJustification justification = ParseTabAlignment(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));
                                    TabLeader tabLeader = ParseTabLeader(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));

                                    // Only centered and right alignment insert a tab character
                                    // into the run, marked IsPTab. Left alignment adds neither a
                                    // character nor a tab stop.
                                    if (justification == TabJustification.Centered || justification == TabJustification.Right)
                                    {
                                        TextRange tabRange = new TextRange(document);
                                        tabRange.IsPTab = true;
                                        item = tabRange;
                                        ApplyRunText(tabRange, "\t", characterFormat);
                                    }

                                    Paragraph tabParagraph = items.Owner is SDTInlineContent
                                        ? (items.Owner as SDTInlineContent).OwnerParagraph
                                        : items.Owner as Paragraph;
                                    // Any alignment other than left also adds a tab stop at
                                    // position 0 to the paragraph. The Contains check lists each
                                    // changed paragraph only once in paragraphs, even when it
                                    // holds several such tabs.
                                    if (tabParagraph != null && justification != TabJustification.Left)
                                    {
                                        ParagraphFormat format = tabParagraph.Format;
                                        Tab tab = new Tab(document, 0f, justification, tabLeader);
                                        tab.TabRelativePosition = location;
                                        tab.IsPTab = true;
                                        format.Tabs.cls(tab);
                                        if (!paragraphs.Contains(tabParagraph))
                                        {
                                            paragraphs.Add(tabParagraph);
                                        }
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    TextRange tabRange = new TextRange(document);
                                    item = tabRange;
                                    ApplyRunText(tabRange, "\t", characterFormat);
                                    break;
                                }
                            case 17:
                                item = ReadSymbol(reader, items);
                                break;
                            case 18:
                                {
                                    TextRange hyphenRange = new TextRange(document);
                                    item = hyphenRange;
                                    // This case and the next each add a one-character run, with
                                    // U+001E here and U+001F in the next, formatted with the
                                    // current character format.
                                    ApplyRunText(hyphenRange, "\u001E", characterFormat);
                                    break;
                                }
                            case 19:
                                {
                                    TextRange hyphenRange = new TextRange(document);
                                    item = hyphenRange;
                                    ApplyRunText(hyphenRange, "\u001F", characterFormat);
                                    break;
                                }
                            case 20:
                                {
                                    string commentKey = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
                                    // A key that is not in Comments() gives no item. When the
                                    // tracker has a range for the comment's id, that range
                                    // supplies the comment's end mark and start mark.
                                    if (Comments().ContainsKey(commentKey))
                                    {
                                        item = Comments()[commentKey];
                                        Comment comment = item as Comment;
                                        int commentId = comment.Format.CommentId;
                                        if (Tracker().vln(commentId))
                                        {
                                            CommentRange range = Tracker().vlp(commentId);
                                            comment.CommentMarkEnd = range.vlk();
                                            comment.CommentMarkStart = range.vll();
                                        }
                                    }
                                    break;
                                }
                            case 21:
                                // Case 21 arms flag2, and case 22 sets flag3 only if flag2 is
                                // already set. A case 22 element alone therefore never causes a
                                // shape to be discarded.
                                flag2 = true;
                                break;
                            case 22:
                                if (flag2)
                                {
                                    flag3 = true;
                                }
                                break;
                            case 23:
                                ReadCollectionContent(reader, items);
                                break;
                            case 24:
                                item = ReadBlock(reader, items);
                                break;
                            case 25:
                                {
                                    // The table is inserted into the container that holds the
                                    // current paragraph, not into the paragraph.
                                    ITable iTable = InsertTable(items.Owner.Owner);
                                    ReadTable(reader, iTable as Table);
                                    // A table with rows, or one that is no longer in the
                                    // container, replaces the paragraph, so the paragraph is
                                    // removed. A table with 0 rows that is still present is
                                    // removed instead, and the paragraph stays.
                                    if (iTable.Rows.Count > 0 || !items.Owner.Owner.ChildObjects.Contains(iTable))
                                    {
                                        items.Owner.Owner.ChildObjects.Remove(items.Owner);
                                    }
                                    else
                                    {
                                        items.Owner.Owner.ChildObjects.Remove(iTable);
                                    }
                                    break;
                                }
                        }
                    }
                }

                if (!flag1)
                {
                    reader.Read();
                    // When the next node opens another element with this name, the subtree is
                    // copied to a stream. Position is reset to 0 so the new reader starts at its
                    // beginning.
                    if (reader.LocalName == BookmarkStart.b("R", stringKey) && reader.IsStartElement())
                    {
                        ReadingNestedContent = true;
                        MemoryStream nestedStream = ReadNodeToStream(reader);
                        nestedStream.Position = 0L;
                        XmlReader xmlReader = XmlReaderFactory.cnm(nestedStream);
                        ReadPermissionEndItems(xmlReader, items);
                        ReadingNestedContent = false;
                    }
                }
            }

            SkipWhitespace(reader);

            // Items are added to the collection only when no block properties are passed in.
            // Otherwise the item is built, but this method does not add it.
            if (item != null && blockProperties == null)
            {
                AddParagraphItems(item, items);
                AddToRange(item);
                // After an item is added while a field is open, a field-end mark is appended after
                // it. The mark closes the current field when the field stack is not empty, and the
                // open state is then cleared.
                if (FieldOpen)
                {
                    FieldMark fm = new FieldMark(document, FieldMarkType.FieldEnd);
                    if (FieldStack().Count > 0)
                    {
                        CurrentField().End = fm;
                        FieldStack().Pop();
                    }
                    AddParagraphItems(fm, items);
                    FieldOpen = false;
                }
            }
        }

        characterFormat = CharacterFormatStack.Pop();
    }

    private BlockProperties ReadBlock(XmlReader reader, ParagraphItemCollection items)
    {
        int stringKey = 19;

        // An empty element has no children, so no block is created and null is returned.
        if (reader.IsEmptyElement)
        {
            return null;
        }

        BlockProperties block = new BlockProperties(document);
        // The element's own name marks the end of the loop: reading stops when a node with the
        // same local name, its end tag, is reached.
        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName)
        {
            string str = reader.LocalName;
            if (str != null)
            {
                // Each child is passed to the property, paragraph or bookmark reader according to
                // its name, and children with other names are skipped. After each child, Read
                // moves on one node.
                if (str == BookmarkStart.b("R", stringKey))
                {
                    ReadProperties(reader, block);
                }
                else if (str == BookmarkStart.b("R", stringKey))
                {
                    ReadParagraphElement(reader, block, items);
                }
                else if (str == BookmarkStart.b("R", stringKey))
                {
                    ReadBookmarkContent(reader, block, items);
                }
            }
            reader.Read();
        }

        return block;
    }

    private void ReadProperties(XmlReader reader, BlockProperties properties)
    {
        int stringKey = 17;

        // An empty property element leaves the properties as they are.
        if (reader.IsEmptyElement)
        {
            return;
        }

        string elementName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);

        while (reader.LocalName != elementName)
        {
            string name = reader.LocalName;
            if (name != null)
            {
                if (name == BookmarkStart.b("", stringKey))
                {
                    // Missing or empty attributes are ignored. Non-empty ones go through
                    // ResolveFieldKind or float.Parse.
                    string attribute1 = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
                    if (!string.IsNullOrEmpty(attribute1))
                    {
                        properties.exf(ResolveFieldKind(attribute1));
                    }
                }
                else if (name == BookmarkStart.b("", stringKey))
                {
                    string attribute3 = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
                    if (!string.IsNullOrEmpty(attribute3))
                    {
                        // Numbers are parsed with the invariant culture and halved, so "24"
                        // becomes 12. A value that is not a number makes float.Parse throw a
                        // FormatException.
                        properties.exd(float.Parse(attribute3, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (name == BookmarkStart.b("", stringKey))
                {
                    string attribute2 = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
                    if (!string.IsNullOrEmpty(attribute2))
                    {
                        properties.exb(float.Parse(attribute2, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (name == BookmarkStart.b("", stringKey))
                {
                    string attribute4 = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
                    if (!string.IsNullOrEmpty(attribute4))
                    {
                        properties.exf(float.Parse(attribute4, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (name != BookmarkStart.b("", stringKey) && name == BookmarkStart.b("", stringKey))
                {
                    // This branch passes the result of ShouldSkipElement for the current element
                    // to exb.
                    properties.exb(ShouldSkipElement(reader));
                }
            }
            reader.Read();
        }
    }
}
