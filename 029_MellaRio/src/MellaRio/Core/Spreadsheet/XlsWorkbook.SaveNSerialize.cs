/*
 * Saves the workbook to disk as PDF, as a native spreadsheet file or as HTML with a companion
 * folder, and gives shapes their IDs before a native save. The disk-based saves share a prelude:
 * check the name, resolve the full path, clear a read-only flag, delete an existing file that is
 * not the workbook's current file (mFullFileName), and create the missing directory. SaveAs then
 * measures the default font, prepares a serialization context in two passes (sheet shapes, then
 * header/footer shapes), and passes it to a serializator chosen by version. Shape collections that
 * already have an ID block keep it when enough IDs are free, and otherwise get a new block.
 * Collections with a StartId of 0 always get a fresh block.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using MellaRio.Core.Converter;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet;
using System.Drawing.Imaging;
using System.Drawing;
using System.Drawing.Drawing2D;
using MellaRio.Core.Spreadsheet.Charts;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represents Excel document workbook.
    /// </summary>
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region IWorkbook Members

        /// <summary>
        /// Saves current document as pdf file to disk. 
        /// Default converter setting option is used when converting xls to pdf.
        /// </summary>
        /// <param name="fileName">File name to save.</param>
        public void SaveToPdf(string fileName)
        {
            // Passes a null setting, so the stream overload decides what defaults mean.
            SaveToPdf(fileName, null);
        }

        /// <summary>
        /// Saves current document and convert defined textbox into a pdf file to disk. 
        /// User can define how to convert a workbook into a pdf file.
        /// </summary>
        /// <param name="fileName">File name to save.</param>
        /// <param name="convertSetting">Converter's setting</param>
        /// <param name="fileFormat">PDF file format.</param>
        [Obsolete("the parameter[fileFormat] is useless")]
        public void SaveToPdf(string fileName, FileFormat fileFormat, ConverterSetting convertSetting)
        {
            // The fileFormat argument is ignored, and only the setting is passed on.
            this.SaveToPdf(fileName, convertSetting);
        }

        /// <summary>
        /// Saves current document and convert defined textbox into a pdf file to disk. 
        /// User can define how to convert a workbook into a pdf file.
        /// </summary>
        /// <param name="fileName">File name to save.</param>
        /// <param name="convertSetting">Converter's setting</param>
        public void SaveToPdf(string fileName, ConverterSetting convertSetting)
        {
            if (null == fileName)
                throw new ArgumentNullException("fileName");
            if (fileName.Length <= 0)
                throw new ArgumentException("fileName");

            string fullPath = Path.GetFullPath(fileName);
            string directory = Path.GetDirectoryName(fullPath);

            if (File.Exists(fullPath))
            {
                FileAttributes attributes = File.GetAttributes(fullPath);

                if ((attributes & FileAttributes.ReadOnly) != 0)
                    ClearReadOnly(fullPath);

                // The target is deleted only when ReservedHandle allows overwriting and the path
                // is not the workbook's own file; otherwise FileMode.Create below truncates it.
                if (ReservedHandle.CanOverwrite() && fullPath != mFullFileName)
                    File.Delete(fullPath);
            }

            if (0 < directory.Length && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // Opens by fileName, not fullPath, which resolve to the same file against the current
            // directory; FileShare.None keeps other handles out while the PDF is written.
            using (FileStream fileStream = new FileStream(fileName, FileMode.Create,
                FileAccess.ReadWrite, FileShare.None))
            {
                this.SaveToPdf(fileStream, convertSetting);
            }
        }


        /// <summary>
        /// Saves current document to disk. Use this method when it is necessary to save
        /// document with different name or document does not have assigned name (was not 
        /// loaded from disk or was not saved previously).
        /// </summary>
        /// <param name="fileName">File name.</param>
        /// <param name="saveType">Defines how to save the file.</param>
        /// <param name="version">File format version.</param>
        public void SaveAs(string fileName, ExcelSaveType saveType, ExcelVersion version)
        {
            bool hasMacros;
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName");

            // When macros exist and the target is not a 97-2003 file, a name not ending in ".xlsm"
            // (compared in lower case) clears HasMacros for this save; the local flag restores it
            // once serialization finishes.
            hasMacros = false;
            if (HasMacros && version != ExcelVersion.Version97to2003)
            {
                if (!fileName.ToLower().EndsWith(".xlsm"))
                {
                    HasMacros = false;
                    hasMacros = true;
                }
            }
            ContainsMacros = false;

            // Only the 2013 and 2016 versions overwrite sourceExcelVersion; any other version
            // leaves it as it was.
            if (version == ExcelVersion.Version2013 || version == ExcelVersion.Version2016)
                sourceExcelVersion = version;

            string fullPath = Path.GetFullPath(fileName);
            string directory = Path.GetDirectoryName(fullPath);
            // fSaving stays true from here until serialization completes.
            fSaving = true;
            if (File.Exists(fullPath))
            {
                FileAttributes attributes = File.GetAttributes(fullPath);

                if ((attributes & FileAttributes.ReadOnly) != 0)
                    ClearReadOnly(fullPath);

                if (ReservedHandle.CanOverwrite() && fullPath != mFullFileName)
                    File.Delete(fullPath);
            }

            if (0 < directory.Length && !Directory.Exists(directory))
                Directory.CreateDirectory(directory);

            // Measures the width of the digit '0' in the first style's font in two ways and rounds
            // each to an int, so a width of 7.4 is stored as 7; with no styles, the previous sizes
            // are kept.
            if (Styles.Count > 0)
            {
                XlsFont font = (Styles[0].Font as FontWrapper).Wrapped;
                mFirstCharSize = (int)Math.Round(font.MeasureString('0'.ToString()).Width);
                mSecondCharSize = (int)Math.Round(font.MeasureCharacter('0').Width);
            }            

            // Sheet shapes are prepared first, and only this pass's context reaches the
            // serializator; the header/footer pass's returned context is discarded.
            SerializationContext context = this.PrepareSaveContext(new SaveOperation(GetSheetShapes));

            this.PrepareSaveContext(new SaveOperation(this.GetHeaderFooterShapes));

            IWorkbookSerializator serializator = this.GetSerializator(version, context);
            serializator.Serialize(fullPath, this, saveType);

            if (hasMacros)
                HasMacros = true;

            // Recording the path means a later save to this same path will not delete the file
            // first.
            mFullFileName = fullPath;
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
        }

        /// <summary>
        /// Saves current document into two-way file format e.g *.html.
        /// </summary>
        /// <param name="fileName">File name to save</param>
        /// <param name="saveOption">HTMLOptions</param>
        public void SaveAsHtml(string fileName, HTMLOptions saveOption)
        {
            if (fileName == null)
                throw new ArgumentNullException("fileName");
            if (fileName.Length == 0)
                throw new ArgumentException("fileName");
            string folder;
            string fullPath = Path.GetFullPath(fileName);
            if (File.Exists(fullPath))
            {
                FileAttributes attributes = File.GetAttributes(fullPath);

                if ((attributes & FileAttributes.ReadOnly) != 0)
                    ClearReadOnly(fullPath);

                if (fullPath != mFullFileName)
                {
                    File.Delete(fullPath);
                }
            }
            // The companion folder sits beside the file and takes its name without the extension,
            // so "C:\out\book.html" gives "C:\out/book"; any existing folder is wiped and
            // recreated empty.
            folder = string.Format("{0}/{1}", Path.GetDirectoryName(fullPath), Path.GetFileNameWithoutExtension(fullPath));

            if (Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
                Directory.CreateDirectory(folder);
            }
            else
            {
                Directory.CreateDirectory(folder);
            }

            // CreateNew throws if the file still exists, which happens when the target equals
            // mFullFileName and so was not deleted above.
            using (FileStream stream = new FileStream(fileName, FileMode.CreateNew))
            {
                SpreadsheetXmlExporter converter = new SpreadsheetXmlExporter();
                converter.Save(stream, this, folder, saveOption);
                stream.Close();
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Assigns collection indexes, builds the shape index, and, only when indexes were
        /// assigned, creates shape storage and renumbers the collections named by the operation.
        /// </summary>
        private SerializationContext PrepareSaveContext(XlsWorkbook.SaveOperation operation)
        {
            bool indexesAssigned = AssignCollectionIndexes(operation);
            bool shapesInitiad;
            SerializationContext context = this.BuildShapeIndex(operation, out shapesInitiad);

            // With no indexes assigned, the context is returned without creating storage or
            // touching any shape IDs.
            if (!indexesAssigned)
                return context;

            // Shape storage is created only when shape data exists and BuildShapeIndex reported
            // that shapes were initialized.
            if (m_shapeDataExists() && shapesInitiad)
            {
                mShapeData.CreateShapeStorage();
            }

            this.ApplySaveContext(context, operation);
            return context;
        }

        private bool m_shapeDataExists()
        {
            return mShapeData != null;
        }

        /// <summary>
        /// Collections that already own an ID block are updated first, and blocks are then
        /// allocated for collections whose StartId is 0.
        /// </summary>
        private void ApplySaveContext(SerializationContext context, XlsWorkbook.SaveOperation operation)
        {
            if (context == null)
                throw new ArgumentNullException("writeHandle");
            this.UpdateShapeCollections(context, operation);
            this.SaveShapeCollections(context, operation);
        }

        /// <summary>
        /// Collections with StartId 0, or with no shape that has a positive ID, are skipped here.
        /// Example: 10 reserved IDs, StartId 1025 and LastId 1030 leave 5 free; 7 numbered shapes
        /// exceed that, so local storage is cleared and a new block is allocated, while 5 or fewer
        /// keep the block.
        /// </summary>
        private void UpdateShapeCollections(SerializationContext context, XlsWorkbook.SaveOperation operation)
        {
            foreach (ShapeCollectionBase enumShp in this.EnumerateShapeCollections(operation))
            {
                if (0 == enumShp.StartId)
                    continue;
                int shapesCount = this.CountShapesWithId(enumShp);
                if (shapesCount <= 0)
                    continue;
                int freeIds = this.GetShapeIdOffset(context, enumShp);
                if (shapesCount > freeIds)
                {
                    context.ClearLocalShapeStorage(enumShp.CollectionIndex);
                    this.RenumberShapes(context, enumShp);
                }
                else
                {
                    this.AssignShapeIds(context, enumShp);
                }
            }
        }

        /// <summary>
        /// Continues numbering after LastId and gives IDs only to shapes whose ID is 0: with LastId
        /// 1030 and two such shapes, they get 1031 and 1032, and LastId becomes 1032.
        /// </summary>
        private void AssignShapeIds(SerializationContext context, ShapeCollectionBase collection)
        {
            int lastId = collection.LastId;
            int shapesCount = collection.Count;
            for (int counts = 0; counts < shapesCount; counts++)
            {
                XlsShape shape = collection[counts] as XlsShape;
                if (shape.ShapeId != 0)
                    continue;
                shape.ShapeId = ++lastId;
            }
            collection.LastId = lastId;
        }

        private int GetShapeIdOffset(SerializationContext context, ShapeCollectionBase collection)
        {
            if (context == null)
                throw new ArgumentNullException("writeHandle");
            if (collection == null)
                throw new ArgumentNullException("collection");
            int reserved = context.GetReservedIdCount(collection.CollectionIndex);
            // Free IDs equal the reserved count plus StartId minus LastId, so the result shrinks
            // as LastId moves past StartId.
            return reserved + collection.StartId - collection.LastId;
        }

        /// <summary>
        /// Counts only shapes with a positive ShapeId; shapes still at 0 are not counted.
        /// </summary>
        private int CountShapesWithId(ShapeCollectionBase collection)
        {
            if (collection == null)
                throw new ArgumentNullException("collection");
            int shapesCount = 0;
            int total = collection.Count;
            for (int counts = 0; counts < total; counts++) {
                var shapes = collection[counts] as XlsShape;
                if (shapes.ShapeId > 0)
                {
                    shapesCount ++;
                }
            }
            return shapesCount;
        }

        /// <summary>
        /// Handles only collections with StartId 0, giving each a fresh block and recording one sp
        /// record per shape in the zero header.
        /// </summary>
        private void SaveShapeCollections(SerializationContext context, XlsWorkbook.SaveOperation operation)
        {
            if (context == null)
                throw new ArgumentNullException("writeHandle");
            foreach (ShapeCollectionBase enumShp in this.EnumerateShapeCollections(operation))
            {
                if (0 != enumShp.StartId)
                    continue;
                this.RenumberShapes(context, enumShp);
                context.AppendSpRecordsToZeroHeader(enumShp.CollectionIndex, enumShp.Count);
            }
        }

        /// <summary>
        /// Allocates Count + 1 IDs, with the first ID held as the block's start. Example: 3 shapes
        /// and an allocation at 2048 give StartId 2048 and LastId 2051, and shapes at positions 0
        /// to 2 get 2049 to 2051. Shapes that already have a nonzero ID keep it.
        /// </summary>
        private void RenumberShapes(SerializationContext context, ShapeCollectionBase collection)
        {
            if (context == null)
                throw new ArgumentNullException("writeHandle");
            if (collection == null)
                throw new ArgumentNullException("collection");
            int shapesCount = collection.Count;
            int startId = context.AllocateIds(shapesCount + 1, collection.CollectionIndex);
            int lastId = startId + collection.Count;
            collection.StartId = startId;
            collection.LastId = lastId;
            startId++;
            for (int counts = 0; counts < shapesCount; counts++)
            {
                if (collection[counts].ShapeId != 0)
                    continue;
                collection[counts].ShapeId = startId + counts;
            }
        }
        #endregion

    }
}
