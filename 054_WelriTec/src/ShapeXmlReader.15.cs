/*
 * Builds paragraph content from an XML stream into a ParagraphItemCollection. ReadParagraphItems2
 * walks sibling nodes until it reaches the end-marker name. It maps each element's local name to a
 * case number through a lazily built static table, then hands the element to readers for runs,
 * pictures, shapes, breaks, fields, footnotes, tabs, comments and nested content. Each resulting
 * item is appended, and its revision marks are applied. Instance state persists across calls: the
 * current characterFormat, the field stack, fieldPending, hasFormattingFlag, currentFieldCharType
 * and the hex buffer. Because of that, ReadFieldItems can start a new field, extend the open one,
 * or fall back to plain text.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ShapeXmlReader
{
    #region Read

    /// <summary>
    /// Loop rule: in each pass, either a sub-reader consumes its own element and sets
    /// isReaderAdvanced, or the loop advances the reader itself, so the walk always moves forward.
    /// The two flags are locals and start false on every call, including recursive ones. ms carries
    /// picture data from a picture element (case 3) to a later shape element (case 5).
    /// </summary>
    private void ReadParagraphItems2(XmlReader xmlReader, ParagraphItemCollection pic)
    {
        bool isReaderAdvanced = false;
        bool isPartOfTextRange = false;
        bool isPartOfNoteBookmark = false;
        MemoryStream ms = null;
        ParagraphBase paraItem = null;

        // Skips the declaration, whitespace and other non-element nodes. An empty element has no
        // children, so the method returns with pic unchanged.
        while (xmlReader.NodeType != XmlNodeType.Element)
        {
            xmlReader.Read();
        }
        if (xmlReader.IsEmptyElement)
        {
            return;
        }

        // Moves past the start tag onto its first child.
        xmlReader.Read();
        this.SkipWhitespace(xmlReader);

        // The loop ends only on a node whose local name matches the end-marker string. End
        // elements with other names are stepped over in the else branch below.
        while (xmlReader.LocalName != ClipboardData.b("", 1))
        {
            // Reset on every pass so an item produced earlier is not appended twice.
            paraItem = null;
            isReaderAdvanced = false;

            #region switch

            if (xmlReader.NodeType == XmlNodeType.Element)
            {
                string fmtName = xmlReader.LocalName;
                int segmentType;
                if (fmtName != null)
                {
                    // The table is built once on first use and shared through a static field. It
                    // maps 24 element names to cases 0 to 23. An unknown name produces no item,
                    // but the reader is still advanced below.
                    if (AlignmentLookup.vyj == null)
                    {
                        Dictionary<string, int> lookup = new Dictionary<string, int>(24);
                        lookup.Add(ClipboardData.b("", 1), 0);
                        lookup.Add(ClipboardData.b("", 1), 1);
                        lookup.Add(ClipboardData.b("", 1), 2);
                        lookup.Add(ClipboardData.b("", 1), 3);
                        lookup.Add(ClipboardData.b("", 1), 4);
                        lookup.Add(ClipboardData.b("", 1), 5);
                        lookup.Add(ClipboardData.b("", 1), 6);
                        lookup.Add(ClipboardData.b("", 1), 7);
                        lookup.Add(ClipboardData.b("", 1), 8);
                        lookup.Add(ClipboardData.b("", 1), 9);
                        lookup.Add(ClipboardData.b("", 1), 10);
                        lookup.Add(ClipboardData.b("", 1), 11);
                        lookup.Add(ClipboardData.b("", 1), 12);
                        lookup.Add(ClipboardData.b("", 1), 13);
                        lookup.Add(ClipboardData.b("", 1), 14);
                        lookup.Add(ClipboardData.b("", 1), 15);
                        lookup.Add(ClipboardData.b("", 1), 16);
                        lookup.Add(ClipboardData.b("", 1), 17);
                        lookup.Add(ClipboardData.b("", 1), 18);
                        lookup.Add(ClipboardData.b("", 1), 19);
                        lookup.Add(ClipboardData.b("", 1), 20);
                        lookup.Add(ClipboardData.b("", 1), 21);
                        lookup.Add(ClipboardData.b("", 1), 22);
                        lookup.Add(ClipboardData.b("", 1), 23);
                        AlignmentLookup.vyj = lookup;
                    }

                    if (AlignmentLookup.vyj.TryGetValue(fmtName, out segmentType))
                    {
                        switch (segmentType)
                        {
                            // Rebuilds the current run format. It starts fresh, inherits the
                            // paragraph style's character format, then overlays the element's own
                            // properties. When pic belongs to inline content, the owning paragraph
                            // is used. The result stays in this.characterFormat for later text,
                            // tabs, footnotes and fields.
                            case 0:
                                {
                                    Paragraph pRun;
                                    if (pic.Owner is SDTInlineContent)
                                    {
                                        pRun = (pic.Owner as SDTInlineContent).OwnerParagraph;
                                    }
                                    else
                                    {
                                        pRun = pic.Owner as Paragraph;
                                    }
                                    this.characterFormat = new CharacterFormat(this.document);
                                    if (pRun != null && pRun.ParaStyle != null)
                                    {
                                        this.characterFormat.ApplyBase(pRun.ParaStyle.CharacterFormat);
                                    }
                                    this.ReadCharacterFormat2(xmlReader, this.characterFormat);
                                    break;
                                }
                            case 1:
                            case 2:
                                {
                                    paraItem = this.ReadRunContent(xmlReader, pic);
                                    break;
                                }
                            case 3:
                                {
                                    // ms is passed by ref so picture bytes can outlive this pass
                                    // and be consumed by case 5, which then clears it. When cases
                                    // 21 and 22 have both set their flags, the picture is still
                                    // read, which advances the reader, but it is not appended.
                                    paraItem = this.ParsePicture(xmlReader, pic, ref ms);
                                    if (isPartOfTextRange && isPartOfNoteBookmark)
                                    {
                                        paraItem = null;
                                    }
                                    isReaderAdvanced = true;
                                    break;
                                }
                            case 4:
                                {
                                    // Readers that consume their whole element set
                                    // isReaderAdvanced. Otherwise the generic Read below would
                                    // skip the following sibling.
                                    paraItem = this.ReadParagraph(xmlReader);
                                    isReaderAdvanced = true;
                                    break;
                                }
                            case 5:
                                {
                                    paraItem = this.ReadShapeContent(xmlReader, pic, ms);
                                    isReaderAdvanced = true;
                                    ms = null;
                                    break;
                                }
                            case 6:
                            case 7:
                                {
                                    // paraItem stays null here, so nothing is appended by this
                                    // loop for break elements.
                                    this.ReadBreakItem(xmlReader, pic);
                                    break;
                                }
                            case 8:
                                {
                                    this.ReadFieldsFromXml(xmlReader, pic);
                                    isReaderAdvanced = true;
                                    break;
                                }
                            case 9:
                            case 10:
                                {
                                    // Clearing fieldPending means later field text does not open a
                                    // new field in ReadFieldItems on the strength of that flag
                                    // alone.
                                    this.ReadFieldItems(xmlReader, pic);
                                    this.fieldPending = false;
                                    break;
                                }
                            case 11:
                            case 12:
                                {
                                    // Captures the run format in effect before ReadFootnote runs.
                                    // The footnote marker then imports the captured format.
                                    CharacterFormat fmt = null;
                                    if (this.characterFormat != null)
                                    {
                                        fmt = this.characterFormat;
                                    }
                                    paraItem = this.ReadFootnote(xmlReader);
                                    if (fmt != null)
                                    {
                                        (paraItem as Footnote).MarkerCharacterFormat.ImportContainer(fmt);
                                    }
                                    break;
                                }
                            case 13:
                            case 14:
                                {
                                    paraItem = this.CreateFootnoteMarkRange();
                                    break;
                                }
                            case 15:
                                {
                                    // Three attributes of the position-tab element give its
                                    // reference point, its alignment and its leader.
                                    TabRelativeToPosition pos = this.ParseTabRelativeTo(
                                        xmlReader.GetAttribute(ClipboardData.b("", 1),
                                        ClipboardData.b("", 1)));

                                    TabJustification jus = this.ParseTabJustification(
                                        xmlReader.GetAttribute(ClipboardData.b("", 1),
                                        ClipboardData.b("", 1)));

                                    TabLeader lea = this.ParseTabLeader(
                                        xmlReader.GetAttribute(ClipboardData.b("", 1),
                                        ClipboardData.b("", 1)));

                                    // Only centered or right alignment yields an inline item: a
                                    // tab character flagged IsPTab in the current run format. Left
                                    // alignment appends nothing.
                                    if (jus == TabJustification.Centered || jus == TabJustification.Right)
                                    {
                                        TextRange pTabRange = new TextRange(this.document);
                                        pTabRange.IsPTab = true;
                                        this.ApplyTextFormat(pTabRange, '\t'.ToString(), this.characterFormat);
                                        paraItem = pTabRange;
                                    }

                                    Paragraph para;
                                    if (pic.Owner is SDTInlineContent)
                                    {
                                        para = (pic.Owner as SDTInlineContent).OwnerParagraph;
                                    }
                                    else
                                    {
                                        para = pic.Owner as Paragraph;
                                    }

                                    // For any alignment other than left, a tab stop at position 0
                                    // flagged IsPTab goes into the owning paragraph's tab list.
                                    // The paragraph is then recorded in this.paragraphs, and the
                                    // Contains check keeps each paragraph listed once.
                                    if (para != null && jus != TabJustification.Left)
                                    {
                                        ParagraphFormat fmt = para.Format;
                                        Tab tab = new Tab(this.document, 0f, jus, lea);
                                        tab.TabRelativePosition = pos;
                                        tab.IsPTab = true;
                                        fmt.Tabs.wle(tab);
                                        if (!this.paragraphs.Contains(para))
                                        {
                                            this.paragraphs.Add(para);
                                        }
                                    }
                                    break;
                                }
                            case 16:
                                {
                                    // A plain tab element becomes a single tab character carrying
                                    // the current run format.
                                    TextRange tabRange = new TextRange(this.document);
                                    this.ApplyTextFormat(tabRange, '\t'.ToString(), this.characterFormat);
                                    paraItem = tabRange;
                                    break;
                                }
                            case 17:
                                {
                                    paraItem = this.ReadParagraphItem(xmlReader, pic);
                                    break;
                                }
                            case 18:
                                {
                                    // Cases 18 and 19 store their elements as single control
                                    // characters, U+001E and U+001F respectively, inside a text
                                    // range.
                                    TextRange hyphenRange = new TextRange(this.document);
                                    this.ApplyTextFormat(hyphenRange, '\u001E'.ToString(), this.characterFormat);
                                    paraItem = hyphenRange;
                                    break;
                                }
                            case 19:
                                {
                                    TextRange softHyphenRange = new TextRange(this.document);
                                    this.ApplyTextFormat(softHyphenRange, '\u001F'.ToString(), this.characterFormat);
                                    paraItem = softHyphenRange;
                                    break;
                                }
                            case 20:
                                {
                                    // The comment is looked up by the id attribute in GetComments.
                                    // An id not in that map produces no item.
                                    string commentId = xmlReader.GetAttribute(ClipboardData.b("", 1),
                                        ClipboardData.b("", 1));
                                    if (this.GetComments().ContainsKey(commentId))
                                    {
                                        paraItem = this.GetComments()[commentId];
                                    }
                                    break;
                                }
                            case 21:
                                {
                                    // Cases 21 and 22 only set state. Case 22 takes effect only
                                    // after case 21 has been seen, and both flags clear at the
                                    // matching end element below.
                                    isPartOfTextRange = true;
                                    break;
                                }
                            case 22:
                                {
                                    if (isPartOfTextRange)
                                    {
                                        isPartOfNoteBookmark = true;
                                    }
                                    break;
                                }
                            case 23:
                                {
                                    // Nested content is read recursively into the same collection.
                                    this.ReadParagraphItems(xmlReader, pic);
                                    break;
                                }
                            default:
                                break;
                        }
                    }
                }

                if (!isReaderAdvanced)
                {
                    // Steps past the current element. If the next node starts an element with the
                    // given name, that subtree is copied to a separate stream and parsed by a
                    // recursive call with a new reader, so its items land in the same pic.
                    xmlReader.Read();
                    if (xmlReader.LocalName == ClipboardData.b("", 1) && xmlReader.IsStartElement())
                    {
                        MemoryStream ms2 = this.CopyNodeToStream(xmlReader);
                        // Rewinds so the new reader starts at the beginning of the copied data.
                        ms2.Position = 0;
                        XmlReader xmlReader2 = TextFormatHelpers.OpenXmlReader(ms2);
                        this.ReadParagraphItems2(xmlReader2, pic);
                    }
                }
            }
            else
            {
                // The end element of this name clears both flags, so later pictures are appended
                // again.
                if (xmlReader.LocalName == ClipboardData.b("", 1)
                    && xmlReader.NodeType == XmlNodeType.EndElement)
                {
                    isPartOfTextRange = false;
                    isPartOfNoteBookmark = false;
                    xmlReader.Read();
                }
                else
                {
                    xmlReader.Read();
                }
            }

            #endregion

            // Whitespace is skipped before the loop test so it never reaches the end-name
            // comparison. The item is appended first and its revision marks applied after.
            this.SkipWhitespace(xmlReader);
            if (paraItem != null)
            {
                this.AppendItem(paraItem, pic);
                this.ApplyRevisionMarks(paraItem);
            }
        }
    }

    /// <summary>
    /// Consumes the element's text and picks one of four outcomes: open a new field, append to an
    /// adjacent form field's code, extend the field on top of the stack, or emit a plain text
    /// range. Missing or empty text does nothing.
    /// </summary>
    private void ReadFieldItems(XmlReader xmlReader, ParagraphItemCollection pic)
    {
        string str = xmlReader.ReadString();
        if (str == null || str == string.Empty)
        {
            return;
        }

        // The field built here is used only in the first branch. The other branches use str to
        // extend fields that already exist.
        Field field = this.CreateFieldFromCode(str);

        // A new field opens when fieldPending is set, when the stack is empty, or when a
        // form-field type is active and the created field is the one on top of the stack.
        if (this.fieldPending
            || this.PeekField() == null
            || (this.IsFormFieldType() && field == this.PeekField()))
        {
            // Merge fields get this path: the hex buffer is cleared, the format applied and the
            // field pushed. There is no Code reassignment and no revision marks.
            if (field.Type == FieldType.FieldMergeField)
            {
                this.hex.Remove(0, this.hex.Length);
                if (this.characterFormat != null)
                {
                    field.ApplyCharacterFormat(this.characterFormat);
                }
                // hasFormattingFlag is consumed by one field only: it sets IsLocked and is then
                // reset.
                field.IsLocked = this.hasFormattingFlag;
                this.hasFormattingFlag = false;
                this.AppendItem(field, pic);
                this.GetFieldStack().Push(field);
                return;
            }

            field.Code = str;
            // If the previous item is a form field whose code differs, the text is concatenated
            // onto it and no new field is added. For example, existing code "A" plus new code "B"
            // gives "AB".
            if (pic.LastItem is FormField)
            {
                FormField formField = pic.LastItem as FormField;
                if (formField.Code != field.Code)
                {
                    formField.Code = formField.Code + field.Code;
                    return;
                }
            }

            this.hex.Remove(0, this.hex.Length);
            if (this.characterFormat != null)
            {
                field.ApplyCharacterFormat(this.characterFormat);
            }
            field.IsLocked = this.hasFormattingFlag;
            this.hasFormattingFlag = false;
            this.AppendItem(field, pic);
            this.ApplyRevisionMarks(field);
            // Form fields are appended but not pushed, so they never become the stack top through
            // this path.
            if (!(field is FormField))
            {
                this.GetFieldStack().Push(field);
            }
            return;
        }

        // From here the text continues an open field. lastItem defaults to pic's last item, but
        // becomes the top field when that field has no next sibling. index is then that field's
        // position in pic.
        ParagraphBase lastItem = pic.LastItem as ParagraphBase;
        int index = -1;
        if (this.PeekField() != null && this.PeekField().NextSibling == null)
        {
            lastItem = this.PeekField();
            index = pic.IndexOf(this.PeekField());
        }

        // In the separator or simple-field state, with a merge field last, the text is added to
        // the top field's result. For example, Text "ab" plus "c" becomes "abc".
        if ((this.currentFieldCharType == FieldCharType.Seperate
            || this.currentFieldCharType == FieldCharType.SimpleField)
            && lastItem is MergeField)
        {
            Field mergeField = this.PeekField();
            mergeField.Text = mergeField.Text + str;
            if (this.characterFormat != null)
            {
                this.PeekField().ApplyCharacterFormat(this.characterFormat);
            }
            return;
        }

        // Outside the separator state, the text extends the top field's code when that field is
        // the last item (index equals Count minus 1) or a form-field type is active.
        if (this.PeekField() != null
            && ((index >= 0 && index == pic.Count - 1) || this.IsFormFieldType())
            && this.currentFieldCharType != FieldCharType.Seperate)
        {
            Field currentField = this.PeekField();
            currentField.Code = currentField.Code + str;

            // An unknown-type field is rebuilt from its accumulated code. It is popped, removed,
            // recreated with the current format and lock flag, then added at the end of pic.
            if (this.PeekField().Type == FieldType.FieldUnknown)
            {
                Field unknownField = this.GetFieldStack().Pop();
                pic.Remove(unknownField);
                unknownField = this.CreateFieldFromCode(unknownField.Code);
                if (this.characterFormat != null)
                {
                    unknownField.ApplyCharacterFormat(this.characterFormat);
                }
                unknownField.IsLocked = this.hasFormattingFlag;
                this.hasFormattingFlag = false;
                pic.Add(unknownField);
                // The rebuilt field is compared with the new top of the stack and pushed only if
                // it is not already there.
                if (this.PeekField() != unknownField)
                {
                    this.GetFieldStack().Push(unknownField);
                }
                return;
            }

            // For a form-field type, the top field is added to pic again after its code is
            // extended.
            if (this.IsFormFieldType())
            {
                pic.Add(this.PeekField());
            }
            return;
        }

        // Fallback: the text becomes ordinary run text carrying the current character format.
        TextRange tr = new TextRange(this.document);
        if (this.characterFormat != null)
        {
            tr.ApplyCharacterFormat(this.characterFormat);
        }
        tr.Text = str;
        this.AppendItem(tr, pic);
    }

    #endregion
}
