/*
 * Turns the begin, separate and end field characters of a WordML stream into field objects and
 * field marks inside a paragraph's item collection. BeginField only sets flags,
 * HandleFieldSeparator closes the field code and HandleFieldEnd closes the field, so they are
 * expected in that order for each field. All three share the reader's fieldActive and
 * fieldCharType flags, the textBuffer holding code text read so far, and CurrentField().
 * HandleFieldEnd may rebuild an untyped field through CreateField once its full code is known, and
 * it pops fieldStack to re-parse the enclosing field.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

internal partial class WordMLReader : IDisposable
{
    /// <summary>
    /// Picks the field being separated: the current field when there is one, otherwise the last
    /// item in the collection. Merge fields only absorb the buffered code, table-of-contents fields
    /// are swapped for a TableOfContent object, and other fields and text ranges get a separator
    /// mark linked to the field.
    /// </summary>
    private void HandleFieldSeparator(ParagraphItemCollection items)
    {
        this.fieldActive = false;
        this.fieldCharType = FieldCharType.Seperate;
        ParagraphBase item = items.LastItem as ParagraphBase;
        if (this.CurrentField() != null)
        {
            item = this.CurrentField();
        }
        if (item is MergeField)
        {
            if (this.textBuffer.Length > 0)
            {
                MergeField mergeField = item as MergeField;
                string fieldName = mergeField.FieldName;
                // The buffered text is added to the existing value and parsed again, but a field
                // name that was already set is put back, so the re-parse cannot replace a known
                // name.
                mergeField.ParseFieldCode(mergeField.Value + this.textBuffer.ToString());
                if (!string.IsNullOrEmpty(fieldName))
                {
                    mergeField.FieldName = fieldName;
                }
                // Emptying the buffer keeps this code text from being read again by the next
                // field.
                this.textBuffer.Remove(0, this.textBuffer.Length);
            }
            // Merge fields return here, so they never get a separator mark from this method.
            return;
        }
        if (!(item is Field) && !(item is TextRange))
        {
            return;
        }
        bool isToc = item is Field && (item as Field).Type == FieldType.FieldTOC;
        bool isTextRange = item is TextRange;
        string code = this.textBuffer.ToString();
        if (isToc)
        {
            // A TOC field that is not yet owned by a collection is left without a separator.
            if (item.Owner == null)
            {
                return;
            }
            Field tocField = item as Field;
            tocField.ParseFieldCode(tocField.GetFieldCode());
            TableOfContent tableOfContent = new TableOfContent(this.document, this.CurrentField().FormattingString);
            this.document.TOC = tableOfContent;
            tableOfContent.FormattingString = this.CurrentField().FormattingString;
            // The field is taken out and the TableOfContent is added in its place, then the owning
            // paragraph is flagged as a TOC paragraph; when the owner is a nested paragraph item,
            // its owning paragraph gets the flag.
            items.Remove(item);
            this.AddItem(tableOfContent, items);
            if (items.OwnerBase is Paragraph)
            {
                (items.OwnerBase as Paragraph).IsTOCPara = true;
            }
            else
            {
                (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }
            // From here on the separator is linked to the TOC's inner field rather than to the
            // removed one.
            item = tableOfContent.TOCField;
        }
        else if (!isTextRange)
        {
            Field field = item as Field;
            if (field != null && field.FormattingString.Contains(code))
            {
                field.m_formattingString += this.textBuffer;
            }
        }
        // Text ranges also reach this point and get a separator mark, but only a Field is linked
        // to it.
        FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
        this.AppendItem(separator, items);
        if (item is Field)
        {
            (item as Field).Separator = separator;
        }
    }

    /// <summary>
    /// Closes the field: it appends an end mark, turns an untyped field into a typed one from its
    /// finished code, splits merge fields out of an include-picture code, then re-parses the field
    /// popped from fieldStack and resets the field state.
    /// </summary>
    private void HandleFieldEnd(ParagraphItemCollection items)
    {
        this.fieldActive = false;
        this.fieldCharType = FieldCharType.End;
        ParagraphBase item = items.LastItem as ParagraphBase;
        if (this.CurrentField() != null)
        {
            item = this.CurrentField();
        }
        if (!(item is MergeField))
        {
            // A page or page-count field that is still the last item has no result yet, so a
            // separator and an empty text range in the field's character format are added to give
            // it a result slot before the end mark.
            if (this.CurrentField() != null && items.Count > 0 && this.CurrentField() == items.LastItem
                && (this.CurrentField().Type == FieldType.FieldNumPages || this.CurrentField().Type == FieldType.FieldPage))
            {
                FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
                this.AppendItem(separator, items);
                if (item is Field)
                {
                    (item as Field).Separator = separator;
                }
                TextRange emptyRange = new TextRange(this.document);
                emptyRange.Text = string.Empty;
                emptyRange.ApplyCharacterFormat(this.CurrentField().CharacterFormat);
                this.AppendItem(emptyRange, items);
            }
            FieldMark endMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
            this.AppendItem(endMark, items);
            Field field = item as Field;
            if (field != null)
            {
                field.End = endMark;
                // Only now is the whole code known, so an unknown-type field is rebuilt with
                // CreateField, keeping its character format and lock state.
                if (field.Type == FieldType.FieldUnknown)
                {
                    Paragraph paragraph = item.OwnerParagraph;
                    if (paragraph != null)
                    {
                        string fieldCode = field.GetFieldCode(paragraph);
                        Field newField = this.CreateField(fieldCode);
                        newField.CharacterFormat.CopyFormat(field.CharacterFormat);
                        newField.IsLocked = field.IsLocked;
                        // The old field's position is kept so the new field can be put back at the
                        // same index further down.
                        int fieldIndex = paragraph.Items.IndexOf(field);
                        if (newField is MergeField)
                        {
                            newField.ParseFieldCode(fieldCode);
                            int endIndex = paragraph.Items.IndexOf(endMark);
                            string resultText = string.Empty;
                            bool inResult = false;
                            List<DocumentObject> fieldItems = new List<DocumentObject>();
                            // Scans from just after the field through the end mark itself;
                            // bookmark starts and ends are left in the paragraph, and every other
                            // item is gathered for removal.
                            for (int i = fieldIndex + 1; i <= endIndex; i++)
                            {
                                DocumentObject child = paragraph.Items[i];
                                if (child.DocumentObjectType != DocumentObjectType.BookmarkEnd
                                    && child.DocumentObjectType != DocumentObjectType.BookmarkStart)
                                {
                                    fieldItems.Add(child);
                                }
                                if (child is FieldMark)
                                {
                                    // Text is collected only after a field mark of type 0 and
                                    // stops at a mark of any other type, so only ranges in that
                                    // stretch form resultText.
                                    inResult = (child as FieldMark).Type == 0;
                                }
                                if (child is TextRange && inResult)
                                {
                                    resultText += (child as TextRange).Text;
                                }
                            }
                            // Items that are fields are removed with InternalRemove, all other
                            // gathered items with Remove.
                            foreach (DocumentObject child in fieldItems)
                            {
                                if (child is Field)
                                {
                                    paragraph.Items.InternalRemove(child);
                                }
                                else
                                {
                                    paragraph.Items.Remove(child);
                                }
                            }
                            // The merge field keeps its default text when no result text was
                            // found.
                            if (!string.IsNullOrEmpty(resultText))
                            {
                                (newField as MergeField).Text = resultText;
                            }
                            fieldItems.Clear();
                        }
                        else
                        {
                            // A non-merge replacement reuses the old field's code and its end and
                            // separator marks instead of removing any items.
                            newField.Code = field.Code;
                            newField.End = field.End;
                            if (field.Separator != null)
                            {
                                newField.Separator = field.Separator;
                            }
                        }
                        // Removing by index and then inserting at that index keeps the field at
                        // the same position in the paragraph.
                        paragraph.Items.InternalRemove(fieldIndex);
                        paragraph.Items.Insert(fieldIndex, newField);
                    }
                }
                else if (field.Type == FieldType.FieldIncludePicture)
                {
                    // IsUpdatingFields is turned off only while the full code is read and is then
                    // set back to its earlier value.
                    bool updatingFields = this.document.IsUpdatingFields;
                    this.document.IsUpdatingFields = false;
                    string fullCode = field.GetFullFieldCode();
                    this.document.IsUpdatingFields = updatingFields;
                    Regex mergeRegex = new Regex("");
                    string pictureCode = string.Empty;
                    // New merge fields and text ranges go directly after the picture field, and
                    // index moves forward with each insert to keep their order.
                    int index = items.IndexOf(field) + 1;
                    foreach (Match match in mergeRegex.Matches(fullCode))
                    {
                        if (string.IsNullOrEmpty(pictureCode))
                        {
                            // The code before the first match is taken once and becomes the
                            // picture field's own code.
                            pictureCode = fullCode.Substring(0, match.Index);
                        }
                        if (match.Value.Contains(""))
                        {
                            MergeField mergeField = new MergeField(this.document);
                            mergeField.Type = FieldType.FieldMergeField;
                            // The merge field code drops the braces and every switch after the
                            // first backslash; for example "{ MERGEFIELD Name \* MERGEFORMAT }"
                            // gives "MERGEFIELD Name".
                            mergeField.Code = match.Value.TrimStart('{').TrimEnd('}').Split('\\')[0].Trim();
                            mergeField.ParseFieldCode(mergeField.Code);
                            items.Insert(index, mergeField);
                            index++;
                        }
                        TextRange tailRange = new TextRange(this.document);
                        tailRange.Text = fullCode.Substring(match.Index + match.Length);
                        if (!tailRange.Text.Contains(""))
                        {
                            items.Insert(index, tailRange);
                            index++;
                        }
                        field.Code = pictureCode;
                        // Past the inserted items, text ranges are removed until a field mark of
                        // type 0 is reached, and any other item moves index forward.
                        for (int i = index + 1; i < items.Count; i++)
                        {
                            if (items[index + 1] is TextRange)
                            {
                                items.Remove(items[index + 1]);
                            }
                            else if (items[index + 1] is FieldMark && (items[index + 1] as FieldMark).Type == 0)
                            {
                                break;
                            }
                            else
                            {
                                index++;
                            }
                        }
                    }
                }
            }
            // Clearing the saved character format keeps it from being applied to text read after
            // the field.
            this.characterFormat = null;
        }
        if (this.fieldStack != null && this.fieldStack.Count > 0)
        {
            // The enclosing field is parsed again now that its nested field is complete, and date
            // and time fields have their value refreshed.
            Field outerField = this.fieldStack.Pop();
            outerField.ParseFieldCode(outerField.GetFieldCode());
            if (outerField.Type == FieldType.FieldDate || outerField.Type == FieldType.FieldTime)
            {
                outerField.UpdateDateTime();
            }
        }
        this.fieldCharType = FieldCharType.Unknown;
    }

    /// <summary>
    /// Only sets the flags; the field object itself is created elsewhere.
    /// </summary>
    private void BeginField()
    {
        this.fieldActive = true;
        this.fieldCharType = FieldCharType.Begin;
    }

    /// <summary>
    /// Builds a field object of the class that matches the type found in the trimmed code;
    /// unmatched types get a plain Field.
    /// </summary>
    private Field CreateField(string code)
    {
        Field field = null;
        string text = code.Trim();
        FieldType fieldType = FieldTypeHelper.GetFieldType(text);
        switch (fieldType)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                // Form field types reuse the current field when there is one; otherwise the class
                // is chosen by the whole trimmed code in upper case, so "formtext" gives a
                // TextFormField.
                if (this.CurrentField() != null)
                {
                    field = this.CurrentField();
                }
                else
                {
                    string upperText = text.ToUpper();
                    if (upperText == "FORMTEXT")
                    {
                        field = new TextFormField(this.document);
                    }
                    else if (upperText == "FORMDROPDOWN")
                    {
                        field = new DropDownFormField(this.document);
                    }
                    else if (upperText == "FORMCHECKBOX")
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
        // The untrimmed code is appended to any code the field already holds, which matters when a
        // current form field is reused.
        field.Code += code;
        // Form fields keep the type their own class sets.
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }

    /// <summary>
    /// Adds an end mark only when the item directly follows a field mark. The field that gets it is
    /// read three places from the end of the collection as it stood before the mark was added; with
    /// five items, that is items[2].
    /// </summary>
    private void AppendFieldEnd(ParagraphBase item, ParagraphItemCollection items)
    {
        int count = items.Count;
        if (item.PreviousSibling is FieldMark)
        {
            FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
            this.AddItem(fieldMark, items);
            (items[count - 3] as Field).End = fieldMark;
        }
    }
}
