/*
 * Turns the raw field runs read from a DOCX paragraph into finished Field objects with their
 * FieldMark separators and end marks. BeginField raises the begun flag, and ProcessFields runs
 * when a field closes. It appends the missing marks, swaps fields of unknown type for typed ones
 * made by CreateField, splits include-picture codes into merge fields, and pops one entry off the
 * field stack. ReadFieldXml reads form-field child elements, pushes each onto that same stack and
 * appends it to the paragraph. The methods share state through fieldBegun, fieldCharType,
 * characterFormat and fieldStack.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Create fields and FieldMarks
    /// </summary>
    private void ProcessFields(ParagraphItemCollection itemCollection)
    {
        // The flags are set to an ended state for the work below, and fieldCharType is set to
        // Unknown once the method finishes.
        fieldBegun = false;
        fieldCharType = FieldCharType.End;
        // The target is the collection's last item unless a current field is open, in which case
        // that field takes precedence.
        ParagraphBase lastItem = itemCollection.LastItem as ParagraphBase;
        if (GetCurrentField() != null)
        {
            lastItem = GetCurrentField();
        }

        // A merge-field target skips all mark handling; only the stack pop further down still runs
        // for it.
        if (!(lastItem is MergeField))
        {
            Field currentField = GetCurrentField();
            // A page-number or page-count field that is the very last item has no result yet. It
            // gets a separator and an empty text run in the field's character format, so the
            // sequence becomes field, separator, result, end.
            if (currentField != null && itemCollection.Count > 0 && currentField == itemCollection.LastItem
                && (currentField.Type == FieldType.FieldNumPages || currentField.Type == FieldType.FieldPage))
            {
                FieldMark separator = new FieldMark(document, FieldMarkType.FieldSeparator);
                AppendParagraph(separator, itemCollection);
                if (lastItem is Field)
                {
                    ((Field)lastItem).Separator = separator;
                }
                TextRange result = new TextRange(document);
                result.Text = string.Empty;
                result.ApplyCharacterFormat(GetCurrentField().CharacterFormat);
                AppendParagraph(result, itemCollection);
            }

            // An end mark is appended for every non-merge target, but it is linked back only when
            // the target really is a Field.
            FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
            AppendParagraph(fieldEnd, itemCollection);
            if (lastItem is Field)
            {
                Field field = (Field)lastItem;
                field.End = fieldEnd;
                // A field of unknown type is parsed again from the code text gathered in its
                // paragraph, and the new field replaces it at the same index.
                if (field.Type == FieldType.FieldUnknown)
                {
                    Paragraph paragraph = lastItem.OwnerParagraph;
                    if (paragraph != null)
                    {
                        string code = field.FindFieldCode(paragraph);
                        Field newField = CreateField(code);
                        newField.CharacterFormat.CopyFrom(field.CharacterFormat);
                        newField.IsLocked = field.IsLocked;
                        // The index is read before any removal; every removal happens after it, so
                        // it still points at the old field.
                        int fieldIndex = paragraph.Items.IndexOf(lastItem);
                        // For a merge field, items from just after the old field through the end
                        // mark are removed, except bookmark starts and ends. Text runs after a
                        // separator are joined into the display text. For example, field, code
                        // text, separator, "«x»", end yields the text "«x»".
                        if (newField is MergeField)
                        {
                            newField.UpdateFieldCode(code);
                            int endIndex = paragraph.Items.IndexOf(fieldEnd);
                            string resultText = string.Empty;
                            bool inResult = false;
                            List<DocumentObject> removedItems = new List<DocumentObject>();
                            for (int i = fieldIndex + 1; i <= endIndex; i++)
                            {
                                DocumentObject item = paragraph.Items[i];
                                if (item.DocumentObjectType != DocumentObjectType.BookmarkEnd
                                    && item.DocumentObjectType != DocumentObjectType.BookmarkStart)
                                {
                                    removedItems.Add(item);
                                }
                                if (item is FieldMark)
                                {
                                    // The flag turns on at a separator and off at any other mark,
                                    // so only text between a separator and the next mark is
                                    // collected.
                                    inResult = ((FieldMark)item).Type == FieldMarkType.FieldSeparator;
                                }
                                if (item is TextRange && inResult)
                                {
                                    resultText += ((TextRange)item).Text;
                                }
                            }
                            foreach (DocumentObject item in removedItems)
                            {
                                // Field items leave through RemoveInternal and all other items
                                // through Remove.
                                if (item is Field)
                                {
                                    paragraph.Items.RemoveInternal(item);
                                }
                                else
                                {
                                    paragraph.Items.Remove(item);
                                }
                            }
                            if (!string.IsNullOrEmpty(resultText))
                            {
                                ((MergeField)newField).Text = resultText;
                            }
                            removedItems.Clear();
                        }
                        else
                        {
                            // Non-merge replacements take over the old field's code and its
                            // existing end and separator marks, so those marks stay attached.
                            newField.Code = field.Code;
                            newField.End = field.End;
                            if (field.Separator != null)
                            {
                                newField.Separator = field.Separator;
                            }
                        }
                        paragraph.Items.RemoveAtInternal(fieldIndex);
                        paragraph.Items.Insert(fieldIndex, newField);
                    }
                }
                else if (field.Type == FieldType.FieldIncludePicture)
                {
                    // Field updating is suspended while the code text is read and then restored to
                    // its earlier value.
                    bool updating = document.IsUpdatingFields;
                    document.IsUpdatingFields = false;
                    string code = field.GetFieldCodeText();
                    document.IsUpdatingFields = updating;
                    // Text before the first match becomes the field's code. Each match holding the
                    // marker becomes a merge field inserted after the field, followed by the text
                    // after the match as a run, unless that text holds another marker.
                    Regex pattern = new Regex(BookmarkStart.b("", 16));
                    string fieldCode = string.Empty;
                    int insertIndex = itemCollection.IndexOf(field) + 1;
                    foreach (Match match in pattern.Matches(code))
                    {
                        if (string.IsNullOrEmpty(fieldCode))
                        {
                            fieldCode = code.Substring(0, match.Index);
                        }
                        if (match.Value.Contains(BookmarkStart.b("", 16)))
                        {
                            MergeField mergeField = new MergeField(document);
                            mergeField.Type = FieldType.FieldMergeField;
                            // Braces are stripped, anything from the first backslash onward is
                            // dropped, and the rest is trimmed. For example, "{ MERGEFIELD Name \*
                            // MERGEFORMAT }" becomes "MERGEFIELD Name".
                            mergeField.Code = match.Value.TrimStart('{').TrimEnd('}').Split('\\')[0].Trim();
                            mergeField.UpdateFieldCode(mergeField.Code);
                            itemCollection.Insert(insertIndex, mergeField);
                            insertIndex++;
                        }
                        TextRange trailingText = new TextRange(document);
                        trailingText.Text = code.Substring(match.Index + match.Length);
                        if (!trailingText.Text.Contains(BookmarkStart.b("", 16)))
                        {
                            itemCollection.Insert(insertIndex, trailingText);
                            insertIndex++;
                        }
                        field.Code = fieldCode;
                        // After insertion, text runs right after the new items are removed until a
                        // separator mark is reached; other items are stepped over.
                        for (int counter = insertIndex + 1; counter < itemCollection.Count; counter++)
                        {
                            DocumentObject next = itemCollection[insertIndex + 1];
                            if (next is TextRange)
                            {
                                itemCollection.Remove(next);
                            }
                            else if (next is FieldMark && ((FieldMark)next).Type == FieldMarkType.FieldSeparator)
                            {
                                break;
                            }
                            else
                            {
                                insertIndex++;
                            }
                        }
                    }
                }
            }
            // The pending character format is cleared so it does not carry over to later runs.
            characterFormat = null;
        }

        // Each call pops at most one stacked field and regenerates its code; date and time fields
        // also recompute their result.
        if (fieldStack != null && fieldStack.Count > 0)
        {
            Field stackedField = fieldStack.Pop();
            stackedField.UpdateFieldCode(stackedField.Code);
            if (stackedField.Type == FieldType.FieldDate || stackedField.Type == FieldType.FieldTime)
            {
                stackedField.RefreshResult();
            }
        }
        fieldCharType = FieldCharType.Unknown;
    }

    private void BeginField()
    {
        // These flags mark an open field until ProcessFields resets them.
        fieldBegun = true;
        fieldCharType = FieldCharType.Begin;
    }

    /// <summary>
    /// The field type is parsed from the trimmed code, but the untrimmed code is appended to the
    /// new field's Code.
    /// </summary>
    private Field CreateField(string fieldCode)
    {
        Field field = null;
        string trimmedCode = fieldCode.Trim();
        FieldType fieldType = FieldTypeNames.Parse(trimmedCode);
        switch (fieldType)
        {
            case FieldType.FieldFormTextInput:
            case FieldType.FieldFormCheckBox:
            case FieldType.FieldFormDropDown:
                // While a field is already open, form-field codes return that same field instead
                // of making a new one.
                if (GetCurrentField() != null)
                {
                    field = GetCurrentField();
                    break;
                }
                // The form-field class is chosen by comparing the upper-cased code with fixed
                // names.
                string upperCode = trimmedCode.ToUpper();
                if (upperCode == BookmarkStart.b("", 12) || upperCode == BookmarkStart.b("", 12))
                {
                    field = new TextFormField(document);
                }
                else if (upperCode == BookmarkStart.b("", 12) || upperCode == BookmarkStart.b("", 12))
                {
                    field = new DropDownFormField(document);
                }
                else if (upperCode == BookmarkStart.b("", 12) || upperCode == BookmarkStart.b("", 12))
                {
                    field = new CheckBoxFormField(document);
                }
                break;
            case FieldType.FieldIf:
                field = new IfField(document);
                break;
            case FieldType.FieldMergeField:
                field = new MergeField(document);
                break;
            default:
                field = new Field(document);
                break;
        }
        field.Code += fieldCode;
        // Form fields keep the type set by their own class; all other fields take the parsed type.
        if (!(field is FormField))
        {
            field.Type = fieldType;
        }
        return field;
    }

    /// <summary>
    /// When the item follows a mark, an end mark is appended and linked to the Field at count − 3.
    /// Count is taken before the append, so a count of 5 targets index 2.
    /// </summary>
    private void EnsureFieldEnd(ParagraphBase item, ParagraphItemCollection itemCollection)
    {
        int count = itemCollection.Count;
        if (item.PreviousSibling is FieldMark)
        {
            FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
            AppendItem(fieldEnd, itemCollection);
            (itemCollection[count - 3] as Field).End = fieldEnd;
        }
    }

    /// <summary>
    /// Children are read until the reader reaches a node with the starting element's local name
    /// again, and an empty element returns at once.
    /// </summary>
    private void ReadFieldXml(XmlReader reader, ParagraphItemCollection itemCollection)
    {
        if (reader.IsEmptyElement)
        {
            return;
        }
        reader.MoveToContent();
        string parentName = reader.LocalName;
        reader.Read();
        SkipWhitespace(reader);
        while (reader.LocalName != parentName)
        {
            if (reader.NodeType == XmlNodeType.Element
                && reader.LocalName == BookmarkStart.b("", 4)
                && !reader.IsEmptyElement)
            {
                // The matching element is copied to a stream so a form field can be built from it
                // and then read with a separate reader.
                Stream nodeStream = CaptureNode(reader);
                FormField formField = CreateFormField(nodeStream);
                // The form field is pushed before reading, so a later ProcessFields pops it and
                // regenerates its code.
                GetFieldStack().Push(formField);
                // The stream is rewound so the second reader starts at the beginning of the
                // captured node.
                nodeStream.Position = 0L;
                XmlReader fieldReader = XmlReaderFactory.Create(nodeStream);
                ReadFormField(fieldReader, formField);
                // Any pending run format is applied once and then cleared.
                if (characterFormat != null)
                {
                    formField.ApplyCharacterFormat(characterFormat);
                }
                characterFormat = null;
                // The form field is appended only when the collection belongs to a Paragraph;
                // otherwise it lives only on the stack.
                if (itemCollection.OwnerBase is Paragraph)
                {
                    AppendItem(formField, itemCollection);
                }
            }
            if (reader.NodeType == XmlNodeType.Whitespace)
            {
                SkipWhitespace(reader);
            }
        }
    }
}
