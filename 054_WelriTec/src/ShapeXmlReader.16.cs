/*
 * Builds a paragraph's field structure from XML field-character elements by turning begin,
 * separate and end markers into fields and field marks in a ParagraphItemCollection.
 * ReadFieldsFromXml reads the type attribute and sends control to MarkFieldBegin,
 * ProcessFieldItems or CloseFieldRuns. These handlers share reader state: fieldPending,
 * currentFieldCharType, the hex buffer of collected field text and fieldStack, whose top PeekField
 * returns as the innermost open field. The handlers assume the usual order of begin, then an
 * optional separate, then end, because separate and end act on the field that begin left open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class ShapeXmlReader : IDisposable
{
    #region Deserialize
    /// <summary>
    /// hasFormattingFlag is set only when the type is this particular type name and the format
    /// attribute exists. This happens before the null check, so it applies even where later
    /// handling is skipped.
    /// </summary>
    private void ReadFieldsFromXml(XmlReader reader, ParagraphItemCollection items)
    {
        string fieldType = reader.GetAttribute("type", "http://schemas.microsoft.com/sharepoint/v3/fields");
        string formatValue = reader.GetAttribute(ClipboardData.isk[16], "http://schemas.microsoft.com/sharepoint/v3/fields");

        if (fieldType == "Microsoft.SharePoint.Taxonomy.TaxonomyField" && formatValue != null)
        {
            hasFormattingFlag = this.ParseOnOffValue(formatValue);
        }
        if (fieldType == null)
        {
            return;
        }
        // The node is copied to a stream so it can be scanned for a nested element. When one is
        // found, the copy is read as a paragraph field and the type dispatch below is skipped.
        Stream stream = CopyNodeToStream(reader);
        if (SeekXmlElement(stream))
        {
            XmlReader fieldReader = TextFormatHelpers.OpenXmlReader(stream);
            ReadParagraphField(fieldReader, items);
            return;
        }
        // Only these three table entries are handled. Any other type value adds nothing and
        // changes no state.
        if (fieldType == ClipboardData.isk[11])
        {
            MarkFieldBegin();
        }
        else if (fieldType == ClipboardData.isk[10])
        {
            ProcessFieldItems(items);
        }
        else if (fieldType == ClipboardData.isk[15])
        {
            CloseFieldRuns(items);
        }
    }

    #endregion
    /// <summary>
    /// Reads forward until an element whose local name matches the table entry. It returns false
    /// when the stream ends without a match, and the stream is left advanced either way.
    /// </summary>
    private bool SeekXmlElement(Stream stream)
    {

        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);

        while (reader.Read())
        {
            if (reader.LocalName == ClipboardData.isk[15])
            {
                return true;
            }
        }
        return false;
    }
    private void ProcessFieldItems(ParagraphItemCollection items)
    {
        // Separate handling acts on the innermost open field when there is one, and otherwise on
        // the collection's last item.
        fieldPending = false;
        currentFieldCharType = FieldCharType.Seperate;
        ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
        if (PeekField() != null)
        {
            paragraphBase = PeekField();
        }
        // A merge field, or an item that is neither a Field nor a TextRange, takes this branch.
        // Only a merge field with buffered text does anything here: its code is reparsed with that
        // text appended. No separator is added on this path.
        if (paragraphBase is MergeField || (!(paragraphBase is Field) && !(paragraphBase is TextRange)))
        {
            MergeField mergeField = paragraphBase as MergeField;
            if (mergeField == null || hex.Length <= 0)
            {
                return;
            }
            String mergeFieldName = mergeField.FieldName;
            mergeField.ParseFieldCode(mergeField.Value + hex.ToString());
            // A non-empty name read before reparsing wins over whatever the reparse produced.
            if (!string.IsNullOrEmpty(mergeFieldName))
            {
                mergeField.FieldName = mergeFieldName;
            }
            // The buffer is emptied so the same text is not appended again at the next separator.
            hex.Remove(0, hex.Length);
            return;
        }
        bool isTocField = paragraphBase is Field && (paragraphBase as Field).Type == FieldType.FieldTOC;
        bool isTextRange = paragraphBase is TextRange;
        string fieldText = hex.ToString();
        if (isTocField)
        {
            // A TOC field with no owner returns here, and no separator is added.
            if (paragraphBase.Owner == null)
            {
                return;
            }
            (paragraphBase as Field).ParseFieldCode((paragraphBase as Field).Code);
            // The TOC field is replaced in the collection by a TableOfContent built from the open
            // field's formatting string. The owning paragraph is then flagged as a TOC paragraph,
            // found directly or through OwnerParagraph when the collection belongs to a nested
            // item.
            TableOfContent tableOfContent = new TableOfContent(this.document, PeekField().FormattingString);
            this.document.TOC = tableOfContent;
            tableOfContent.FormattingString = PeekField().FormattingString;
            items.Remove(paragraphBase);
            AppendItem(tableOfContent, items);
            if (items.OwnerBase is Paragraph)
            {
                (items.OwnerBase as Paragraph).IsTOCPara = true;
            }
            else
            {
                (items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
            }
            // The separator added below links to the inner field of the table of contents, not to
            // the removed field.
            paragraphBase = tableOfContent.TOCField;
        }
        else if (!isTextRange)
        {
            Field field = paragraphBase as Field;
            // The buffered text is appended only when the formatting string already contains it.
            // The buffer is not cleared on this path.
            if (field != null && field.FormattingString.Contains(fieldText))
            {
                field.m_formattingString = field.m_formattingString + hex;
            }
        }
        FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
        AddParagraphItem(separator, items);
        if (paragraphBase is Field)
        {
            (paragraphBase as Field).Separator = separator;
        }
    }
    private void CloseFieldRuns(ParagraphItemCollection items)
    {
        // End handling runs the same target lookup as separate handling.
        fieldPending = false;
        currentFieldCharType = FieldCharType.End;
        ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
        if (PeekField() != null)
        {
            paragraphBase = PeekField();
        }
        if (!(paragraphBase is MergeField))
        {
            // A PAGE or NUMPAGES field that is still the last item has no separator or result yet.
            // A separator and an empty text range carrying the field's character format are
            // inserted first, so the field gets a result run before its end mark.
            if (PeekField() != null && items.Count > 0 && PeekField() == items.LastItem
                && (PeekField().Type == FieldType.FieldNumPages || PeekField().Type == FieldType.FieldPage))
            {
                FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
                AddParagraphItem(separator, items);
                if (paragraphBase is Field)
                {
                    (paragraphBase as Field).Separator = separator;
                }
                TextRange textRange = new TextRange(this.document);
                textRange.Text = string.Empty;
                textRange.ApplyCharacterFormat(PeekField().CharacterFormat);
                AddParagraphItem(textRange, items);
            }
            FieldMark fieldEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
            AddParagraphItem(fieldEnd, items);
            if (paragraphBase is Field)
            {
                Field field = paragraphBase as Field;
                field.End = fieldEnd;
                // An unknown field is rebuilt from its code plus the cqu result for its paragraph.
                // The rebuilt field keeps the old field's character format and lock state.
                if (field.Type == FieldType.FieldUnknown)
                {
                    Paragraph paragraph = field.OwnerParagraph;
                    string fieldCode = string.Concat(field.Code, field.cqu(paragraph));
                    Field newField = this.CreateFieldFromCode(fieldCode);
                    newField.CharacterFormat.fs(field.CharacterFormat);
                    newField.IsLocked = field.IsLocked;
                    int index = paragraph.Items.IndexOf(field);
                    if (newField is MergeField)
                    {
                        newField.ParseFieldCode(fieldCode);
                        int endIndex = paragraph.Items.IndexOf(fieldEnd);
                        string text = string.Empty;
                        bool inResult = false;
                        List<DocumentObject> list = new List<DocumentObject>();
                        // The loop visits each item after the old field up to and including the
                        // end mark. For example, with the field at 2 and the end at 5, it visits
                        // 3, 4 and 5.
                        for (int i = index + 1; i <= endIndex; i++)
                        {
                            DocumentObject documentObject = paragraph.Items[i];
                            if (documentObject.DocumentObjectType != DocumentObjectType.BookmarkEnd
                                && documentObject.DocumentObjectType != DocumentObjectType.BookmarkStart)
                            {
                                list.Add(documentObject);
                            }
                            if (documentObject is FieldMark)
                            {
                                // Text is collected only from ranges that follow a mark whose type
                                // is the enum's default value. Later marks switch collection on or
                                // off.
                                inResult = (documentObject as FieldMark).Type == default(FieldMarkType);
                            }
                            if (documentObject is TextRange && inResult)
                            {
                                text += (documentObject as TextRange).Text;
                            }
                        }
                        // Collected items leave the paragraph: fields through wli and all other
                        // items through Remove. Bookmark starts and ends were never collected, so
                        // they stay in place.
                        foreach (DocumentObject documentObject in list)
                        {
                            if (documentObject is Field)
                            {
                                paragraph.Items.wli(documentObject);
                            }
                            else
                            {
                                paragraph.Items.Remove(documentObject);
                            }
                        }
                        if (!string.IsNullOrEmpty(text))
                        {
                            (newField as MergeField).Text = text;
                        }
                        list.Clear();
                        list = null;
                    }
                    else
                    {
                        // A non-merge replacement takes over the old field's code, end mark and
                        // separator (if any), so the marks already in the paragraph stay linked.
                        newField.Code = field.Code;
                        newField.End = field.End;
                        if (field.Separator != null)
                        {
                            newField.Separator = field.Separator;
                        }
                    }
                    // After the wli call on that index, newField is inserted at the old field's
                    // position.
                    paragraph.Items.wli(index);
                    paragraph.Items.Insert(index, newField);
                }
            }
            // The character format is reset after every non-merge end, rebuilt or not.
            characterFormat = null;
        }
        // The innermost open field is popped and its code parsed at every end, including for merge
        // fields. Date and time fields also get the crc call.
        if (fieldStack != null && fieldStack.Count > 0)
        {
            Field field3 = fieldStack.Pop();
            field3.ParseFieldCode(field3.Code);
            if (field3.Type == FieldType.FieldDate || field3.Type == FieldType.FieldTime)
            {
                field3.crc();
            }
        }
        currentFieldCharType = FieldCharType.Unknown;
    }

    private void MarkFieldBegin()
    {
        // Begin only records state. The field object itself is created by other code.
        fieldPending = true;
        currentFieldCharType = FieldCharType.Begin;
    }

    private Field CreateFieldFromCode(string fieldCode)
    {
        Field field = null;
        // The field type comes from the trimmed code. For form-field types, an open field is
        // reused when present; otherwise the class is chosen by comparing the upper-cased code
        // with table entries, and HasFFData is cleared.
        string text = fieldCode.Trim();
        FieldType fieldType = FieldTypeNames.eem(text);
        if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
        {
            if (PeekField() != null)
            {
                field = PeekField();
            }
            else
            {
                string a = text.ToUpper();
                if (a == ClipboardData.isk[15] || a == ClipboardData.isk[22])
                {
                    field = new TextFormField(this.document);
                }
                else if (a == ClipboardData.isk[17] || a == ClipboardData.isk[18])
                {
                    field = new DropDownFormField(this.document);
                }
                else if (a == ClipboardData.isk[10] || a == ClipboardData.isk[19])
                {
                    field = new CheckBoxFormField(this.document);
                }
                (field as FormField).HasFFData = false;
            }
        }
        else if (fieldType == FieldType.FieldIf)
        {
            field = new IfField(this.document);
        }
        else if (fieldType == FieldType.FieldMergeField)
        {
            field = new MergeField(this.document);
        }
        else
        {
            field = new Field(this.document);
        }
        // The code is appended rather than assigned, so a reused open form field has its existing
        // code extended.
        field.Code += fieldCode;
        if (!(field is FormField))
        {
            // Form fields keep the type their class sets, so only other fields take the parsed
            // type.
            field.Type = fieldType;
        }
        return field;
    }
    private void InsertFieldEndMark(ParagraphBase item, ParagraphItemCollection items)
    {
        // The count is taken before the append. With 5 items before the end mark is added, the
        // item at index 2 receives it and must be a Field.
        int num = items.Count;
        if (item.PreviousSibling is FieldMark)
        {
            FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
            AppendItem(fieldMark, items);
            (items[num - 3] as Field).End = fieldMark;
        }
    }
}
