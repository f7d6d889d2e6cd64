internal partial class WorksheetXmlReader2 {
    /// <summary>
    /// Expects the reader on the parent element's start tag; Read steps into its content. Each
    /// child element is matched by local name, read by a helper and applied to label, and any child
    /// that matches no branch is skipped whole.
    /// </summary>
    private void ReadRow(System.Xml.XmlTextReader reader, ChartLabel label) {
        FormulaWriter shapes, entry;
        ChartAnchorRecord record;
        reader.Read();
        // The loop stops at the parent's end tag, so it relies on every branch leaving the reader
        // past the child it handled.
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            // MoveToContent passes over whitespace and comments; any other non-element node, such
            // as text, is skipped so only elements are dispatched.
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))) {
                shapes = ReadShapeCollection(reader);
                if ((shapes != null)) {
                    shapes.WriteText(label, this.workbookContext);
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4))) {
                entry = ReadItemEntry(reader);
                // Only an entry whose CurrentFormatting was read is used; the scaled value is
                // applied before the formatting is registered, and the index that AddNewEntry
                // returns is stored on label.
                if ((entry.CurrentFormatting != null)) {
                    entry.ApplyScaledValue(this.relationships, false);
                    label.SetIndex(EnumTextConverter2.AddNewEntry(entry.CurrentFormatting, this.workbookContext));
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) && !reader.IsEmptyElement) {
                record = ReadOptionalRecord(reader);
                if ((record != null)) {
                    record.ApplyExtent(this.relationships, label);
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) && !reader.IsEmptyElement) {
                this.ReadSectionBody(reader, label.GetTransition());
            } else {
                reader.Skip();
            }
        }
        // Consumes the parent's end tag so the caller resumes at the next sibling.
        reader.ReadEndElement();
    }

    private void ReadCell(System.Xml.XmlTextReader reader, ChartElementFormat format) {
        string blurText, lockedText, alternateText, numericText;
        // An empty element has no end tag, so stepping in with Read and finishing with
        // ReadEndElement would run past it; skipping it leaves format unchanged.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                blurText = ReadStringValue(reader);
                // A present value marks format hidden and sets the blur radius; when
                // ReadStringValue returns null, both stay as they were.
                if ((blurText != null)) {
                    format.IsHidden(true);
                    format.BlurRadius(EnumTextConverter2.ParseDouble(blurText));
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                lockedText = ReadStringValue(reader);
                // Only two exact string values change the locked state; any other value leaves it
                // unchanged.
                if ((lockedText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                    format.IsLocked(true);
                } else if ((lockedText == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                    format.IsLocked(false);
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                alternateText = ReadStringValue(reader);
                // The text is parsed with EnumTextConverter2.ParseDouble and passed on with no
                // check of its own.
                format.AlternateValue(EnumTextConverter2.ParseDouble(alternateText));
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))) {
                numericText = ReadStringValue(reader);
                format.NumericValue(EnumTextConverter2.ParseDouble(numericText));
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
    }

    private void ReadFormula(System.Xml.XmlTextReader reader, BinaryPart part) {
        string indexText, flagText;
        FormulaWriter entry;
        CellRef cell;
        int index;
        // cell stays null until the index child is read, so the flag and entry children only take
        // effect when they come after it in the document.
        cell = null;
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            if (reader.NodeType != System.Xml.XmlNodeType.Element) {
                reader.Skip();
                continue;
            }
            if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
                indexText = ReadStringValue(reader);
                if ((indexText != null)) {
                    index = EnumTextConverter2.ParseInt(indexText);
                    // GetOrAdd makes repeated index children refer to the same item, and a later
                    // index child replaces which cell the following children update.
                    cell = part.Items.GetOrAdd(index);
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
                flagText = ReadStringValue(reader);
                // Finished is set for every flag value except one exact string.
                if ((cell != null) && (flagText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
                    cell.Finished = true;
                }
            } else if ((reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6))) {
                entry = ReadItemEntry(reader);
                if ((entry.CurrentFormatting != null) && (cell != null)) {
                    entry.ApplyScaledValue(this.relationships, false);
                    cell.Position = EnumTextConverter2.AddNewEntry(entry.CurrentFormatting, this.workbookContext);
                }
            } else {
                reader.Skip();
            }
        }
        reader.ReadEndElement();
        // The check runs after the end tag is consumed, so a formula element with no usable index
        // child is reported through ThrowInvalid only once its whole content has been read.
        if ((cell == null)) {
            this.ThrowInvalid(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
        }
    }

    private void ValidateDocument(System.Xml.XmlTextReader reader) {
        string namespaceText, valueText, namespacePattern, valuePattern;
        System.Xml.XmlNameTable nameTable;
        // Significant whitespace handling keeps whitespace that matters to the content and drops
        // the rest before any node is read.
        reader.WhitespaceHandling = System.Xml.WhitespaceHandling.Significant;
        reader.MoveToContent();
        namespaceText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        valueText = reader.GetAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        namespacePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        valuePattern = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17);
        // Both root attributes must match their regular expressions, or the document is rejected
        // with StatusCode.InvalidDocument before any of its content is read.
        if (!System.Text.RegularExpressions.Regex.IsMatch(namespaceText, namespacePattern) || !System.Text.RegularExpressions.Regex.IsMatch(valueText, valuePattern)) {
            throw new CriteriaException(StatusCode.InvalidDocument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
        nameTable = reader.NameTable;
        // Adding the strings to the reader's NameTable returns its shared instances, and these are
        // kept in namespaceUri and pendingText.
        this.namespaceUri = nameTable.Add(namespaceText);
        this.pendingText = nameTable.Add(valueText);
        // MoveToContent left the reader on the first content node, which must be an element with
        // the expected local name.
        if ((reader.NodeType != System.Xml.XmlNodeType.Element) || (reader.LocalName != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))) {
            throw new CriteriaException(StatusCode.InvalidDocument, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
        }
    }
}
