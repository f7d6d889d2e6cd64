/// <summary>
/// Builds a WelriTec document tree from a stream of IDocumentWriter callbacks, keeping a cursor
/// (current) on the open container and moving it down with AddAndEnter or Enter and up with Exit,
/// so each Start call must be matched by its End call in nesting order. Fields, comment marks,
/// shapes and field separator data are kept on stacks so that a later End call can pair with what
/// an earlier call opened; EndField uses the pending shapes to turn finished embed or link fields
/// into OLE objects. Tables are built row by row: EndRow assigns cell formats and revisions, and
/// EndTable applies style, paddings and grid offsets and splits the table where consecutive rows
/// stop matching. Non-inline markers are queued and flushed into the next paragraph the cursor
/// reaches, and picture bullets are collected in a static map shared by all instances and cleared
/// in EndDocument.
/// </summary>
internal class DocumentBuilder : IDocumentWriter
{
    private readonly WelriTec.Document document;

    /// <summary>
    /// Shared loading state; it supplies the style name and index maps used for style and list
    /// lookups, and its Context2 is called back to write a field separator for page-number fields.
    /// </summary>
    private DocumentContext5 context;

    /// <summary>
    /// The container that new children are added to; it starts at the document and is moved only by
    /// AddAndEnter, Enter, Exit and the few callbacks that assign it directly.
    /// </summary>
    private WelriTec.DocumentObject current;

    /// <summary>
    /// Holds the container that was current before StartTextBox entered a shape, so EndTextBox can
    /// return to it; only one parent is held at a time.
    /// </summary>
    private WelriTec.DocumentObject shapeParent;

    /// <summary>
    /// Set while an OLE shape is open; while it is set, EndParagraph does nothing and
    /// StartParagraph is skipped inside a paragraph that has pending shapes, so the OLE content
    /// does not open or close paragraphs of its own.
    /// </summary>
    private global::ShapeObject oleShape;

    /// <summary>
    /// Decides which custom XML nodes are entered or left by the builder and finishes table
    /// structure work at EndDocument.
    /// </summary>
    private readonly DocumentWalker markupTracker;

    private readonly DocumentLoadOptions loadOptions;

    /// <summary>
    /// Static, so every builder shares the same picture bullets; keys are the decimal insertion
    /// order ("0", "1", ...), and EndDocument clears the map.
    /// </summary>
    private static System.Collections.Generic.Dictionary<string, WelriTec.Fields.DocPicture> pictureBullets;

    /// <summary>
    /// Open fields, innermost on top; StartField pushes, EndField pops, and WriteText,
    /// WriteFormField and WriteFieldSeparator read the top without popping.
    /// </summary>
    private readonly System.Collections.Stack fieldStack = new System.Collections.Stack();

    /// <summary>
    /// Separator data pushed only for embed and link fields and popped in EndField when the field
    /// is turned into an OLE object.
    /// </summary>
    private System.Collections.Generic.Stack<CustomProperties2> separatorStack = new System.Collections.Generic.Stack<CustomProperties2>();

    /// <summary>
    /// Shapes written since the last paragraph end; EndField pops one for OLE conversion, and
    /// EndParagraph clears what is left.
    /// </summary>
    private System.Collections.Generic.Stack<global::ShapeObject> pendingShapes = new System.Collections.Generic.Stack<global::ShapeObject>();

    /// <summary>
    /// Comment start and end marks in the order written; StartComment pops the last two to attach
    /// them to the comment with the same id.
    /// </summary>
    private System.Collections.Generic.Stack<WelriTec.Documents.CommentMark> commentMarks = new System.Collections.Generic.Stack<WelriTec.Documents.CommentMark>();

    /// <summary>
    /// Tracks which part of the innermost field is being read; WriteText appends to the field code
    /// only while this is Begin.
    /// </summary>
    private WelriTec.Documents.FieldCharType fieldCharType = WelriTec.Documents.FieldCharType.Unknown;

    /// <summary>
    /// Markers that are not inline, waiting for a paragraph; see FlushPendingObjects.
    /// </summary>
    private readonly System.Collections.ArrayList pendingObjects = new System.Collections.ArrayList();

    /// <summary>
    /// Starts the cursor at the document itself, so the first Start call adds its container
    /// directly under the document.
    /// </summary>
    internal DocumentBuilder(WelriTec.Document document, DocumentLoadOptions loadOptions, DocumentContext5 context)
    {
        this.context = context;
        this.document = document;
        current = document;
        markupTracker = new DocumentWalker();
        this.loadOptions = loadOptions;
    }

    void IDocumentWriter.StartDocument()
    {
        // Runs before any content is written, so paragraph styles are updated before paragraphs
        // pick them up in EndParagraph.
        ParagraphFormatUpdater.ApplyToParagraphStyles(document.Styles, false);
    }

    void IDocumentWriter.EndDocument(bool completed)
    {
        // Table structure is processed after the whole tree exists, then the shared picture bullet
        // map is emptied so the next load starts its keys from "0" again.
        markupTracker.ProcessTableStructure();
        pictureBullets.Clear();
    }

    void IDocumentWriter.StartSection(SectionProperties properties)
    {
        WelriTec.Section section = new WelriTec.Section(document);
        section.ApplyProperties(properties);
        // When the section properties carry a revision, the old properties are applied to the
        // section too, after the new ones.
        if (properties.IsChangedFormat)
        {
            (properties.FormatRevision.GetOldFormat() as SectionProperties).ApplyTo(section);
        }

        // The section is added under the document and becomes current, so StartBody and
        // StartHeaderFooter find it.
        AddAndEnter(section);
    }

