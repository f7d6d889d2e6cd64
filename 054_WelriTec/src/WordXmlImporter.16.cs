/*
 * Walks the child elements of one paragraph-level XML element with a forward-only XmlReader and
 * turns them into paragraph items: each element's local name is mapped through a lazily built
 * dictionary to a case number, and the matching reader builds a run, picture, break, bookmark,
 * field, note, tab, comment, table or ruby group. Items produced by a case are appended to the
 * given collection unless a ruby annotation is being filled, and an item flagged as completing a
 * field is followed by a field-end mark. The current character format is pushed on FormatStack on
 * entry and popped on exit, so nested calls cannot leak run formatting. Ruby groups are read by
 * ReadPropertyGroup, which hands its property child to ReadPropertyValues and its other children
 * to ReadBody and ReadBlock.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using WelriTec.Documents;
using WelriTec;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Collections.Generic;


    /// <summary>
    /// Reads WordprocessingML content into a document.
    /// </summary>
    internal partial class WordXmlImporter : IDisposable
    {

        #region Paragraph Items

        /// <summary>
        /// Reads the items of a paragraph.
        /// </summary>
        private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection pCollection, bool enableEmptyString, bool isStartPara, RubyAnnotation ruby)
        {
            bool tblContinue, suppressSectionStart, suppressSectionEnd;
            MemoryStream dataStream;
            ShapeContainer3 row;
            ParagraphBase pBase;
            Paragraph para;
            CharacterFormat sCharFormat;
            TabMode relativeTo;
            TabJustification tabAlignment;
            TabLeader tabLeader;
            Paragraph ownerPara;
            string elementName;
            int fieldId;
            ITable tableWithoutRow;
            FieldMark fieldMarkEnd;

            // Moves past any non-element nodes so the empty-element test below checks the
            // paragraph element itself.
            while (reader.NodeType != XmlNodeType.Element)
                reader.Read();

            // An empty element returns before anything is pushed on FormatStack, which keeps the
            // push and the final pop paired.
            if (reader.IsEmptyElement)
                return;

            // Saves the value returned by jct() on the current format, or null when there is none;
            // the pop at the end of the method restores this value as characterFormat.
            FormatStack.Push(this.characterFormat == null ? null : (CharacterFormat)this.characterFormat.jct());
            // Outside a cell-open pass each paragraph starts with no run format. While IsCellOpen
            // is set, during the re-read of copied content further down, the inherited format is
            // kept.
            if (!IsCellOpen)
                this.characterFormat = null;

            // suppressSectionStart marks cases that skip the extra Read after the switch.
            // suppressSectionEnd and tblContinue are set by cases 21 and 22 and cleared by the end
            // tag checked in the else-if branch.
            suppressSectionStart = false;
            suppressSectionEnd = false;
            tblContinue = false;
            // Steps into the element's content. dataStream and row carry picture data from case 3
            // to case 5.
            reader.Read();
            dataStream = null;
            row = null;
            SkipToElement(reader);

            // Runs until the reader stands on a node whose local name equals the terminating name.
            // Each pass handles one node and leaves any item it built in pBase.
            while (reader.LocalName != BookmarkStart.b(0xfd78f234u))
            {
                pBase = null;
                suppressSectionStart = false;

                if (reader.NodeType == XmlNodeType.Element)
                {
                    elementName = reader.LocalName;
                    if (elementName != null)
                    {
                        // The name-to-case dictionary is built on first use and then reused
                        // through the static LookupTables.ahqu. Its 26 keys map to the case
                        // numbers 0 to 25 in the switch below.
                        if (LookupTables.ahqu == null)
                        {
                            Dictionary<string, int> lookup = new Dictionary<string, int>(26);
                            lookup.Add(BookmarkStart.b(0xfd78f234u), 0);
                            lookup.Add(BookmarkStart.b(0x9d06804eu), 1);
                            lookup.Add(BookmarkStart.b(0x3371af6cu), 2);
                            lookup.Add(BookmarkStart.b(0xb2505fe6u), 3);
                            lookup.Add(BookmarkStart.b(0x3b9b4952u), 4);
                            lookup.Add(BookmarkStart.b(0x7819c234u), 5);
                            lookup.Add(BookmarkStart.b(0x03cb24cau), 6);
                            lookup.Add(BookmarkStart.b(0x24663b8au), 7);
                            lookup.Add(BookmarkStart.b(0x87def90eu), 8);
                            lookup.Add(BookmarkStart.b(0xc8ba5666u), 9);
                            lookup.Add(BookmarkStart.b(0x0905f3dcu), 10);
                            lookup.Add(BookmarkStart.b(0x9b5544ecu), 11);
                            lookup.Add(BookmarkStart.b(0xc0e34147u), 12);
                            lookup.Add(BookmarkStart.b(0xbd52b37du), 13);
                            lookup.Add(BookmarkStart.b(0x331871c0u), 14);
                            lookup.Add(BookmarkStart.b(0xd9216ce8u), 15);
                            lookup.Add(BookmarkStart.b(0xd30b4ec6u), 16);
                            lookup.Add(BookmarkStart.b(0x6a09d05eu), 17);
                            lookup.Add(BookmarkStart.b(0xd3f0f4e3u), 18);
                            lookup.Add(BookmarkStart.b(0x6208682du), 19);
                            lookup.Add(BookmarkStart.b(0x6e055bd2u), 20);
                            lookup.Add(BookmarkStart.b(0x7927d08du), 21);
                            lookup.Add(BookmarkStart.b(0x61165912u), 22);
                            lookup.Add(BookmarkStart.b(0x4f7c3591u), 23);
                            lookup.Add(BookmarkStart.b(0x7d120b24u), 24);
                            lookup.Add(BookmarkStart.b(0xa90bd5dau), 25);
                            LookupTables.ahqu = lookup;
                        }

                        // A name not in the dictionary builds no item; the reader is still
                        // advanced by the Read after the switch.
                        if (LookupTables.ahqu.TryGetValue(elementName, out fieldId))
                        {
                            switch (fieldId)
                            {
                                case 0:
                                    if (pCollection.Owner is SDTInlineContent)
                                        para = ((SDTInlineContent)pCollection.Owner).OwnerParagraph;
                                    else
                                        para = pCollection.Owner as Paragraph;
                                    if (!reader.IsEmptyElement || this.characterFormat == null)
                                    {
                                        this.characterFormat = (this.characterFormat == null) ? new CharacterFormat(document) : this.characterFormat;
                                        if (para != null && para.ParaStyle != null)
                                            characterFormat.ApplyBase(para.ParaStyle.CharacterFormat);
                                        ReadRunProperties(reader, this.characterFormat);
                                    }
                                    break;
                                case 1:
                                case 2:
                                    pBase = ReadFormattedTextRun(reader, pCollection, ruby, enableEmptyString, isStartPara);
                                    break;
                                case 3:
                                    // When the flags from cases 21 and 22 are both set, the
                                    // picture is still read and row keeps the resulting container
                                    // for case 5, but pBase is cleared so the picture is not added
                                    // to the collection here.
                                    if (suppressSectionEnd && tblContinue)
                                    {
                                        pBase = ReadPicture(reader, pCollection, ref dataStream);
                                        row = pBase as ShapeContainer3;
                                        pBase = null;
                                    }
                                    else
                                    {
                                        pBase = ReadPicture(reader, pCollection, ref dataStream);
                                        row = pBase as ShapeContainer3;
                                    }
                                    // dataStream is passed by ref, so whatever ReadPicture stores
                                    // in it is kept for case 5, which uses it and then resets it
                                    // to null.
                                    suppressSectionStart = true;
                                    break;
                                case 4:
                                    pBase = ReadParagraphBase(reader);
                                    suppressSectionStart = true;
                                    break;
                                case 5:
                                    // Builds the item from the picture data and container saved by
                                    // case 3 and from the current run format. dataStream is
                                    // cleared afterward so one picture's data is used only once.
                                    pBase = CreateParagraphFromXml(reader, pCollection, dataStream, row, characterFormat);
                                    suppressSectionStart = true;
                                    dataStream = null;
                                    break;
                                case 6:
                                case 7:
                                    ReadBreak(reader, pCollection);
                                    break;
                                case 8:
                                    ReadBookmarkElement(reader, pCollection);
                                    suppressSectionStart = true;
                                    break;
                                case 9:
                                case 10:
                                    // Field runs are added by ReadFieldRun itself, so pBase stays
                                    // null, and inField is cleared after each one.
                                    ReadFieldRun(reader, pCollection);
                                    inField = false;
                                    break;
                                case 11:
                                case 12:
                                    // The run format in effect before the note is captured so it
                                    // can be imported into the note's marker format after ReadNote
                                    // returns.
                                    sCharFormat = null;
                                    if (characterFormat != null)
                                        sCharFormat = characterFormat;
                                    pBase = ReadNote(reader);
                                    if (sCharFormat != null)
                                    {
                                        (pBase as Footnote).MarkerCharacterFormat.ImportContainer(sCharFormat);
                                    }
                                    break;
                                case 13:
                                case 14:
                                    pBase = CreateNoteReferenceRange();
                                    break;
                                case 15:
                                    relativeTo = ParseTabMode(reader.GetAttribute("relativeTo", attributeNames["relativeTo"]));
                                    tabAlignment = ParseTabJustification(reader.GetAttribute("type", attributeNames["type"]));
                                    tabLeader = ParseTabLeader(reader.GetAttribute("leader", attributeNames["leader"]));
                                    // Only right and centered positional tabs produce a text
                                    // range, holding one tab character and flagged IsPTab. A left
                                    // tab produces no text range.
                                    switch (tabAlignment)
                                    {
                                        case TabJustification.Right:
                                        case TabJustification.Centered:
                                            pBase = new TextRange(document);
                                            (pBase as TextRange).IsPTab = true;
                                            char t = (char)9;
                                            string tabStopString = t.ToString();
                                            ApplyTextRun(pBase as TextRange, tabStopString, characterFormat);
                                            break;
                                    }
                                    if (pCollection.Owner is SDTInlineContent)
                                        ownerPara = ((SDTInlineContent)pCollection.Owner).OwnerParagraph;
                                    else
                                        ownerPara = pCollection.Owner as Paragraph;
                                    // For any alignment other than left, a tab stop at position 0
                                    // with the parsed alignment, leader and relative mode is added
                                    // through cky to the owning paragraph. That paragraph is
                                    // recorded in Paragraphs only once. For example, a right tab
                                    // yields both a tab-character run and a right tab stop at 0 on
                                    // the paragraph.
                                    if (ownerPara != null && tabAlignment != TabJustification.Left)
                                    {
                                        Tab tab = new Tab(document, 0f, tabAlignment, tabLeader);
                                        tab.TabRelativePosition = relativeTo;
                                        tab.IsPTab = true;
                                        ownerPara.Format.Tabs.cky(tab);
                                        if (!Paragraphs.Contains(ownerPara))
                                            Paragraphs.Add(ownerPara);
                                    }
                                    break;
                                case 16:
                                    // Adds a run made of one tab character in the current run
                                    // format.
                                    pBase = new TextRange(document);
                                    char ch2 = '\t';
                                    string text2 = ch2.ToString();
                                    ApplyTextRun(pBase as TextRange, text2, characterFormat);
                                    break;
                                case 17:
                                    pBase = ReadRunContent2(reader, pCollection);
                                    break;
                                case 18:
                                    pBase = new TextRange(document);
                                    // Adds a run holding a single control character in the current
                                    // run format. Case 19 does the same with another character.
                                    ApplyTextRun(pBase as TextRange, ((char)0x1E).ToString(), characterFormat);
                                    break;
                                case 19:
                                    pBase = new TextRange(document);
                                    ApplyTextRun(pBase as TextRange, ((char)0x1F).ToString(), characterFormat);
                                    break;
                                case 20:
                                    // elementName is reused here to hold the paraId attribute,
                                    // which is the key into the comments dictionary. An unknown id
                                    // leaves pBase null.
                                    elementName = reader.GetAttribute("paraId", attributeNames["paraId"]);
                                    if (GetCommentsById().ContainsKey(elementName))
                                    {
                                        pBase = GetCommentsById()[elementName];
                                        int commentid = (pBase as Comment).Format.CommentId;
                                        // The comment's start and end marks are set from the range
                                        // returned by vju only when vjs reports that its id is
                                        // known. Otherwise the comment is still added, without
                                        // marks.
                                        if (!GetExporterState().vjs(commentid))
                                            break;
                                        CommentRange commentinfo = GetExporterState().vju(commentid);
                                        (pBase as Comment).CommentMarkEnd = commentinfo.vjp();
                                        (pBase as Comment).CommentMarkStart = commentinfo.vjq();
                                    }
                                    break;
                                case 21:
                                    suppressSectionEnd = true;
                                    break;
                                case 22:
                                    // tblContinue is only set after case 21 has set
                                    // suppressSectionEnd, so the pair is raised in that order and
                                    // both are cleared together by the matching end tag.
                                    if (suppressSectionEnd)
                                        tblContinue = true;
                                    break;
                                case 23:
                                    ReadImportedContent(reader, pCollection);
                                    break;
                                case 24:
                                    pBase = ReadPropertyGroup(reader, pCollection);
                                    break;
                                case 25:
                                    // The table is taken from, or created in, the owner of the
                                    // paragraph's owner and filled by ReadTable. If no rows were
                                    // read and the table is among that owner's children, the table
                                    // is removed. Otherwise the owning paragraph is removed, which
                                    // leaves the table in its place.
                                    tableWithoutRow = GetOrCreateTable(pCollection.Owner.Owner);
                                    ReadTable(reader, tableWithoutRow as Table);
                                    if (tableWithoutRow.Rows.Count == 0 && pCollection.Owner.Owner.ChildObjects.Contains(tableWithoutRow))
                                        pCollection.Owner.Owner.ChildObjects.Remove(tableWithoutRow);
                                    else
                                        pCollection.Owner.Owner.ChildObjects.Remove(pCollection.Owner);
                                    break;
                            }
                        }
                    }

                    // Cases that set suppressSectionStart leave the reader where the called reader
                    // put it. All other elements get one more Read, then the next node is checked
                    // for a start element of the nested-content name.
                    if (!suppressSectionStart)
                    {
                        reader.Read();
                        if (reader.LocalName == BookmarkStart.b(0x7fe04381u) && reader.IsStartElement())
                        {
                            IsCellOpen = true;
                            // The nested node is copied to a memory stream and parsed with a fresh
                            // reader. Position is reset to 0 so that reader starts at the first
                            // copied byte, and IsCellOpen stays true while ReadContent runs, so
                            // nested paragraph reads keep the current run format.
                            MemoryStream stream = CopyNodeToStream(reader);
                            stream.Position = 0L;
                            XmlReader xmlReader = XmlReaderFactory.cmi(stream);
                            ReadContent(xmlReader, pCollection);
                            IsCellOpen = false;
                        }
                    }
                }
                else if (reader.LocalName == BookmarkStart.b(0x7fe04381u) && reader.NodeType == XmlNodeType.EndElement)
                {
                    suppressSectionEnd = false;
                    tblContinue = false;
                    reader.Read();
                }
                else
                {
                    reader.Read();
                }

                // Leaves the reader on the next element, or on the terminating node, before the
                // loop condition is tested again.
                SkipToElement(reader);

                // Items are added only when no ruby annotation is being filled. Each added item
                // also gets ApplyCharacterRevision.
                if (pBase != null && ruby == null)
                {
                    AddParagraphItem(pBase, pCollection);
                    ApplyCharacterRevision(pBase);
                    // When IsCompleted is set, a field-end mark follows the item. If a field is
                    // open on the field stack, that field's End is set to this mark and the field
                    // is popped. The flag is then cleared so only one mark is added.
                    if (IsCompleted)
                    {
                        fieldMarkEnd = new FieldMark(document, FieldMarkType.FieldEnd);
                        if (GetFieldStack().Count > 0)
                        {
                            GetCurrentField().End = fieldMarkEnd;
                            GetFieldStack().Pop();
                        }
                        AddParagraphItem(fieldMarkEnd, pCollection);
                        IsCompleted = false;
                    }
                }
            }

            // Restores the format saved on entry, undoing any run properties read inside this
            // paragraph.
            this.characterFormat = FormatStack.Pop();
        }

        /// <summary>
        /// Reads a ruby annotation.
        /// </summary>
        private RubyAnnotation ReadPropertyGroup(XmlReader reader, ParagraphItemCollection pItemCol)
        {
            // Returns null for an empty element. Otherwise it reads children until a node has the
            // group's own local name, dispatching three known child names and skipping others with
            // one Read.
            RubyAnnotation tc;
            string name2;
            string name;

            if (reader.IsEmptyElement)
                return null;

            // The group's local name is recorded so the loop can stop at its end tag.
            tc = new RubyAnnotation(document);
            name2 = reader.LocalName;
            reader.Read();
            SkipToElement(reader);

            while (reader.LocalName != name2)
            {
                name = reader.LocalName;
                if (name == BookmarkStart.b(0x520957cdu))
                    ReadPropertyValues(reader, tc);
                else if (name == BookmarkStart.b(0x1c611c7cu))
                    ReadBody(reader, tc, pItemCol);
                else if (name == BookmarkStart.b(0xfd78f234u))
                    ReadBlock(reader, tc, pItemCol);
                // Advances past the node just handled. The three child readers are expected to
                // leave the reader on their own last node.
                reader.Read();
            }

            return tc;
        }

        /// <summary>
        /// Reads the properties of a ruby annotation.
        /// </summary>
        private void ReadPropertyValues(XmlReader reader, RubyAnnotation tableCell)
        {
            // Reads property children until the reader reaches a node with the container's own
            // local name, and does nothing for an empty element.
            string cellName;
            string elementName;
            string alignment, fontSize, offset, baseFontSize;

            if (reader.IsEmptyElement)
                return;

            cellName = reader.LocalName;
            reader.Read();
            SkipToElement(reader);

            while (reader.LocalName != cellName)
            {
                elementName = reader.LocalName;
                // The alignment is applied only when the attribute is present and not empty.
                // ParseKind turns its text into the value passed to SetAlignment.
                if (elementName == BookmarkStart.b(0x5dfbbf8eu))
                {
                    alignment = reader.GetAttribute("val", attributeNames["val"]);
                    if (!string.IsNullOrEmpty(alignment))
                        tableCell.SetAlignment(ParseKind(alignment));
                }
                else if (elementName == BookmarkStart.b(0x007f3f2du))
                {
                    // Size values are parsed with the invariant culture and NumberStyles.Number,
                    // so "10.5" always uses a dot, and then halved: "24" becomes 12. A missing or
                    // empty attribute leaves the setting unchanged.
                    fontSize = reader.GetAttribute("fill", attributeNames["fill"]);
                    if (!string.IsNullOrEmpty(fontSize))
                        tableCell.SetFontSize(float.Parse(fontSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2.0f);
                }
                else if (elementName == BookmarkStart.b(0xcfaa285au))
                {
                    // The offset is halved in the same way: "6" becomes 3.
                    offset = reader.GetAttribute("w", attributeNames["w"]);
                    if (!string.IsNullOrEmpty(offset))
                        tableCell.SetRubyOffset(float.Parse(offset, NumberStyles.Number, CultureInfo.InvariantCulture) / 2.0f);
                }
                else if (elementName == BookmarkStart.b(0x5344e6e6u))
                {
                    // The base font size is halved in the same way, so "20" becomes 10.
                    baseFontSize = reader.GetAttribute("val", attributeNames["val"]);
                    if (!string.IsNullOrEmpty(baseFontSize))
                        tableCell.SetBaseFontSize(float.Parse(baseFontSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2.0f);
                }
                else if (elementName == BookmarkStart.b(0x71993caau))
                {
                    // The boolean value comes from ReadBooleanProperty on the current element.
                    tableCell.SetIsMarked(ReadBooleanProperty(reader));
                }
                // Each child, known or not, is passed with one Read before the end-tag test.
                reader.Read();
            }
        }

        #endregion
    }
