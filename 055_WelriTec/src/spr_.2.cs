/*
 * Turns field-character events into document objects. MarkFieldBegin opens a field,
 * ReplaceTocField handles the separator and ProcessFieldRuns handles the end, so the state in
 * fieldCharState moves from Begin to Seperate to End and then to Unknown. These methods share
 * isFieldOpen, fieldCharState, codeBuilder (buffered field code), fieldStack and characterFormat.
 * Each one works on the item list being filled. It prefers CurrentField() over the list's last
 * item as the field it acts on. It adds field marks and links them to that field, and for some
 * field types it swaps the field for a different object.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprᵮ : IDisposable
{
    #region Methods
    /// <summary>
    /// Runs at the separator. A TOC field is replaced by a TableOfContent and a separator mark is
    /// added for it. Other fields and text ranges just get the separator, with the buffered code
    /// appended in some cases. A merge field takes the buffered code into its own code instead.
    /// </summary>
    void ReplaceTocField(ParagraphItemCollection items)
    {
        this.isFieldOpen = false;
        this.fieldCharState = FieldCharType.Seperate;
        ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
        if (this.CurrentField() != null)
        {
            paragraphBase = this.CurrentField();
        }
        if ((paragraphBase is Field || paragraphBase is TextRange) && !(paragraphBase is MergeField))
        {
            bool isToc = paragraphBase is Field && (paragraphBase as Field).Type == FieldType.FieldTOC;
            bool isTextRange = paragraphBase is TextRange;
            string str = this.codeBuilder.ToString();
            if (isToc)
            {
                // A TOC field with no owner leaves at once with no separator added, but the flags
                // above stay changed.
                if (paragraphBase.Owner == null)
                {
                    return;
                }
                (paragraphBase as Field).UpdateFieldCode((paragraphBase as Field).Code);
                TableOfContent tableOfContent = new TableOfContent(this.document, this.CurrentField().FormattingString);
                this.document.TOC = tableOfContent;
                tableOfContent.FormattingString = this.CurrentField().FormattingString;
                // The TOC field is taken out first and the TableOfContent is added in its place.
                items.Remove(paragraphBase);
                this.AddItem(tableOfContent, items);
                // When the list belongs to an item rather than a paragraph, the flag is set on
                // that item's owning paragraph.
                if (items.OwnerBase is Paragraph)
                {
                    (items.OwnerBase as Paragraph).IsTOCPara = true;
                }
                else
                {
                    (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
                }
                // From here the separator belongs to the TOC's inner field, not to the field that
                // was removed.
                paragraphBase = tableOfContent.TOCField;
            }
            else if (!isTextRange)
            {
                Field field = paragraphBase as Field;
                // The buffered code is appended only when the formatting string already holds that
                // text, and the buffer is not cleared here.
                if (field != null && field.FormattingString.Contains(str))
                {
                    field.m_formattingString += this.codeBuilder;
                }
            }
            FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldSeparator);
            this.AppendParagraphItem(fieldMark, items);
            // A text range gets the separator mark but nothing is linked to it.
            if (paragraphBase is Field)
            {
                (paragraphBase as Field).Separator = fieldMark;
            }
        }
        else if (paragraphBase is MergeField && this.codeBuilder.Length > 0)
        {
            MergeField mergeField = paragraphBase as MergeField;
            // The name is kept before the update and put back afterwards, so a non-empty name
            // present before the update survives it.
            string fieldName = mergeField.FieldName;
            mergeField.UpdateFieldCode(mergeField.Value + this.codeBuilder.ToString());
            if (!string.IsNullOrEmpty(fieldName))
            {
                mergeField.FieldName = fieldName;
            }
            // The buffer is cleared only on this merge-field path.
            this.codeBuilder.Remove(0, this.codeBuilder.Length);
        }
    }

    /// <summary>
    /// Runs at the field end. It adds and links the end mark, rebuilds fields of unknown type from
    /// their code, and handles merge-field markers inside INCLUDEPICTURE paths. Then it pops the
    /// field stack and refreshes the popped field's code.
    /// </summary>
    void ProcessFieldRuns(ParagraphItemCollection items)
    {
        this.isFieldOpen = false;
        this.fieldCharState = FieldCharType.End;
        ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
        if (this.CurrentField() != null)
        {
            paragraphBase = this.CurrentField();
        }
        if (!(paragraphBase is MergeField))
        {
            // A PAGE or NUMPAGES field that is still the last item has no separator or result yet.
            // It gets a separator and an empty text range formatted like the field, so that it has
            // a result section before the end mark.
            if (this.CurrentField() != null && items.Count > 0 && ReferenceEquals(this.CurrentField(), items.LastItem)
                && (this.CurrentField().Type == FieldType.FieldNumPages || this.CurrentField().Type == FieldType.FieldPage))
            {
                FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
                this.AppendParagraphItem(separator, items);
                if (paragraphBase is Field)
                {
                    (paragraphBase as Field).Separator = separator;
                }
                TextRange textRange = new TextRange(this.document);
                textRange.Text = String.Empty;
                textRange.ApplyCharacterFormat(this.CurrentField().CharacterFormat);
                this.AppendParagraphItem(textRange, items);
            }
            FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
            this.AppendParagraphItem(fieldMark, items);
            if (paragraphBase is Field)
            {
                Field field = paragraphBase as Field;
                field.End = fieldMark;
                if (field.Type == FieldType.FieldUnknown)
                {
                    Paragraph paragraph = paragraphBase.OwnerParagraph;
                    if (paragraph != null)
                    {
                        // The new field is built from the old code joined with the text that ᜃ
                        // returns for the owning paragraph.
                        string line = field.Code + field.ᜃ(paragraph);
                        Field field2 = this.CreateFieldFromCode(line);
                        ((FormatBase)field2.CharacterFormat).ᜂ(field.CharacterFormat);
                        field2.IsLocked = field.IsLocked;
                        // The position is taken before any removals, because the new field goes
                        // back into this same slot.
                        int num = paragraph.Items.IndexOf(field);
                        if (field2 is MergeField)
                        {
                            field2.UpdateFieldCode(line);
                            int num2 = paragraph.Items.IndexOf(fieldMark);
                            string text = string.Empty;
                            bool inResult = false;
                            List<DocumentObject> removedItems = new List<DocumentObject>();
                            // Walks from just after the field up to and including the end mark.
                            // Bookmark starts and ends stay, and everything else is queued for
                            // removal. Each field mark sets inResult by checking whether its type
                            // equals default(FieldMarkType). Text ranges seen while inResult is
                            // set add their text to the merge field's text.
                            for (int j = num + 1; j <= num2; j++)
                            {
                                DocumentObject documentObject = paragraph.Items[j];
                                if (documentObject.DocumentObjectType != DocumentObjectType.BookmarkEnd && documentObject.DocumentObjectType != DocumentObjectType.BookmarkStart)
                                {
                                    removedItems.Add(documentObject);
                                }
                                if (documentObject is FieldMark)
                                {
                                    inResult = (documentObject as FieldMark).Type == default(FieldMarkType);
                                }
                                if (documentObject is TextRange && inResult)
                                {
                                    text += (documentObject as TextRange).Text;
                                }
                            }
                            foreach (DocumentObject documentObject in removedItems)
                            {
                                if (documentObject is Field)
                                {
                                    // Fields are removed through ᜀ, and all other items through
                                    // Remove.
                                    paragraph.Items.ᜀ((IDocumentObject)documentObject);
                                }
                                else
                                {
                                    paragraph.Items.Remove(documentObject);
                                }
                            }
                            if (!string.IsNullOrEmpty(text))
                            {
                                (field2 as MergeField).Text = text;
                            }
                            removedItems.Clear();
                            removedItems = null;
                        }
                        else
                        {
                            // A field that is not a merge field keeps the original's code, its end
                            // mark and any separator, so the marks already in the paragraph stay
                            // linked.
                            field2.Code = field.Code;
                            field2.End = field.End;
                            if (field.Separator != null)
                            {
                                field2.Separator = field.Separator;
                            }
                        }
                        // The old field is removed at its slot and the new one is inserted there.
                        paragraph.Items.ᜀ(num);
                        paragraph.Items.Insert(num, field2);
                    }
                }
                else if (field.Type == FieldType.FieldIncludePicture)
                {
                    // bfv is cleared only while ᜨ runs and is then set back to its earlier value.
                    bool hasFootNote = this.document.bfv;
                    this.document.bfv = false;
                    string path = field.ᜨ();
                    this.document.bfv = hasFootNote;
                    // A quoted path gives the text inside the first pair of quotes. For example,
                    // INCLUDEPICTURE "a.png" splits into "INCLUDEPICTURE ", "a.png" and "", which
                    // yields a.png. Without quotes, the path is trimmed of leading whitespace and
                    // the second space-separated token is used.
                    string[] strArray = path.Split(new char[] { '"' });
                    string str;
                    if (strArray.Length > 1)
                    {
                        str = strArray[1];
                    }
                    else
                    {
                        strArray = path.TrimStart(new char[0]).Split(new char[] { ' ' });
                        str = strArray[1];
                    }
                    if (str.Contains(ColumnCollection.b("", 2)))
                    {
                        MergeField mergeField = new MergeField(this.document);
                        mergeField.Type = FieldType.FieldMergeField;
                        // Braces are stripped from both ends, and the rest becomes the merge
                        // field's code, which is inserted just after the picture field.
                        mergeField.Code = str.TrimStart(new char[] { '{' }).TrimEnd(new char[] { '}' });
                        mergeField.UpdateFieldCode(mergeField.Code);
                        int num = items.IndexOf(field) + 1;
                        items.Insert(num, mergeField);
                        int index = items.IndexOf(field.Separator) - 1;
                        // Removes, going backwards, the items between the new merge field and the
                        // separator, so that indexes not yet visited stay valid. For example, with
                        // the field at 0, the merge field at 1 and the separator at 5, it removes
                        // 4, then 3, then 2, and stops at 1.
                        while (index > num)
                        {
                            items.RemoveAt(index);
                            index--;
                        }
                    }
                }
            }
            // The character format is reset only for fields that are not merge fields.
            this.characterFormat = null;
        }
        if (this.fieldStack != null && this.fieldStack.Count > 0)
        {
            // Every field end pops one stacked field, whatever kind of field just ended, and the
            // popped field's code is refreshed.
            Field field = this.fieldStack.Pop();
            field.UpdateFieldCode(field.Code);
            if (field.Type == FieldType.FieldDate || field.Type == FieldType.FieldTime)
            {
                // DATE and TIME fields also get ᜬ called on them after their code is refreshed.
                field.ᜬ();
            }
        }
        this.fieldCharState = FieldCharType.Unknown;
    }

    /// <summary>
    /// Opens a field, which is the first state in the begin, separate, end order used by the
    /// methods above.
    /// </summary>
    private void MarkFieldBegin()
    {
        this.isFieldOpen = true;
        this.fieldCharState = FieldCharType.Begin;
    }

    /// <summary>
    /// Gets the type from the trimmed code through spr᳟.ᜀ. For form-field types it reuses the
    /// current field when there is one, and otherwise picks the class by comparing the upper-cased
    /// code. IF and MERGEFIELD codes get their own classes, and every other code gets a plain
    /// Field. The code is appended to any code the field already has. Form fields keep their own
    /// type.
    /// </summary>
    Field CreateFieldFromCode(string code)
    {
        Field field = null;
        string flag = code.Trim();
        FieldType fieldType = spr᳟.ᜀ(flag);
        switch (fieldType)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                if (this.CurrentField() != null)
                {
                    field = this.CurrentField();
                }
                else
                {
                    string str = flag.ToUpper();
                    if (str == ColumnCollection.b("", 5) || str == ColumnCollection.b("", 5))
                    {
                        field = new TextFormField(this.document);
                    }
                    else if (str == ColumnCollection.b("", 5) || str == ColumnCollection.b("", 5))
                    {
                        field = new DropDownFormField(this.document);
                    }
                    else if (str == ColumnCollection.b("", 5) || str == ColumnCollection.b("", 5))
                    {
                        field = new CheckBoxFormField(this.document);
                    }
                }
                break;
            case FieldType.FieldIf:
                field = new IfField(this.document);
                break;
            case FieldType.FieldMergeField:
                field = new MergeField(this.document);
                break;
            default:
                field = new Field(this.document);
                break;
        }
        field.Code = field.Code + code;
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }

    /// <summary>
    /// Acts only when the item just before the given one is a field mark. It adds an end mark and
    /// links it to the item at count-3, where count is the list size taken before the add.
    /// </summary>
    void InsertFieldEnd(ParagraphBase paragraphBase, ParagraphItemCollection items)
    {
        int count = items.Count;
        if (paragraphBase.PreviousSibling is FieldMark)
        {
            FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
            this.AddItem(fieldMark, items);
            (items[count - 3] as Field).End = fieldMark;
        }
    }
    #endregion
}
