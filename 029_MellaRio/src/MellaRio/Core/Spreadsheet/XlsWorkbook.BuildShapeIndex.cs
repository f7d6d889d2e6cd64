/*
 * Handles the save side of the workbook. It walks each sheet's shape collections in sheet-type
 * order to build a shape-id index and to give duplicate collection indexes new values. It also
 * holds the public and internal entry points that write the workbook as delimited text, as XML or
 * through a version-specific serializator. Every shape pass goes through
 * EnumerateShapeCollections, and a SaveOperation delegate picks either the drawing shapes or the
 * header/footer shapes of each sheet. The XML and serializator saves set fSaving to true just
 * before writing and back to false just after; a binary save then also sets savedFlag and raises a
 * change notification.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;

namespace MellaRio.Core.Spreadsheet {
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        // Gives the shapes of a sheet that a save step works over (GetSheetShapes: the drawing shapes,
        // GetHeaderFooterShapes: the header/footer pictures).
        internal delegate ShapeCollectionBase SaveOperation(ITabSheet sheet);

        #region Methods

        /// <summary>
        /// For each collection whose StartId is positive, registers every shape with a positive
        /// ShapeId under that collection's index. If a registration is refused, the collection's
        /// StartId and LastId are reset to 0. Shapes with no id whose type is not Unknown set
        /// hasUnnumberedShapes. Each non-empty collection then has its shape count registered, and
        /// first an extra entry when its worksheet has a data-validation table.
        /// </summary>
        private SerializationContext BuildShapeIndex(SaveOperation operation, out bool hasUnnumberedShapes)
        {
            ShapeCollectionBase shapeCollectionBase;
            int startId;
            int collectionIndex;
            int index;
            int count;
            int shapeId;
            XlsWorksheet xlsWorksheet;
            SerializationContext result = new SerializationContext();
            hasUnnumberedShapes = false;
            // The delegate may return null for a sheet, and such entries are skipped.
            foreach (ShapeCollectionBase item in EnumerateShapeCollections(operation))
            {
                shapeCollectionBase = item;
                if (shapeCollectionBase == null)
                {
                    continue;
                }
                startId = shapeCollectionBase.StartId;
                collectionIndex = shapeCollectionBase.CollectionIndex;
                // A collection with StartId 0 or less registers no shape ids, but its count is
                // still registered below when it has shapes.
                if (startId > 0)
                {
                    index = 0;
                    count = shapeCollectionBase.Count;
                    while (index < count)
                    {
                        shapeId = (shapeCollectionBase[index] as XlsShape).ShapeId;
                        if (shapeId > 0)
                        {
                            // After a refusal the loop goes on over the remaining shapes, because
                            // startId and count were read before it; later shapes are still
                            // registered.
                            if (!result.Register(shapeId, shapeId, collectionIndex))
                            {
                                shapeCollectionBase.StartId = 0;
                                shapeCollectionBase.LastId = 0;
                            }
                        }
                        else if (shapeCollectionBase[index].ShapeType != ExcelShapeType.Unknown)
                        {
                            hasUnnumberedShapes = true;
                        }
                        index++;
                    }
                }
                // Empty collections add no count entry to the context.
                if (shapeCollectionBase.Count <= 0)
                {
                    continue;
                }
                xlsWorksheet = shapeCollectionBase.Worksheet;
                if (xlsWorksheet != null && xlsWorksheet.InnerDVTable != null)
                {
                    // The registered size is the table's ShapesCount plus one; for example, 3
                    // validation shapes register 4. It is registered before the collection's own
                    // count for the same index.
                    result.Register(collectionIndex, xlsWorksheet.InnerDVTable.ShapesCount + 1);
                }
                result.Register(collectionIndex, shapeCollectionBase.Count);
            }
            return result;
        }

        /// <summary>
        /// Keeps the first non-empty collection seen with each CollectionIndex and renumbers later
        /// duplicates upward from the current maximum. For example, with indexes 0, 1 and 1, the
        /// third collection becomes 2. It returns true whenever the final counter is 0 or more, so
        /// a maximum index of 0 or higher gives true even when nothing was renumbered.
        /// </summary>
        private bool AssignCollectionIndexes(SaveOperation operation)
        {
            ShapeCollectionBase shapeCollectionBase;
            int num;
            int num2;
            Dictionary<int, int> dictionary;
            dictionary = new Dictionary<int, int>();
            num = -1;
            // The maximum also counts empty collections, so new indexes never clash with an index
            // held by an empty collection.
            num = GetMaxCollectionIndex(operation);
            foreach (ShapeCollectionBase item in EnumerateShapeCollections(operation))
            {
                shapeCollectionBase = item;
                if (shapeCollectionBase == null)
                    continue;
                if (shapeCollectionBase.Count <= 0)
                    continue;
                num2 = shapeCollectionBase.CollectionIndex;
                if (!dictionary.ContainsKey(num2))
                {
                    dictionary.Add(num2, num2);
                    continue;
                }
                shapeCollectionBase.CollectionIndex = ++num;
                num2 = shapeCollectionBase.CollectionIndex;
            }
            return num >= 0;
        }

        /// <summary>
        /// Returns -1 when there are no non-null collections; empty collections still take part.
        /// </summary>
        private int GetMaxCollectionIndex(SaveOperation operation) {
            ShapeCollectionBase l;
            int result = default(int);
            int num;
            result = -1;
            foreach (ShapeCollectionBase item in EnumerateShapeCollections(operation))
            {
                l = item;
                if (l != null)
                {
                    num = l.CollectionIndex;
                    if (num > result)
                    {
                        result = num;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Yields lazily, so the delegate runs for a sheet only when that item is reached, and
        /// every enumeration calls it again. Sheet types are visited in Enum.GetValues order, which
        /// is sorted by value, and only types that have an entry in sheetTypeRecordType are
        /// visited. Within a type, sheets come in Worksheets order, and sheets that are not
        /// XlsWorksheetBase are passed over.
        /// </summary>
        internal IEnumerable<ShapeCollectionBase> EnumerateShapeCollections(SaveOperation operation)
        {
            ExcelSheetType[] values = Enum.GetValues(typeof(ExcelSheetType)) as ExcelSheetType[];
            foreach (ExcelSheetType type in values)
            {
                if (!sheetTypeRecordType.ContainsKey(type))
                {
                    continue;
                }
                IWorksheets worksheets = Worksheets;
                for (int j = 0; j < worksheets.Count; j++)
                {
                    XlsWorksheetBase xlsWorksheetBase = worksheets[j] as XlsWorksheetBase;
                    if (xlsWorksheetBase != null && xlsWorksheetBase.Type == type)
                    {
                        yield return operation((ITabSheet)xlsWorksheetBase);
                    }
                }
            }
        }

        private ShapeCollectionBase GetSheetShapes(ITabSheet sheet)
        {
            // The as cast yields null when Shapes is not a ShapeCollectionBase, and the callers
            // above skip null.
            return (sheet as XlsWorksheetBase).Shapes as ShapeCollectionBase;
        }

        private ShapeCollectionBase GetHeaderFooterShapes(ITabSheet sheet) {
            // A chart shape passed as a sheet is replaced by its ChartObject, so the header/footer
            // shapes come from that object.
            if (sheet is XlsChartShape) {
                XlsChartShape chartShape = sheet as XlsChartShape;
                sheet = chartShape.ChartObject;
            }
            return ((XlsWorksheetBase)sheet).HeaderFooterShapes;
        }

        private void ResetState()
        {
        }

        /// <summary>
        /// Writes only the active worksheet as delimited text to a file. It throws when either
        /// argument is null or empty, when there is no active worksheet, or when the active sheet
        /// is not an XlsWorksheet.
        /// </summary>
        public void SaveAs(string fileName, string separator)
        {
            XlsWorksheet worksheet;
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (fileName.Length == 0)
            {
                throw new ArgumentException("fileName");
            }
            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }
            // An empty separator raises the same exception type as a null one.
            if (separator.Length == 0)
            {
                throw new ArgumentNullException("separator");
            }
            if (activeWorksheet == null)
            {
                throw new ArgumentNullException("Worksheet");
            }
            worksheet = (activeWorksheet as XlsWorksheet);
            if (worksheet == null)
            {
                throw new ArgumentNullException("worksheet");
            }
            worksheet.SaveToFile(fileName, separator);
        }

        /// <summary>
        /// Unlike the file overload, returns without writing anything when the active sheet is not
        /// an XlsWorksheet.
        /// </summary>
        public void SaveAs(Stream stream, string separator)
        {
            XlsWorksheet xlsWorksheet;
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            if (separator == null)
            {
                throw new ArgumentNullException("separator");
            }
            if (separator.Length == 0)
            {
                throw new ArgumentNullException("separator");
            }
            xlsWorksheet = (ActiveSheet as XlsWorksheet);
            if (xlsWorksheet == null)
            {
                return;
            }
            xlsWorksheet.SaveToStream(stream, separator);
        }

        /// <summary>
        /// The concrete writer is picked from XmlWriterRegistry by saveType, and fSaving stays true
        /// while it writes.
        /// </summary>
        internal void WriteXml(XmlWriter xmlWriter, XmlSaveType saveType)
        {
            if (xmlWriter == null)
            {
                throw new ArgumentNullException("xmlWriter");
            }
            fSaving = true;
            IXlsWriter writer = XmlWriterRegistry.Lookup(saveType);
            writer.Write(xmlWriter, this);
            fSaving = false;
        }

        internal void WriteXmlFile(string fileName, XmlSaveType saveType)
        {
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName");
            }
            if (fileName.Length == 0)
            {
                throw new ArgumentException("fileName");
            }
            fSaving = true;
            // Passing false leaves the byte-order mark out of the UTF-8 output.
            Encoding unicode = new UTF8Encoding(false);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, unicode);
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            WriteXml(xmlTextWriter, saveType);
            // Closing the writer also closes the file it opened.
            xmlTextWriter.Close();
            fSaving = false;
        }

        internal void WriteXmlStream(Stream stream, XmlSaveType saveType)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            fSaving = true;
            Encoding unicode = new UTF8Encoding(false);
            XmlTextWriter xmlTextWriter = new XmlTextWriter(stream, unicode);
            xmlTextWriter.Formatting = System.Xml.Formatting.Indented;
            WriteXml(xmlTextWriter, saveType);
            // Flushes but does not close, so the caller's stream stays open after the write.
            xmlTextWriter.Flush();
            fSaving = false;
        }

        /// <summary>
        /// Maps every listed content type, including CSV, to the same MIME string, and throws
        /// ArgumentOutOfRangeException for any other value.
        /// </summary>
        private string GetContentType(HttpContentType contentType)
        {
            HttpContentType httpContentType = contentType;
            switch (httpContentType)
            {
                default:
                    throw new ArgumentOutOfRangeException("type");
                case HttpContentType.CSV:
                case HttpContentType.Excel97:
                case HttpContentType.Excel2000:
                case HttpContentType.Excel2007:
                case HttpContentType.Excel2010:
                    return "application/vnd.ms-excel";
            }
        }

        /// <summary>
        /// Saves in the SaveAsXLS format by default.
        /// </summary>
        public void SaveAs(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            SaveAs(stream, ExcelSaveType.SaveAsXLS);
        }

        /// <summary>
        /// The serialization context is built from the drawing shapes, and the serializator is
        /// chosen from sourceExcelVersion. After writing, the stream is flushed, savedFlag is set
        /// and RaiseChanged runs.
        /// </summary>
        public void SaveAs(Stream stream, ExcelSaveType saveType)
        {
            SerializationContext context;
            IWorkbookSerializator workbookSerializator;
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            fSaving = true;
            context = PrepareSaveContext(new SaveOperation(GetSheetShapes));
            workbookSerializator = GetSerializator(sourceExcelVersion, context);
            workbookSerializator.Serialize(stream, this, saveType);
            stream.Flush();
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
        }

        /// <summary>
        /// Before serializing for the given version, row heights are autofitted on visible
        /// XlsWorksheets of at most 1000 rows and 100 columns. Only rows that are visible and at
        /// the default height are autofitted, across the allocated range's columns. The time limit
        /// is measured from the start of the call, so once 6000 ms have passed, each later sheet
        /// stops after the first row that reaches the time check.
        /// </summary>
        public void SaveAs(Stream stream, ExcelSaveType saveType, ExcelVersion version)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }
            DateTime now = DateTime.Now;
            for (int i = 0; i < Worksheets.Count; i++)
            {
                if (!(Worksheets[i] is XlsWorksheet) || Worksheets[i].Visibility != WorksheetVisibility.Visible)
                {
                    continue;
                }
                XlsWorksheet xlsWorksheet = Worksheets[i] as XlsWorksheet;
                int rowCount = xlsWorksheet.rowCount;
                int colCount = xlsWorksheet.colCount;
                // A count of -1 means the cached size is not set, so the lengths of Rows and
                // Columns are used instead.
                if (rowCount == -1 || colCount == -1)
                {
                    rowCount = xlsWorksheet.Rows.Length;
                    colCount = xlsWorksheet.Columns.Length;
                }
                if (rowCount > 1000 || colCount > 100)
                {
                    continue;
                }
                for (int j = 1; j <= rowCount; j++)
                {
                    // FindCell takes a zero-based row (j - 1), while the visibility, height and
                    // autofit calls use the one-based j.
                    RecordTableWriter cell = WorksheetHelper.FindCell(xlsWorksheet, j - 1, false);
                    if (cell != null && cell.HasPendingData)
                    {
                        // Rows with pending data are skipped before the time check, so skipping
                        // them never ends the loop.
                        continue;
                    }
                    if (xlsWorksheet.IsRowVisible(j) && xlsWorksheet.GetRowHeight(j) == xlsWorksheet.DefaultRowHeight)
                    {
                        int column = xlsWorksheet.AllocatedRange.Column;
                        int lastColumn = xlsWorksheet.AllocatedRange.LastColumn;
                        xlsWorksheet.AutofitRow(j, column, lastColumn, true);
                    }
                    if ((DateTime.Now - now).TotalMilliseconds > 6000.0)
                    {
                        break;
                    }
                }
            }
            fSaving = true;
            SerializationContext context = PrepareSaveContext(new SaveOperation(GetSheetShapes));
            IWorkbookSerializator workbookSerializator = GetSerializator(version, context);
            workbookSerializator.Serialize(stream, this, saveType);
            stream.Flush();
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
        }

        /// <summary>
        /// Returns sheet names in Worksheets order, one per sheet.
        /// </summary>
        private string[] GetSheetNames()
        {
            string[] array;
            array = new string[Worksheets.Count];
            IWorksheets worksheets = Worksheets;
            int i = 0;
            int count;
            for (count = worksheets.Count; i < count; i++)
            {
                array[i] = worksheets[i].Name;
            }
            return array;
        }

        /// <summary>
        /// Builds a flat array that alternates each sheet type's record type with its sheet count.
        /// For example, two sheets of one type give [recordType, 2]. Types with no entry in
        /// sheetTypeRecordType are left out.
        /// </summary>
        private object[] GetSheetTypeCounts()
        {
            List<object> list;
            Dictionary<ExcelSheetType, int> dictionary;
            list = new List<object>();
            dictionary = CountSheetsByType();
            foreach (KeyValuePair<ExcelSheetType, int> item in dictionary)
            {
                if (!sheetTypeRecordType.ContainsKey(item.Key))
                {
                    continue;
                }
                KeyValuePair<ExcelSheetType, int> current = item;
                int value = current.Value;
                list.Add(sheetTypeRecordType[current.Key]);
                list.Add(value);
            }
            return list.ToArray();
        }

        /// <summary>
        /// Counts sheets per Type; for example, sheets of types A, B, A give A = 2 and B = 1.
        /// </summary>
        private Dictionary<ExcelSheetType, int> CountSheetsByType() {
            Dictionary<ExcelSheetType, int> result = new Dictionary<ExcelSheetType, int>();
            IWorksheets worksheets = Worksheets;
            
            for (int i = 0, count = worksheets.Count; i < count; i++) {
                XlsWorksheet sheet = worksheets[i] as XlsWorksheet;
                if (!result.ContainsKey(sheet.Type)) {
                    result.Add(sheet.Type, 1);
                    continue;
                }
                int num = result[sheet.Type];
                num++;
                result[sheet.Type] = num;
            }
            return result;
        }
        #endregion
    }
}
