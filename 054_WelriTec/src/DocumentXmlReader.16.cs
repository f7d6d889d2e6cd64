internal partial class DocumentXmlReader : System.IDisposable {
    /// <summary>
    /// Reads two attributes from the current element and may update isEnabled. It then dispatches
    /// on the type attribute: if a nested named element is present, that element is read as a
    /// field; otherwise the type value selects begin, separator or end handling. Nothing happens
    /// when the type attribute is absent.
    /// </summary>
    private void ImportParagraphItems(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items) {
        System.IO.Stream stream = null;
        string typeValue, flagValue;
        System.Xml.XmlReader fieldReader;
        typeValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ייכך", 14), Spire.CompoundFile.Doc.ClipboardData.b("יכ״ו", 14));
        flagValue = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("ייכך", 14), Spire.CompoundFile.Doc.ClipboardData.b("ײ״ב", 14));
        // isEnabled changes only when the type matches this value and the flag attribute exists; a
        // missing flag keeps the previous setting.
        if (typeValue == Spire.CompoundFile.Doc.ClipboardData.b("׳ײ״ס", 14) && flagValue != null) {
            isEnabled = ParseOnOff(flagValue);
        }
        if (typeValue == null) {
            return;
        }
        // The element content is read into a stream so SeekNamedElement can scan it before a field
        // reader is created over the same stream.
        stream = ReadElementStream(reader);
        // When the named element is found, the remaining type checks are skipped.
        if (SeekNamedElement(stream)) {
            fieldReader = XmlReaderFactory.Create(stream);
            ReadField(fieldReader, items);
            return;
        }
        if (typeValue == Spire.CompoundFile.Doc.ClipboardData.b("ײ״ס", 14)) {
            BeginField();
            return;
        }
        if (typeValue == Spire.CompoundFile.Doc.ClipboardData.b("ױ״ג", 14)) {
            ProcessFieldSequence(items);
            return;
        }
        if (typeValue == Spire.CompoundFile.Doc.ClipboardData.b("", 14)) {
            EndFieldSequence(items);
        }
    }
    /// <summary>
    /// Scans forward with a fresh reader and returns true at the first node whose local name
    /// matches, or false if the stream ends without a match.
    /// </summary>
    private bool SeekNamedElement(System.IO.Stream stream) {
        System.Xml.XmlReader reader = XmlReaderFactory.Create(stream);
        while (reader.Read()) {
            if (reader.LocalName == Spire.CompoundFile.Doc.ClipboardData.b("ֱֶׯ", 12))
                return true;
        }
        return false;
    }
    /// <summary>
    /// Handles the separator point of a field. It clears the open flag, records the Seperate state,
    /// picks the current field and appends a FieldSeparator mark linked to that field.
    /// </summary>
    private void ProcessFieldSequence(WelriTec.Collections.ParagraphItemCollection items) {
        bool isToc, isText;
        fieldOpen = false;
        fieldCharType = WelriTec.Documents.FieldCharType.Seperate;
        // The last paragraph item is only a fallback; a non-null PeekField always overrides it.
        WelriTec.Fields.ParagraphBase item = items.LastItem as WelriTec.Fields.ParagraphBase;
        if (PeekField() != null) {
            item = PeekField();
        }
        // Merge fields, and items that are neither Field nor TextRange, get no separator. For a
        // merge field, any buffered code is appended to its value and reparsed.
        if (item is WelriTec.Fields.MergeField || (!(item is WelriTec.Fields.Field) && !(item is WelriTec.Fields.TextRange))) {
            if (item is WelriTec.Fields.MergeField && fieldCodeBuilder.Length > 0) {
                WelriTec.Fields.MergeField mergeField = (WelriTec.Fields.MergeField)item;
                // The name is saved before reparsing and restored afterwards, so a non-empty
                // existing name survives a reparse that would change it.
                string fieldName = mergeField.FieldName;
                mergeField.ParseFieldCode(mergeField.Value + fieldCodeBuilder.ToString());
                if (!string.IsNullOrEmpty(fieldName)) {
                    mergeField.FieldName = fieldName;
                }
                // Emptying the buffer keeps the same code text from being applied again at a later
                // separator.
                fieldCodeBuilder.Remove(0, fieldCodeBuilder.Length);
            }
            return;
        }
        isToc = item is WelriTec.Fields.Field && ((WelriTec.Fields.Field)item).Type == WelriTec.FieldType.FieldTOC;
        isText = item is WelriTec.Fields.TextRange;
        string code = fieldCodeBuilder.ToString();
        // A TOC field is replaced in the collection by a TableOfContent built from the stacked
        // field's formatting string. The owning paragraph is flagged as a TOC paragraph, and the
        // separator then attaches to the TOC's inner field.
        if (isToc) {
            // A TOC field with no owner yet is left alone, and no separator is added.
            if (item.Owner == null) {
                return;
            }
            ((WelriTec.Fields.Field)item).ParseFieldCode(((WelriTec.Fields.Field)item).Code);
            WelriTec.Fields.TableOfContent toc = new WelriTec.Fields.TableOfContent(document, PeekField().FormattingString);
            document.TOC = toc;
            toc.FormattingString = PeekField().FormattingString;
            items.Remove(item);
            AppendItem(toc, items);
            // The collection's owner is either a paragraph or a paragraph item whose
            // OwnerParagraph carries the flag.
            if (items.OwnerBase is WelriTec.Documents.Paragraph)
                ((WelriTec.Documents.Paragraph)items.OwnerBase).IsTOCPara = true;
            else
                ((WelriTec.Fields.ParagraphBase)items.OwnerBase).OwnerParagraph.IsTOCPara = true;
            item = toc.TOCField;
        } else if (!isText) {
            WelriTec.Fields.Field field = item as WelriTec.Fields.Field;
            // Buffered code is appended to the raw formatting string only if the current
            // formatting string already contains it. An empty buffer passes the Contains test and
            // appends nothing.
            if (field != null && field.FormattingString.Contains(code)) {
                field.m_formattingString = field.m_formattingString + fieldCodeBuilder;
            }
        }
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
        AppendParagraphItem(separator, items);
        if (item is WelriTec.Fields.Field) {
            ((WelriTec.Fields.Field)item).Separator = separator;
        }
    }
    /// <summary>
    /// Handles the end point of a field. It appends a FieldEnd mark and, for unknown field types,
    /// rebuilds the field. It then pops and finalises the innermost stacked field and resets the
    /// character state.
    /// </summary>
    private void EndFieldSequence(WelriTec.Collections.ParagraphItemCollection items) {
        fieldOpen = false;
        fieldCharType = WelriTec.Documents.FieldCharType.End;
        WelriTec.Fields.ParagraphBase item = items.LastItem as WelriTec.Fields.ParagraphBase;
        if (PeekField() != null) {
            item = PeekField();
        }
        if (!(item is WelriTec.Fields.MergeField)) {
            // A page or page-count field that is still the last item has no result yet. A
            // separator and an empty text range carrying the field's character format are inserted
            // before the end mark.
            if (PeekField() != null && items.Count > 0 && PeekField() == items.LastItem &&
                (PeekField().Type == WelriTec.FieldType.FieldNumPages || PeekField().Type == WelriTec.FieldType.FieldPage)) {
                WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
                AppendParagraphItem(separator, items);
                if (item is WelriTec.Fields.Field) {
                    ((WelriTec.Fields.Field)item).Separator = separator;
                }
                WelriTec.Fields.TextRange result = new WelriTec.Fields.TextRange(document);
                result.Text = string.Empty;
                result.ApplyCharacterFormat(PeekField().CharacterFormat);
                AppendParagraphItem(result, items);
            }
            WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
            AppendParagraphItem(end, items);
            if (item is WelriTec.Fields.Field) {
                WelriTec.Fields.Field field = (WelriTec.Fields.Field)item;
                field.End = end;
                // An unknown field is rebuilt from its stored code plus the code text gathered
                // from its paragraph. The new field takes over the old field's formatting, lock
                // state and position.
                if (field.Type == WelriTec.FieldType.FieldUnknown) {
                    WelriTec.Documents.Paragraph paragraph = item.OwnerParagraph;
                    string code = field.Code + field.GetFieldCodeText(paragraph);
                    WelriTec.Fields.Field newField = CreateFieldFromCode(code);
                    newField.CharacterFormat.CopyFrom(field.CharacterFormat);
                    newField.IsLocked = field.IsLocked;
                    // The index is taken before any removals. Everything removed later sits after
                    // it, so it still points at the old field when the swap happens.
                    int index = paragraph.Items.IndexOf(item);
                    if (newField is WelriTec.Fields.MergeField) {
                        newField.ParseFieldCode(code);
                        int endIndex = paragraph.Items.IndexOf(end);
                        string text = string.Empty;
                        bool inResult = false;
                        System.Collections.Generic.List<WelriTec.DocumentObject> removed = new System.Collections.Generic.List<WelriTec.DocumentObject>();
                        // Walks from just after the field through the end mark inclusive. It
                        // collects every item except bookmark starts and ends for removal, and
                        // concatenates text ranges seen while the most recent field mark has type
                        // value 0.
                        for (int i = index + 1; i <= endIndex; i++) {
                            WelriTec.DocumentObject child = paragraph.Items[i];
                            if (child.DocumentObjectType != WelriTec.Documents.DocumentObjectType.BookmarkEnd &&
                                child.DocumentObjectType != WelriTec.Documents.DocumentObjectType.BookmarkStart) {
                                removed.Add(child);
                            }
                            if (child is WelriTec.Fields.FieldMark) {
                                inResult = ((WelriTec.Fields.FieldMark)child).Type == 0;
                            }
                            if (child is WelriTec.Fields.TextRange && inResult) {
                                text += ((WelriTec.Fields.TextRange)child).Text;
                            }
                        }
                        foreach (WelriTec.DocumentObject child in removed) {
                            // Field items are detached with RemoveItemOnly, and other items with
                            // Remove.
                            if (child is WelriTec.Fields.Field)
                                paragraph.Items.RemoveItemOnly(child);
                            else
                                paragraph.Items.Remove(child);
                        }
                        // Collected text replaces the merge field's text only when it is
                        // non-empty.
                        if (!string.IsNullOrEmpty(text)) {
                            ((WelriTec.Fields.MergeField)newField).Text = text;
                        }
                        removed.Clear();
                    } else {
                        // Non-merge fields keep the old code and reuse the existing end and
                        // separator marks, which stay in the paragraph.
                        newField.Code = field.Code;
                        newField.End = field.End;
                        if (field.Separator != null) {
                            newField.Separator = field.Separator;
                        }
                    }
                    // The old field is removed by index and the new one is inserted at the same
                    // index, so document order is kept.
                    paragraph.Items.RemoveItemOnly(index);
                    paragraph.Items.Insert(index, newField);
                }
            }
            characterFormat = null;
        }
        // Pops the innermost open field and parses its final code, after which date and time
        // fields compute their value. With an empty or null stack nothing is popped.
        if (fieldStack != null && fieldStack.Count > 0) {
            WelriTec.Fields.Field closed = fieldStack.Pop();
            closed.ParseFieldCode(closed.Code);
            if (closed.Type == WelriTec.FieldType.FieldDate || closed.Type == WelriTec.FieldType.FieldTime) {
                closed.UpdateDateTimeValue();
            }
        }
        // Unknown means no field character is being processed after this point.
        fieldCharType = WelriTec.Documents.FieldCharType.Unknown;
    }
    /// <summary>
    /// Only sets state; the field object itself is created when the field code is read.
    /// </summary>
    private void BeginField() {
        fieldOpen = true;
        fieldCharType = WelriTec.Documents.FieldCharType.Begin;
    }
    /// <summary>
    /// Maps the trimmed code to a field type and creates the matching class. Form field types reuse
    /// the stacked field when there is one, or else choose a form field class from the upper-cased
    /// code. IF and MERGEFIELD types get their own classes, and any other type gets a plain Field.
    /// </summary>
    private WelriTec.Fields.Field CreateFieldFromCode(string code) {
        string upperCode;
        WelriTec.Fields.Field field = null;
        string trimmedCode = code.Trim();
        WelriTec.FieldType fieldType = FieldTypeNames.GetFieldType(trimmedCode);
        if (fieldType == WelriTec.FieldType.FieldFormTextInput || fieldType == WelriTec.FieldType.FieldFormCheckBox ||
            fieldType == WelriTec.FieldType.FieldFormDropDown) {
            if (PeekField() != null) {
                field = PeekField();
            } else {
                upperCode = trimmedCode.ToUpper();
                if (upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6) || upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
                    field = new WelriTec.Fields.TextFormField(document);
                else if (upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6) || upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
                    field = new WelriTec.Fields.DropDownFormField(document);
                else if (upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6) || upperCode == Spire.CompoundFile.Doc.ClipboardData.b("", 6))
                    field = new WelriTec.Fields.CheckBoxFormField(document);
                ((WelriTec.Fields.FormField)field).HasFFData = false;
            }
        } else if (fieldType == WelriTec.FieldType.FieldIf) {
            field = new WelriTec.Fields.IfField(document);
        } else if (fieldType == WelriTec.FieldType.FieldMergeField) {
            field = new WelriTec.Fields.MergeField(document);
        } else {
            field = new WelriTec.Fields.Field(document);
        }
        // The untrimmed code is appended to any code the field already holds, so a reused stacked
        // field accumulates it.
        field.Code += code;
        // Form fields keep their own type; the parsed type is assigned only to other fields.
        if (!(field is WelriTec.Fields.FormField)) {
            field.Type = fieldType;
        }
        return field;
    }
    /// <summary>
    /// Adds an end mark only when the item's previous sibling is a field mark. The mark is linked
    /// to the element three positions before the pre-append end: with 5 items before the call, the
    /// mark becomes items[5] and is linked to items[2].
    /// </summary>
    private void AddFieldEnd(WelriTec.Fields.ParagraphBase item, WelriTec.Collections.ParagraphItemCollection items) {
        // count is captured before AppendItem so that the offset refers to the collection as it
        // was before the append.
        int count = items.Count;
        if (item.PreviousSibling is WelriTec.Fields.FieldMark) {
            WelriTec.Fields.FieldMark end = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
            AppendItem(end, items);
            (items[count - 3] as WelriTec.Fields.Field).End = end;
        }
    }
}
