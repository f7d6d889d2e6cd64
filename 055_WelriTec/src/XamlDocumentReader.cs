/*
 * Converts the XML markup of one paragraph into document items. ReadParagraphContent walks the
 * child nodes of a paragraph element and maps each element name to a case number through a lookup
 * table built on first use. Each case either creates an item or hands off to a specialised reader,
 * and created items are appended to the paragraph's item collection with revision marks unless a
 * builder was supplied. State that carries across elements lives in shared fields, such as the
 * current character format, the open-field flag and the list of paragraphs that gained tab stops.
 * Locals pair a picture with the shape that follows it and track group markers.
 * ReadStructuredBlock gathers ruby properties, base text and annotation text into a
 * DocumentBuilder that the caller treats as one item.
 */
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Collections;
using WelriTec.Formatting;
using System.Xml;
using System;
using System.IO;
using System.Collections.Generic;

internal partial class XamlDocumentReader : IDisposable
{
    #region Methods

    // Read the content of a paragraph
    private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection paraItems, bool bRead, bool isheaderPara, DocumentBuilder builder)
    {
        // Skips non-element nodes such as whitespace or declarations, so that IsEmptyElement below
        // is tested on the paragraph's own start tag.
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        // A self-closing paragraph has no children and no closing tag, so the loop below would
        // have no end node to stop at.
        if (reader.IsEmptyElement)
            return;

        // inGroup is set by groupStart, and groupContinued by a groupContinue seen while inGroup
        // is set. Both are cleared when a group end tag is reached.
        bool inGroup = false, groupContinued = false;
        reader.Read();
        // A picture read in case 3 leaves its stream and ShapeData here so that a following shape
        // element can use them.
        MemoryStream pictureStream = null;
        ShapeData shape = null;
        SkipToElement(reader);

        // The loop ends at the first node named paragraph, normally the closing tag, so every
        // branch must advance the reader or the loop would not progress.
        while (reader.LocalName != "paragraph")
        {
            ParagraphBase item = null;
            // Set by handlers that move the reader past their element themselves, so that the
            // single generic Read below is skipped for them.
            bool alreadyRead = false;

            if (reader.NodeType == XmlNodeType.Element)
            {
                string localName = reader.LocalName;

                if (localName != null)
                {
                    // The table is built on the first call and kept in a shared field for later
                    // calls. The capacity of 26 matches its 26 entries, numbered 0 to 25, which
                    // are the case numbers the switch relies on.
                    if (LookupTables.ParagraphElementIndex == null)
                    {
                        Dictionary<string, int> elementIndex = new Dictionary<string, int>(26);
                        elementIndex.Add("runProperties", 0);
                        elementIndex.Add("textRun", 1);
                        elementIndex.Add("textRunAlt", 2);
                        elementIndex.Add("picture", 3);
                        elementIndex.Add("paragraphObject", 4);
                        elementIndex.Add("shape", 5);
                        elementIndex.Add("break", 6);
                        elementIndex.Add("breakAlt", 7);
                        elementIndex.Add("fieldElement", 8);
                        elementIndex.Add("field", 9);
                        elementIndex.Add("fieldAlt", 10);
                        elementIndex.Add("footnote", 11);
                        elementIndex.Add("endnote", 12);
                        elementIndex.Add("footnoteMarker", 13);
                        elementIndex.Add("endnoteMarker", 14);
                        elementIndex.Add("positionalTab", 15);
                        elementIndex.Add("tab", 16);
                        elementIndex.Add("symbol", 17);
                        elementIndex.Add("nonBreakingHyphen", 18);
                        elementIndex.Add("softHyphen", 19);
                        elementIndex.Add("comment", 20);
                        elementIndex.Add("groupStart", 21);
                        elementIndex.Add("groupContinue", 22);
                        elementIndex.Add("content", 23);
                        elementIndex.Add("structuredBlock", 24);
                        elementIndex.Add("table", 25);
                        LookupTables.ParagraphElementIndex = elementIndex;
                    }

                    int index;
                    // A name not in the table creates no item. The single Read below then steps
                    // into that element's children, so this same loop handles them as if the
                    // wrapper were absent.
                    if (LookupTables.ParagraphElementIndex.TryGetValue(localName, out index))
                    {
                        switch (index)
                        {
                            case 0:
                                // When the owner is an inline content control, the paragraph
                                // containing that control supplies the style.
                                Paragraph ownerPara = paraItems.Owner is SDTInlineContent
                                    ? (paraItems.Owner as SDTInlineContent).OwnerParagraph
                                    : paraItems.Owner as Paragraph;

                                // An empty runProperties element keeps the existing format if
                                // there is one. Otherwise a fresh format is based on the paragraph
                                // style, so unset properties inherit from it. The result stays in
                                // the shared field for later runs, tabs and note markers.
                                if (!reader.IsEmptyElement || characterFormat == null)
                                {
                                    characterFormat = new CharacterFormat(document);

                                    if (ownerPara != null && ownerPara.ParaStyle != null)
                                        characterFormat.ApplyBase(ownerPara.ParaStyle.CharacterFormat);

                                    ReadRunProperties(reader, characterFormat);
                                }
                                break;

                            case 1:
                            case 2:
                                item = ReadTextRunInto(reader, paraItems, builder, bRead, isheaderPara);
                                break;

                            case 3:
                                item = ReadPictureParagraph(reader, paraItems, ref pictureStream);
                                shape = item as ShapeData;

                                // A picture inside a continued group is still read, and its
                                // ShapeData is kept for a following shape, but the picture itself
                                // is not added as an item.
                                if (inGroup && groupContinued)
                                    item = null;

                                alreadyRead = true;
                                break;

                            case 4:
                                item = ReadParagraphFromXml(reader);
                                alreadyRead = true;
                                break;

                            case 5:
                                item = ReadShapeParagraphWithFormat(reader, paraItems, pictureStream, shape, characterFormat);
                                alreadyRead = true;
                                // Cleared so that a picture's stream is attached to at most one
                                // shape.
                                pictureStream = null;
                                break;

                            case 6:
                            case 7:
                                // ReadBreakItems adds its items to the collection itself, so item
                                // stays null here.
                                ReadBreakItems(reader, paraItems);
                                break;

                            case 8:
                                ReadFieldElement(reader, paraItems);
                                alreadyRead = true;
                                break;

                            case 9:
                            case 10:
                                ReadField(reader, paraItems);
                                // The shared open-field flag is cleared once a whole field element
                                // has been read.
                                isFieldOpen = false;
                                break;

                            case 11:
                            case 12:
                                // The format is captured before ReadFootnote runs, so the marker
                                // gets the run format in effect at the reference point. The marker
                                // is then forced to superscript whatever that format says.
                                CharacterFormat markerFormat = characterFormat;
                                item = ReadFootnote(reader);
                                Footnote footnote = item as Footnote;

                                if (markerFormat != null)
                                    footnote.MarkerCharacterFormat.ImportContainer(markerFormat);

                                footnote.MarkerCharacterFormat.SubSuperScript = SubSuperScript.SuperScript;
                                break;

                            case 13:
                            case 14:
                                item = CreateNoteMarkerRange();
                                break;

                            case 15:
                                // Each attribute is read from the tab namespace and parsed into
                                // its enum.
                                TabRelativeToPosition relativeTo = ParseTabRelativeTo(reader.GetAttribute("relativeTo", attributeDefaults["tabNamespace"]));
                                TabJustification justification = ParseTabJustification(reader.GetAttribute("alignment", attributeDefaults["tabNamespace"]));
                                TabLeader leader = ParseTabLeader(reader.GetAttribute("leader", attributeDefaults["tabNamespace"]));

                                // Only centered and right positional tabs put a tab character into
                                // the text, and that run is flagged IsPTab.
                                if (justification == TabJustification.Centered || justification == TabJustification.Right)
                                {
                                    item = new TextRange(document);
                                    (item as TextRange).IsPTab = true;
                                    ApplyTextRun(item as TextRange, '\t'.ToString(), characterFormat);
                                }

                                Paragraph tabPara = paraItems.Owner is SDTInlineContent
                                    ? (paraItems.Owner as SDTInlineContent).OwnerParagraph
                                    : paraItems.Owner as Paragraph;

                                // Any non-left positional tab adds a tab stop at position 0 to the
                                // owning paragraph. The Contains check lists that paragraph only
                                // once in paragraphs, even when it holds several such tabs.
                                if (tabPara != null && justification != TabJustification.Left)
                                {
                                    ParagraphFormat paraFormat = tabPara.Format;
                                    Tab tab = new Tab(document, 0f, justification, leader);
                                    tab.TabRelativePosition = relativeTo;
                                    tab.IsPTab = true;
                                    paraFormat.Tabs.Add(tab);

                                    if (!paragraphs.Contains(tabPara))
                                        paragraphs.Add(tabPara);
                                }
                                break;

                            case 16:
                                item = new TextRange(document);
                                ApplyTextRun(item as TextRange, '\t'.ToString(), characterFormat);
                                break;

                            case 17:
                                item = ReadSymbolOrText(reader, paraItems);
                                break;

                            case 18:
                                item = new TextRange(document);
                                // Each hyphen element becomes a one-character run with the current
                                // format, using the control character the code assigns to that
                                // element.
                                ApplyTextRun(item as TextRange, '\u001E'.ToString(), characterFormat);
                                break;

                            case 19:
                                item = new TextRange(document);
                                ApplyTextRun(item as TextRange, '\u001F'.ToString(), characterFormat);
                                break;

                            case 20:
                                // An absent or unknown comment key leaves item null, so nothing is
                                // added. When the helper holds marks for the comment's id, the
                                // start and end marks are attached before the comment is added.
                                string commentKey = reader.GetAttribute("commentRef", attributeDefaults["commentNamespace"]);

                                if (commentKey != null && Comments().ContainsKey(commentKey))
                                {
                                    item = Comments()[commentKey];
                                    int commentId = (item as Comment).Format.CommentId;

                                    if (Helper().ContainsComment(commentId))
                                    {
                                        var marks = Helper().GetCommentMarks(commentId);
                                        (item as Comment).CommentMarkEnd = marks.GetMarkEnd();
                                        (item as Comment).CommentMarkStart = marks.GetMarkStart();
                                    }
                                }
                                break;

                            case 21:
                                inGroup = true;
                                break;

                            case 22:
                                // A groupContinue outside a group is ignored.
                                if (inGroup)
                                    groupContinued = true;
                                break;

                            case 23:
                                ReadDocumentContent(reader, paraItems);
                                break;

                            case 24:
                                item = ReadStructuredBlock(reader, paraItems);
                                break;

                            case 25:
                                // The table is created in the paragraph's container. If it ends
                                // with no rows it is taken out again; otherwise the paragraph
                                // itself is removed, so the table takes the paragraph's place.
                                ITable table = GetTable(paraItems.Owner.Owner);
                                ReadTable(reader, table as Table);

                                if (table.Rows.Count == 0 && paraItems.Owner.Owner.ChildObjects.Contains(table))
                                    paraItems.Owner.Owner.ChildObjects.Remove(table);
                                else
                                    paraItems.Owner.Owner.ChildObjects.Remove(paraItems.Owner);
                                break;
                        }
                    }
                }

                if (!alreadyRead)
                {
                    reader.Read();

                    // The nestedContent subtree is copied into memory and read by a separate
                    // reader. The stream is rewound first so that reader starts at the beginning
                    // of the copy.
                    if (reader.LocalName == "nestedContent" && reader.IsStartElement())
                    {
                        MemoryStream nestedStream = CopyNodeToStream(reader);
                        nestedStream.Position = 0L;
                        XmlReader nestedReader = XmlReaderFactory.Create(nestedStream);
                        ReadParagraphContent2(nestedReader, paraItems);
                    }
                }
            }
            else
            {
                // Clearing both flags on a group end tag means later pictures are added as items
                // again.
                if (reader.LocalName == "group" && reader.NodeType == XmlNodeType.EndElement)
                {
                    inGroup = false;
                    groupContinued = false;
                }

                reader.Read();
            }

            SkipToElement(reader);

            // When a builder is passed in, items are not added to paraItems here. Otherwise each
            // item is added and then given its revision marks.
            if (item != null && builder == null)
            {
                AddItem(item, paraItems);
                ApplyRevisionMarks(item);
            }
        }
    }

    // Read a structured block with its base text and annotation text
    private DocumentBuilder ReadStructuredBlock(XmlReader reader, ParagraphItemCollection paraItems)
    {
        // A self-closing block yields null, so the caller adds no item for it.
        if (reader.IsEmptyElement)
            return null;

        DocumentBuilder block = new DocumentBuilder(document);
        // The start tag's name marks the end, so the loop runs until a node with the same name,
        // normally the closing tag.
        string endName = reader.LocalName;
        reader.Read();
        SkipToElement(reader);

        while (reader.LocalName != endName)
        {
            string localName = reader.LocalName;

            if (localName != null)
            {
                // Any other node, including children of unknown elements, is stepped over one Read
                // at a time.
                if (localName == "rubyProperties")
                    ReadColumnLayout(reader, block);
                else if (localName == "baseText")
                    ReadRubyBase(reader, block, paraItems);
                else if (localName == "annotationText")
                    ReadRubyText(reader, block, paraItems);
            }

            reader.Read();
        }

        // The caller uses the returned builder as the item for this element.
        return block;
    }

    #endregion
}
