/*
 * Walks a document's paragraphs and writes each inline item to the current output node returned by
 * CurrentNode(). ProcessParagraph writes the paragraph, then hands each item to
 * ProcessParagraphItem, which picks a writer by the item's runtime type; the first matching branch
 * wins, and inline content controls recurse into their own items. Fields go through ProcessField,
 * which pushes them on fieldStack, builds the field-code string, writes it and, for merge and NEXT
 * fields, the result text. Merge fields already converted to text are written by two helpers that
 * save a flag read from CurrentNode().ᜂ().ᜩ(), set it through ᜉ(true), and restore it afterwards.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{
    private void ProcessParagraph(IParagraph A_0)
    {
        const int num = 1;
        // Compared by reference through object casts, so only the identical paragraph instance
        // counts as last; computed before any items are written.
        bool isLastParagraph = (object) A_0 == (object) LastParagraph();
        WriteParagraph(A_0);
        int count = A_0.Items.Count;
        for (int index = 0; index < count; ++index)
            ProcessParagraphItem(A_0[index], A_0);
        // Collected pictures are emitted once, after the last paragraph's own items, and only when
        // at least one exists.
        if (isLastParagraph && Pictures().Count > 0)
        {
            // Start and end are built from the same name argument so the two bookmark marks pair
            // up around the hidden pictures.
            OpenBookmark(new BookmarkStart((IDocument) document, ColumnCollection.b(string.Empty, num)));
            HidePictures();
            CloseBookmark(new BookmarkEnd((IDocument) document, ColumnCollection.b(string.Empty, num)));
        }
        CurrentNode().ᜂ().ᜦ().ᜃ();
    }

    private void HidePictures()
    {
        int count = Pictures().Count;
        for (int index = 0; index < count; ++index)
        {
            DocPicture picture = Pictures()[index];
            // Sets Hidden on the picture object itself before writing it.
            picture.CharacterFormat.Hidden = true;
            WritePicture((IPicture) picture);
        }
    }

    private void EnsureHeaderFooterParagraphs()
    {
        // A document with no sections gets one, so the loop below always has at least one section
        // to fill.
        if (document.Sections.Count == 0)
            document.AddSection();
        foreach (Section sec in document.Sections)
        {
            for (int i = 0; i < 6; i++)
            {
                // Each of the six header/footer slots that has no children gets one empty
                // paragraph; a section whose slots 0 and 3 hold content gains four paragraphs.
                if (sec.HeadersFooters[i].ChildObjects.Count == 0)
                {
                    Paragraph paragraph = new Paragraph(document);
                    sec.HeadersFooters[i].ChildObjects.Add(paragraph);
                }
            }
        }
    }

    private void ApplyEscherObjects()
    {
        var ese = document.Escher;
        // Without Escher data nothing is handed to the writer context.
        if (ese == null)
            return;

        ((WordWriterBase)currentContext).ᜀ(ese);
    }

    // When an IParagraphBase is encountered, need to determine its type
    private void ProcessParagraphItem(ParagraphBase A_0, IParagraph A_1)
    {
        TextRange textRange = A_0 as TextRange;
        // Tested first, so a form field never reaches the field branches below.
        if (A_0 is FormField)
        {
            WriteFormField((FormField) A_0);
        }
        else if (A_0 is IField && !(A_0 as Field).ConvertedToText)
        {
            ProcessField(A_0 as Field);
        }
        else if (A_0 is DocumentBuilder)
        {
            Field obj = (A_0 as DocumentBuilder).ᜃ();
            ProcessField(obj);
            // The field's end mark is written explicitly after the field from the builder is
            // processed.
            WriteFieldMark(obj.End);
        }
        else if (textRange != null)
        {
            ProcessTextRange(textRange);
        }
        else if (A_0 is DocPicture && ((DocPicture) A_0).ImageBytes != null)
        {
            WritePicture((IPicture) (DocPicture)A_0);
        }
        else if (A_0 is BookmarkStart)
        {
            OpenBookmark((BookmarkStart) A_0);
        }
        else if (A_0 is BookmarkEnd)
        {
            CloseBookmark((BookmarkEnd) A_0);
        }
        else if (A_0 is Symbol)
        {
            WriteSymbol((Symbol) A_0);
        }
        else if (A_0 is ITextBox)
        {
            WriteTextBox(A_0 as TextBox);
        }
        else if (A_0 is ShapeObject)
        {
            WriteShape((ShapeObject) A_0);
        }
        else if (A_0 is FieldMark)
        {
            WriteFieldMark((FieldMark) A_0);
        }
        else if (A_0 is WelriTec.Fields.Comment)
        {
            WriteComment((WelriTec.Fields.Comment) A_0);
        }
        else if (A_0 is Footnote)
        {
            WriteFootnote((Footnote) A_0);
        }
        else if (A_0 is WelriTec.Break)
        {
            // The owning paragraph is passed on, cast to Paragraph.
            WriteBreak((WelriTec.Break) A_0, (Paragraph) A_1);
        }
        else if (A_0 is WatermarkBase)
        {
            WriteWatermark((WatermarkBase) A_0);
        }
        else if (A_0 is TableOfContent)
        {
            WriteTableOfContent((TableOfContent) A_0);
        }
        else if (A_0 is CommentMark)
        {
            RegisterCommentMark((CommentMark) A_0);
        }
        else if (A_0 is DocOleObject)
        {
            WriteOleObject((DocOleObject) A_0);
        }
        else if (A_0 is StructureDocumentTagInline)
        {
            ((StructureDocumentTagInline) A_0).UpdateDataBinding();
            // Data binding is updated before the content items are read; each item is dispatched
            // with the same owning paragraph.
            ParagraphItemCollection items = ((StructureDocumentTagInline) A_0).SDTContent.Items;
            for (int index = 0; index < items.Count; ++index)
                ProcessParagraphItem(items[index], A_1);
        }
    }

    private void ProcessTextRange(TextRange A_0)
    {
        WriteBookmark(A_0.CharacterFormat.CharStyleName, false);
        CharacterFormatter.ᜀ(A_0.CharacterFormat, CurrentNode().ᜂ());
        MergeField mergeField = A_0 as MergeField;
        // A converted merge field with non-blank text goes to ProcessMergeFieldText when its text
        // came from the merge event, otherwise to the fallback writer; text of only spaces trims
        // to length 0 and is written by WriteText.
        if (mergeField != null && mergeField.ConvertedToText && mergeField.IsToTextOfMergeFieldEvent && A_0.Text.Trim().Length > 0)
            ProcessMergeFieldText((ITextRange) A_0);
        else if (mergeField != null && mergeField.ConvertedToText && A_0.Text.Trim().Length > 0)
            ProcessMergeFieldWithFallback((ITextRange) A_0);
        else if (A_0.Text == ControlCharSets.StartOfTextString)
            CurrentNode().ᜀ(WordChunkType.Footnote);
        else
            WriteText(A_0.Text, A_0.SafeText);
        CurrentNode().ᜂ().ᜦ().ᜃ();
    }

    private void WriteText(string A_0, bool A_1)
    {
        // The SafeText flag chooses CurrentNode().ᜂ(string) over ᜀ(string).
        if (A_1)
            CurrentNode().ᜂ(A_0);
        else
            CurrentNode().ᜀ(A_0);
    }

    private void ProcessField(Field A_0)
    {
        const int num = 14;
        // Skipped merge fields return before the push, so fieldStack is unchanged for them.
        if (A_0 is MergeField && ((MergeField) A_0).IsSkip)
            return;
        // Popped only at the end of the result path; the index-entry, TOC-entry, include-picture
        // and no-result returns leave the field on fieldStack.
        fieldStack.Push(A_0);
        if (A_0 is IfField)
            ((IfField) A_0).ᜇ();
        WriteBookmark(A_0.CharacterFormat.CharStyleName, false);
        CharacterFormatter.ᜀ(A_0.CharacterFormat, CurrentNode().ᜂ());
        string switches = A_0.ConvertSwitchesToString();
        string mergeFieldText = GetMergeFieldText(A_0);
        string fieldResult = GetFieldResult(A_0, mergeFieldText);
        string str2;
        // Hyperlinks and fields with null or empty Code get a rebuilt string; all others write
        // their stored Code verbatim.
        if (A_0.Type == FieldType.FieldHyperlink || string.IsNullOrEmpty(A_0.Code))
            str2 = BuildFieldString(A_0, mergeFieldText, fieldResult, switches);
        else
            str2 = A_0.Code;
        if (A_0.Type == FieldType.FieldIndexEntry)
        {
            CurrentNode().ᜃ(str2);
            return;
        }
        if (A_0.Type == FieldType.FieldTOCEntry)
        {
            BeginField(str2);
            return;
        }
        bool flag1 = A_0.Type == FieldType.FieldMergeField || A_0.Type == FieldType.FieldNext;
        // The recursive call processes the following merge field before its IsSkip flag is set;
        // setting it afterwards makes the paragraph loop's later ProcessField call on that sibling
        // return at once.
        if (A_0.Type == FieldType.FieldIncludePicture && A_0.NextSibling is MergeField)
        {
            CurrentNode().ᜀ(ColumnCollection.b(string.Empty, num), A_0, flag1);
            ProcessField((Field) (A_0.NextSibling as MergeField));
            (A_0.NextSibling as MergeField).IsSkip = true;
            return;
        }
        CurrentNode().ᜀ(str2, A_0, flag1);
        // Result text is written only for non-skipped merge fields and NEXT fields; any other type
        // returns right after its code.
        bool writeResult = A_0.Type == FieldType.FieldMergeField
            ? !(A_0 as MergeField).IsSkip
            : A_0.Type == FieldType.FieldNext;
        if (!writeResult)
            return;
        if (A_0 is MergeField && ((MergeField) A_0).TextItems.Count > 0)
        {
            TextRange sibling = null;
            for (int index = 0; index < ((MergeField) A_0).TextItems.Count; ++index)
            {
                // Each text item is written with its own character format; the cast expects every
                // item to be a TextRange.
                sibling = ((MergeField) A_0).TextItems[index] as TextRange;
                CharacterFormatter.ᜀ(sibling.CharacterFormat, CurrentNode().ᜂ());
                CurrentNode().ᜀ(sibling.Text);
            }
        }
        else
        {
            CharacterFormatter.ᜀ(A_0.CharacterFormat, CurrentNode().ᜂ());
            CurrentNode().ᜂ(fieldResult);
        }
        CurrentNode().ᜈ();
        if (this.fieldStack.Count > 0)
        {
            this.fieldStack.Pop();
        }
    }

    private void ProcessOleField(Field A_0)
    {
        if (A_0.Owner is DocOleObject)
        {
            DocOleObject oleObject = (DocOleObject) A_0.Owner;
            // The storage name is applied only when it parses as an integer, such as "12" giving
            // 12; the second call runs either way.
            if (int.TryParse(oleObject.OleStorageName, out var num))
                CurrentNode().ᜂ().ᜅ(num);
            CurrentNode().ᜂ().ᜈ(true);
        }
    }

    private void ProcessMergeFieldText(ITextRange A_0)
    {
        // The saved value is restored at the end so the flag returns to its earlier state; null or
        // empty TextBefore and TextAfter are not written.
        bool isCallMergeEventPending = CurrentNode().ᜂ().ᜩ();
        CurrentNode().ᜂ().ᜉ(true);
        MergeField obj = A_0 as MergeField;
        if (obj.TextBefore != null && obj.TextBefore != "")
            CurrentNode().ᜀ(obj.TextBefore);
        CurrentNode().ᜀ(obj.Text);
        if (obj.TextAfter != null && obj.TextAfter != "")
            CurrentNode().ᜀ(obj.TextAfter);
        CurrentNode().ᜂ().ᜉ(isCallMergeEventPending);
    }

    private void ProcessMergeFieldWithFallback(ITextRange A_0)
    {
        bool isCallMergeEventPending = CurrentNode().ᜂ().ᜩ();
        CurrentNode().ᜂ().ᜉ(true);
        MergeField mergeField = A_0 as MergeField;
        var obj = mergeField.TextBefore + mergeField.Text + mergeField.TextAfter;
        try
        {
            // If transforming the joined text throws, the three parts are written separately
            // instead, skipping empty ones; the flag is restored after either path.
            obj = mergeField.ᜊ(obj);
            CurrentNode().ᜀ(obj);
        }
        catch
        {
            if (!string.IsNullOrEmpty(mergeField.TextBefore))
                CurrentNode().ᜀ(mergeField.TextBefore);
            CurrentNode().ᜀ(mergeField.Text);
            if (!string.IsNullOrEmpty(mergeField.TextAfter))
                CurrentNode().ᜀ(mergeField.TextAfter);
        }
        CurrentNode().ᜂ().ᜉ(isCallMergeEventPending);
    }
}
