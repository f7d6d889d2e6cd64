internal partial class SheetXmlReader {
    /// <summary>
    /// Reads the attributes of the current element, then skips the element with all its children.
    /// Only attributes without a namespace are looked at. One attribute picks a PivotField2 from
    /// Context.Cells() by its parsed index and registers it in Context.Names(). It also gives the
    /// field a new NameIdentity and SheetSpan. The other handled attributes write into
    /// field.extension, so they need that attribute to come earlier in the same element.
    /// </summary>
    private void ReadCellElement(System.Xml.XmlTextReader reader) {
        PivotField2 field = null;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                // Attributes with a namespace are ignored. Only plain names are matched against
                // the expected ones.
                if (reader.NamespaceURI != "") {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null) {
                    continue;
                }

                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    int flags = EnumTextConverter2.ParseInt(reader.Value);
                    field.extension.Flags = (short)flags;
                    // The parsed value does two jobs: it is kept as Flags and used as a position
                    // in field.items, whose ItemIndex becomes StartIndex.
                    field.extension.StartIndex = field.items.ItemAt(flags).ItemIndex();
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    int index = EnumTextConverter2.ParseInt(reader.Value);
                    field = Context.Cells().ItemAt(index);
                    Context.Names().Append(field);
                    field.attributes = new NameIdentity();
                    // The SheetSpan gets the field itself, and later attributes in this loop fill
                    // in its EndIndex, Caption and Note.
                    field.extension = new SheetSpan(field);
                    field.index = index;
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    field.extension.EndIndex = EnumTextConverter2.ParseInt(reader.Value);
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    field.extension.Caption = reader.Value;
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)) {
                    field.extension.Note = reader.Value;
                }
            }

            // Returns the reader from the last attribute to the element node, so that Skip below
            // steps over the whole element and not only an attribute.
            reader.MoveToElement();
        }

        // Skip moves past this element and its subtree, so no child content of this element is
        // read.
        reader.Skip();
    }

    /// <summary>
    /// Reads the children of the current element up to its end tag. Matching child elements go to
    /// ReadRowElement and every other node is skipped. An empty element has no end tag, so it is
    /// only skipped; ReadEndElement would fail there.
    /// </summary>
    private void ReadUntilEndElement(System.Xml.XmlTextReader reader) {
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }

        // Steps from the start tag onto the first child node.
        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            // MoveToContent passes over whitespace, comments and processing instructions, so the
            // name and node-type test sees real content. Each branch moves the reader forward,
            // which lets the loop reach the end tag.
            reader.MoveToContent();
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11)
                && reader.NodeType == System.Xml.XmlNodeType.Element) {
                ReadRowElement(reader);
            } else {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Builds one PivotField2 for a row element, adds it to Context.Values(), and gives it a
    /// NameIdentity filled from the attributes. If an anchor exists, it also records the field
    /// there. Child elements of a given name are then passed on with the new field.
    /// </summary>
    private void ReadRowElement(System.Xml.XmlTextReader reader) {
        RecordList2 values = Context.Values();
        PivotField2 field = null;
        string baseName = null;
        NameIdentity identity = null;
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.NamespaceURI != "") {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null) {
                    continue;
                }

                // The lookup table is static and built lazily, so the seven names get their case
                // numbers 0 to 6 once, and later calls reuse the same table.
                if (LookupTables.LookupTable023 == null) {
                    System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 0);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 1);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 2);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 3);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 4);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 5);
                    table.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13), 6);
                    LookupTables.LookupTable023 = table;
                }

                int key;
                // Names missing from the table are ignored.
                if (!LookupTables.LookupTable023.TryGetValue(name, out key)) {
                    continue;
                }

                switch (key) {
                    case 0:
                        // The base name only takes effect when it comes before the attribute
                        // handled by case 1, because that case copies it at the moment the field
                        // is created.
                        baseName = reader.Value;
                        break;
                    case 1: {
                        // The parsed value selects the parent from Context.Cells() and is also
                        // passed to SetIndexInParent. SetIndex runs before Append, so the index
                        // equals the field's position: with 3 values already present, the field
                        // gets index 3 and becomes the fourth entry.
                        int cellIndex = EnumTextConverter2.ParseInt(reader.Value);
                        field = new PivotField2();
                        field.sheet = values;
                        field.parent = Context.Cells().ItemAt(cellIndex);
                        field.SetIndex(values.Count());
                        values.Append(field);
                        field.SetSelected(true);
                        field.attributes = new NameIdentity();
                        identity = field.attributes;
                        if (baseName != null) {
                            identity.BaseName = baseName;
                        }

                        identity.Source = field;
                        identity.Source.SetIndexInParent(EnumTextConverter2.ParseInt(reader.Value));
                        break;
                    }
                    case 2:
                        // Cases 2 to 6 write to identity, which only case 1 sets, so these
                        // attributes rely on case 1 appearing earlier in the element.
                        identity.Ordinal = EnumTextConverter2.ParseInt(reader.Value);
                        break;
                    case 3: {
                        int rank;
                        // Unlike the other numbers, a rank that cannot be parsed falls back to 0
                        // instead of going through EnumTextConverter2.
                        if (int.TryParse(reader.Value, out rank)) {
                            identity.Rank = rank;
                        } else {
                            identity.Rank = 0;
                        }
                        break;
                    }
                    case 4:
                        identity.Kind = EnumTextConverter2.ParseShort(reader.Value);
                        // The alias is looked up from the kind just parsed, through the sheets of
                        // parseContext.Context.
                        identity.alias = parseContext.Context.Sheets().GetFieldName(identity.Kind);
                        break;
                    case 5:
                        identity.Scope = EnumTextConverter2.ParseKind2(reader.Value);
                        break;
                    case 6:
                        identity.Reference = EnumTextConverter2.ParseMode3(reader.Value);
                        break;
                }
            }

            reader.MoveToElement();
        }

        if (Context.CurrentAnchor() != null) {
            CellRecord4 record = new CellRecord4(Context.Anchor.items);
            Context.Anchor.items.Add(record);
            // Count() - 1 is the index of the last value, which is this row's field when case 1
            // ran; after growing from 3 to 4 values it is 3. Record stays null if case 1 did not
            // run.
            record.SetItemIndex(Context.Values().Count() - 1);
            record.Record = field;
        }

        // An element with no children is skipped whole, after the anchor entry above has already
        // been added.
        if (reader.IsEmptyElement) {
            reader.Skip();
            return;
        }

        reader.Read();
        while (reader.NodeType != System.Xml.XmlNodeType.EndElement) {
            reader.MoveToContent();
            // Matching child elements are handed to ReadCellElement together with this row's
            // field. Other nodes are skipped, which keeps the loop moving to the end tag.
            if (reader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13)
                && reader.NodeType == System.Xml.XmlNodeType.Element) {
                ReadCellElement(reader, field);
            } else {
                reader.Skip();
            }
        }

        reader.ReadEndElement();
    }

    /// <summary>
    /// Copies attributes of the current element into Context. One text value goes to Context.Text,
    /// and five flags are set through IsBooleanText. The element is then skipped with its children.
    /// </summary>
    private void ReadSheetProperties(System.Xml.XmlTextReader reader) {
        if (reader.HasAttributes) {
            while (reader.MoveToNextAttribute()) {
                if (reader.NamespaceURI != "") {
                    continue;
                }

                string name = reader.LocalName;
                if (name == null) {
                    continue;
                }

                if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.Text = reader.Value;
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.SetVisible2(EnumTextConverter2.IsBooleanText(reader.Value));
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.SetLocked2(EnumTextConverter2.IsBooleanText(reader.Value));
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.SetPrintable2(EnumTextConverter2.IsBooleanText(reader.Value));
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.SetHidden(EnumTextConverter2.IsBooleanText(reader.Value));
                } else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 4)) {
                    Context.SetPinned(EnumTextConverter2.IsBooleanText(reader.Value));
                }
            }

            // The reader goes back from the attributes to the element so that Skip covers the
            // whole element.
            reader.MoveToElement();
        }

        reader.Skip();
    }
}
