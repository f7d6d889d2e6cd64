internal partial class DocumentXmlWriter : System.IDisposable {
    /// <summary>
    /// Writes one row into xmlWriter in a fixed order. First comes an optional table-format
    /// element. Then an enclosing element is opened, and WriteTableRow and the optional children
    /// below are written inside it. That element is closed at the end of the method, so any child
    /// added here must go before that final WriteEndElement.
    /// </summary>
    private void WriteTableRow2(WelriTec.TableRow row) {
        // Every element name, namespace, attribute name and attribute value in this method comes
        // from the same lookup with this key, so changing it changes all of them at once.
        int stringKey = 4;

        // The row counts as nested when the owner of its table is itself a Table or a TableRow. If
        // the owner is null, the check short-circuits to false instead of throwing.
        bool nestedOwner = row.OwnerTable.Owner != null
            && (row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table
                || row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow);
        // Nested rows, and rows that carry their own exception formatting, get a sibling element
        // with the row's format written before the enclosing element is opened. The null second
        // argument is passed through unchanged to WriteTableFormat.
        if (nestedOwner || row.HasTblPrEx) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            WriteTableFormat(row.RowFormat, null);
            xmlWriter.WriteEndElement();
        }

        // This element stays open until the last line of the method, so every later write lands
        // inside it.
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
        WriteTableRow(row);

        // A height of exactly 0 writes no height element at all, while any other value, negative
        // or positive, does.
        if (row.Height != 0f) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            // The sign is dropped before scaling. For example, a height of -14.5 and a height of
            // 14.5 both give 14.5 × 20 = 290, which is then formatted by FloatToRoundedString.
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), FloatToRoundedString(System.Math.Abs(row.Height) * 20f));
            // Only AtLeast and Exactly add a second attribute; any other HeightType leaves the
            // element with just the value attribute.
            switch (row.HeightType) {
                case WelriTec.Documents.TableRowHeightType.AtLeast:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
                case WelriTec.Documents.TableRowHeightType.Exactly:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        // RowDescriptor is checked for null before eca() is called on it. Either condition on its
        // own writes the same empty element.
        if (row.IsHeader || (row.RowFormat.RowDescriptor != null && row.RowFormat.RowDescriptor.eca())) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        // The extra properties are written after the header marker and before the grid elements,
        // which fixes their position among the row's children.
        WriteXmlProperties(row.RowFormat);
        // Each stored fragment is read back and copied as a node, so an empty list adds nothing.
        // Passing false to WriteNode means the reader's default attributes are not copied.
        for (int index = 0; index < row.RowFormat.XmlProps2010.Count; index++) {
            System.Xml.XmlReader reader = CreateXmlReader(row.RowFormat.XmlProps2010[index]);
            xmlWriter.WriteNode(reader, false);
        }

        // A count of 0 or less skips both the count element and the width element that pairs with
        // it. A count of 2, for example, is written as "2".
        if (row.RowFormat.GridBefore > 0) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            int gridBefore = row.RowFormat.GridBefore;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), gridBefore.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            // Only the Percentage and Point results add a type attribute; any other result leaves
            // the width element without one.
            switch (row.RowFormat.GridBeforeWidth.biy()) {
                case WelriTec.FtsWidth.Percentage:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
                case WelriTec.FtsWidth.Point:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
            }
            // The width is formatted with float.ToString rather than FloatToRoundedString, so
            // fractional digits are kept as they are.
            float gridBeforeWidth = row.RowFormat.GridBeforeWidth.biw();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), gridBeforeWidth.ToString());
            xmlWriter.WriteEndElement();
        }

        // This block mirrors the grid-before block: a count of 0 or less writes nothing, and
        // otherwise a count element is followed by a width element.
        if (row.RowFormat.GridAfter > 0) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            int gridAfter = row.RowFormat.GridAfter;
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), gridAfter.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            switch (row.RowFormat.GridAfterWidth.biy()) {
                case WelriTec.FtsWidth.Percentage:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
                case WelriTec.FtsWidth.Point:
                    xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                    break;
            }
            float gridAfterWidth = row.RowFormat.GridAfterWidth.biw();
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), gridAfterWidth.ToString());
            xmlWriter.WriteEndElement();
        }

        // An empty element is written only when property 106 is set and its value is false, so a
        // stored true or an unset value writes nothing.
        if (row.RowFormat.HasValue(106) && !row.RowFormat.IsBreakAcrossPages) {
            xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        // Nothing about alignment is written unless property 105 is set on the format.
        if (row.RowFormat.HasValue(105)) {
            // A bidirectional row gets an extra empty element ahead of its alignment element.
            if (row.RowFormat.Bidi) {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                // Center and Right have their own values, and the default case covers every other
                // RowAlignment value.
                switch (row.RowFormat.HorizontalAlignment) {
                    case WelriTec.Documents.RowAlignment.Center:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                    case WelriTec.Documents.RowAlignment.Right:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                    default:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                }
                xmlWriter.WriteEndElement();
            } else {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                // This is the same three-way choice on HorizontalAlignment as in the bidirectional
                // branch, but here there is no leading empty element.
                switch (row.RowFormat.HorizontalAlignment) {
                    case WelriTec.Documents.RowAlignment.Center:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                    case WelriTec.Documents.RowAlignment.Right:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                    default:
                        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey), Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
                        break;
                }
                xmlWriter.WriteEndElement();
            }
        }

        // Each revision flag writes its own WriteDocumentAuthor call followed directly by a
        // WriteEndElement, so the two calls must stay together. If both flags are set, the insert
        // pair is written before the delete pair.
        if (row.IsInsertRevision) {
            WriteDocumentAuthor(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            xmlWriter.WriteEndElement();
        }
        if (row.IsDeleteRevision) {
            WriteDocumentAuthor(Spire.CompoundFile.Doc.ClipboardData.b("", stringKey));
            xmlWriter.WriteEndElement();
        }
        // This closes the enclosing element opened before WriteTableRow, which ends the row's
        // output.
        xmlWriter.WriteEndElement();
    }
}
