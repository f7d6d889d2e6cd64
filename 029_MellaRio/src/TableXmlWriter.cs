/*
 * Writes one worksheet table as a "table" XML element. The element holds its id, name, display
 * name and range attributes, then an autoFilter child, a tableColumns list and a tableStyleInfo
 * child, in that order. WriteTable is the only public entry. The private helpers each write one
 * child element into the table element that WriteTable has already opened. They must therefore run
 * after its start tag and before its end tag. The helpers treat the list object as a
 * WorksheetTable to reach its stored content and style settings.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.XmlReaders.Shapes;

using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

internal class TableXmlWriter
{


        #region Methods

        public void WriteTable(XmlWriter writer, IListObject listObject)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (listObject == null) {
                throw new ArgumentNullException("listObject");
            }

            writer.WriteStartElement("table");
            writer.WriteAttributeString("id", listObject.Index.ToString());
            writer.WriteAttributeString("name", listObject.Name);
            writer.WriteAttributeString("displayName", listObject.DisplayName);
            writer.WriteAttributeString("ref", listObject.Location.RangeAddressLocal);
            WorksheetTable table = listObject as WorksheetTable;
            if (!table.IsPlainTable()) {
                writer.WriteAttributeString("", "");
            }
            WorksheetXmlWriter5.WriteIntAttribute(writer, "", table.GetRowOffset(), 0);
            if (table.HasAutoFilter()) {
                WorksheetXmlWriter5.WriteIntAttribute(writer, "", listObject.TotalsRowCount, 0);
            } else {
                WorksheetXmlWriter5.WriteBoolAttribute(writer, "", false, true);
            }
            // The order of these three calls fixes the order of the child elements in the output.
            SerializeAutoFilterData(writer, listObject);
            SerializeTableColumns(writer, listObject.Columns);
            SerializeTableStyleInfo(writer, listObject);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes nothing when the header row is hidden. Otherwise a stored content stream is
        /// copied out unchanged in place of a computed element. Only when no stream exists is an
        /// autoFilter built from the table range.
        /// </summary>
        private void SerializeAutoFilterData(XmlWriter writer, IListObject listObject)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (listObject == null) {
                throw new ArgumentNullException("listObject");
            }
            if (!listObject.DisplayHeaderRow) {
                return;
            }
            WorksheetTable table = (WorksheetTable)listObject;
            Stream stream = table.contentStream;
            if (stream != null) {
                // Rewinding before each copy lets the same stream be written again on a later
                // save.
                stream.Position = 0L;
                ShapeParser.WriteNodeFromStream(writer, stream);
                return;
            }
            int totalsRowCount = listObject.TotalsRowCount;
            IXLSRange location = listObject.Location;
            // The filter range leaves out the totals rows. For example, a table at rows 1–10 with
            // 1 totals row is filtered over rows 1–9, with the same first and last columns.
            if (totalsRowCount > 0) {
                location = location.Worksheet[location.Row, location.Column, location.LastRow - totalsRowCount, location.LastColumn];
            }
            writer.WriteStartElement("autoFilter");
            writer.WriteAttributeString("ref", location.RangeAddressLocal);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Skips the element when there is no custom style name and no built-in style. When both
        /// are set, the built-in style name wins.
        /// </summary>
        private void SerializeTableStyleInfo(XmlWriter writer, IListObject listObject)
        {
            WorksheetTable table = (WorksheetTable)listObject;
            TableBuiltInStyles builtInTableStyle = listObject.BuiltInTableStyle;
            if (table.CustomTableStyleName == null && builtInTableStyle == TableBuiltInStyles.None) {
                return;
            }
            writer.WriteStartElement("tableStyleInfo");
            if (builtInTableStyle == TableBuiltInStyles.None) {
                writer.WriteAttributeString("name", table.CustomTableStyleName);
            } else {
                writer.WriteAttributeString("name", builtInTableStyle.ToString());
            }
            // The four display flags are written as "1" or "0" rather than as true or false.
            writer.WriteAttributeString("showFirstColumn", (table.FirstColumnStripe ? 1 : 0).ToString());
            writer.WriteAttributeString("showLastColumn", (table.LastColumnStripe ? 1 : 0).ToString());
            writer.WriteAttributeString("showRowStripes", (table.RowStripe ? 1 : 0).ToString());
            writer.WriteAttributeString("showColumnStripes", (table.ColumnStripe ? 1 : 0).ToString());
            writer.WriteEndElement();

        }

        /// <summary>
        /// The tableColumns wrapper is always written, even for an empty list. Its columns appear
        /// in list order.
        /// </summary>
        private void SerializeTableColumns(XmlWriter writer, IList<IListObjectColumn> columns)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (columns == null) {
                throw new ArgumentNullException("columns");
            }
            int i = 0;
            int count = columns.Count;

            writer.WriteStartElement("tableColumns");

            for (; i < count; ++i) {
                IListObjectColumn column = columns[i];
                SerializeColumn(writer, column);
            }

            writer.WriteEndElement();

        }

        private void SerializeColumn(XmlWriter writer, IListObjectColumn column)
        {
            if (writer == null) {
                throw new ArgumentNullException("writer");
            }
            if (column == null) {
                throw new ArgumentNullException("column");
            }
            writer.WriteStartElement("tableColumn");
            writer.WriteAttributeString("id", column.Id.ToString());
            writer.WriteAttributeString("name", column.Name);
            WorksheetXmlWriter5.WriteStringAttribute(writer, "totalsRowLabel", column.TotalsRowLabel, null);

            // A totals function is written only for columns that have a calculation. The enum name
            // is converted to camel case for the attribute value.
            if (column.TotalsCalculation != TotalsCalculation.None) {
                string totalsCalculation = column.TotalsCalculation.ToString();
                totalsCalculation = WorksheetXmlWriter5.ToCamelCase(totalsCalculation);
                writer.WriteAttributeString("totalsRowFunction", totalsCalculation);
            }
            string formula = column.CalculatedFormula;
            // The formula goes out as the text of a child element, and only when one is set.
            if (formula != null)
                writer.WriteElementString("calculatedColumnFormula", formula);
            writer.WriteEndElement();

        }
        
        #endregion
}
