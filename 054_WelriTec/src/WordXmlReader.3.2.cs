/*
 * Reads the children of a run-level XML element into a ParagraphItemCollection. ReadParagraphItems
 * walks the sibling nodes, maps each element's local name to an index through a lazily built
 * shared table, and dispatches to a reader method; it then appends any resulting item and applies
 * the current revision to it. The current run formatting lives in the shared characterFormat
 * field. It is pushed onto charFormatStack on entry and popped on exit, so nested and recursive
 * calls do not leak formatting into their caller. ReadBorderSettings and ReadBorderAttributes read
 * a nested element into a BorderSettings object, converting half-unit size values by halving them.
 * The flags hasPendingRun, fieldBegun and hasErrors carry state between these methods and the
 * reader's other members.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Collections;

internal partial class WordXmlReader : IDisposable
{
    /// <summary>
    /// Precondition: A_0 is at or before the element whose children are read, and the loop leaves
    /// it past that element's closing node. When A_4 is not null, items are still parsed but never
    /// appended. A_2 and A_3 are only passed through to ReadRunContent.
    /// </summary>
    private void ReadParagraphItems(System.Xml.XmlReader A_0, ParagraphItemCollection A_1, bool A_2, bool A_3, BorderSettings A_4)
    {
        // Set when a handler has already advanced the reader past its element, so the generic Read
        // after the switch must be skipped; it is reset on every iteration.
        bool flag = false;
        // flag2 is set by case 21, and flag3 is set by case 22 only while flag2 is set. Both are
        // cleared at the matching end element. While both are set, a picture read by case 3 is
        // parsed but not appended.
        bool flag2 = false;
        bool flag3 = false;
        // Filled by ReadPicture through ref, then handed to the next case 5 and cleared there, so
        // one picture stream is consumed at most once.
        MemoryStream stream = null;
        PictureParagraph pictureParagraph = null;
        ParagraphBase item = null;

        // Skips non-element nodes such as whitespace or declarations until the reader stands on a
        // start element.
        while (A_0.NodeType != System.Xml.XmlNodeType.Element)
        {
            A_0.Read();
        }
        // An empty element has no children. Returning before the push keeps charFormatStack
        // balanced with the pop at the end.
        if (A_0.IsEmptyElement)
        {
            return;
        }
        // Saves a clone, so that run-property elements read inside this element cannot change the
        // caller's format object; it is restored at the end of the method.
        charFormatStack.Push(characterFormat != null ? (CharacterFormat) characterFormat.CloneFormat() : characterFormat);
        // During a nested read of a captured node, hasPendingRun is true and the caller's format
        // carries over to the inner content; otherwise each element starts with no format.
        if (!hasPendingRun)
        {
            characterFormat = null;
        }
        A_0.Read();
        SkipWhitespace(A_0);

        // Each iteration handles one node, and the loop ends when LocalName equals the value
        // compared here.
        while (A_0.LocalName != BookmarkStart.b("", 10))
        {
            // Cleared on each pass, so an item is appended only by the iteration that produced it.
            item = null;
            flag = false;
            if (A_0.NodeType == System.Xml.XmlNodeType.Element)
            {
                string localName = A_0.LocalName;
                int num;
                if (localName != null)
                {
                    // The name-to-index table is shared through
                    // ElementIndexTable.RunElementIndices and built only on first use. Its 26
                    // entries map to the case numbers 0 to 25 below.
                    if (ElementIndexTable.RunElementIndices == null)
                    {
                        Dictionary<string, int> dictionary = new Dictionary<string, int>(26);
                        dictionary.Add(BookmarkStart.b("", 10), 0);
                        dictionary.Add(BookmarkStart.b("", 10), 1);
                        dictionary.Add(BookmarkStart.b("", 10), 2);
                        dictionary.Add(BookmarkStart.b("", 10), 3);
                        dictionary.Add(BookmarkStart.b("", 10), 4);
                        dictionary.Add(BookmarkStart.b("", 10), 5);
                        dictionary.Add(BookmarkStart.b("", 10), 6);
                        dictionary.Add(BookmarkStart.b("", 10), 7);
                        dictionary.Add(BookmarkStart.b("", 10), 8);
                        dictionary.Add(BookmarkStart.b("", 10), 9);
                        dictionary.Add(BookmarkStart.b("", 10), 10);
                        dictionary.Add(BookmarkStart.b("", 10), 11);
                        dictionary.Add(BookmarkStart.b("", 10), 12);
                        dictionary.Add(BookmarkStart.b("", 10), 13);
                        dictionary.Add(BookmarkStart.b("", 10), 14);
                        dictionary.Add(BookmarkStart.b("", 10), 15);
                        dictionary.Add(BookmarkStart.b("", 10), 16);
                        dictionary.Add(BookmarkStart.b("", 10), 17);
                        dictionary.Add(BookmarkStart.b("", 10), 18);
                        dictionary.Add(BookmarkStart.b("", 10), 19);
                        dictionary.Add(BookmarkStart.b("", 10), 20);
                        dictionary.Add(BookmarkStart.b("", 10), 21);
                        dictionary.Add(BookmarkStart.b("", 10), 22);
                        dictionary.Add(BookmarkStart.b("", 10), 23);
                        dictionary.Add(BookmarkStart.b("", 10), 24);
                        dictionary.Add(BookmarkStart.b("", 10), 25);
                        ElementIndexTable.RunElementIndices = dictionary;
                    }
                    // A name that is not in the table yields no item and is passed over by the
                    // generic Read below.
                    if (ElementIndexTable.RunElementIndices.TryGetValue(localName, out num))
                    {
                        switch (num)
                        {
                            case 0:
                            {
                                // When the collection belongs to inline content, the paragraph is
                                // taken from SDTInlineContent.OwnerParagraph; otherwise the owner
                                // itself must be a Paragraph, or the result is null.
                                Paragraph ownerParagraph = (A_1.Owner is SDTInlineContent) ? (A_1.Owner as SDTInlineContent).OwnerParagraph : (A_1.Owner as Paragraph);
                                // An empty properties element is skipped only when a format
                                // already exists. Otherwise a format is created, so later text
                                // always has one.
                                if (!A_0.IsEmptyElement || characterFormat == null)
                                {
                                    if (characterFormat == null)
                                    {
                                        characterFormat = new CharacterFormat(document);
                                    }
                                    if (ownerParagraph != null && ownerParagraph.ParaStyle != null)
                                    {
                                        // The paragraph style's character format is applied as a
                                        // base before the run's own properties are read over it.
                                        characterFormat.ApplyBase(ownerParagraph.ParaStyle.CharacterFormat);
                                    }
                                    ReadRunProperties(A_0, characterFormat);
                                }
                                break;
                            }

                            case 1:
                            case 2:
                                item = ReadRunContent(A_0, A_1, A_4, A_2, A_3);
                                break;

                            case 3:
                                // ReadPicture may fill stream, and pictureParagraph is kept so
                                // that a later case 5 can use both.
                                item = ReadPicture(A_0, A_1, ref stream);
                                pictureParagraph = item as PictureParagraph;
                                if (flag2 && flag3)
                                {
                                    item = null;
                                }
                                flag = true;
                                break;

                            case 4:
                                item = ReadContent(A_0);
                                flag = true;
                                break;

                            case 5:
                                // The pending picture stream and paragraph are passed on together
                                // with the current format; the stream is then dropped so it cannot
                                // be reused.
                                item = ReadParagraphWithFormat(A_0, A_1, stream, pictureParagraph, characterFormat);
                                flag = true;
                                stream = null;
                                break;

                            case 6:
                            case 7:
                                ReadRunBreak(A_0, A_1);
                                break;

                            case 8:
                                ReadFieldsFromXml(A_0, A_1);
                                flag = true;
                                break;

                            case 9:
                            case 10:
                                ProcessFieldCharacter(A_0, A_1);
                                // Once a field character has been processed, fieldBegun is cleared
                                // for the next run.
                                fieldBegun = false;
                                break;

                            case 11:
                            case 12:
                            {
                                // The format in effect before the note is read is kept and
                                // imported into the note's marker format after ReadNote returns.
                                CharacterFormat format = null;
                                if (characterFormat != null)
                                {
                                    format = characterFormat;
                                }
                                item = ReadNote(A_0);
                                if (format != null)
                                {
                                    (item as Footnote).MarkerCharacterFormat.ImportContainer(format);
                                }
                                break;
                            }

                            case 13:
                            case 14:
                                item = CreateNoteMarkRange();
                                break;

                            case 15:
                            {
                                // Justification decides two things. Centered or Right also emits a
                                // tab-character TextRange marked IsPTab. Any value other than Left
                                // appends an IsPTab Tab stop at position 0 to the owner paragraph
                                // and records that paragraph once in paragraphs.
                                TabRelativeToPosition position = ParseTabRelativeTo(A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]));
                                TabJustification tabJustification = ParseTabJustification(A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]));
                                TabLeader tl = ParseTabLeader(A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]));
                                if (tabJustification == TabJustification.Centered || tabJustification == TabJustification.Right)
                                {
                                    item = new TextRange(document);
                                    (item as TextRange).IsPTab = true;
                                    ApplyTextAndFormat(item as TextRange, '\t'.ToString(), characterFormat);
                                }
                                Paragraph tabParagraph = (A_1.Owner is SDTInlineContent) ? (A_1.Owner as SDTInlineContent).OwnerParagraph : (A_1.Owner as Paragraph);
                                if (tabParagraph != null && tabJustification != TabJustification.Left)
                                {
                                    ParagraphFormat paragraphFormat = tabParagraph.Format;
                                    Tab tab = new Tab(document, 0f, tabJustification, tl);
                                    tab.TabRelativePosition = position;
                                    tab.IsPTab = true;
                                    paragraphFormat.Tabs.AppendTab(tab);
                                    // The Contains check keeps a paragraph with several such tabs
                                    // from being recorded more than once.
                                    if (!paragraphs.Contains(tabParagraph))
                                    {
                                        paragraphs.Add(tabParagraph);
                                    }
                                }
                                break;
                            }

                            case 16:
                                item = new TextRange(document);
                                ApplyTextAndFormat(item as TextRange, '\t'.ToString(), characterFormat);
                                break;

                            case 17:
                                item = ReadSymbolOrText(A_0, A_1);
                                break;

                            case 18:
                                item = new TextRange(document);
                                // Cases 18 and 19 emit the control characters U+001E and U+001F as
                                // text ranges carrying the current format.
                                ApplyTextAndFormat(item as TextRange, '\u001E'.ToString(), characterFormat);
                                break;

                            case 19:
                                item = new TextRange(document);
                                ApplyTextAndFormat(item as TextRange, '\u001F'.ToString(), characterFormat);
                                break;

                            case 20:
                            {
                                // The attribute is used as a key into GetComments(). An unknown
                                // key yields no item. A known comment is re-appended here and gets
                                // its start and end marks if GetCommentMarks() holds its
                                // CommentId.
                                string attribute = A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
                                if (GetComments().ContainsKey(attribute))
                                {
                                    item = GetComments()[attribute];
                                    int commentId = (item as Comment).Format.CommentId;
                                    if (GetCommentMarks().ContainsId(commentId))
                                    {
                                        CommentMarkHolder marks = GetCommentMarks().GetById(commentId);
                                        (item as Comment).CommentMarkEnd = marks.GetMarkEnd();
                                        (item as Comment).CommentMarkStart = marks.GetMarkStart();
                                    }
                                }
                                break;
                            }

                            case 21:
                                flag2 = true;
                                break;

                            case 22:
                                if (flag2)
                                {
                                    flag3 = true;
                                }
                                break;

                            case 23:
                                // The nested content is read straight into A_1, cast to
                                // DocumentObjectCollection, so no item is returned here.
                                ReadDocumentContent(A_0, (DocumentObjectCollection) A_1);
                                break;

                            case 24:
                                // ReadBorderSettings returns null for an empty element, so nothing
                                // is appended in that case.
                                item = ReadBorderSettings(A_0, A_1);
                                break;

                            case 25:
                            {
                                // The table is created under the owner's owner. If it received
                                // rows, or was not added to those children, the owning paragraph
                                // A_1.Owner is removed; otherwise the empty table is removed. For
                                // example, a table with 2 rows stays and the paragraph goes.
                                ITable table = CreateTable(A_1.Owner.Owner);
                                ReadTable(A_0, table as Table);
                                if (table.Rows.Count > 0 || !A_1.Owner.Owner.ChildObjects.Contains(table))
                                {
                                    A_1.Owner.Owner.ChildObjects.Remove(A_1.Owner);
                                }
                                else
                                {
                                    A_1.Owner.Owner.ChildObjects.Remove(table);
                                }
                                break;
                            }
                        }
                    }
                }
                // Handlers that did not set flag leave the reader on their element, and this Read
                // moves past it. A start element with the compared name that follows is copied to
                // a MemoryStream and read by a fresh reader. During that read hasPendingRun is
                // true, so the current format is kept.
                if (!flag)
                {
                    A_0.Read();
                    if (A_0.LocalName == BookmarkStart.b("", 10) && A_0.IsStartElement())
                    {
                        hasPendingRun = true;
                        MemoryStream captured = CaptureNode(A_0);
                        // The captured stream is rewound before a reader is created over it, or
                        // reading would start at its end.
                        captured.Position = 0L;
                        System.Xml.XmlReader reader = XmlReaderFactory.Create(captured);
                        ReadParagraphItems(reader, A_1);
                        hasPendingRun = false;
                    }
                }
            }
            else if (A_0.LocalName == BookmarkStart.b("", 10) && A_0.NodeType == System.Xml.XmlNodeType.EndElement)
            {
                // The end of this element closes the picture-suppression window opened by cases 21
                // and 22.
                flag2 = false;
                flag3 = false;
                A_0.Read();
            }
            else
            {
                A_0.Read();
            }

            // Skipping whitespace here keeps the loop condition testing a real node rather than a
            // whitespace text node.
            SkipWhitespace(A_0);
            // Items are appended only when no BorderSettings was passed, and revision data is
            // applied after the item is in the collection.
            if (item != null && A_4 == null)
            {
                AppendItem(item, A_1);
                ApplyCurrentRevision(item);
                // When hasErrors is set, a FieldEnd mark closes the current field and pops it from
                // the field stack, if that stack is non-empty. The mark is appended in either
                // case, and the flag is cleared so this happens once.
                if (hasErrors)
                {
                    FieldMark mark = new FieldMark(document, FieldMarkType.FieldEnd);
                    if (GetFieldStack().Count > 0)
                    {
                        GetCurrentField().End = mark;
                        GetFieldStack().Pop();
                    }
                    AppendItem(mark, A_1);
                    hasErrors = false;
                }
            }
        }
        // Restores the format saved on entry, matching the single push made after the
        // empty-element check.
        characterFormat = charFormatStack.Pop();
    }

    /// <summary>
    /// Returns null for an empty element. Otherwise it reads children until the reader returns to a
    /// node with the starting element's local name, which is that element's closing node.
    /// </summary>
    private BorderSettings ReadBorderSettings(System.Xml.XmlReader A_0, ParagraphItemCollection A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return null;
        }
        BorderSettings settings = new BorderSettings(document);
        string endName = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != endName)
        {
            string localName = A_0.LocalName;
            if (localName != null)
            {
                // Three child names are dispatched. Any other child is ignored and passed over by
                // the Read at the bottom of the loop.
                if (localName == BookmarkStart.b("", 5))
                {
                    ReadBorderAttributes(A_0, settings);
                }
                else if (localName == BookmarkStart.b("", 5))
                {
                    ReadFieldBlock(A_0, settings, A_1);
                }
                else if (localName == BookmarkStart.b("", 5))
                {
                    ReadFieldRun(A_0, settings, A_1);
                }
            }
            // Advances one node per iteration, so the loop can reach the closing node.
            A_0.Read();
        }
        return settings;
    }

    /// <summary>
    /// Children set properties on A_1. A missing or empty attribute leaves that property unchanged.
    /// Numeric values are parsed with the invariant culture and halved, so "24" becomes 12 and "7"
    /// becomes 3.5. float.Parse throws FormatException on non-numeric text.
    /// </summary>
    private void ReadBorderAttributes(System.Xml.XmlReader A_0, BorderSettings A_1)
    {
        if (A_0.IsEmptyElement)
        {
            return;
        }
        // The starting local name marks where the loop stops, at this element's closing node.
        string endName = A_0.LocalName;
        A_0.Read();
        SkipWhitespace(A_0);
        while (A_0.LocalName != endName)
        {
            string localName = A_0.LocalName;
            if (localName != null)
            {
                if (localName == BookmarkStart.b("", 18))
                {
                    string align = A_0.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
                    if (!string.IsNullOrEmpty(align))
                    {
                        A_1.SetAlignment(ParseRubyAlign(align));
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    string baseSize = A_0.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
                    if (!string.IsNullOrEmpty(baseSize))
                    {
                        A_1.SetBaseFontSize(float.Parse(baseSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    string raise = A_0.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
                    if (!string.IsNullOrEmpty(raise))
                    {
                        A_1.SetRaise(float.Parse(raise, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    string size = A_0.GetAttribute(BookmarkStart.b("", 18), attributeNames[BookmarkStart.b("", 18)]);
                    if (!string.IsNullOrEmpty(size))
                    {
                        A_1.SetFontSize(float.Parse(size, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
                    }
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                }
                else if (localName == BookmarkStart.b("", 18))
                {
                    // The boolean read by ReadBoolValue from this child is passed to SetFlag.
                    A_1.SetFlag(ReadBoolValue(A_0));
                }
            }
            A_0.Read();
        }
    }
}
