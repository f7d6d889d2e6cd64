internal partial class sprọ : System.IDisposable
{
    /// <summary>
    /// Writes one table row's properties as XML through xmlWriter. It first writes an optional
    /// exception block built by WriteRowFormat, then one property element whose children follow the
    /// fixed order of the blocks below: conditional formatting, height, header flag, stored XML
    /// properties, grid before/after, break flag, alignment and revision marks. Moving a block
    /// changes the output order.
    /// </summary>
    private void WriteRow(WelriTec.TableRow row)
    {
        // Every element name, attribute name and literal value in this method comes from
        // BookmarkStart.b with this same key, so changing it changes all of them at once.
        int stringKey = 12;

        // A row counts as nested when its table's owner is itself a Table or a TableRow; a table
        // with a null owner is never nested.
        bool isNested = row.OwnerTable.Owner != null
            && (row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.Table
                || row.OwnerTable.Owner.DocumentObjectType == WelriTec.Documents.DocumentObjectType.TableRow);
        // For nested rows or rows with HasTblPrEx, the row format is also written through
        // WriteRowFormat into its own element, opened and closed here so that it sits before the
        // main property element rather than inside it.
        if (isNested || row.HasTblPrEx)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            WriteRowFormat(row.RowFormat, null);
            xmlWriter.WriteEndElement();
        }

        // Opened here and closed by the last line of the method; every block in between writes a
        // complete child of this element.
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
        WriteConditionalRowFormatting(row);

        // A zero height writes nothing. Otherwise the absolute height is multiplied by 20 and
        // rounded by ToRoundedString, so 12.5 and -12.5 both give 250.
        if (row.Height != 0f)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), ToRoundedString(System.Math.Abs(row.Height) * 20f));
            // Only AtLeast and Exactly add a second attribute; any other HeightType leaves the
            // element with just the value attribute.
            switch (row.HeightType)
            {
                case WelriTec.Documents.TableRowHeightType.AtLeast:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
                case WelriTec.Documents.TableRowHeightType.Exactly:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
            }
            xmlWriter.WriteEndElement();
        }

        // An empty marker element is written when the row is a header, or when its RowDescriptor
        // exists and ᜆ() returns true; a null RowDescriptor falls back to IsHeader alone.
        if (row.IsHeader || (row.RowFormat.RowDescriptor != null && row.RowFormat.RowDescriptor.ᜆ()))
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        WriteXmlProperties(row.RowFormat);
        // Each stored XmlProps2010 entry is turned into a reader and copied whole with WriteNode,
        // where false means no schema default attributes are added; an empty list writes nothing.
        for (int index = 0; index < row.RowFormat.XmlProps2010.Count; index++)
        {
            System.Xml.XmlReader reader = CreateXmlReader(row.RowFormat.XmlProps2010[index]);
            xmlWriter.WriteNode(reader, false);
        }

        // A GridBefore of zero or less skips both elements. Otherwise the count element is
        // followed by a width element whose type attribute is written only for Percentage or Point
        // widths, while the value from ᜂ() is always written using ToString with the current
        // culture.
        if (row.RowFormat.GridBefore > 0)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), row.RowFormat.GridBefore.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            switch (row.RowFormat.GridBeforeWidth.ᜃ())
            {
                case WelriTec.FtsWidth.Percentage:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
                case WelriTec.FtsWidth.Point:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
            }
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), row.RowFormat.GridBeforeWidth.ᜂ().ToString());
            xmlWriter.WriteEndElement();
        }

        // Same two-element pattern as the GridBefore block, driven by GridAfter and
        // GridAfterWidth.
        if (row.RowFormat.GridAfter > 0)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), row.RowFormat.GridAfter.ToString());
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            switch (row.RowFormat.GridAfterWidth.ᜃ())
            {
                case WelriTec.FtsWidth.Percentage:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
                case WelriTec.FtsWidth.Point:
                    xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                    break;
            }
            xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), row.RowFormat.GridAfterWidth.ᜂ().ToString());
            xmlWriter.WriteEndElement();
        }

        // The empty element appears only when key 106 is explicitly set and IsBreakAcrossPages is
        // false; when the key is unset nothing is written, whatever the property returns.
        if (row.RowFormat.HasValue(106) && !row.RowFormat.IsBreakAcrossPages)
        {
            xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        // Alignment is written only when key 105 is set. Center and Right each have their own
        // branch, and any other alignment takes the default branch.
        if (row.RowFormat.HasValue(105))
        {
            if (!row.RowFormat.Bidi)
            {
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                switch (row.RowFormat.HorizontalAlignment)
                {
                    case WelriTec.Documents.RowAlignment.Center:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                    case WelriTec.Documents.RowAlignment.Right:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                    default:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                }
                xmlWriter.WriteEndElement();
            }
            else
            {
                // When Bidi is true, an extra empty element comes first, and the alignment element
                // follows with the same three-way switch on HorizontalAlignment.
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                switch (row.RowFormat.HorizontalAlignment)
                {
                    case WelriTec.Documents.RowAlignment.Center:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                    case WelriTec.Documents.RowAlignment.Right:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                    default:
                        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey), WelriTec.BookmarkStart.b("", stringKey));
                        break;
                }
                xmlWriter.WriteEndElement();
            }
        }

        // The insert and delete marks are checked independently, so a row flagged as both gets
        // both, the insert mark first. Each WriteAuthorElement call is followed by one
        // WriteEndElement, so the nesting relies on that call leaving exactly one element open.
        if (row.IsInsertRevision)
        {
            WriteAuthorElement(WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        if (row.IsDeleteRevision)
        {
            WriteAuthorElement(WelriTec.BookmarkStart.b("", stringKey));
            xmlWriter.WriteEndElement();
        }

        // Closes the property element opened before WriteConditionalRowFormatting.
        xmlWriter.WriteEndElement();
    }
}
