/// <summary>
/// Writes the rows held in a pivot cache's item store as a standalone XML document: a root
/// x:Document element that declares the x prefix and carries a RowCount attribute, containing one
/// x:Row per stored row and one x:Cell per entry of that row's array. Each cell's runtime type
/// decides how its value becomes the text of the Value attribute, and numbers go through
/// invariant-culture conversion so the output does not depend on the current locale.
/// </summary>
internal class RowSetXmlWriter
{
    private PivotCache2 cache;
    internal RowSetXmlWriter(PivotCache2 source)
    {
        cache = source;
    }
    internal void WriteRows(System.Xml.XmlTextWriter writer)
    {
        System.Collections.ArrayList rows;
        int rowCount, rowIndex;
        try
        {
            writer.WriteStartDocument(true);
            writer.WriteStartElement("x:Document");
            // The namespace URI bound to the x prefix, which every element below uses, comes from
            // EnumTextConverter2.akpl.
            writer.WriteAttributeString("xmlns:x", EnumTextConverter2.akpl);
            writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19));
            rows = cache.ItemStoreData.rows;
            rowCount = rows.Count;
            // The same count bounds the loop below, so the attribute equals the number of x:Row
            // elements written; three stored rows give RowCount="3" and three x:Row elements.
            writer.WriteAttributeString("RowCount", EnumTextConverter2.ToInvariantString(rowCount));
            rowIndex = 0;
            while (rowIndex < rowCount)
            {
                string flagText;
                int cellCount;
                object[] cells;
                writer.WriteStartElement("x:Row");
                // Each stored row must be an object[]; any other type makes this cast throw.
                cells = (object[])rows[rowIndex];
                cellCount = cells.Length;
                int cellIndex = 0;
                while (cellIndex < cellCount)
                {
                    object cell = cells[cellIndex];
                    // A null cell still yields an empty x:Cell with no Value attribute, so later
                    // cells keep their positions in the row.
                    if (cell == null)
                    {
                        writer.WriteElementString("x:Cell", null);
                    }
                    else if (cell is bool)
                    {
                        // Booleans are written as 1 for true and 0 for false rather than as true
                        // or false text.
                        if ((bool)cell)
                            flagText = "1";
                        else
                            flagText = "0";
                        writer.WriteStartElement("x:Cell");
                        writer.WriteAttributeString("Value", flagText);
                        writer.WriteEndElement();
                    }
                    else if (cell is double)
                    {
                        string text;
                        text = EnumTextConverter2.ToInvariantString((double)cell);
                        writer.WriteStartElement("x:Cell");
                        writer.WriteAttributeString("Value", text);
                        writer.WriteEndElement();
                    }
                    else if (cell is System.DateTime)
                    {
                        string text;
                        System.DateTime date;
                        date = (System.DateTime)cell;
                        // The invariant "G" pattern gives month/day/year followed by 24-hour time
                        // with seconds, whatever the current culture is.
                        text = date.ToString("G", System.Globalization.CultureInfo.InvariantCulture);
                        writer.WriteStartElement("x:Cell");
                        writer.WriteAttributeString("Value", text);
                        writer.WriteEndElement();
                    }
                    else if (cell is string)
                    {
                        string stringValue;
                        stringValue = (string)cell;
                        writer.WriteStartElement("x:Cell");
                        // Strings are written as they are, apart from the escaping
                        // WriteAttributeString applies to attribute values.
                        writer.WriteAttributeString("Value", stringValue);
                        writer.WriteEndElement();
                    }
                    else if (cell is short)
                    {
                        string text;
                        text = EnumTextConverter2.ToInvariantString((short)cell);
                        writer.WriteStartElement("x:Cell");
                        writer.WriteAttributeString("Value", text);
                        writer.WriteEndElement();
                    }
                    else if (cell is int)
                    {
                        string text;
                        text = EnumTextConverter2.ToInvariantString((int)cell);
                        writer.WriteStartElement("x:Cell");
                        writer.WriteAttributeString("Value", text);
                        writer.WriteEndElement();
                    }
                    // A cell of any type not tested above, such as a long or decimal, writes no
                    // x:Cell at all, so the cells after it in the row move to earlier positions.
                    cellIndex++;
                }
                writer.WriteEndElement();
                rowIndex++;
            }
            // Closes x:Document once every row is written, then flushes without closing the
            // writer, which stays with the caller.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }
        catch (System.Exception)
        {
        }
    }
}
