/*
 * Builds a document tree from a stream of reader callbacks that arrive through the IDocumentWriter
 * interface. A single cursor, currentObj, marks where new content goes. Each begin call appends a
 * new container and moves the cursor into it, and each end call moves the cursor back to the
 * parent, so calls must arrive in matching begin/end order. Fields are tracked on a stack together
 * with a begin/separate/end phase. Embed and link fields are paired with the shapes on
 * nestedGroups to become OLE objects. Tables are split where adjacent rows differ, objects that
 * cannot go inline wait until a paragraph exists, and the static PicBullets map is shared by every
 * instance until the flag overload clears it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System;
using WelriTec.Documents;
using s = WelriTec.Collections.ColumnCollection;


/// <summary>
/// The class DocumentBuilder serves to build a spire.doc.document from the structure parsed by the doc reader
/// </summary>
internal class DocumentBuilder : IDocumentWriter
{
    #region Assign variables and properties
    /// <summary>
    /// Root of the tree being built; the constructor puts the cursor here, and footnote separators
    /// may only start while the cursor is on it.
    /// </summary>
    readonly WelriTec.Document document;
    /// <summary>
    /// Supplies the style-name-to-id pairs (aaqh), the list-id-to-name map used for LFOStyleName
    /// (aaqi), and the writer from aaqe that page and page-count fields call when they have no
    /// result yet.
    /// </summary>
    IListContext wordOptions;
    /// <summary>
    /// Cursor for the container that receives new children; begin calls move it down and
    /// LeaveCurrentBlock moves it up through ParentObject.
    /// </summary>
    WelriTec.DocumentObject currentObj;
    /// <summary>
    /// Holds only one saved cursor: shape begin overwrites it and shape end restores it and sets it
    /// to null, so it cannot record more than one level of shape nesting.
    /// </summary>
    WelriTec.DocumentObject previousObj;
    /// <summary>
    /// Set while a shape flagged IsOle is open. While it is set, paragraph ends are ignored, and
    /// new paragraphs are not started if nestedGroups also has entries.
    /// </summary>
    WelriTec.Fields.ShapeObject previousShape;

    /// <summary>
    /// Log collecting the warnings
    /// </summary>
    readonly WarningLog warningDoc;
    /// <summary>
    /// Conversion context; its klo() result feeds the warning log in the constructor and receives
    /// the warnings raised by BuildWarning.
    /// </summary>
    readonly ConversionContext2 warning;

    #endregion

    #region Assign variables and properties

    /// <summary>
    /// Picture bullets read so far
    /// </summary>
    static Dictionary<string, WelriTec.Fields.DocPicture> PicBullets = new Dictionary<string, WelriTec.Fields.DocPicture>();

    /// <summary>
    /// Stack for all the fields
    /// </summary>
    readonly Stack currentField = new Stack();

    /// <summary>
    /// Stack of the field data of embedded and linked objects
    /// </summary>
    System.Collections.Generic.Stack<FieldData2> fieldBeginStack = new Stack<FieldData2>();

    /// <summary>
    /// Stack of the added shapes
    /// </summary>
    System.Collections.Generic.Stack<WelriTec.Fields.ShapeObject> nestedGroups = new Stack<WelriTec.Fields.ShapeObject>();


    /// <summary>
    /// Stack for checking whether the comment range are matched
    /// </summary>
    System.Collections.Generic.Stack<WelriTec.Documents.CommentMark> currentComment = new Stack<WelriTec.Documents.CommentMark>();


    /// <summary>
    /// Store the current field char type.
    /// </summary>
    private WelriTec.Documents.FieldCharType currentFieldCharType = WelriTec.Documents.FieldCharType.Unknown;

    /// <summary>
    /// Objects that were not inline when inserted; AppendAftertreatmentObjects moves them into a
    /// paragraph the next time the cursor changes.
    /// </summary>
    readonly ArrayList aftertreatmentObjects = new ArrayList();

    #endregion

    /// <summary>
    /// The warning context must not be null, because klo() is called on it here.
    /// </summary>
    internal DocumentBuilder(WelriTec.Document document, ConversionContext2 warning, IListContext options)
    {
        this.wordOptions = options;
        this.document = document;
        this.currentObj = document;
        // The warning log is tied to the converter options from the context and tagged with the
        // Doc source.
        this.warningDoc = new WarningLog(warning.klo(), WelriTec.Documents.Converters.Warning.WarningSource.Doc);
        this.warning = warning;
    }

    /// <summary>
    /// Runs the paragraph format updater over every paragraph style of the document, passing false.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c()
    {
        ParagraphFormatUpdater.ApplyToParagraphStyles(document.Styles, false);
    }

    /// <summary>
    /// Resets the warning log and empties the static picture bullet map, so bullet keys in the next
    /// document start again at "0".
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(bool flag)
    {
        warningDoc.ddr();
        PicBullets.Clear();
    }

    /// <summary>
    /// Creates a section configured by byz from the given properties; AddDocumentObject appends it
    /// and makes it the cursor.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(SectionProperties properties)
    {
        WelriTec.Section section = new WelriTec.Section(document);
        section.byz(properties);
        AddDocumentObject(section);
    }

    /// <summary>
    /// Ends a section. The body and all headers and footers must already be closed, otherwise the
    /// cursor is not the section and this throws.
    /// </summary>
    void IDocumentWriter.__n6b86b273ff34fce19d6b804e()
    {
        if (currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Section)
            throw new InvalidOperationException(s.b(" 13 ", 13));

        LeaveCurrentBlock();
    }

    /// <summary>
    /// Enters the section body without appending anything; it does nothing when the cursor is not a
    /// section.
    /// </summary>
    void IDocumentWriter.__nd4735e3a265e16eee03f5971()
    {
        WelriTec.Section section = currentObj as WelriTec.Section;
        if (section != null)
            SetCurrentObj(section.Body);
    }

    /// <summary>
    /// Ends the body. Any table left open at the end is closed first, and then the cursor returns
    /// to the section.
    /// </summary>
    void IDocumentWriter.__n4e07408562bedb8b60ce05c1()
    {
        DealHeaderFooterBlock(WelriTec.Documents.DocumentObjectType.Body);
        LeaveCurrentBlock();
    }

    /// <summary>
    /// Moves the cursor into one of the section's six header or footer containers; an unknown type
    /// leaves the cursor on the section. Each entry must be closed through the header/footer end
    /// call.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Documents.HeaderFooterType headerFooterType)
    {
        WelriTec.Section section = currentObj as WelriTec.Section;
        if (section == null)
            return;

        switch (headerFooterType)
        {
            case WelriTec.Documents.HeaderFooterType.HeaderEven:
                SetCurrentObj(section.HeadersFooters.EvenHeader);
                break;

            case WelriTec.Documents.HeaderFooterType.HeaderOdd:
                SetCurrentObj(section.HeadersFooters.OddHeader);
                break;

            case WelriTec.Documents.HeaderFooterType.FooterEven:
                SetCurrentObj(section.HeadersFooters.EvenFooter);
                break;

            case WelriTec.Documents.HeaderFooterType.FooterOdd:
                SetCurrentObj(section.HeadersFooters.OddFooter);
                break;

            case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
                SetCurrentObj(section.HeadersFooters.FirstPageHeader);
                break;

            case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
                SetCurrentObj(section.HeadersFooters.FirstPageFooter);
                break;
        }
    }

    /// <summary>
    /// Ends a header or footer, closing a dangling table and dropping a trailing empty paragraph
    /// before the cursor returns to the section.
    /// </summary>
    void IDocumentWriter.__n4b227777d4dd1fc61c6f884f()
    {
        DealHeaderFooterBlock(WelriTec.Documents.DocumentObjectType.HeaderFooter);
        LeaveCurrentBlock();
    }

    /// <summary>
    /// Closes the open table blocks so that the given block becomes the current one.
    /// </summary>
    private void DealHeaderFooterBlock(WelriTec.Documents.DocumentObjectType blockType)
    {
        // When the cursor is not the block being closed and is not inside a text box, it is
        // assumed to sit in a table the reader never closed, and exactly one table level is
        // unwound. After a table is closed the method returns at once, so the empty-paragraph
        // cleanup below runs only when no table was open. Any other unexpected cursor type throws.
        if (currentObj.DocumentObjectType != blockType && !(currentObj.Owner is WelriTec.Fields.TextBox))
        {
            switch (currentObj.DocumentObjectType)
            {
                // Cursor on a cell: leave to the row and then to the table, call ant on the
                // unfinished row, split the table by row borders, then leave the table to reach
                // the block.
                case WelriTec.Documents.DocumentObjectType.TableCell:
                    LeaveCurrentBlock();
                    // The row is captured after leaving the cell, because it is the cell's parent
                    // and becomes the cursor at that moment.
                    WelriTec.TableRow cellRow = (WelriTec.TableRow)currentObj;
                    LeaveCurrentBlock();
                    cellRow.ant();
                    SplitTableByBorders((WelriTec.Table)currentObj);
                    LeaveCurrentBlock();
                    return;

                // Cursor on a row that never got its row-end call: leave to the table, call ant on
                // that row, then leave the table.
                case WelriTec.Documents.DocumentObjectType.TableRow:
                    WelriTec.TableRow row = (WelriTec.TableRow)currentObj;
                    LeaveCurrentBlock();
                    row.ant();
                    LeaveCurrentBlock();
                    return;

                case WelriTec.Documents.DocumentObjectType.Table:
                    LeaveCurrentBlock();
                    return;

                default:
                    throw new InvalidOperationException(s.b("", 1));
            }
        }

        // Only headers, footers and shapes lose a trailing empty paragraph; a body keeps its last
        // paragraph even when it is empty.
        if (blockType == WelriTec.Documents.DocumentObjectType.HeaderFooter || blockType == WelriTec.Documents.DocumentObjectType.Shape)
            RemoveEmptyLastParagraph(currentObj);
    }

    /// <summary>
    /// Starts a footnote separator. It may only begin at document level, and it is registered
    /// through kls rather than appended as a child. The cursor then points at it directly.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.FootnoteSeparatorType separatorType)
    {
        if (this.currentObj != this.document)
            throw new System.InvalidOperationException(s.b(" 18 ", 18));

        FootnoteSeparator2 separator = new FootnoteSeparator2(this.document, separatorType);
        this.document.FootnoteSeparators.kls(separatorType, separator);
        this.currentObj = separator;
    }

    /// <summary>
    /// Ends the separator by assigning the document as cursor instead of using LeaveCurrentBlock,
    /// so kept objects are not moved here.
    /// </summary>
    void IDocumentWriter.__nef2d127de37b942baad06145()
    {
        RemoveEmptyLastParagraph(this.currentObj);
        this.currentObj = this.document;
    }

    /// <summary>
    /// Removes the last child of the container when it is an empty paragraph.
    /// </summary>
    private static void RemoveEmptyLastParagraph(WelriTec.DocumentObject container)
    {
        // A last child that is not a paragraph, or a paragraph with children, is left in place.
        Paragraph paragraph = container.LastChild as Paragraph;
        if (paragraph != null && !paragraph.HasChildElements)
            paragraph.ant();
    }

    /// <summary>
    /// Starts a paragraph. Inside an OLE shape group whose paragraph is already current, nothing
    /// new is started, matching the ignored paragraph end.
    /// </summary>
    void IDocumentWriter.__ne7f6c011776e8db7cd330b54()
    {
        if (previousShape != null && nestedGroups.Count > 0 && currentObj is Paragraph)
            return;

        // In a footnote, the cursor first moves into the footnote's TextBody, so the paragraph is
        // created there. The paragraph end then leaves the cursor on that body, which the footnote
        // end call has to leave first.
        WelriTec.Fields.Footnote footnote = currentObj as WelriTec.Fields.Footnote;
        if (footnote != null)
        {
            Paragraph footnoteParagraph = new Paragraph(document);
            SetCurrentObj(footnote.TextBody);
            AddDocumentObject(footnoteParagraph);
            return;
        }

        // A separator gets a body on first use (created by wdq); the paragraph is attached to it
        // with ams and made the cursor directly rather than through AddDocumentObject.
        FootnoteSeparator2 separator = currentObj as FootnoteSeparator2;
        if (separator != null)
        {
            Paragraph separatorParagraph = new Paragraph(document);
            if (separator.wdq() == null)
                separator.wdq(new WelriTec.Body(document, currentObj));
            separatorParagraph.ams(separator.wdq());
            SetCurrentObj(separatorParagraph);
            return;
        }

        // A comment's paragraph goes into comment.Body; the paragraph end notices the comment
        // owner and leaves one more level.
        WelriTec.Fields.Comment comment = currentObj as WelriTec.Fields.Comment;
        if (comment != null)
        {
            Paragraph commentParagraph = new Paragraph(document);
            SetCurrentObj(comment.Body);
            AddDocumentObject(commentParagraph);
            return;
        }

        AddDocumentObject(new Paragraph(document));
    }

    /// <summary>
    /// Ends a paragraph. Open smart tag and custom XML levels are closed first, the formats are
    /// applied, and the cursor leaves the paragraph. Nothing happens at all while an OLE shape is
    /// open.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.ParagraphFormat paragraphFormat, WelriTec.Formatting.CharacterFormat breakFormat)
    {
        if (previousShape != null)
            return;

        // AddTable only leaves a smart tag level, so this loop unwinds every nested smart tag
        // until the paragraph is reached.
        while (currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
            AddTable();
        while (currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
            LeaveCustomXmlBlock();

        // After unwinding, anything other than a paragraph means the begin and end calls are out
        // of step.
        if (currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)
            throw new InvalidOperationException(s.b("", 2));

        Paragraph paragraph = (Paragraph)currentObj;
        // The format is assigned before the style and list steps, because those steps read it
        // through the paragraph's format and revision.
        paragraph.Format = paragraphFormat;
        // When key 10010 is present, the revision's format is attached to the paragraph with ams.
        if (paragraphFormat.HasKey(10010))
            paragraphFormat.FormatRevision.egv().ams(paragraph);

        ApplyParagraphStyle(paragraph, paragraphFormat);
        ApplyListFormat(paragraph, paragraphFormat);
        paragraph.BreakCharacterFormat.agxm(breakFormat);
        // Layout defaults are applied last, after style, list and break formatting, so they see
        // the final format.
        ParagraphFormatUpdater.ApplyLayoutDefaults(paragraph.Format);
        LeaveCurrentBlock();

        // After leaving the paragraph, a cursor owned by a comment means the paragraph sat in
        // comment.Body, so one more level is left.
        if (currentObj.Owner is WelriTec.Fields.Comment)
            LeaveCurrentBlock();

        // A finished paragraph ends any shape group nesting that was tracked for OLE pairing.
        if (nestedGroups.Count > 0)
            nestedGroups.Clear();
    }

    /// <summary>
    /// Looks up the style name that belongs to a style id.
    /// </summary>
    private string GetStyleName(int styleId)
    {
        // Linear scan of the name/id pairs that returns the first name whose id matches, or an
        // empty string when none does. For example, with pairs {"Normal":0,"Heading 1":1}, id 1
        // gives "Heading 1".
        string styleName = string.Empty;
        foreach (KeyValuePair<string, int> pair in wordOptions.aaqh())
        {
            if (pair.Value == styleId)
            {
                styleName = pair.Key;
                break;
            }
        }
        return styleName;
    }

    /// <summary>
    /// The value under key 1000 is treated as a style id, mapped to a name, and applied with wfe
    /// only when the document knows that name and it resolves to a paragraph style.
    /// </summary>
    private void ApplyParagraphStyle(Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
    {
        if (paragraph == null)
            return;

        if (format.ebg(1000) != null)
        {
            string styleName = GetStyleName((int)format.ebg(1000));
            if (document.StyleNameIds.ContainsValue(styleName))
            {
                WelriTec.Interface.IParagraphStyle style = document.Styles.FindByName(styleName, StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
                if (style != null)
                    paragraph.wfe(style);
            }
        }

        // For a revision, the revision format's own style id is resolved the same way, and that
        // style's paragraph format becomes the base of the revision format instead of being
        // applied to the paragraph.
        if (format.FormatRevision == null || format.FormatRevision.egv().ebg(1000) == null)
            return;

        string revisionStyleName = GetStyleName((int)format.FormatRevision.egv().ebg(1000));
        if (!document.StyleNameIds.ContainsValue(revisionStyleName))
            return;

        WelriTec.Interface.IParagraphStyle revisionStyle = document.Styles.FindByName(revisionStyleName, StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
        if (revisionStyle != null)
            format.FormatRevision.egv().ApplyBase(revisionStyle.ParagraphFormat);
    }

    /// <summary>
    /// Reads the list id (key 1120) and level (key 1110) from the format, falling back to the
    /// revision format for each key separately, then applies the matching list style to the
    /// paragraph.
    /// </summary>
    private void ApplyListFormat(Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
    {
        if (paragraph == null)
            return;

        int listId = -1;
        object levelValue = null;

        if (format.uyt(1120))
            listId = (int)format.ebg(1120);
        else if (format.FormatRevision != null && format.FormatRevision.egv().uyt(1120))
            listId = (int)format.FormatRevision.egv().ebg(1120);

        if (format.uyt(1110))
            levelValue = format.ebg(1110);
        else if (format.FormatRevision != null && format.FormatRevision.egv().uyt(1110))
            levelValue = format.FormatRevision.egv().ebg(1110);

        // A list id of exactly 0 marks the paragraph as explicitly unnumbered, and the level is
        // then ignored.
        if (listId == 0)
        {
            paragraph.ListFormat.IsEmptyList = true;
            return;
        }

        // Negative or unknown list ids, or a missing level, leave list formatting untouched.
        if (listId <= 0 || !document.ListStyles.ListStyleNames.ContainsKey(listId.ToString()) || levelValue == null)
            return;

        // The boxed level is unboxed with a cast chosen by comparing its type name, since unboxing
        // must name the exact stored type.
        int level = levelValue.GetType().Name == s.b("", 0) ? (byte)levelValue : (int)levelValue;
        // Levels are capped at 8, so a stored 12 becomes level 8 and the level stays in the range
        // 0 to 8.
        if (level > 8)
            level = 8;

        paragraph.ListFormat.ListLevelNumber = level;
        string styleName = document.ListStyles.ListStyleNames[listId.ToString()];
        ListStyle listStyle = document.ListStyles.FindByName(styleName);
        if (listStyle == null)
            return;

        // If the list style names a base, the name is resolved in two steps through
        // ListStyleNames, and the second result replaces the style name when both lookups succeed.
        if (listStyle.BaseListStyleName != null && listStyle.BaseListStyleName != string.Empty
            && document.ListStyles.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
        {
            string baseName = document.ListStyles.ListStyleNames[listStyle.BaseListStyleName];
            if (document.ListStyles.ListStyleNames.ContainsKey(baseName))
                styleName = document.ListStyles.ListStyleNames[baseName];
        }

        if (styleName != null)
            paragraph.ListFormat.ApplyStyle(styleName);

        // The list id may also map to an LFO style name from the reader's options.
        if (wordOptions.aaqi().ContainsKey(listId))
            paragraph.ListFormat.LFOStyleName = wordOptions.aaqi()[listId];
    }

    private void ApplyTableStyle(WelriTec.Table table)
    {
        // The table style id is read from the first row's key 4005; tables without rows or without
        // that key keep no style.
        if (table.FirstRow == null || table.FirstRow.RowFormat.ebg(4005) == null)
            return;

        string styleName = GetStyleName((int)table.FirstRow.RowFormat.ebg(4005));
        if (!document.StyleNameIds.ContainsValue(styleName))
            return;

        TableStyleInfo style = document.Styles.FindByName(styleName, StyleType.TableStyle) as TableStyleInfo;
        if (style != null)
            table.bha(style);
    }

    /// <summary>
    /// Adds text to the cursor. A single control character becomes a break object, unless the text
    /// belongs to an open field.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(string text, WelriTec.Formatting.CharacterFormat value)
    {
        WelriTec.Break _break = null;
        if (text.Length == 1)
        {
            switch (text[0])
            {
                case '\v':
                case '\r':
                    // Both '\v' and '\r' become line breaks; ClearType comes from character format
                    // key 45, and '\r' is additionally marked IsCrBreak.
                    _break = new WelriTec.Break((WelriTec.Interface.IDocument)this.document, WelriTec.Documents.BreakType.LineBreak);
                    _break.TextRange.Text = s.b("\v", 13);
                    _break.ClearType = (WelriTec.Documents.LineBreakClear)value.agya(45);
                    if (text[0] == '\r')
                        _break.IsCrBreak = true;
                    break;

                case '\f':
                    _break = new WelriTec.Break((WelriTec.Interface.IDocument)this.document, WelriTec.Documents.BreakType.PageBreak);
                    break;

                case '\u000E':
                    _break = new WelriTec.Break((WelriTec.Interface.IDocument)this.document, WelriTec.Documents.BreakType.ColumnBreak);
                    break;
            }

            if (_break != null)
                _break.TextRange.CharacterFormat.agxm(value);
        }

        // When a field is innermost, text goes to the field instead of the cursor, and any break
        // built above is dropped.
        if (this.currentField.Count > 0 && this.currentField.Peek() is WelriTec.Fields.Field)
        {
            WelriTec.Fields.Field lastField = this.currentField.Peek() as WelriTec.Fields.Field;
            int index = -1;
            // The index is looked up only when the field has no next sibling; otherwise it stays
            // -1 and the code branch is skipped.
            if (lastField.NextSibling == null)
                index = this.currentObj.ChildObjects.IndexOf(lastField);

            // Text is added to the field code only while the field is still the cursor's last
            // child and the phase is still Begin, that is, before any separator.
            if (index > -1 && index == this.currentObj.ChildObjects.Count - 1 && currentFieldCharType == WelriTec.Documents.FieldCharType.Begin)
            {
                lastField.Code += text;
                lastField.CharacterFormat.uzf(value);
                return;
            }

            // Merge fields have no separator mark, so their text is stored in the field's own
            // text. The first piece sets the text and character format, and later pieces are
            // appended.
            if (lastField.Type == WelriTec.FieldType.FieldMergeField)
            {
                WelriTec.Fields.TextRange textRange = lastField;
                if (textRange.Text == string.Empty)
                {
                    textRange.Text = text;
                    textRange.ApplyCharacterFormat(value);
                }
                else
                    textRange.Text += text;
                return;
            }
        }

        if (_break != null)
            this.currentObj.anf(_break);
        else
            this.currentObj.anf(new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)this.document, text, value));
    }

    /// <summary>
    /// A '\0' character is expanded by AddSpecialCharacter; every other character becomes a
    /// one-character text range.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(char c, WelriTec.Formatting.CharacterFormat value)
    {
        if (!AddSpecialCharacter(c, value))
            this.currentObj.anf(new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)this.document, c.ToString(), value));
    }

    void IDocumentWriter.__n5feceb66ffc86f38d952786c(PictureOptions options, WelriTec.Formatting.CharacterFormat value)
    {
        WelriTec.Fields.Symbol symbol = new WelriTec.Fields.Symbol(this.document);
        // The symbol code is split into bytes with BitConverter, whose order follows the machine
        // byte order. On a little-endian machine a value of 0xF0A7 gives CharacterCode 0xA7 and
        // CharCodeExt 0xF0.
        byte[] bytes = System.BitConverter.GetBytes(options.aamv);
        symbol.CharacterCode = bytes[0];
        symbol.CharCodeExt = bytes[1];
        symbol.FontName = options.aamw;
        symbol.CharacterFormat.agxm(value);
        this.currentObj.anf(symbol);
    }

    /// <summary>
    /// Adds the objects that stand for a special character; returns false for any other character.
    /// </summary>
    private bool AddSpecialCharacter(char c, WelriTec.Formatting.CharacterFormat value)
    {
        // Only '\0' counts as special; the factory's objects for it are appended in the order they
        // come back.
        if (c != '\0')
            return false;

        WelriTec.DocumentObject[] objects = ObjectFactory.aeyl(this.document, value);
        for (int i = 0; i < objects.Length; i++)
            this.currentObj.anf(objects[i]);
        return true;
    }

    /// <summary>
    /// Fills in the form field that the field begin call pushed. The innermost field must have the
    /// matching form field class, because the as cast otherwise yields null.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(FormFieldInfo info, WelriTec.Formatting.CharacterFormat value)
    {
        switch (info.fvr())
        {
            case WelriTec.Documents.FormFieldType.TextInput:
                WelriTec.Fields.TextFormField textField = this.currentField.Peek() as WelriTec.Fields.TextFormField;
                textField.Name = info.fvl();
                textField.ApplyCharacterFormat(value);
                textField.DefaultText = info.fvz();
                textField.MaximumLength = info.fvx();
                textField.StringFormat = info.fwa();
                textField.TextFieldType = info.fvy();
                break;

            case WelriTec.Documents.FormFieldType.CheckBox:
                WelriTec.Fields.CheckBoxFormField checkBox = this.currentField.Peek() as WelriTec.Fields.CheckBoxFormField;
                checkBox.Name = info.fvl();
                checkBox.ApplyCharacterFormat(value);
                checkBox.CalculateOnExit = info.__n6b86b273ff34fce19d6b804e();
                // Check box size is halved with truncation, so 20 becomes 10 and 21 also becomes
                // 10.
                checkBox.CheckBoxSize = (int)(info.fvt() / 2f);
                checkBox.SizeType = info.fwb() ? WelriTec.Documents.CheckBoxSizeType.Auto : WelriTec.Documents.CheckBoxSizeType.Exactly;
                checkBox.Checked = info.fwc();
                checkBox.DefaultCheckBoxValue = info.fvn();
                break;

            case WelriTec.Documents.FormFieldType.DropDown:
                WelriTec.Fields.DropDownFormField dropDown = this.currentField.Peek() as WelriTec.Fields.DropDownFormField;
                dropDown.Name = info.fvl();
                dropDown.ApplyCharacterFormat(value);
                dropDown.DefaultDropDownValue = info.fwe();
                // Drop-down items are copied into the field's item collection by aidh.
                info.fvo().aidh(dropDown.DropDownItems);
                dropDown.DropDownSelectedIndex = info.fwf();
                break;
        }
    }

    /// <summary>
    /// Starts a field: picks the class for the field type, appends it to the cursor, and pushes it
    /// so the following text, separator and end calls find it.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat value, WelriTec.FieldType fieldType)
    {
        WelriTec.Fields.Field field;
        switch (fieldType)
        {
            case WelriTec.FieldType.FieldIf:
                field = new WelriTec.Fields.IfField(this.document);
                break;
            case WelriTec.FieldType.FieldMergeField:
                field = new WelriTec.Fields.MergeField(this.document);
                break;
            case WelriTec.FieldType.FieldFormTextInput:
                field = new WelriTec.Fields.TextFormField(this.document);
                break;
            case WelriTec.FieldType.FieldFormCheckBox:
                field = new WelriTec.Fields.CheckBoxFormField(this.document);
                break;
            case WelriTec.FieldType.FieldFormDropDown:
                field = new WelriTec.Fields.DropDownFormField(this.document);
                break;
            default:
                field = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)this.document);
                break;
        }

        // Setting the phase to Begin makes later text calls add to the field code.
        currentFieldCharType = WelriTec.Documents.FieldCharType.Begin;
        field.Type = fieldType;
        // The format is cloned so later changes to the caller's format object do not reach the
        // field.
        field.CharacterFormat = (WelriTec.Formatting.CharacterFormat)value.Clone();
        this.currentObj.anf(field);

        // A TOC field marks its paragraph as a TOC paragraph, so the cursor must be a paragraph
        // here.
        if (fieldType == WelriTec.FieldType.FieldTOC)
            (this.currentObj as Paragraph).IsTOCPara = true;

        this.currentField.Push(field);
    }

    /// <summary>
    /// Separates field code from result. Embed and link fields push their data so the field end can
    /// hand it to CreateOLE.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat value, FieldData2 fieldData)
    {
        WelriTec.Fields.Field field = this.currentField.Peek() as WelriTec.Fields.Field;
        if (field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink)
            fieldBeginStack.Push(fieldData);

        // The collected code is committed now that no more code text can arrive.
        field.UpdateFieldCode(field.Code);

        if (field.Type != WelriTec.FieldType.FieldMergeField)
        {
            //FieldSeparator
            WelriTec.Fields.FieldMark seperate = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, value, WelriTec.Documents.FieldMarkType.FieldSeparator);
            currentObj.anf(seperate);
            field.Separator = seperate;
        }

        // After the phase leaves Begin, text calls append result text to the cursor instead of the
        // code.
        currentFieldCharType = WelriTec.Documents.FieldCharType.Seperate;
    }

    /// <summary>
    /// Ends the innermost field. Its type is re-derived from the code, end marks and placeholder
    /// results are added, and OLE or shape fields are converted.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.CharacterFormat value, bool isLocked, bool isDirty)
    {
        WelriTec.Fields.Field currentField = this.currentField.Peek() as WelriTec.Fields.Field;
        // A ruby field becomes a DocumentWrapper built from its code, which takes the place of a
        // ruby field found as the last child. It is popped without the phase being set to End.
        if (currentField.IsRuby)
        {
            DocumentWrapper ruby = new DocumentWrapper((WelriTec.Interface.IDocument)this.currentObj.Document);
            ruby.adca(currentField.Code);
            WelriTec.Fields.Field lastField = this.currentObj.LastChild as WelriTec.Fields.Field;
            if (lastField != null && lastField.IsRuby)
                this.currentObj.anu(this.currentObj.LastChild);
            this.currentObj.anf(ruby);
            ruby.ApplyCharacterFormat(value);
            this.currentField.Pop();
            return;
        }

        currentField.IsLocked = isLocked;
        currentField.IsDirty = isDirty;

        // The parsed type overrides the begin type only when the parser recognizes the code.
        WelriTec.FieldType fieldType = FieldCodeParser.ihg(currentField.Code);
        if (fieldType != WelriTec.FieldType.FieldUnknown)
            currentField.Type = fieldType;

        // A page or page-count field that is still the cursor's last child has no result. The
        // separator overload is called on the writer from wordOptions.aaqe() without field data,
        // and an empty text range in the field's format is appended as the result.
        if ((currentField.Type == WelriTec.FieldType.FieldNumPages || currentField.Type == WelriTec.FieldType.FieldPage)
            && this.currentObj.ChildObjects.Count > 0 && (object)this.currentObj.LastChild == currentField)
        {
            wordOptions.aaqe().__n5feceb66ffc86f38d952786c(value, (FieldData2)null);
            WelriTec.Fields.TextRange editText = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)this.currentObj.Document);
            editText.Text = string.Empty;
            editText.ApplyCharacterFormat(currentField.CharacterFormat);
            this.currentObj.anf(editText);
        }

        // Merge fields get no end mark, just as they got no separator.
        if (currentField.Type != WelriTec.FieldType.FieldMergeField)
        {
            //FieldEnd
            WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, value, WelriTec.Documents.FieldMarkType.FieldEnd);
            currentObj.anf(end);
            currentField.End = end;
        }

        currentField.UpdateFieldCode(currentField.Code);
        if (currentField.Type == WelriTec.FieldType.FieldDate || currentField.Type == WelriTec.FieldType.FieldTime)
            currentField.qb();

        this.currentField.Pop();
        currentFieldCharType = WelriTec.Documents.FieldCharType.End;
        FieldData2 fieldData = null;

        // An embed or link field becomes an OLE object only when a shape is waiting on
        // nestedGroups; field data is used if the separator pushed any.
        if ((currentField.Type == WelriTec.FieldType.FieldEmbed || currentField.Type == WelriTec.FieldType.FieldLink) && nestedGroups.Count > 0)
        {
            if (fieldBeginStack.Count > 0)
                fieldData = fieldBeginStack.Pop();
            CreateOLE(currentField, fieldData);
        }

        if (currentField.Type == WelriTec.FieldType.FieldShape)
            CreateShape(currentField);
    }

    /// <summary>
    /// Replaces a shape field by the shape it holds.
    /// </summary>
    private void CreateShape(WelriTec.Fields.Field field)
    {
        // The shape inside the result is moved in front of the field; non-image shapes are made
        // inline.
        WelriTec.Fields.Shape.ShapeBase shape = MoveFieldResultBeforeField(field);
        if (shape != null && !shape.IsImage)
            shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;

        // Removal runs from End back down to the field itself, so earlier indexes do not shift.
        // For example, children [A, F, S, X, E] become [A, X, F, S, E] after X moves, and removing
        // indexes 4 down to 2 leaves [A, X].
        int index = this.currentObj.ChildObjects.IndexOf(field.End);
        int fieldIndex = this.currentObj.ChildObjects.IndexOf(field);
        while (index >= fieldIndex)
        {
            this.currentObj.ChildObjects.Remove(this.currentObj.ChildObjects[index]);
            index--;
        }
    }

    /// <summary>
    /// Moves the field result in front of the field and returns the last shape found in it.
    /// </summary>
    private static WelriTec.Fields.Shape.ShapeBase MoveFieldResultBeforeField(WelriTec.Fields.Field field)
    {
        // Walks the result between Separator and End, saving each next sibling before moving the
        // current item, since the insert changes its siblings. When there are several shapes or
        // groups, the last one is returned.
        WelriTec.DocumentObject item = field.Separator.NextSibling as WelriTec.DocumentObject;
        WelriTec.Fields.Shape.ShapeBase shape = null;
        while ((object)item != field.End)
        {
            WelriTec.DocumentObject next = item.NextSibling as WelriTec.DocumentObject;
            if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape || item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
                shape = (WelriTec.Fields.Shape.ShapeBase)item;
            field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), item);
            item = next;
        }
        return shape;
    }

    /// <summary>
    /// Replaces an embed or link field by an OLE object.
    /// </summary>
    private void CreateOLE(WelriTec.Fields.Field field, FieldData2 fieldData)
    {
        // Uses the open OLE shape if there is one, otherwise the most recent shape added to the
        // group stack.
        WelriTec.Fields.ShapeObject shape = previousShape ?? nestedGroups.Pop();
        shape.SetShapeType(WelriTec.Documents.ShapeType.OleObject);
        shape.OleFormat.Field = field;
        // The link type follows the field type, embed or link. ajp is then called again with the
        // field data's acav value when data exists.
        shape.OleFormat.ajp(field.Type == WelriTec.FieldType.FieldEmbed ? WelriTec.Documents.OleLinkType.Embed : WelriTec.Documents.OleLinkType.Link);
        shape.OleFormat.ajz();
        if (fieldData != null)
            shape.OleFormat.ajp(fieldData.acav());

        // Removes the whole field run, from End back to the field, before rebuilding it.
        int index = this.currentObj.ChildObjects.IndexOf(field.End);
        int fieldIndex = this.currentObj.ChildObjects.IndexOf(field);
        while (index >= fieldIndex)
        {
            this.currentObj.ChildObjects.Remove(this.currentObj.ChildObjects[index]);
            index--;
        }

        // Rebuilds the run as OLE object, separator mark, optional OLE picture in the shape's
        // character format, and end mark, all appended to the cursor.
        WelriTec.Fields.DocOleObject oleObject = shape.OleFormat;
        this.currentObj.anf(oleObject);
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)this.document);
        separator.Type = WelriTec.Documents.FieldMarkType.FieldSeparator;
        this.currentObj.anf(separator);

        WelriTec.Fields.DocPicture picture = oleObject.OlePicture;
        if (picture != null)
        {
            this.currentObj.anf(picture);
            picture.ApplyCharacterFormat(shape.CharacterFormat);
        }

        WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)this.document);
        end.Type = WelriTec.Documents.FieldMarkType.FieldEnd;
        this.currentObj.anf(end);
    }

    /// <summary>
    /// Adds a shape. Picture bullets and header watermarks are diverted, images are added as
    /// pictures, and every other shape is appended and pushed for OLE pairing.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Fields.Shape.ShapeBase shape)
    {
        WelriTec.Fields.ShapeObject shapeObject = shape as WelriTec.Fields.ShapeObject;

        if (!shape.IsGroup && shape.IsPictureBullet)
        {
            WelriTec.Fields.DocPicture bulletPicture = shapeObject.ImageData;
            // Each bullet picture gets the next number as its key ("0", "1", ...), and every list
            // level whose PicBulletId equals that new number receives it. The third bullet, for
            // example, gets key "2" and fills levels with id 2.
            PicBullets.Add(PicBullets.Keys.Count.ToString(), bulletPicture);
            foreach (ListStyle listStyle in document.ListStyles)
            {
                int levelCount = listStyle.Levels.Count;
                for (int i = 0; i < levelCount; i++)
                {
                    ListLevel listLevel = listStyle.Levels[i];
                    if (listLevel.PicBulletId == PicBullets.Count - 1)
                        listLevel.PicBullet = PicBullets[(PicBullets.Count - 1).ToString()];
                }
            }
            return;
        }

        WelriTec.HeaderFooter header = currentObj.amt();
        // Only the three header types count here; footers never produce watermarks.
        bool inHeader = header != null
            && (header.Type == WelriTec.Documents.HeaderFooterType.HeaderEven
                || header.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage
                || header.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd);

        if (shape.ShapeType == WelriTec.Documents.ShapeType.Image
            || (shape.ShapeType == WelriTec.Documents.ShapeType.NonPrimitive && shapeObject.HasImage))
        {
            // A header image whose name has the prefix from s.b becomes a picture watermark and is
            // not added to the content. WriteWatermark is set only when the document has no
            // watermark yet, and the odd header's watermark goes to the document through avx.
            if (inHeader && shape.Name.StartsWith(s.b(" 17 ", 17)))
            {
                if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
                    header.WriteWatermark = true;
                if (header.Type != WelriTec.Documents.HeaderFooterType.HeaderOdd)
                    header.Watermark = shapeObject.wl();
                else
                    document.avx(shapeObject.wl());
                return;
            }

            // Other images are added as their picture data, with the shape's character format and
            // IsShape set, rather than as the shape object itself.
            shape.ams(currentObj);
            WelriTec.Fields.DocPicture imgData = shapeObject.ImageData;
            imgData.CharacterFormat.agxm(shape.CharacterFormat);
            imgData.IsShape = true;
            currentObj.anf(imgData);
        }
        else
        {
            // A plain-text shape in a header that has ShapePr key 192 and the name prefix becomes
            // a text watermark, handled the same way as the picture watermark.
            if (inHeader && shape.ShapeType == WelriTec.Documents.ShapeType.TextPlainText
                && shape.ShapePr.uyt(192) && shape.Name.StartsWith(s.b(" 33 ", 17)))
            {
                if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
                    header.WriteWatermark = true;
                if (header.Type != WelriTec.Documents.HeaderFooterType.HeaderOdd)
                    header.Watermark = shapeObject.wk();
                else
                    document.avx(shapeObject.wk());
                return;
            }

            currentObj.anf(shape);
        }

        // Only content shapes reach the group stack; bullets and watermarks return earlier.
        nestedGroups.Push(shapeObject);
    }

    /// <summary>
    /// Opens a shape. An OLE shape already in the cursor's children is removed with anu and the
    /// cursor stays put; any other shape becomes the cursor without being appended, so kept objects
    /// are not moved.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Fields.ShapeObject shape)
    {
        if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && this.currentObj.ChildObjects.IndexOf(shape) > -1)
        {
            this.currentObj.anu(shape);
        }
        else
        {
            previousObj = currentObj;
            currentObj = shape;
        }

        // An OLE shape is remembered so paragraph calls are ignored and the field end can convert
        // it.
        if (shape.IsOle)
            previousShape = shape;
    }

    void IDocumentWriter.__n6b86b273ff34fce19d6b804e(WelriTec.Fields.ShapeObject shape)
    {
        // Closes the shape. When the begin call took the removal branch, the OLE shape is detached
        // and the cursor is not a shape, so only the OLE marker is cleared.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.OleObject && shape.Owner == null && previousShape != null
            && this.currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Shape)
        {
            previousShape = null;
            return;
        }

        // Closing a dangling table and dropping a trailing empty paragraph happens inside the
        // shape before the cursor is restored.
        DealHeaderFooterBlock(WelriTec.Documents.DocumentObjectType.Shape);
        currentObj = previousObj;
        previousObj = null;

        // A text box shape that is still the last child is replaced by its inner text box.
        if (shape.ShapeType == WelriTec.Documents.ShapeType.TextBox
            && this.currentObj.LastChild.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape)
        {
            WelriTec.Fields.TextBox textBox = shape.InternerTextbox;
            this.currentObj.ChildObjects.Remove(shape);
            this.currentObj.anf(textBox);
        }

        if (previousShape == null)
            return;

        // Each child of the open OLE shape gets ant called on it before the shape is reclassified.
        for (int i = 0; i < previousShape.ChildObjects.Count; i++)
            previousShape.ChildObjects[i].ant();

        // An OLE shape for which StringHelper.gnq returns false on ObjectType is turned into an
        // image shape.
        if (previousShape.IsOle && !StringHelper.gnq(previousShape.OleFormat.ObjectType))
            previousShape.SetShapeType(WelriTec.Documents.ShapeType.Image);

        previousShape = null;
    }

    /// <summary>
    /// Starts a footnote or endnote; it becomes the cursor and is registered in the matching
    /// document collection by its type.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.FootnoteType footnoteType, bool isAutoNumbering, string text, WelriTec.Formatting.CharacterFormat value)
    {
        WelriTec.Fields.Footnote footnote = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)this.document, text);
        footnote.FootnoteType = footnoteType;
        footnote.IsAutoNumbered = isAutoNumbering;
        if (value != null)
            footnote.MarkerCharacterFormat.ImportContainer(value);

        AddDocumentObject(footnote);

        if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
            this.document.Endnotes.Add(footnote);
        else
            this.document.Footnotes.Add(footnote);
    }

    void IDocumentWriter.__n7902699be42c8a8e46fbbb45()
    {
        // The paragraph end leaves the cursor on the footnote's TextBody, so that level is left
        // first; anything but a footnote then means the calls are out of step.
        if (this.currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Body)
            LeaveCurrentBlock();

        if (this.currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Footnote)
            throw new System.InvalidOperationException(s.b(" 18 ", 18));

        LeaveCurrentBlock();
    }

    /// <summary>
    /// Starts a comment and becomes the cursor. The most recent two comment marks are popped, with
    /// the end mark expected on top because it was pushed after the start.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(int commentId, string initial, string author, System.DateTime dateTime, WelriTec.Formatting.CharacterFormat value)
    {
        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(this.document);
        comment.CharacterFormat = value;
        comment.Format.CommentId = commentId;
        comment.Format.Initial = initial;
        comment.Format.Author = author;
        comment.Format.DateTime = dateTime;
        AddDocumentObject(comment);

        // Once any mark is on the stack, two are expected. Each mark is linked only when its id
        // matches, but both are popped either way.
        if (this.currentComment.Count > 0)
        {
            WelriTec.Documents.CommentMark point = this.currentComment.Peek();
            if (point.CommentId == comment.Format.CommentId)
                comment.CommentMarkEnd = point;
            this.currentComment.Pop();

            point = this.currentComment.Peek();
            if (point.CommentId == comment.Format.CommentId)
                comment.CommentMarkStart = point;
            this.currentComment.Pop();
        }
    }

    /// <summary>
    /// Ends a comment. Table, row and cell levels are left until the cursor reaches the comment,
    /// and then the comment itself is left.
    /// </summary>
    void IDocumentWriter.__n2c624232cdd221771294dfbb()
    {
        while (currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Comment)
        {
            switch (currentObj.DocumentObjectType)
            {
                case WelriTec.Documents.DocumentObjectType.TableRow:
                case WelriTec.Documents.DocumentObjectType.TableCell:
                case WelriTec.Documents.DocumentObjectType.Table:
                    LeaveCurrentBlock();
                    break;
            }
        }
        LeaveCurrentBlock();
    }

    /// <summary>
    /// The start mark is inserted inline and pushed so the comment begin call can pair it.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(int commentId)
    {
        WelriTec.Documents.CommentMark cm = new WelriTec.Documents.CommentMark(this.document, commentId, WelriTec.Documents.CommentMarkType.CommentStart);
        InsertInlineObject(cm);
        this.currentComment.Push(cm);
    }

    /// <summary>
    /// The end mark is pushed after its start, so it sits on top when the comment begin call pops.
    /// </summary>
    void IDocumentWriter.__n6b86b273ff34fce19d6b804e(int commentId)
    {
        WelriTec.Documents.CommentMark cm = new WelriTec.Documents.CommentMark(this.document, commentId, WelriTec.Documents.CommentMarkType.CommentEnd);
        InsertInlineObject(cm);
        this.currentComment.Push(cm);
    }

    /// <summary>
    /// A bookmark start named like the value from s.b("", 14) is skipped; others keep their flags
    /// and are inserted inline.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(string name, int flags)
    {
        if (name != s.b("", 14))
        {
            WelriTec.BookmarkStart bookmarkStart = new WelriTec.BookmarkStart((WelriTec.Interface.IDocument)this.document, name);
            bookmarkStart.Flags = flags;
            InsertInlineObject(bookmarkStart);
        }
    }

    /// <summary>
    /// A bookmark end named like the value from s.b("", 1) is skipped.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(string name)
    {
        if (name != s.b("", 1))
            InsertInlineObject(new WelriTec.BookmarkEnd((WelriTec.Interface.IDocument)this.document, name));
    }

    #region Table builder methods
    /// <summary>
    /// A new table is appended and becomes the cursor.
    /// </summary>
    void IDocumentWriter.__n19581e27de7ced00ff1ce50b()
    {
        AddDocumentObject(new WelriTec.Table((WelriTec.Interface.IDocument)this.document));
    }

    /// <summary>
    /// Ends a table: style, border splitting, padding and grid-before normalization, then bjb,
    /// leaving, and removal when empty.
    /// </summary>
    void IDocumentWriter.__n4a44dc15364204a80fe80e90()
    {
        if (this.currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Table)
            throw new InvalidOperationException(s.b(" 16 ", 16));

        WelriTec.Table table = (WelriTec.Table)this.currentObj;
        ApplyTableStyle(table);
        // Splitting reassigns only the helper's local variable, so every later step here still
        // works on the original table and the rows left in it.
        SplitTableByBorders(table);
        AdjustRowPaddings(table);
        if (HasGridBefore(table))
            NormalizeGridBefore(table);

        if (table.Rows.Count > 0)
            table.bjb();

        // The empty-table check runs after leaving, because the table has to be removed from its
        // parent, which is now the cursor.
        LeaveCurrentBlock();

        if (table.Rows.Count == 0)
            this.currentObj.anu(table);
    }

    /// <summary>
    /// Returns whether the first row of the table has a grid before value.
    /// </summary>
    private static bool HasGridBefore(WelriTec.Table table)
    {
        // A table without rows has no grid-before value.
        if (table.Rows.Count == 0)
        {
            return false;
        }
        return table.Rows[0].RowFormat.uyt(5102);
    }

    /// <summary>
    /// Turns the grid before values of the rows into grid before widths and left indents.
    /// </summary>
    private static void NormalizeGridBefore(WelriTec.Table table)
    {
        // Finds the row with the smallest value under key 5102; ties keep the earlier row.
        WelriTec.TableRow minRow = table.Rows[0];
        int minGridBefore = (int)minRow.RowFormat.ebg(5102);
        foreach (WelriTec.TableRow row in table.Rows)
        {
            int gridBefore = (int)row.RowFormat.ebg(5102);
            if (gridBefore < minGridBefore)
            {
                minGridBefore = gridBefore;
                minRow = row;
            }
        }

        float padding;
        // Left padding comes from the first cell of that row when the cell sets key 3090,
        // otherwise from the row.
        if (minRow.Cells[0] != null && minRow.Cells[0].CellFormat.HasKey(3090))
            padding = minRow.Cells[0].CellFormat.Paddings.Left;
        else
            padding = minRow.RowFormat.Paddings.Left;

        // Padding is scaled by 20 and truncated, then the minimum grid-before is added. A padding
        // of 5.4 with a minimum of 3 gives 108 + 3 = 111.
        int leftIndent = (int)(padding * 20f) + (int)minRow.RowFormat.ebg(5102);

        foreach (WelriTec.TableRow row in table.Rows)
        {
            WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
            // Rows above the minimum keep the difference as grid-before width, so a row with value
            // 5 and minimum 3 passes 2 to aewq.
            int delta = (int)rowFormat.ebg(5102) - minGridBefore;
            if (delta != 0)
                rowFormat.GridBeforeWidth.aewq((float)delta);

            int rowLeftIndent = (int)System.Math.Round((double)(rowFormat.LeftIndent * 20f));
            // The left indent is set to leftIndent / 20 (111 gives 5.55) only when both values are
            // non-zero and the row either lacks key 4340 or has an indent that, rounded after
            // scaling by 20, differs from leftIndent.
            if (leftIndent != 0 && minGridBefore != 0
                && (!rowFormat.uyt(4340) || (rowFormat.uyt(5102) && FloatComparer.aayf((float)rowLeftIndent, (float)leftIndent, 0.001f) != 0)))
            {
                rowFormat.LeftIndent = leftIndent / 20f;
            }

            // Key 5102 is removed from every row once it has been converted.
            rowFormat.Remove(5102);
        }
    }

    /// <summary>
    /// Adjusts the row paddings.
    /// </summary>
    private static void AdjustRowPaddings(WelriTec.Table table)
    {
        // When the first row sets key 4020 or 4320, every row lacking that key gets 5.4 on that
        // side. For example, a first row with left padding 7 leaves rows without their own left
        // padding at 5.4.
        if (table.FirstRow == null)
            return;

        WelriTec.Formatting.RowFormat firstRowFormat = table.Rows[0].RowFormat;
        object paddingLeft = firstRowFormat.ebg(4020);
        object paddingRight = firstRowFormat.ebg(4320);
        foreach (WelriTec.TableRow row in table.Rows)
        {
            WelriTec.Formatting.RowFormat rowFormat = row.RowFormat;
            if (paddingLeft != null && rowFormat.ebg(4020) == null)
                rowFormat.Paddings.Left = 5.4f;
            if (paddingRight != null && rowFormat.ebg(4320) == null)
                rowFormat.Paddings.Right = 5.4f;
        }
    }

    /// <summary>
    /// Splits the table wherever two adjacent rows differ in their borders.
    /// </summary>
    private static void SplitTableByBorders(WelriTec.Table table)
    {
        // Walks the rows, and at the first pair that differ it moves the later row and all rows
        // after it to a new table. Scanning then restarts in the new table, so rows A A B B C end
        // up as three tables: AA, BB and C.
        WelriTec.TableRow previous = null;
        WelriTec.TableRow row = table.FirstRow;
        int index = 0;
        while (row != null)
        {
            if (previous != null && !AdjacentRowBorderEquals(previous, row))
            {
                table = SplitTable(row);
                previous = null;
                row = table.FirstRow;
                index = 0;
                continue;
            }

            previous = row;
            index++;
            row = index < table.Rows.Count ? table.Rows[index] : null;
        }
    }

    /// <summary>
    /// Returns whether two adjacent rows can stay in the same table.
    /// </summary>
    private static bool AdjacentRowBorderEquals(WelriTec.TableRow row1, WelriTec.TableRow row2)
    {
        // Row formats must match by nxv. Floating rows need nothing more; otherwise the first
        // paragraphs found in each row must also match by wfe.
        if (!row1.RowFormat.nxv(row2.RowFormat))
            return false;

        if (row1.RowFormat.IsFloating)
            return true;

        Paragraph para = (Paragraph)row1.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
        Paragraph para2 = (Paragraph)row2.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
        // If either row yields no paragraph, the rows are treated as matching.
        if (para == null || para2 == null)
            return true;

        return para.wfe(para2);
    }

    /// <summary>
    /// Moves the row and the rows after it into a new table placed beside the original one.
    /// </summary>
    private static WelriTec.Table SplitTable(WelriTec.TableRow row)
    {
        // The new table is placed next to the original with ano, and rows move from the split row
        // to the end, each next sibling saved before its row moves.
        WelriTec.Table originalTable = row.ParentTable;
        WelriTec.Table clonedTable = new WelriTec.Table((WelriTec.Interface.IDocument)originalTable.Document);
        originalTable.ParentObject.ano(clonedTable, originalTable);

        WelriTec.Interface.IDocumentObject item = row;
        while (item != null)
        {
            WelriTec.Interface.IDocumentObject next = item.NextSibling;
            originalTable.anu((WelriTec.DocumentObject)item);
            clonedTable.anf(item);
            item = next;
        }
        return clonedTable;
    }

    #endregion

    /// <summary>
    /// A new row is appended to the table and becomes the cursor.
    /// </summary>
    void IDocumentWriter.__n4fc82b26aecb47d2868c4efb()
    {
        AddDocumentObject(new WelriTec.TableRow((WelriTec.Interface.IDocument)this.document));
    }

    /// <summary>
    /// Ends a row. Without a cell format list under key 5100, the row is left and ant is called on
    /// it. Otherwise formats are applied in a fixed order before leaving.
    /// </summary>
    void IDocumentWriter.__n5feceb66ffc86f38d952786c(WelriTec.Formatting.RowFormat rowFormat)
    {
        if (currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableRow)
            throw new System.InvalidOperationException(s.b(" 19 ", 16));

        WelriTec.TableRow row = (WelriTec.TableRow)this.currentObj;
        CellFormatList cellFormats = (CellFormatList)rowFormat.ebg(5100);
        if (cellFormats == null)
        {
            LeaveCurrentBlock();
            row.ant();
            return;
        }

        row.HasTblPrEx = true;
        // The reader's format is merged into the row before the cell steps, because
        // ApplyCellFormats reads key 5100 from the row's own format.
        row.RowFormat.uzf(rowFormat);
        // Surplus cells are merged first so the cell count matches the format count that
        // ApplyRevisionCellFormats checks.
        MergeSurplusCells(row, cellFormats);
        ApplyCellFormats(row);
        ApplyRevisionCellFormats(row);
        CopyRowPaddingsToCells(rowFormat, row);
        // Key 5100 is removed only after all cell steps have read it, from the row and from its
        // revision.
        row.RowFormat.Remove(5100);

        CellAttributes revision = row.RowFormat.FormatRevision;
        if (revision != null)
            revision.egv().Remove(5100);

        ParagraphFormatUpdater.ApplyRowAlignment(row.RowFormat);
        ClearMergedCells(row);
        row.brh();
        LeaveCurrentBlock();
    }

    /// <summary>
    /// Moves the content of the cells beyond the cell definitions into the last defined cell and removes them.
    /// </summary>
    private void MergeSurplusCells(WelriTec.TableRow row, CellFormatList cellFormats)
    {
        // Cells past the format count pour their children, one at a time from the front, into the
        // last defined cell and are then removed. With 5 cells and 3 formats, the contents of
        // cells 3 and 4 end up in cell 2.
        if (row == null || cellFormats == null || row.Cells.Count <= cellFormats.Count)
            return;

        WelriTec.TableCell lastCell = row.Cells[cellFormats.Count - 1];
        int index = cellFormats.Count;
        // The index never advances, because removing a cell shifts the next surplus cell into the
        // same position.
        while (index < row.Cells.Count)
        {
            WelriTec.TableCell cell = row.Cells[index];
            while (cell.ChildObjects.Count > 0)
                lastCell.ChildObjects.Add(cell.ChildObjects[0]);
            row.Cells.Remove(cell);
        }
    }

    private void CopyRowPaddingsToCells(WelriTec.Formatting.RowFormat rowFormat, WelriTec.TableRow row)
    {
        foreach (WelriTec.TableCell cell in row.Cells)
        {
            // Cells marked SamePaddingsAsTable, and rows with default paddings, are skipped.
            // Otherwise each side is copied only when the row sets it and the cell does not, with
            // keys 1, 4, 2 and 3 paired with left, right, top and bottom.
            if (cell.CellFormat.SamePaddingsAsTable || rowFormat.Paddings.IsDefault)
                continue;

            if (!cell.CellFormat.Paddings.HasKey(1) && rowFormat.Paddings.HasKey(1))
                cell.CellFormat.Paddings.Left = rowFormat.Paddings.Left;
            if (!cell.CellFormat.Paddings.HasKey(4) && rowFormat.Paddings.HasKey(4))
                cell.CellFormat.Paddings.Right = rowFormat.Paddings.Right;
            if (!cell.CellFormat.Paddings.HasKey(2) && rowFormat.Paddings.HasKey(2))
                cell.CellFormat.Paddings.Top = rowFormat.Paddings.Top;
            if (!cell.CellFormat.Paddings.HasKey(3) && rowFormat.Paddings.HasKey(3))
                cell.CellFormat.Paddings.Bottom = rowFormat.Paddings.Bottom;
        }
    }

    /// <summary>
    /// Clears the content of horizontally merged continuation cells.
    /// </summary>
    private void ClearMergedCells(WelriTec.TableRow row)
    {
        // Continuation cells of a horizontal merge lose their content. A single paragraph is
        // emptied in place, and any other content is replaced by one new empty paragraph so the
        // cell still holds a paragraph.
        for (int i = 0; i < row.Cells.Count; i++)
        {
            WelriTec.TableCell cell = row.Cells[i];
            if (cell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
                continue;

            if (cell.ChildObjects.Count == 1 && cell.ChildObjects[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
            {
                Paragraph paragraph = (Paragraph)cell.ChildObjects[0];
                if (paragraph.HasChildElements)
                    paragraph.ChildObjects.Clear();
            }
            else if (cell.HasChildElements)
            {
                cell.ChildObjects.Clear();
                cell.anf(new Paragraph(this.document));
            }
        }
    }

    private static void ApplyCellFormats(WelriTec.TableRow row)
    {
        // Formats are assigned to cells by position, and the loop stops at the end of the format
        // list.
        CellFormatList cellFormats = (CellFormatList)row.RowFormat.ebg(5100);
        WelriTec.TableCell cell = row.Cells[0];
        int i = 0;
        while (cell != null && i < cellFormats.Count)
        {
            cell.CellFormat = cellFormats.aadz(i);
            i++;
            cell = i < cellFormats.Count ? row.Cells[i] : null;
        }

        // A cell still left after the formats run out is removed together with every sibling after
        // it, because the end argument is null.
        if (cell != null)
            RemoveRange(cell, null);
    }

    /// <summary>
    /// Removes the objects from start up to, but not including, end.
    /// </summary>
    internal static void RemoveRange(WelriTec.DocumentObject start, WelriTec.DocumentObject end)
    {
        // The end object must share the start's parent. A null end removes everything from start
        // to the last sibling.
        if (end != null && (object)end.ParentObject != start.ParentObject)
            throw new ArgumentException(s.b("", 2));

        WelriTec.DocumentObject item = start;
        while (item != end)
        {
            // The next sibling is read before ant is called on the item, so the walk can continue
            // after the item is removed.
            WelriTec.DocumentObject next = (WelriTec.DocumentObject)item.NextSibling;
            item.ant();
            item = next;
        }
    }

    private static void ApplyRevisionCellFormats(WelriTec.TableRow row)
    {
        // A revision without its own cell format list makes the row call bqe; otherwise each cell
        // gets revision attributes built from the format at its index and the revision's egq and
        // egs values.
        if (!row.RowFormat.HasFormatRevision)
            return;

        CellAttributes revision = row.RowFormat.FormatRevision;
        WelriTec.Formatting.RowFormat revisionFormat = (WelriTec.Formatting.RowFormat)revision.egv();
        CellFormatList cellFormats = (CellFormatList)revisionFormat.ebg(5100);
        if (cellFormats == null)
        {
            row.RowFormat.bqe();
            return;
        }

        for (int i = 0; i < row.Cells.Count; i++)
        {
            WelriTec.Formatting.CellFormat cellFormat = cellFormats.aadz(i);
            row.Cells[i].CellFormat.FormatRevision = new CellAttributes(cellFormat, revision.egq(), revision.egs());
        }

        // The count check runs after assignment, so it throws when the revision lists a different
        // number of cells than the row has.
        if (row.Cells.Count != cellFormats.Count)
            throw new InvalidOperationException(s.b("", 12));
    }

    /// <summary>
    /// A new cell is appended to the row and becomes the cursor.
    /// </summary>
    void IDocumentWriter.__n6b51d431df5d7f141cbececc()
    {
        AddDocumentObject(new WelriTec.TableCell(this.document));
    }

    void IDocumentWriter.__n3fdba35f04dc8c462986c992()
    {
        if (this.currentObj.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableCell)
            throw new System.InvalidOperationException(s.b(" 20 ", 11));
        LeaveCurrentBlock();
    }

    /// <summary>
    /// Leaves one smart tag level and nothing else; paragraph end calls it in a loop.
    /// </summary>
    public void AddTable()
    {
        if (currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
            LeaveCurrentBlock();
    }

    void IDocumentWriter.__n5feceb66ffc86f38d952786c(CellInfo cellInfo)
    {
        // Custom XML is appended and becomes the cursor unless the warning log's ddq check returns
        // true for it in this position.
        if (!warningDoc.ddq((IDocumentElement)cellInfo, this.currentObj))
            this.AddDocumentObject(cellInfo);
    }

    public void LeaveCustomXmlBlock()
    {
        // Nothing is left when the warning log's ddq check returns true for the current container.
        if (warningDoc.ddq((WelriTec.DocumentContainer)this.currentObj))
            return;

        if (this.currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
            LeaveCurrentBlock();
    }

    /// <summary>
    /// Appends without moving the cursor, so the element receives no children from later calls.
    /// </summary>
    public void AppendElement(ContainerElement element)
    {
        this.currentObj.anf(element);
    }

    WelriTec.FieldType IDocumentWriter.__nb17ef6d19c7a5b1ee83b907c()
    {
        // Gives the type of the innermost open field, or FieldNone when no field is open.
        if (this.currentField.Count > 0)
        {
            WelriTec.Fields.Field field = (WelriTec.Fields.Field)this.currentField.Peek();
            return field.Type;
        }
        return WelriTec.FieldType.FieldNone;
    }

    public void BuildWarning(WelriTec.Documents.Converters.Warning.WarningType warningType, string description)
    {
        // Warnings are sent only when the context supplies converter options, and they are always
        // tagged with the Doc source.
        if (this.warning.klo() != null)
            this.warning.klo().__n5feceb66ffc86f38d952786c(new WarningInfo(warningType, WelriTec.Documents.Converters.Warning.WarningSource.Doc, description));
    }

    internal ConverterOptions WarningLog()
    {
        if (this.warning == null)
            return null;
        return this.warning.klo();
    }

    #region Assistant methods for constructors
    /// <summary>
    /// Add the current object to a upper block
    /// </summary>
    /// <param name="currentObject"></param>
    private void AddDocumentObject(WelriTec.DocumentObject currentObject)
    {
        // The new child becomes the cursor before kept objects are moved, so a new paragraph
        // receives them.
        this.currentObj.anf(currentObject);
        this.currentObj = currentObject;
        AppendAftertreatmentObjects();
    }
    /// <summary>
    /// Change the current object,only used in handling header/footer/body within Builder.
    /// </summary>
    /// <param name="currentObject"></param>
    private void SetCurrentObj(WelriTec.DocumentObject currentObject)
    {
        // The cursor moves without appending; kept objects go to this container if it is a
        // paragraph or its last child is.
        this.currentObj = currentObject;
        AppendAftertreatmentObjects();
    }
    /// <summary>
    /// Leaves the current object.
    /// </summary>
    private void LeaveCurrentBlock()
    {
        // Kept objects are moved before leaving, so they land in the paragraph being closed rather
        // than in its parent.
        AppendAftertreatmentObjects();
        this.currentObj = this.currentObj.ParentObject;
    }

    /// <summary>
    /// Adds an inline object to the current object, or keeps any other object until a paragraph can take it.
    /// </summary>
    private void InsertInlineObject(WelriTec.DocumentObject docObject)
    {
        // Objects that are not inline wait in aftertreatmentObjects until a paragraph is current.
        if (!IsInlineObject(docObject))
        {
            aftertreatmentObjects.Add(docObject);
            return;
        }

        // A bookmark start that follows a form field is inserted before that field, so the
        // bookmark encloses it.
        if (docObject is WelriTec.BookmarkStart && this.currentObj.LastChild is WelriTec.Fields.FormField)
        {
            this.currentObj.ChildObjects.Insert(this.currentObj.ChildObjects.Count - 1, docObject);
            return;
        }

        this.currentObj.anf(docObject);
    }

    private bool IsInlineObject(WelriTec.DocumentObject docObject)
    {
        // Types in this list go straight into the cursor; every other type waits for a paragraph.
        switch (docObject.DocumentObjectType)
        {
            case DocumentObjectType.TextRange:
            case DocumentObjectType.Field:
            case DocumentObjectType.FieldMark:
            case DocumentObjectType.TextFormField:
            case DocumentObjectType.DropDownFormField:
            case DocumentObjectType.BookmarkStart:
            case DocumentObjectType.BookmarkEnd:
            case DocumentObjectType.Shape:
            case DocumentObjectType.ShapeGroup:
            case DocumentObjectType.Comment:
            case DocumentObjectType.Footnote:
            case DocumentObjectType.SubDocument:
            case DocumentObjectType.CommentMark:
            case DocumentObjectType.SmartTag:
            case DocumentObjectType.OfficeMath:
                return true;

            case DocumentObjectType.CustomXml:
                // Custom XML is inline only when its markup level is Inline.
                return ((CellInfo)docObject).__n6b86b273ff34fce19d6b804e() == WelriTec.Documents.Markup.MarkupLevel.Inline;

            default:
                return false;
        }
    }

    /// <summary>
    /// Moves the kept objects into the current paragraph or the paragraph last added.
    /// </summary>
    private void AppendAftertreatmentObjects()
    {
        if (aftertreatmentObjects.Count == 0)
            return;

        // The target is the cursor when it is a paragraph, otherwise its last child. When neither
        // is a paragraph, the objects stay kept for a later cursor change.
        WelriTec.DocumentObject target = this.currentObj.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph
            ? this.currentObj
            : this.currentObj.LastChild;

        Paragraph paragraph = target as Paragraph;
        if (paragraph == null)
            return;

        // Kept objects are appended in the order they arrived, and the list is then emptied.
        foreach (WelriTec.DocumentObject item in aftertreatmentObjects)
            paragraph.anf(item);

        aftertreatmentObjects.Clear();
    }
    #endregion
}