    void IDocumentWriter.EndSection()
    {
        // Only a section may be closed here; leaving a body or header open throws instead of
        // moving the cursor.
        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Section)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 9));
        }

        Exit();
    }

    void IDocumentWriter.StartBody()
    {
        // A body is entered but not added, because the section already owns it; outside a section
        // the call is ignored.
        if (current is WelriTec.Section)
        {
            Enter((current as WelriTec.Section).Body);
        }
    }

    void IDocumentWriter.EndBody()
    {
        // Closes any table left open in the body first, so the following Exit leaves the body and
        // returns to the section.
        CloseContainer(WelriTec.Documents.DocumentObjectType.Body);
        Exit();
    }

    void IDocumentWriter.StartHeaderFooter(WelriTec.Documents.HeaderFooterType type)
    {
        // Headers and footers belong to a section; outside one the call is ignored, and a type not
        // listed in the switch also leaves the cursor where it is.
        if (!(current is WelriTec.Section))
        {
            return;
        }

        WelriTec.Section section = current as WelriTec.Section;
        switch (type)
        {
            case WelriTec.Documents.HeaderFooterType.HeaderEven:
                Enter(section.HeadersFooters.EvenHeader);
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderOdd:
                Enter(section.HeadersFooters.OddHeader);
                break;
            case WelriTec.Documents.HeaderFooterType.FooterEven:
                Enter(section.HeadersFooters.EvenFooter);
                break;
            case WelriTec.Documents.HeaderFooterType.FooterOdd:
                Enter(section.HeadersFooters.OddFooter);
                break;
            case WelriTec.Documents.HeaderFooterType.HeaderFirstPage:
                Enter(section.HeadersFooters.FirstPageHeader);
                break;
            case WelriTec.Documents.HeaderFooterType.FooterFirstPage:
                Enter(section.HeadersFooters.FirstPageFooter);
                break;
        }
    }

    void IDocumentWriter.EndHeaderFooter()
    {
        // An empty trailing paragraph is removed before leaving the header or footer.
        CloseContainer(WelriTec.Documents.DocumentObjectType.HeaderFooter);
        Exit();
    }

    /// <summary>
    /// Brings the cursor back to a container of the given type when a table was left open in it.
    /// When the cursor is already on that type, or inside a text box, nothing is exited and the
    /// caller does its own Exit; for header/footer and shape the empty last paragraph is dropped.
    /// An open cell means its row was unfinished: the cursor leaves cell and row, the row is
    /// removed, the rest of the table is split by SplitTableOnRowChanges and the table is left. An
    /// open row is likewise removed, and an open table is simply left. Anything else throws.
    /// </summary>
    private void CloseContainer(WelriTec.Documents.DocumentObjectType type)
    {
        if (current.DocumentObjectType == type || current.Owner is WelriTec.Fields.TextBox)
        {
            if (type == WelriTec.Documents.DocumentObjectType.HeaderFooter || type == WelriTec.Documents.DocumentObjectType.Shape)
            {
                RemoveEmptyLastParagraph(current);
            }

            return;
        }

        if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell)
        {
            Exit();
            WelriTec.TableRow row = (WelriTec.TableRow)current;
            Exit();
            row.RemoveSelf();
            WelriTec.Table table = (WelriTec.Table)current;
            SplitTableOnRowChanges(table);
            Exit();
            return;
        }

        if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow)
        {
            WelriTec.TableRow row = (WelriTec.TableRow)current;
            Exit();
            row.RemoveSelf();
            Exit();
            return;
        }

        if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
        {
            Exit();
            return;
        }

        throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 19));
    }

    void IDocumentWriter.StartNoteSeparator(WelriTec.FootnoteSeparatorType type)
    {
        // Separators may start only at document level; the separator is registered with the
        // document first and becomes current without being added as a child.
        if (current != document)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 18));
        }

        FootnoteSeparatorParagraph separator = new FootnoteSeparatorParagraph(document, type);
        document.FootnoteSeparators.SetSeparator(type, separator);
        current = separator;
    }

    void IDocumentWriter.EndNoteSeparator()
    {
        RemoveEmptyLastParagraph(current);
        // The cursor goes straight back to the document, matching the check in StartNoteSeparator.
        current = document;
    }

    /// <summary>
    /// Drops the last child only when it is a paragraph without children, so trailing text or an
    /// empty container of another kind stays.
    /// </summary>
    private static void RemoveEmptyLastParagraph(WelriTec.DocumentObject container)
    {
        WelriTec.DocumentObject last = container.LastChild;
        if (last is WelriTec.Documents.Paragraph && !((WelriTec.Documents.Paragraph)last).HasChildElements)
        {
            last.RemoveSelf();
        }
    }

    void IDocumentWriter.StartParagraph()
    {
        // Inside an OLE shape, once a shape is pending in the current paragraph, further paragraph
        // starts are ignored; EndParagraph returns early for the same case.
        if (oleShape != null && pendingShapes.Count > 0 && current is WelriTec.Documents.Paragraph)
        {
            return;
        }

        // Footnote content goes into the footnote's text body, which is entered without being
        // added; EndFootnote exits that body before the footnote itself.
        if (current is WelriTec.Fields.Footnote)
        {
            WelriTec.Documents.Paragraph footnoteParagraph = new WelriTec.Documents.Paragraph(document);
            Enter((current as WelriTec.Fields.Footnote).TextBody);
            AddAndEnter(footnoteParagraph);
            return;
        }

        if (current is FootnoteSeparatorParagraph)
        {
            FootnoteSeparatorParagraph separator = current as FootnoteSeparatorParagraph;
            WelriTec.Documents.Paragraph separatorParagraph = new WelriTec.Documents.Paragraph(document);
            // The separator's body is created on first use and reused for later paragraphs of the
            // same separator.
            if (separator.OwnerBody() == null)
            {
                separator.OwnerBody(new WelriTec.Body(document, current));
            }

            ((WelriTec.OwnerHolder)separatorParagraph).SetOwner(separator.OwnerBody());
            Enter(separatorParagraph);
            return;
        }

        if (current is WelriTec.Fields.Comment)
        {
            WelriTec.Documents.Paragraph commentParagraph = new WelriTec.Documents.Paragraph(document);
            // As for footnotes, comment paragraphs go into the comment's body; EndParagraph exits
            // the body again when it finds the comment as its owner.
            Enter((current as WelriTec.Fields.Comment).Body);
            AddAndEnter(commentParagraph);
            return;
        }

        AddAndEnter(new WelriTec.Documents.Paragraph(document));
    }

    /// <summary>
    /// Closes the paragraph that StartParagraph opened: closes nested smart tags and custom XML,
    /// then applies the paragraph format, style, list settings, break format and layout defaults,
    /// and leaves. It throws if, after those closes, the cursor is not on a paragraph.
    /// </summary>
    void IDocumentWriter.EndParagraph(WelriTec.Formatting.ParagraphFormat format, WelriTec.Formatting.CharacterFormat breakFormat)
    {
        if (oleShape != null)
        {
            return;
        }

        // Smart tags and custom XML left open inside the paragraph are closed first, so the
        // paragraph check below sees the paragraph itself.
        while (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.SmartTag)
        {
            EndSmartTag();
        }

        while (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
        {
            EndCustomXml();
        }

        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Paragraph)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 13));
        }

        WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)current;
        paragraph.Format = format;
        // When key 10010 is present the old format from the revision is owned by the paragraph,
        // and a list format revision is built with the same author and time.
        if (format.HasKey(10010))
        {
            ((WelriTec.OwnerHolder)format.FormatRevision.GetOldFormat()).SetOwner(paragraph);
            paragraph.ListFormat.FormatRevision = new FormatRevision2(new WelriTec.Formatting.ListFormat((WelriTec.Interface.IParagraph)paragraph), format.FormatRevision.GetAuthor(), format.FormatRevision.GetDateTime());
            paragraph.ListFormat.IsChangedFormat = true;
        }

        // Style is applied before the list format, so list settings set by ApplyListFormat come
        // after what the style brings.
        ApplyParagraphStyle(paragraph, format);
        ApplyListFormat(paragraph, format);
        paragraph.BreakCharacterFormat.ImportFormat(breakFormat);
        ParagraphFormatUpdater.ApplyLayoutDefaults(paragraph.Format);
        Exit();
        // After leaving a comment paragraph the cursor sits on the comment's body; one more Exit
        // returns to the comment, matching StartParagraph.
        if (current.Owner is WelriTec.Fields.Comment)
        {
            Exit();
        }

        // Shapes written in this paragraph can no longer be paired with an embed or link field
        // once it ends.
        if (pendingShapes.Count > 0)
        {
            pendingShapes.Clear();
        }
    }

    /// <summary>
    /// Sets the paragraph's style from the int stored under key 1000, and applies the base of the
    /// old style to the revision's old format. The int is turned back into a name by a linear scan
    /// of the context's name-to-index map, taking the first name whose index matches; the style is
    /// set only if the document knows that name and it resolves to a paragraph style.
    /// </summary>
    private void ApplyParagraphStyle(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
    {
        if (paragraph == null)
        {
            return;
        }

        if (format.GetPropertyValue(1000) != null)
        {
            int styleId = (int)format.GetPropertyValue(1000);
            // Stays string.Empty when no entry in the map has this index.
            string styleName = string.Empty;
            foreach (System.Collections.Generic.KeyValuePair<string, int> entry in context.StyleIndexByName())
            {
                if (entry.Value == styleId)
                {
                    styleName = entry.Key;
                    break;
                }
            }

            if (document.StyleNameIds.ContainsValue(styleName))
            {
                WelriTec.Interface.IParagraphStyle style = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
                if (style != null)
                {
                    paragraph.SetStyle(style);
                }
            }
        }

        // Without a revision, or when the old format has no style under key 1000, only the current
        // style is applied.
        if (format.FormatRevision == null || format.FormatRevision.GetOldFormat().GetPropertyValue(1000) == null)
        {
            return;
        }

        int oldStyleId = (int)format.FormatRevision.GetOldFormat().GetPropertyValue(1000);
        string oldStyleName = string.Empty;
        foreach (System.Collections.Generic.KeyValuePair<string, int> entry in context.StyleIndexByName())
        {
            if (entry.Value == oldStyleId)
            {
                oldStyleName = entry.Key;
                break;
            }
        }

        if (!document.StyleNameIds.ContainsValue(oldStyleName))
        {
            return;
        }

        WelriTec.Interface.IParagraphStyle oldStyle = document.Styles.FindByName(oldStyleName, WelriTec.Documents.StyleType.ParagraphStyle) as WelriTec.Interface.IParagraphStyle;
        if (oldStyle != null)
        {
            // The old style's paragraph format becomes the base of the old format, so unset old
            // values resolve through the old style.
            format.FormatRevision.GetOldFormat().ApplyBase(oldStyle.ParagraphFormat);
        }
    }

    /// <summary>
    /// Reads the list id (key 1120) and level (key 1110) from the format and, when the format is
    /// changed, from the revision's old format, then applies both sets with ApplyList. Ids default
    /// to -1, which ApplyList ignores, and levels default to null, which leaves the level
    /// untouched.
    /// </summary>
    private void ApplyListFormat(WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.ParagraphFormat format)
    {
        if (paragraph == null)
        {
            return;
        }

        int listId = -1;
        int oldListId = -1;
        object level = null;
        object oldLevel = null;
        if (format.HasPropertyValue(1120))
        {
            listId = (int)format.GetPropertyValue(1120);
        }

        if (format.IsChangedFormat && format.FormatRevision.GetOldFormat().HasPropertyValue(1120))
        {
            oldListId = (int)format.FormatRevision.GetOldFormat().GetPropertyValue(1120);
        }

        if (format.HasPropertyValue(1110))
        {
            level = format.GetPropertyValue(1110);
        }

        if (format.IsChangedFormat && format.FormatRevision.GetOldFormat().HasPropertyValue(1110))
        {
            oldLevel = format.FormatRevision.GetOldFormat().GetPropertyValue(1110);
        }

        ApplyList(paragraph.ListFormat, listId, level);
        if (format.IsChangedFormat)
        {
            // The old values are applied to the list format revision created in EndParagraph when
            // key 10010 was present.
            ApplyList(paragraph.ListFormat.FormatRevision.GetOldFormat() as WelriTec.Formatting.ListFormat, oldListId, oldLevel);
        }
    }

    /// <summary>
    /// List id 0 marks the paragraph as explicitly not in a list. Negative ids and ids with no list
    /// style name are ignored. Otherwise the level is set, capped at 8 (for example 11 becomes 8),
    /// the list style is found by name and applied, and the name the context maps to this id
    /// becomes LFOStyleName.
    /// </summary>
    private void ApplyList(WelriTec.Formatting.ListFormat listFormat, int listId, object level)
    {
        if (listId == 0)
        {
            listFormat.IsEmptyList = true;
            return;
        }

        if (listId <= 0 || !document.ListStyles.ListStyleNames.ContainsKey(listId.ToString()))
        {
            return;
        }

        if (level != null)
        {
            int levelNumber = (int)level;
            if (levelNumber > 8)
            {
                levelNumber = 8;
            }

            listFormat.ListLevelNumber = levelNumber;
        }

        string styleName = document.ListStyles.ListStyleNames[listId.ToString()];
        WelriTec.Documents.ListStyle listStyle = document.ListStyles.FindByName(styleName);
        if (listStyle == null)
        {
            return;
        }

        // ListStyleNames is used in both directions here: the base style name is looked up as a
        // key, and its value is looked up again to get the name that is finally applied.
        if (!string.IsNullOrEmpty(listStyle.BaseListStyleName) && document.ListStyles.ListStyleNames.ContainsKey(listStyle.BaseListStyleName))
        {
            string baseKey = document.ListStyles.ListStyleNames[listStyle.BaseListStyleName];
            if (document.ListStyles.ListStyleNames.ContainsKey(baseKey))
            {
                styleName = document.ListStyles.ListStyleNames[baseKey];
            }
        }

        // When no base mapping applies, the style's own name from ListStyleNames is applied.
        if (styleName != null)
        {
            listFormat.ApplyStyle(styleName);
        }

        if (context.NameByStyleIndex().ContainsKey(listId))
        {
            listFormat.LFOStyleName = context.NameByStyleIndex()[listId];
        }
    }

    /// <summary>
    /// Takes the style index under key 4005 of the first row only, maps it back to a name through
    /// the same first-match scan as ApplyParagraphStyle, and sets the table style when the document
    /// knows the name and it resolves to a table style.
    /// </summary>
    private void ApplyTableStyle(WelriTec.Table table)
    {
        if (table.FirstRow == null || table.FirstRow.RowFormat.GetPropertyValue(4005) == null)
        {
            return;
        }

        int styleId = (int)table.FirstRow.RowFormat.GetPropertyValue(4005);
        string styleName = string.Empty;
        foreach (System.Collections.Generic.KeyValuePair<string, int> entry in context.StyleIndexByName())
        {
            if (entry.Value == styleId)
            {
                styleName = entry.Key;
                break;
            }
        }

        if (!document.StyleNameIds.ContainsValue(styleName))
        {
            return;
        }

        TableStyle2 style = document.Styles.FindByName(styleName, WelriTec.Documents.StyleType.TableStyle) as TableStyle2;
        if (style != null)
        {
            table.SetTableStyle(style);
        }
    }

    /// <summary>
    /// Adds text to the current container or, while a field is open, to that field's code or
    /// result. A single vertical tab or carriage return becomes a line break whose clear type comes
    /// from format key 45 (carriage return also sets IsCrBreak), form feed becomes a page break and
    /// U+000E a column break; other text becomes a text range.
    /// </summary>
    void IDocumentWriter.WriteText(string text, WelriTec.Formatting.CharacterFormat format)
    {
        WelriTec.Break lineBreak = null;
        if (text.Length == 1)
        {
            switch (text[0])
            {
                case '\u000B':
                case '\r':
                    lineBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.LineBreak);
                    lineBreak.TextRange.Text = WelriTec.BookmarkStart.b("", 15);
                    lineBreak.ClearType = (WelriTec.Documents.LineBreakClear)format.GetIntValue(45);
                    if (text[0] == '\r')
                    {
                        lineBreak.IsCrBreak = true;
                    }

                    break;
                case '\u000C':
                    lineBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.PageBreak);
                    break;
                case '\u000E':
                    lineBreak = new WelriTec.Break(document, WelriTec.Documents.BreakType.ColumnBreak);
                    break;
            }

            if (lineBreak != null)
            {
                lineBreak.TextRange.CharacterFormat.ImportFormat(format);
            }
        }

        // Only the innermost field is considered, and only when the top of the field stack is a
        // Field.
        if (fieldStack.Count > 0 && fieldStack.Peek() is WelriTec.Fields.Field)
        {
            WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
            int fieldIndex = -1;
            // The index is looked up only when the field has no next sibling, so fieldIndex stays
            // -1 once anything follows the field.
            if (field.NextSibling == null)
            {
                fieldIndex = current.ChildObjects.IndexOf(field);
            }

            // Non-merge fields take the text into their code only while the field is still the
            // last child and the state is Begin, and only if the format matches, the code is still
            // empty or the field is a form field; otherwise the text falls through and is added as
            // ordinary content.
            if (field.Type != WelriTec.FieldType.FieldMergeField
                && fieldIndex > -1
                && fieldIndex == current.ChildObjects.Count - 1
                && fieldCharType == WelriTec.Documents.FieldCharType.Begin
                && ((format != null && field.CharacterFormat.IsSameAs(format))
                    || string.IsNullOrEmpty(field.Code)
                    || field.Type == WelriTec.FieldType.FieldFormCheckBox
                    || field.Type == WelriTec.FieldType.FieldFormTextInput
                    || field.Type == WelriTec.FieldType.FieldFormDropDown))
            {
                field.Code += text;
                ((WelriTec.Formatting.FormatBase)field.CharacterFormat).CopyFrom(format);
                return;
            }

            // Merge fields never fall through: while in Begin and last, text joins the code;
            // otherwise the field's own text is the result, set with the format when it was empty
            // and appended to afterwards.
            if (field.Type == WelriTec.FieldType.FieldMergeField)
            {
                if (fieldIndex > -1 && fieldIndex == current.ChildObjects.Count - 1 && fieldCharType == WelriTec.Documents.FieldCharType.Begin)
                {
                    field.Code += text;
                    ((WelriTec.Formatting.FormatBase)field.CharacterFormat).CopyFrom(format);
                    return;
                }

                WelriTec.Fields.TextRange result = field;
                if (result.Text == string.Empty)
                {
                    result.Text = text;
                    result.ApplyCharacterFormat(format);
                    return;
                }

                result.Text += text;
                return;
            }
        }

        if (lineBreak != null)
        {
            current.AddChild(lineBreak);
        }
        else
        {
            current.AddChild(new WelriTec.Fields.TextRange(document, text, format));
        }
    }

    void IDocumentWriter.WriteChar(char character, WelriTec.Formatting.CharacterFormat format)
    {
        // A NUL character becomes a page field; any other character is added as its own text
        // range.
        if (!TryWriteSpecialChar(character, format))
        {
            current.AddChild(new WelriTec.Fields.TextRange(document, character.ToString(), format));
        }
    }

    void IDocumentWriter.WriteSymbol(FormatState symbolData, WelriTec.Formatting.CharacterFormat format)
    {
        WelriTec.Fields.Symbol symbol = new WelriTec.Fields.Symbol(document);
        // The symbol value is split into its two lowest bytes in machine byte order; on a
        // little-endian machine a value of 0xF0B7 gives CharacterCode 0xB7 and CharCodeExt 0xF0.
        byte[] codeBytes = System.BitConverter.GetBytes(symbolData.Symbol);
        symbol.CharacterCode = codeBytes[0];
        symbol.CharCodeExt = codeBytes[1];
        symbol.FontName = symbolData.Content;
        symbol.CharacterFormat.ImportFormat(format);
        current.AddChild(symbol);
    }

    /// <summary>
    /// Returns false for every character except NUL; for NUL it appends the objects built by
    /// FieldBuilder.CreatePageField and returns true.
    /// </summary>
    private bool TryWriteSpecialChar(char character, WelriTec.Formatting.CharacterFormat format)
    {
        if (character != '\0')
        {
            return false;
        }

        WelriTec.DocumentObject[] pageField = FieldBuilder.CreatePageField(document, format);
        for (int i = 0; i < pageField.Length; i++)
        {
            current.AddChild(pageField[i]);
        }

        return true;
    }

    /// <summary>
    /// Fills the form field that StartField pushed, cast to the type given by the attributes, by
    /// copying attribute values onto field properties as the assignments below show.
    /// </summary>
    void IDocumentWriter.WriteFormField(FormFieldAttributes attributes, WelriTec.Formatting.CharacterFormat format)
    {
        switch (attributes.Kind)
        {
            case WelriTec.Documents.FormFieldType.TextInput:
                WelriTec.Fields.TextFormField textField = fieldStack.Peek() as WelriTec.Fields.TextFormField;
                textField.Name = attributes.HelpText;
                textField.ApplyCharacterFormat(format);
                textField.DefaultText = attributes.DefaultText;
                textField.MaximumLength = attributes.MaxLength;
                textField.StringFormat = attributes.Format;
                textField.TextFieldType = attributes.TextType;
                break;
            case WelriTec.Documents.FormFieldType.CheckBox:
                WelriTec.Fields.CheckBoxFormField checkBox = fieldStack.Peek() as WelriTec.Fields.CheckBoxFormField;
                checkBox.Name = attributes.HelpText;
                checkBox.ApplyCharacterFormat(format);
                checkBox.CalculateOnExit = attributes.Locked;
                // The width is halved and truncated, so a width of 21 gives a box size of 10.
                checkBox.CheckBoxSize = (int)(attributes.Width / 2f);
                checkBox.SizeType = !attributes.AutoSize ? WelriTec.Documents.CheckBoxSizeType.Exactly : WelriTec.Documents.CheckBoxSizeType.Auto;
                checkBox.Checked = attributes.Visible;
                checkBox.DefaultCheckBoxValue = attributes.Required;
                break;
            case WelriTec.Documents.FormFieldType.DropDown:
                WelriTec.Fields.DropDownFormField dropDown = fieldStack.Peek() as WelriTec.Fields.DropDownFormField;
                dropDown.Name = attributes.HelpText;
                dropDown.ApplyCharacterFormat(format);
                dropDown.DefaultDropDownValue = attributes.ResultIndex;
                attributes.DropDownItems.CopyTo(dropDown.DropDownItems);
                dropDown.DropDownSelectedIndex = attributes.Spacing;
                break;
        }
    }

    /// <summary>
    /// Creates the field class matching the type (plain Field for all other types), adds it to the
    /// current container and pushes it, so later WriteText calls build its code until
    /// WriteFieldSeparator.
    /// </summary>
    void IDocumentWriter.StartField(WelriTec.Formatting.CharacterFormat format, WelriTec.FieldType type)
    {
        WelriTec.Fields.Field field;
        switch (type)
        {
            case WelriTec.FieldType.FieldIf:
                field = new WelriTec.Fields.IfField(document);
                break;
            case WelriTec.FieldType.FieldMergeField:
                field = new WelriTec.Fields.MergeField(document);
                break;
            case WelriTec.FieldType.FieldFormTextInput:
                field = new WelriTec.Fields.TextFormField(document);
                break;
            case WelriTec.FieldType.FieldFormCheckBox:
                field = new WelriTec.Fields.CheckBoxFormField(document);
                break;
            case WelriTec.FieldType.FieldFormDropDown:
                field = new WelriTec.Fields.DropDownFormField(document);
                break;
            default:
                field = new WelriTec.Fields.Field(document);
                break;
        }

        fieldCharType = WelriTec.Documents.FieldCharType.Begin;
        field.Type = type;
        field.ApplyCharacterFormat(format);
        current.AddChild(field);
        // A TOC field marks its paragraph; the cast assumes the current container is a paragraph.
        if (type == WelriTec.FieldType.FieldTOC)
        {
            (current as WelriTec.Documents.Paragraph).IsTOCPara = true;
        }

        fieldStack.Push(field);
    }

    /// <summary>
    /// Ends the field code of the innermost field and starts its result. Embed and link fields keep
    /// their separator data for EndField. A TOC field is replaced: the field and everything after
    /// it in the current container is removed, a TableOfContent is added in its place and its field
    /// takes the field's place on the stack. Merge fields get no separator mark.
    /// </summary>
    void IDocumentWriter.WriteFieldSeparator(WelriTec.Formatting.CharacterFormat format, CustomProperties2 separatorData)
    {
        WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
        if (field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink)
        {
            separatorStack.Push(separatorData);
        }

        field.UpdateFieldCode(field.Code);
        if (field.Type != WelriTec.FieldType.FieldMergeField)
        {
            if (field.Type == WelriTec.FieldType.FieldTOC)
            {
                string switches = field.FormattingString;
                WelriTec.Fields.TableOfContent toc = new WelriTec.Fields.TableOfContent((WelriTec.Interface.IDocument)current.Document, switches);
                int fieldIndex = current.ChildObjects.IndexOf(field);
                int count = current.ChildObjects.Count;
                // Removing at the same index count minus fieldIndex times deletes the field and
                // every following sibling; for index 2 of 5 children, children 2, 3 and 4 go.
                for (int i = fieldIndex; i < count; i++)
                {
                    current.ChildObjects.RemoveAt(fieldIndex);
                }

                fieldStack.Pop();
                fieldStack.Push(toc.TOCField);
                toc.TOCField.CharacterFormat.ImportFormat(field.CharacterFormat);
                field = toc.TOCField;
                current.Document.TOC = toc;
                current.AddChild(toc);
            }

            WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, format, WelriTec.Documents.FieldMarkType.FieldSeparator);
            current.AddChild(separator);
            field.Separator = separator;
        }

        fieldCharType = WelriTec.Documents.FieldCharType.Seperate;
    }

    /// <summary>
    /// Closes the innermost field; does nothing when no field is open. Ruby fields become a
    /// RubyText built from the code. Other fields get their type from the code when it parses, an
    /// empty result when a page or page-count field has none, an end mark (not for merge fields),
    /// then may turn into an OLE object or have their shape pulled out.
    /// </summary>
    void IDocumentWriter.EndField(WelriTec.Formatting.CharacterFormat format, bool isLocked, bool isDirty)
    {
        if (fieldStack.Count == 0)
        {
            return;
        }

        WelriTec.Fields.Field field = fieldStack.Peek() as WelriTec.Fields.Field;
        if (field.IsRuby)
        {
            RubyText ruby = new RubyText((WelriTec.Interface.IDocument)current.Document);
            ruby.ParseRubyText(field.Code);
            // When the last child is a ruby field, it is removed and replaced by the RubyText.
            if (current.LastChild is WelriTec.Fields.Field && (current.LastChild as WelriTec.Fields.Field).IsRuby)
            {
                current.ChildObjects.Remove(current.LastChild);
            }

            current.AddChild(ruby);
            ruby.ApplyCharacterFormat(format);
            fieldStack.Pop();
            return;
        }

        field.IsLocked = isLocked;
        field.IsDirty = isDirty;
        WelriTec.FieldType parsedType = FieldTypeNames.Parse(field.Code);
        if (parsedType != WelriTec.FieldType.FieldUnknown)
        {
            field.Type = parsedType;
        }

        // A page or page-count field that is still the last child has no result, so a separator
        // and an empty text range with the field's format are added before the end mark.
        if ((field.Type == WelriTec.FieldType.FieldNumPages || field.Type == WelriTec.FieldType.FieldPage)
            && current.ChildObjects.Count > 0
            && current.LastChild == field)
        {
            context.Context2().WriteFieldSeparator(format, (CustomProperties2)null);
            WelriTec.Fields.TextRange emptyResult = new WelriTec.Fields.TextRange(current.Document);
            emptyResult.Text = string.Empty;
            emptyResult.ApplyCharacterFormat(field.CharacterFormat);
            current.AddChild(emptyResult);
        }

        if (field.Type != WelriTec.FieldType.FieldMergeField)
        {
            WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document, format, WelriTec.Documents.FieldMarkType.FieldEnd);
            current.AddChild(end);
            field.End = end;
        }

        field.UpdateFieldCode(field.Code);
        if (field.Type == WelriTec.FieldType.FieldDate || field.Type == WelriTec.FieldType.FieldTime)
        {
            field.ParseDateFormat();
        }

        // The field is popped before the OLE and shape steps, which operate on the field object
        // directly.
        fieldStack.Pop();
        fieldCharType = WelriTec.Documents.FieldCharType.End;
        // An embed or link field with a shape written since the paragraph began is replaced by an
        // OLE object built from that shape and the separator data, if any was pushed.
        if ((field.Type == WelriTec.FieldType.FieldEmbed || field.Type == WelriTec.FieldType.FieldLink) && pendingShapes.Count > 0)
        {
            CustomProperties2 separatorData = null;
            if (separatorStack.Count > 0)
            {
                separatorData = separatorStack.Pop();
            }

            ConvertToOleObject(field, separatorData);
        }

        if (field.Type == WelriTec.FieldType.FieldShape)
        {
            ProcessShapeField(field);
        }
    }

    /// <summary>
    /// Moves the field's result content out in front of the field, makes a non-image shape found
    /// there inline, then removes the field and everything up to its end mark from the current
    /// container, working back from the end index.
    /// </summary>
    private void ProcessShapeField(WelriTec.Fields.Field field)
    {
        WelriTec.Fields.Shape.ShapeBase shape = ExtractFieldShape(field);
        if (shape != null && !shape.IsImage)
        {
            shape.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
        }

        int index = current.ChildObjects.IndexOf(field.End);
        int startIndex = current.ChildObjects.IndexOf(field);
        while (index >= startIndex)
        {
            current.ChildObjects.Remove(current.ChildObjects[index]);
            index--;
        }
    }

    /// <summary>
    /// Walks the siblings from after the separator up to (not including) the end mark, inserting
    /// each before the field in its paragraph; next is read first because the move changes the
    /// item's sibling. If several shapes are found, the last one is returned; null when there is
    /// none.
    /// </summary>
    private static WelriTec.Fields.Shape.ShapeBase ExtractFieldShape(WelriTec.Fields.Field field)
    {
        WelriTec.DocumentObject item = field.Separator.NextSibling as WelriTec.DocumentObject;
        WelriTec.Fields.Shape.ShapeBase shape = null;
        while (item != field.End)
        {
            WelriTec.DocumentObject next = item.NextSibling as WelriTec.DocumentObject;
            if (item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Shape || item.DocumentObjectType == WelriTec.Documents.DocumentObjectType.ShapeGroup)
            {
                shape = (WelriTec.Fields.Shape.ShapeBase)item;
            }

            field.OwnerParagraph.ChildObjects.Insert(field.OwnerParagraph.ChildObjects.IndexOf(field), item);
            item = next;
        }

        return shape;
    }

    /// <summary>
    /// Uses the open OLE shape, or pops the latest pending shape, sets it up as an OLE object for
    /// this field with embed or link type, and attaches the separator data. The field and all
    /// children up to its end mark are removed, and the OLE object, a separator mark, the OLE
    /// picture (when present) and an end mark are appended in that order.
    /// </summary>
    private void ConvertToOleObject(WelriTec.Fields.Field field, CustomProperties2 separatorData)
    {
        global::ShapeObject shape = oleShape == null ? pendingShapes.Pop() : oleShape;
        shape.SetShapeType(WelriTec.Fields.Shape.ShapeType.OleObject);
        shape.OleFormat.Field = field;
        shape.OleFormat.SetLinkType(field.Type == WelriTec.FieldType.FieldEmbed ? WelriTec.Documents.OleLinkType.Embed : WelriTec.Documents.OleLinkType.Link);
        shape.OleFormat.UpdateObjectType();
        if (separatorData != null)
        {
            shape.OleFormat.SetLinkData(separatorData.GetData());
        }

        int index = current.ChildObjects.IndexOf(field.End);
        int startIndex = current.ChildObjects.IndexOf(field);
        while (index >= startIndex)
        {
            current.ChildObjects.Remove(current.ChildObjects[index]);
            index--;
        }

        WelriTec.Fields.DocOleObject oleObject = shape.OleFormat;
        current.AddChild(oleObject);
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document);
        separator.Type = WelriTec.Documents.FieldMarkType.FieldSeparator;
        current.AddChild(separator);
        WelriTec.Fields.DocPicture picture = oleObject.OlePicture;
        if (picture != null)
        {
            current.AddChild(picture);
            picture.ApplyCharacterFormat(shape.CharacterFormat);
        }

        WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document);
        end.Type = WelriTec.Documents.FieldMarkType.FieldEnd;
        current.AddChild(end);
    }

    /// <summary>
    /// Adds a shape to the current container, with three special cases. Picture bullets are stored
    /// under the next index and attached to every list level whose PicBulletId equals that index.
    /// In a header, a shape whose name starts with a fixed prefix becomes the header's picture or
    /// text watermark instead of content. Images with image data are added as their picture. Every
    /// shape that reaches the end is pushed onto pendingShapes.
    /// </summary>
    void IDocumentWriter.WriteShape(WelriTec.Fields.Shape.ShapeBase shape)
    {
        if (!shape.IsGroup && shape.IsPictureBullet)
        {
            WelriTec.Fields.DocPicture bulletPicture = ((global::ShapeObject)shape).ImageData;
            // The key is the count before adding, so after the add Count - 1 is this picture's
            // index; the third bullet gets key "2" and is matched by PicBulletId 2.
            pictureBullets.Add(pictureBullets.Keys.Count.ToString(), bulletPicture);
            foreach (WelriTec.Documents.ListStyle listStyle in document.ListStyles)
            {
                int levelCount = listStyle.Levels.Count;
                for (int i = 0; i < levelCount; i++)
                {
                    WelriTec.Documents.ListLevel level = listStyle.Levels[i];
                    if (level.PicBulletId == pictureBullets.Count - 1)
                    {
                        level.PicBullet = pictureBullets[(pictureBullets.Count - 1).ToString()];
                    }
                }
            }

            return;
        }

        WelriTec.HeaderFooter headerFooter = current.GetOwnerHeaderFooter();
        bool inHeader = headerFooter != null
            && (headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderEven
                || headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderFirstPage
                || headerFooter.Type == WelriTec.Documents.HeaderFooterType.HeaderOdd);
        if ((shape.ShapeType == WelriTec.Fields.Shape.ShapeType.Image
                || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.NonPrimitive
                || shape.ShapeType == WelriTec.Fields.Shape.ShapeType.CustomShape)
            && (shape as global::ShapeObject).HasImage)
        {
            // WriteWatermark is set only when the document has no watermark of its own; the
            // watermark is assigned either way.
            if (inHeader && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 6)))
            {
                if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
                {
                    headerFooter.WriteWatermark = true;
                }

                headerFooter.Watermark = (shape as global::ShapeObject).CreatePictureWatermark();
                return;
            }

            ((WelriTec.OwnerHolder)shape).SetOwner(current);
            WelriTec.Fields.DocPicture picture = (shape as global::ShapeObject).ImageData;
            picture.CharacterFormat.ImportFormat(shape.CharacterFormat);
            picture.IsShape = true;
            current.AddChild(picture);
        }
        else
        {
            // A plain-text shape in a header becomes a text watermark only when it also has shape
            // property 192 and the name prefix.
            if (inHeader
                && shape.ShapeType == WelriTec.Fields.Shape.ShapeType.TextPlainText
                && shape.ShapePr.HasPropertyValue(192)
                && shape.Name.StartsWith(WelriTec.BookmarkStart.b("", 6)))
            {
                if (document.Watermark.Type == WelriTec.Documents.WatermarkType.NoWatermark)
                {
                    headerFooter.WriteWatermark = true;
                }

                headerFooter.Watermark = (shape as global::ShapeObject).CreateTextWatermark();
                return;
            }

            current.AddChild(shape);
        }

        // Pushed for both images and plain shapes, so a following embed or link field can convert
        // it in EndField.
        pendingShapes.Push(shape as global::ShapeObject);
    }

    /// <summary>
    /// An OLE-object shape already in the current container is removed instead of being entered;
    /// any other shape is entered, remembering the parent for EndTextBox. OLE shapes are also
    /// stored in oleShape.
    /// </summary>
    void IDocumentWriter.StartTextBox(global::ShapeObject shape)
    {
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject && current.ChildObjects.IndexOf(shape) > -1)
        {
            current.ChildObjects.Remove(shape);
        }
        else
        {
            shapeParent = current;
            current = shape;
        }

        if (shape.IsOle)
        {
            oleShape = shape;
        }
    }

    /// <summary>
    /// Leaves a shape entered by StartTextBox. An OLE-object shape that was removed in
    /// StartTextBox, while the cursor is not on a shape, only clears oleShape. Otherwise empty
    /// trailing paragraphs are dropped, the saved parent is restored, a text box shape with an
    /// internal text box is swapped for that text box at the same index, and an open OLE shape
    /// loses its children and becomes an image when it has no ProgId.
    /// </summary>
    void IDocumentWriter.EndTextBox(global::ShapeObject shape)
    {
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.OleObject
            && shape.Owner == null
            && oleShape != null
            && current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Shape)
        {
            oleShape = null;
            return;
        }

        CloseContainer(WelriTec.Documents.DocumentObjectType.Shape);
        current = shapeParent;
        shapeParent = null;
        if (shape.ShapeType == WelriTec.Fields.Shape.ShapeType.TextBox && shape.HasInternalTextbox)
        {
            WelriTec.Fields.TextBox textBox = shape.InternerTextbox;
            WelriTec.DocumentObject owner = shape.Owner;
            if (owner != null)
            {
                int index = owner.ChildObjects.IndexOf(shape);
                shape.RemoveSelf();
                owner.ChildObjects.Insert(index, textBox);
            }
        }

        if (oleShape == null)
        {
            return;
        }

        // Children are removed from the last index down so the remaining indices stay valid.
        for (int i = oleShape.ChildObjects.Count - 1; i >= 0; i--)
        {
            oleShape.ChildObjects[i].RemoveSelf();
        }

        if (oleShape.IsOle && !StringHelper.IsNotEmpty(oleShape.OleFormat.ProgId))
        {
            oleShape.SetShapeType(WelriTec.Fields.Shape.ShapeType.Image);
        }

        oleShape = null;
    }

    /// <summary>
    /// Adds and enters the footnote, then registers it in the document's endnote or footnote list
    /// according to its type.
    /// </summary>
    void IDocumentWriter.StartFootnote(WelriTec.FootnoteType type, bool isAutoNumbered, string customMarker, WelriTec.Formatting.CharacterFormat markerFormat)
    {
        WelriTec.Fields.Footnote footnote = new WelriTec.Fields.Footnote(document, customMarker);
        footnote.FootnoteType = type;
        footnote.IsAutoNumbered = isAutoNumbered;
        if (markerFormat != null)
        {
            footnote.MarkerCharacterFormat.ImportContainer(markerFormat);
        }

        AddAndEnter(footnote);
        if (footnote.FootnoteType == WelriTec.FootnoteType.Endnote)
        {
            document.Endnotes.Add(footnote);
            return;
        }

        document.Footnotes.Add(footnote);
    }

    void IDocumentWriter.EndFootnote()
    {
        // StartParagraph entered the footnote's body; leaving it first puts the cursor on the
        // footnote, which must then be current or the call throws.
        if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Body)
        {
            Exit();
        }

        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Footnote)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 17));
        }

        Exit();
    }

    /// <summary>
    /// Adds and enters a comment, then pairs it with marks written earlier: the top of the mark
    /// stack is used as its end mark and the next as its start mark when their ids match. Both
    /// entries are popped whether or not they match.
    /// </summary>
    void IDocumentWriter.StartComment(int commentId, string initial, string author, System.DateTime dateTime, WelriTec.Formatting.CharacterFormat format)
    {
        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
        comment.ApplyCharacterFormat(format);
        comment.Format.CommentId = commentId;
        comment.Format.Initial = initial;
        comment.Format.Author = author;
        comment.Format.DateTime = dateTime;
        AddAndEnter(comment);
        if (commentMarks.Count <= 0)
        {
            return;
        }

        WelriTec.Documents.CommentMark mark = commentMarks.Peek();
        if (mark.CommentId == comment.Format.CommentId)
        {
            comment.CommentMarkEnd = mark;
        }

        commentMarks.Pop();
        mark = commentMarks.Peek();
        if (mark.CommentId == comment.Format.CommentId)
        {
            comment.CommentMarkStart = mark;
        }

        commentMarks.Pop();
    }

    void IDocumentWriter.EndComment()
    {
        // Tables, rows and cells left open inside the comment are exited until the cursor reaches
        // the comment, which is then left.
        while (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Comment)
        {
            if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow
                || current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableCell
                || current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table)
            {
                Exit();
            }
        }

        Exit();
    }

    /// <summary>
    /// Start and end marks are pushed in the order written so that StartComment can pop the end
    /// mark first and the start mark second.
    /// </summary>
    void IDocumentWriter.WriteCommentStart(int commentId)
    {
        WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId, WelriTec.Documents.CommentMarkType.CommentStart);
        AddInlineMarker(mark);
        commentMarks.Push(mark);
    }

    void IDocumentWriter.WriteCommentEnd(int commentId)
    {
        WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, commentId, WelriTec.Documents.CommentMarkType.CommentEnd);
        AddInlineMarker(mark);
        commentMarks.Push(mark);
    }

    void IDocumentWriter.WriteBookmarkStart(string name, int flags)
    {
        // Bookmark starts whose name equals a fixed helper string are not added.
        if (name != WelriTec.BookmarkStart.b("", 7))
        {
            WelriTec.BookmarkStart bookmark = new WelriTec.BookmarkStart(document, name);
            bookmark.Flags = flags;
            AddInlineMarker(bookmark);
        }
    }

    void IDocumentWriter.WriteBookmarkEnd(string name)
    {
        // Bookmark ends are filtered against a fixed helper string in the same way.
        if (name != WelriTec.BookmarkStart.b("", 9))
        {
            AddInlineMarker(new WelriTec.BookmarkEnd(document, name));
        }
    }

    void IDocumentWriter.StartTable()
    {
        AddAndEnter(new WelriTec.Table(document));
    }

    /// <summary>
    /// Finishes the table: resolves defaults, applies the style from the first row before splitting
    /// so the original table gets it, splits on row changes, fills default paddings, folds
    /// grid-before offsets into indents, rebuilds the grid and leaves. A table with no rows is
    /// removed from its parent after the cursor has left it.
    /// </summary>
    void IDocumentWriter.EndTable()
    {
        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.Table)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 8));
        }

        WelriTec.Table table = (WelriTec.Table)current;
        table.TableFormat.ResolveDefaults();
        ApplyTableStyle(table);
        SplitTableOnRowChanges(table);
        ApplyDefaultPaddings(table);
        if (HasGridBefore(table))
        {
            NormalizeGridBefore(table);
        }

        if (table != null && table.Rows.Count > 0)
        {
            table.UpdateTableGrid();
        }

        Exit();
        if (table.Rows.Count == 0)
        {
            current.ChildObjects.Remove(table);
        }
    }

    /// <summary>
    /// True when the first row has key 5102; an empty table returns false.
    /// </summary>
    private static bool HasGridBefore(WelriTec.Table table)
    {
        if (table.Rows.Count == 0)
        {
            return false;
        }

        return table.Rows[0].RowFormat.HasPropertyValue(5102);
    }

    /// <summary>
    /// Finds the smallest key-5102 value among the rows and treats that row as the reference. Each
    /// row keeps only its surplus as GridBeforeWidth, its left indent may be set to the reference
    /// offset plus the reference left padding, and key 5102 is removed from every row. For rows at
    /// 300 and 500 with a 5.4 padding: minimum 300, indent 108 + 300 = 408, LeftIndent 20.4, and
    /// the second row gets a width of 200.
    /// </summary>
    private static void NormalizeGridBefore(WelriTec.Table table)
    {
        WelriTec.TableRow minRow = table.Rows[0];
        int minGridBefore = (int)minRow.RowFormat.GetPropertyValue(5102);
        foreach (WelriTec.TableRow row in table.Rows)
        {
            int gridBefore = (int)row.RowFormat.GetPropertyValue(5102);
            if (gridBefore < minGridBefore)
            {
                minGridBefore = gridBefore;
                minRow = row;
            }
        }

        float leftPadding;
        if (minRow.Cells[0] != null && minRow.Cells[0].CellFormat.HasKey(3090))
        {
            leftPadding = minRow.Cells[0].CellFormat.Paddings.Left;
        }
        else
        {
            leftPadding = minRow.RowFormat.Paddings.Left;
        }

        // Padding is scaled by 20, the same factor LeftIndent is scaled by below and divided back
        // by when set.
        int paddingTwips = (int)(leftPadding * 20f);
        int indent = paddingTwips + (int)minRow.RowFormat.GetPropertyValue(5102);
        foreach (WelriTec.TableRow row in table.Rows)
        {
            WelriTec.Formatting.RowFormat format = row.RowFormat;
            int gridBeforeDelta = (int)format.GetPropertyValue(5102) - minGridBefore;
            if (gridBeforeDelta != 0)
            {
                format.GridBeforeWidth.SetWidth((float)gridBeforeDelta);
            }

            int currentIndent = (int)System.Math.Round((double)(format.LeftIndent * 20f));
            // Indents change only when both the reference offset and the total indent are
            // non-zero, and only for rows without key 4340 or whose rounded indent differs from
            // the total.
            if (indent != 0 && minGridBefore != 0)
            {
                if (!format.HasPropertyValue(4340)
                    || (format.HasPropertyValue(5102) && FloatComparer.Compare((float)currentIndent, (float)indent, 0.001f) != 0))
                {
                    format.LeftIndent = indent / 20f;
                }
            }

            format.Remove(5102);
        }
    }

    /// <summary>
    /// When the first row sets left (4020) or right (4320) padding, every row lacking that key gets
    /// a padding of 5.4 on that side.
    /// </summary>
    private static void ApplyDefaultPaddings(WelriTec.Table table)
    {
        if (table.FirstRow == null)
        {
            return;
        }

        WelriTec.Formatting.RowFormat firstFormat = table.Rows[0].RowFormat;
        object leftPadding = firstFormat.GetPropertyValue(4020);
        object rightPadding = firstFormat.GetPropertyValue(4320);
        foreach (WelriTec.TableRow row in table.Rows)
        {
            WelriTec.Formatting.RowFormat format = row.RowFormat;
            if (leftPadding != null && format.GetPropertyValue(4020) == null)
            {
                format.Paddings.Left = 5.4f;
            }

            if (rightPadding != null && format.GetPropertyValue(4320) == null)
            {
                format.Paddings.Right = 5.4f;
            }
        }
    }

    /// <summary>
    /// Walks the rows and, at the first row that does not match the one before it, moves it and all
    /// rows after it into a new table placed right after the current one. The walk then restarts at
    /// the new table's first row, which always passes because previous is null, so a table whose
    /// rows change twice ends up as three tables.
    /// </summary>
    private static void SplitTableOnRowChanges(WelriTec.Table table)
    {
        WelriTec.TableRow previous = null;
        WelriTec.TableRow row = table.FirstRow;
        int index = 0;
        while (row != null)
        {
            if (previous == null || RowsMatch(previous, row))
            {
                previous = row;
                index++;
                row = index < table.Rows.Count ? table.Rows[index] : null;
            }
            else
            {
                table = SplitTableAt(row);
                previous = null;
                index = 0;
                row = table.FirstRow;
            }
        }
    }

    /// <summary>
    /// Rows match when their formats are compatible, and for non-floating rows also when their
    /// first paragraphs share a frame; a missing paragraph counts as a match.
    /// </summary>
    private static bool RowsMatch(WelriTec.TableRow first, WelriTec.TableRow second)
    {
        if (!first.RowFormat.IsCompatibleWith(second.RowFormat))
        {
            return false;
        }

        if (first.RowFormat.IsFloating)
        {
            return true;
        }

        WelriTec.Documents.Paragraph firstParagraph = (WelriTec.Documents.Paragraph)first.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
        WelriTec.Documents.Paragraph secondParagraph = (WelriTec.Documents.Paragraph)second.GetChildElements(WelriTec.Documents.DocumentObjectType.Paragraph, true)[0];
        if (firstParagraph == null || secondParagraph == null)
        {
            return true;
        }

        return firstParagraph.HasSameFrameAs(secondParagraph);
    }

    /// <summary>
    /// Inserts the new table after the old one and then an empty paragraph with hidden break
    /// formatting at the same position, so the order becomes old table, paragraph, new table. The
    /// given row and all its following siblings are moved into the new table.
    /// </summary>
    private static WelriTec.Table SplitTableAt(WelriTec.TableRow row)
    {
        WelriTec.Table table = row.OwnerTable;
        WelriTec.Table newTable = new WelriTec.Table(table.Document);
        table.ParentObject.ChildObjects.Insert(table.Index + 1, newTable);
        WelriTec.Documents.Paragraph separator = new WelriTec.Documents.Paragraph(table.Document);
        separator.BreakCharacterFormat.Hidden = true;
        table.ParentObject.ChildObjects.Insert(table.Index + 1, separator);
        WelriTec.Interface.IDocumentObject item = row;
        while (item != null)
        {
            // The next sibling is read before the move, since moving the item changes its
            // siblings.
            WelriTec.Interface.IDocumentObject next = item.NextSibling;
            table.ChildObjects.Remove((WelriTec.DocumentObject)item);
            newTable.AddChild(item);
            item = next;
        }

        return newTable;
    }

    void IDocumentWriter.StartRow()
    {
        AddAndEnter(new WelriTec.TableRow(document));
    }

    /// <summary>
    /// Finishes a row and throws unless the cursor is on a row. Cell formats come from key 5100,
    /// taken from the revision's old format when the row format is changed; without them the row is
    /// dropped. The order matters: extra cells are merged before formats are assigned, and key 5100
    /// is removed only after ApplyCellFormats and ApplyCellFormatRevisions have read it.
    /// </summary>
    void IDocumentWriter.EndRow(WelriTec.Formatting.RowFormat format)
    {
        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableRow)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 5));
        }

        WelriTec.TableRow row = (WelriTec.TableRow)current;
        CellFormatCollection cellFormats;
        if (format.IsChangedFormat && format.HasFormatRevision)
        {
            cellFormats = (CellFormatCollection)format.FormatRevision.GetOldFormat().GetPropertyValue(5100);
        }
        else
        {
            cellFormats = (CellFormatCollection)format.GetPropertyValue(5100);
        }

        if (cellFormats == null)
        {
            // The cursor leaves the row before the row is removed from the table.
            Exit();
            row.RemoveSelf();
            return;
        }

        row.HasTblPrEx = true;
        row.RowFormat.CopyFrom(format);
        MergeExtraCells(row, cellFormats);
        ApplyCellFormats(row);
        ApplyCellFormatRevisions(row);
        ApplyRowPaddings(format, row);
        row.RowFormat.Remove(5100);
        ApplyRowRevisions(row);
        FormatRevision2 revision = row.RowFormat.FormatRevision;
        // The old format loses key 5100 too, once the cell revisions have been built from it.
        if (revision != null)
        {
            revision.GetOldFormat().Remove(5100);
        }

        ParagraphFormatUpdater.ApplyRowAlignment(row.RowFormat);
        ClearMergedCells(row);
        row.UpdateCellWidths();
        Exit();
    }

    /// <summary>
    /// A row with a format revision becomes an insertion or deletion when the break of every cell's
    /// last paragraph carries that revision; a cell without a last paragraph fails both checks, and
    /// a row with no cells passes both.
    /// </summary>
    private void ApplyRowRevisions(WelriTec.TableRow row)
    {
        if (row.RowFormat.FormatRevision == null)
        {
            return;
        }

        FormatRevision2 revision = row.RowFormat.FormatRevision;
        bool allInserted = true;
        bool allDeleted = true;
        foreach (WelriTec.TableCell cell in row.Cells)
        {
            allInserted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasInsertRevision;
            allDeleted &= cell.LastParagraph != null && cell.LastParagraph.BreakCharacterFormat.HasDeleteRevision;
        }

        if (allInserted)
        {
            row.RowFormat.IsInsertRevision = true;
            row.RowFormat.InsertRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Insertion, revision.GetAuthor(), revision.GetDateTime());
        }

        if (allDeleted)
        {
            row.RowFormat.IsDeleteRevision = true;
            row.RowFormat.DeleteRevision = new EditRevision(WelriTec.Formatting.Revisions.EditRevisionType.Deletion, revision.GetAuthor(), revision.GetDateTime());
        }
    }

    /// <summary>
    /// When the row has more cells than formats, the contents of the surplus cells move into the
    /// last formatted cell and the surplus cells are removed. With 5 cells and 3 formats, cells 3
    /// and 4 are emptied into cell 2; the index stays at 3 because each removal shifts the next
    /// cell down.
    /// </summary>
    private void MergeExtraCells(WelriTec.TableRow row, CellFormatCollection cellFormats)
    {
        if (row == null || cellFormats == null)
        {
            return;
        }

        if (row.Cells.Count <= cellFormats.Count())
        {
            return;
        }

        int lastIndex = cellFormats.Count() - 1;
        WelriTec.TableCell lastCell = row.Cells[cellFormats.Count() - 1];
        int index = lastIndex + 1;
        while (index < row.Cells.Count)
        {
            WelriTec.TableCell extraCell = row.Cells[index];
            while (extraCell.ChildObjects.Count > 0)
            {
                // Adding the first child to another cell removes it from the extra cell, which is
                // why the inner loop ends.
                lastCell.ChildObjects.Add(extraCell.ChildObjects[0]);
            }

            row.Cells.Remove(extraCell);
        }
    }

    /// <summary>
    /// Copies each padding side the row sets onto cells that do not set that side themselves; cells
    /// that use the table's paddings and rows with default paddings are skipped.
    /// </summary>
    private void ApplyRowPaddings(WelriTec.Formatting.RowFormat format, WelriTec.TableRow row)
    {
        foreach (WelriTec.TableCell cell in row.Cells)
        {
            if (cell.CellFormat.SamePaddingsAsTable || format.Paddings.IsDefault)
            {
                continue;
            }

            if (!cell.CellFormat.Paddings.HasKey(1) && format.Paddings.HasKey(1))
            {
                cell.CellFormat.Paddings.Left = format.Paddings.Left;
            }

            if (!cell.CellFormat.Paddings.HasKey(4) && format.Paddings.HasKey(4))
            {
                cell.CellFormat.Paddings.Right = format.Paddings.Right;
            }

            if (!cell.CellFormat.Paddings.HasKey(2) && format.Paddings.HasKey(2))
            {
                cell.CellFormat.Paddings.Top = format.Paddings.Top;
            }

            if (!cell.CellFormat.Paddings.HasKey(3) && format.Paddings.HasKey(3))
            {
                cell.CellFormat.Paddings.Bottom = format.Paddings.Bottom;
            }
        }
    }

    /// <summary>
    /// Empties cells that continue a horizontal merge: a single paragraph keeps itself but loses
    /// its children, while any other content is replaced by one empty paragraph.
    /// </summary>
    private void ClearMergedCells(WelriTec.TableRow row)
    {
        for (int i = 0; i < row.Cells.Count; i++)
        {
            WelriTec.TableCell cell = row.Cells[i];
            if (cell.CellFormat.HorizontalMerge != WelriTec.Documents.CellMerge.Continue)
            {
                continue;
            }

            if (cell.ChildObjects.Count == 1 && cell.ChildObjects[0].DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph)
            {
                WelriTec.Documents.Paragraph paragraph = (WelriTec.Documents.Paragraph)cell.ChildObjects[0];
                if (paragraph.HasChildElements)
                {
                    paragraph.ChildObjects.Clear();
                }
            }
            else if (cell.HasChildElements)
            {
                cell.ChildObjects.Clear();
                cell.AddChild(new WelriTec.Documents.Paragraph(document));
            }
        }
    }

    /// <summary>
    /// Assigns the collected formats to the cells by position and removes any cells beyond the
    /// number of formats.
    /// </summary>
    private static void ApplyCellFormats(WelriTec.TableRow row)
    {
        CellFormatCollection cellFormats = (CellFormatCollection)row.RowFormat.GetPropertyValue(5100);
        WelriTec.TableCell cell = row.Cells[0];
        int index = 0;
        while (cell != null && index < cellFormats.Count())
        {
            cell.CellFormat = cellFormats[index];
            index++;
            cell = index < cellFormats.Count() ? row.Cells[index] : null;
        }

        if (cell != null)
        {
            RemoveSiblingsUntil(cell, null);
        }
    }

    /// <summary>
    /// Removes start and each following sibling up to, but not including, end; a null end removes
    /// through the last sibling. A non-null end with a different parent throws.
    /// </summary>
    internal static void RemoveSiblingsUntil(WelriTec.DocumentObject start, WelriTec.DocumentObject end)
    {
        if (end != null && end.ParentObject != start.ParentObject)
        {
            throw new System.ArgumentException(WelriTec.BookmarkStart.b("", 6));
        }

        WelriTec.DocumentObject item = start;
        while (item != end)
        {
            WelriTec.DocumentObject next = (WelriTec.DocumentObject)item.NextSibling;
            item.RemoveSelf();
            item = next;
        }
    }

    /// <summary>
    /// Gives every cell a format revision holding the old cell format at the same position, with
    /// the row revision's author and time. When the old format has no cell formats, the row
    /// revision is cleared instead. The call throws when fewer cells than old formats were matched.
    /// </summary>
    private static void ApplyCellFormatRevisions(WelriTec.TableRow row)
    {
        if (!row.RowFormat.HasFormatRevision || !row.RowFormat.IsChangedFormat)
        {
            return;
        }

        FormatRevision2 revision = row.RowFormat.FormatRevision;
        WelriTec.Formatting.RowFormat oldFormat = (WelriTec.Formatting.RowFormat)row.RowFormat.FormatRevision.GetOldFormat();
        CellFormatCollection oldCellFormats = (CellFormatCollection)oldFormat.GetPropertyValue(5100);
        if (oldCellFormats == null)
        {
            row.RowFormat.ClearRevision();
            return;
        }

        int formatIndex = 0;
        for (int cellIndex = 0; cellIndex < row.Cells.Count; cellIndex++)
        {
            WelriTec.TableCell cell = row.Cells[cellIndex];
            WelriTec.Formatting.CellFormat oldCellFormat = oldCellFormats[formatIndex];
            FormatRevision2 cellRevision = new FormatRevision2(oldCellFormat, revision.GetAuthor(), revision.GetDateTime());
            cell.CellFormat.IsChangedFormat = true;
            cell.CellFormat.FormatRevision = cellRevision;
            ((WelriTec.OwnerHolder)oldCellFormat).SetOwner(cell);
            formatIndex++;
        }

        if (formatIndex != oldCellFormats.Count())
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 16));
        }
    }

    void IDocumentWriter.StartCell()
    {
        AddAndEnter(new WelriTec.TableCell(document));
    }

    void IDocumentWriter.EndCell()
    {
        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.TableCell)
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 17));
        }

        Exit();
    }

    /// <summary>
    /// Leaves the cursor alone when it is not on a smart tag, so repeated calls are harmless;
    /// EndParagraph relies on this while looping.
    /// </summary>
    public void EndSmartTag()
    {
        if (current.DocumentObjectType != WelriTec.Documents.DocumentObjectType.SmartTag)
        {
            return;
        }

        Exit();
    }

    void IDocumentWriter.EndSmartTag()
    {
        EndSmartTag();
    }

    void IDocumentWriter.StartCustomXml(CustomXmlNode markup)
    {
        // The tracker may claim the node; only unclaimed nodes are added to the tree and entered.
        if (!markupTracker.VisitNode(markup, current))
        {
            AddAndEnter(markup);
        }
    }

    public void EndCustomXml()
    {
        // When the tracker handles the container, the cursor stays where it is; otherwise it
        // leaves only a custom XML node.
        if (markupTracker.TraverseContainer((WelriTec.DocumentContainer)current))
        {
            return;
        }

        if (current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.CustomXml)
        {
            Exit();
        }
    }

    void IDocumentWriter.EndCustomXml()
    {
        EndCustomXml();
    }

    public void WriteObject(InlineObject item)
    {
        current.AddChild(item);
    }

    /// <summary>
    /// Reports FieldNone when no field is open.
    /// </summary>
    WelriTec.FieldType IDocumentWriter.GetCurrentFieldType()
    {
        if (fieldStack.Count > 0)
        {
            WelriTec.Fields.Field field = (WelriTec.Fields.Field)fieldStack.Peek();
            return field.Type;
        }

        return WelriTec.FieldType.FieldNone;
    }

    /// <summary>
    /// Adds the item under the cursor and enters it; queued markers are flushed after entering, so
    /// a new paragraph receives them.
    /// </summary>
    private void AddAndEnter(WelriTec.DocumentObject item)
    {
        current.AddChild(item);
        current = item;
        FlushPendingObjects();
    }

    private void Enter(WelriTec.DocumentObject item)
    {
        current = item;
        FlushPendingObjects();
    }

    /// <summary>
    /// Queued markers are flushed before leaving, so they land in the container being left when it
    /// is a paragraph.
    /// </summary>
    private void Exit()
    {
        FlushPendingObjects();
        current = current.ParentObject;
    }

    /// <summary>
    /// Places a marker: non-inline items are queued for the next paragraph, a bookmark start goes
    /// in front of a trailing form field, and markers written while a row is current go into the
    /// last paragraph of the row's last cell (and are dropped when it has none).
    /// </summary>
    private void AddInlineMarker(WelriTec.DocumentObject item)
    {
        if (!IsInlineObject(item))
        {
            pendingObjects.Add(item);
            return;
        }

        if (item is WelriTec.BookmarkStart && current.LastChild is WelriTec.Fields.FormField)
        {
            current.ChildObjects.Insert(current.ChildObjects.Count - 1, item);
            return;
        }

        if (current is WelriTec.TableRow)
        {
            WelriTec.TableCell lastCell = (current as WelriTec.TableRow).LastChild as WelriTec.TableCell;
            WelriTec.Documents.Paragraph paragraph = lastCell.LastParagraph as WelriTec.Documents.Paragraph;
            if (paragraph != null)
            {
                paragraph.AddChild(item);
            }

            return;
        }

        current.AddChild(item);
    }

    /// <summary>
    /// Custom XML counts as inline only at inline markup level; every type not listed is not
    /// inline.
    /// </summary>
    private bool IsInlineObject(WelriTec.DocumentObject item)
    {
        switch (item.DocumentObjectType)
        {
            case WelriTec.Documents.DocumentObjectType.TextRange:
            case WelriTec.Documents.DocumentObjectType.Field:
            case WelriTec.Documents.DocumentObjectType.FieldMark:
            case WelriTec.Documents.DocumentObjectType.TextFormField:
            case WelriTec.Documents.DocumentObjectType.DropDownFormField:
            case WelriTec.Documents.DocumentObjectType.BookmarkStart:
            case WelriTec.Documents.DocumentObjectType.BookmarkEnd:
            case WelriTec.Documents.DocumentObjectType.Shape:
            case WelriTec.Documents.DocumentObjectType.ShapeGroup:
            case WelriTec.Documents.DocumentObjectType.Comment:
            case WelriTec.Documents.DocumentObjectType.Footnote:
            case WelriTec.Documents.DocumentObjectType.CommentMark:
            case WelriTec.Documents.DocumentObjectType.SmartTag:
            case WelriTec.Documents.DocumentObjectType.OfficeMath:
            case WelriTec.Documents.DocumentObjectType.SubDocument:
                return true;
            case WelriTec.Documents.DocumentObjectType.CustomXml:
                return ((ChildItem)item).GetContainerType() == WelriTec.Documents.Markup.MarkupLevel.Inline;
            default:
                return false;
        }
    }

    /// <summary>
    /// Flushes into the current paragraph or, failing that, the paragraph that is the current
    /// container's last child; otherwise the queue is kept for a later move of the cursor.
    /// </summary>
    private void FlushPendingObjects()
    {
        if (pendingObjects.Count == 0)
        {
            return;
        }

        WelriTec.DocumentObject target = current.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Paragraph ? current : current.LastChild;
        if (!(target is WelriTec.Documents.Paragraph))
        {
            return;
        }

        foreach (WelriTec.DocumentObject item in pendingObjects)
        {
            ((WelriTec.Documents.Paragraph)target).AddChild(item);
        }

        pendingObjects.Clear();
    }

    /// <summary>
    /// Creates the shared picture bullet map once for all instances.
    /// </summary>
    static DocumentBuilder()
    {
        pictureBullets = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.DocPicture>();
    }
}
