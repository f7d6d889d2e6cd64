/*
 * Loads Excel workbooks through MellaRio.Workbook and copies worksheet content into
 * SpreadsheetGridModel instances. The stream and file entry points read only the first worksheet.
 * The multi-sheet entry points either pair worksheets with models the caller supplies or build one
 * new model per worksheet. Every loading path ends in ImportWorksheetData, which sizes the model
 * from the sheet's used range and its list objects, copies layout such as heights, widths, frozen
 * panes, merges, named ranges, combo boxes and pictures, and then imports each cell through
 * ImportCellFromExcel with an optional per-cell handler. ImportSheetCells repeats the sizing and
 * layout steps, adds hyperlinks and text boxes, and has no per-cell loop; methods without the
 * WithHandler suffix forward with a null handler.
 */
using System;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Class provide methods for import excel to grid.
    /// </summary>
    public static partial class ExcelImportExtensions
    {
        private static bool isImportRunning;
        private static TableStyler cachedHolder;
        private static bool isExportRunning;
        private static bool isLegacyMode;

        #region  Methods

        #region Internal Methods

        internal static void ImportFromStream(this SpreadsheetGridModel model, System.IO.Stream stream)
        {
            model.ImportFromStreamWithHandler(stream, null);
        }

        /// <summary>
        /// The stream is checked before the model, so when both are null the exception names the
        /// stream. The workbook is created, loaded and disposed inside the using block, and only
        /// Worksheets[0] is copied into the model.
        /// </summary>
        internal static void ImportFromStreamWithHandler(this SpreadsheetGridModel model, System.IO.Stream stream, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            if (model == null)
                throw new ArgumentNullException(nameof(model));

            using (MellaRio.Workbook sheet = new MellaRio.Workbook())
            {
                sheet.LoadFromStream(stream);
                model.ImportWorksheetData(sheet.d, sheet.Worksheets[0], dataImportHandler);
            }
        }

        internal static void ImportFromFile(this SpreadsheetGridModel model, string strFile)
        {
            model.ImportFromFileWithHandler(strFile, null);
        }

        /// <summary>
        /// Null and empty paths are rejected before the model is checked; an empty path raises an
        /// ArgumentException that carries no parameter name. As with the stream variant, only the
        /// first worksheet is imported.
        /// </summary>
        internal static void ImportFromFileWithHandler(this SpreadsheetGridModel model, string strFile, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (strFile == null)
                throw new ArgumentNullException(nameof(strFile));

            if (strFile.Length == 0)
                throw new ArgumentException();

            if (model == null)
                throw new ArgumentNullException(nameof(model));

            using (MellaRio.Workbook sheet = new MellaRio.Workbook())
            {
                sheet.LoadFromFile(strFile); model.ImportWorksheetData(sheet.d, sheet.Worksheets[0], dataImportHandler);
            }
        }

        internal static void ImportWorksheet(this SpreadsheetGridModel model, MellaRio.Core.IWorkbook wb, MellaRio.Core.IWorksheet gs)
        {
            model.ImportWorksheetData(wb, gs, null);
        }

        internal static void ImportWorksheetData(this SpreadsheetGridModel model, MellaRio.Core.IWorkbook wb, MellaRio.Core.IWorksheet gs, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (gs == null)
                throw new ArgumentNullException(nameof(gs));

            if (model == null)
                throw new ArgumentNullException(nameof(model));

            int maxRow = 0;
            int maxColumn = 0;

            var used = gs.Range;
            // Hiding the headers happens before the empty-range return, so even a sheet with
            // nothing used still gets row 0 and column 0 set to size 0.
            if (!gs.RowColumnHeadersVisible)
            {
                //
                // Set the default cell size so as to 0
                //
                model.RowHeights[0] = 0;
                model.ColumnWidths[0] = 0;
            }

            // A used range whose last row or last column is 0 counts as empty: the row and column
            // counts stay as they were and no layout or cells are imported.
            if (used.LastRow <= 0 || used.LastColumn <= 0)
                return;

            // Counts are the last index plus one; for example, a used range ending at row 10 and
            // column 4 gives RowCount 11 and ColumnCount 5.
            model.RowCount = used.LastRow + 1;
            model.ColumnCount = used.LastColumn + 1;

            // maxRow and maxColumn start at 0 and collect the largest last row and last column
            // over all list objects; with no list objects they stay 0 and the checks below change
            // nothing.
            foreach (MellaRio.Core.IListObject listObject in gs.ListObjects)
            {
                if (maxRow < listObject.Location.LastRow)
                    maxRow = listObject.Location.LastRow;
                if (maxColumn < listObject.Location.LastColumn)
                    maxColumn = listObject.Location.LastColumn;
            }

            // The count only grows when a list object reaches past it; for example, RowCount 11
            // and a list object ending at row 15 give RowCount 16.
            if (model.RowCount < maxRow)
            {
                model.RowCount = maxRow + 1;
            }

            if (model.ColumnCount < maxColumn)
            {
                model.ColumnCount = maxColumn + 1;
            }

            // These layout steps run on the already sized model, before any cell is loaded.
            ImportRowHeights(gs, model);
            ImportColumnWidths(gs, model);
            ImportFrozenPanes(gs, model);
            ImportMergedCells(gs, model);
            ImportNamedRanges(gs, model);
            ImportComboBoxes(gs, model);
            ImportPictures(gs, model);

            // Only the used range is walked, starting at its first row and column, so cells above
            // or to the left of it are never visited. Each cell is passed to ImportCellFromExcel
            // with the same workbook, sheet and handler.
            int topRow = used.Row;
            for (int row = topRow; row <= used.LastRow; row++)
            {
                for (int column = used.Column; column <= used.LastColumn; column++)
                {
                    //
                    // load each cell
                    //
                    var cellRange = gs.Range[row, column];
                    ImportCellFromExcel(model, wb, gs, cellRange, dataImportHandler);
                }
            }
        }

        internal static void ImportFileSheets(string strFile, int[] Indices, SpreadsheetGridModel[] Models)
        {
            ImportFileSheetsWithHandler(strFile, Indices, Models, null);
        }

        /// <summary>
        /// Indices[k] picks the worksheet that is loaded into Models[k], so both arrays must be the
        /// same length. An index at or beyond the sheet count is skipped and leaves that model
        /// unchanged. The file is opened once and serves all models.
        /// </summary>
        internal static void ImportFileSheetsWithHandler(string strFile, int[] Indices, SpreadsheetGridModel[] Models, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (strFile == null)
                throw new ArgumentNullException(nameof(strFile));

            if (strFile.Length == 0)
                throw new ArgumentException();

            if (Indices == null)
                throw new ArgumentNullException(nameof(Indices));

            if (Models == null)
                throw new ArgumentNullException(nameof(Models));

            if (Indices.Length != Models.Length)
                throw new ArgumentException();

            using (MellaRio.Workbook wb = new MellaRio.Workbook())
            {
                wb.LoadFromFile(strFile);

                int wsCount = wb.Worksheets.Count;
                int modelIndex = 0;
                int modelCount = Indices.Length;
                for (; modelIndex < modelCount; modelIndex++)
                {
                    int i = Indices[modelIndex];
                    if (i >= wsCount)
                        continue;

                    MellaRio.Core.IWorksheet ws = wb.Worksheets[i];
                    SpreadsheetGridModel model = Models[modelIndex];
                    model.ImportWorksheetData(wb.d, ws, dataImportHandler);
                }
            }
        }

        internal static void ImportFileRanges(string strFile, MellaRio.Core.IXLSRange[] ranges, SpreadsheetGridModel[] Models)
        {
            ImportFileRangesWithHandler(strFile, ranges, Models, null);
        }
        /// <summary>
        /// The rows Row through LastRow of each range are read as worksheet indices, and the
        /// range's columns are not used. Models are filled in order across all ranges. For example,
        /// with five sheets, ranges covering rows 0-1 and 3-3 fill Models[0], Models[1] and
        /// Models[2] from sheets 0, 1 and 3.
        /// </summary>
        internal static void ImportFileRangesWithHandler(string strFile, MellaRio.Core.IXLSRange[] ranges, SpreadsheetGridModel[] Models, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (strFile == null)
                throw new ArgumentNullException(nameof(strFile));

            if (strFile.Length == 0)
                throw new ArgumentException();

            if (ranges == null)
                throw new ArgumentNullException(nameof(ranges));

            if (Models == null)
                throw new ArgumentNullException(nameof(Models));

            using (MellaRio.Workbook wb = new MellaRio.Workbook())
            {
                wb.LoadFromFile(strFile);

                int wsCount = wb.Worksheets.Count;
                int modelIndex = 0;
                int modelCount = Models.Length;

                int rangesIndex = 0;
                int rangesCount = ranges.Length;

                for (; rangesIndex < rangesCount; rangesIndex++)
                {
                    var range = ranges[rangesIndex];
                    int wsIndex = range.Row;
                    int endRow = range.LastRow;

                    for (; wsIndex <= endRow; wsIndex++)
                    {
                        // An index past the last worksheet ends only the current range; the outer
                        // loop goes on with the next range.
                        if (wsIndex >= wsCount)
                            break;

                        MellaRio.Core.IWorksheet ws = wb.Worksheets[wsIndex];
                        // Running out of models throws, but the models filled before that point
                        // keep their imported data.
                        if (modelIndex >= modelCount)
                        {
                            throw new ArgumentOutOfRangeException(nameof(Models));
                        }

                        SpreadsheetGridModel model = Models[modelIndex];
                        model.ImportWorksheetData(wb.d, ws, dataImportHandler);
                        modelIndex++;
                    }
                }
            }
        }

        internal static SpreadsheetGridModel[] ConvertWorkbookToModels(MellaRio.Core.IWorkbook wb)
        {
            return ConvertWorkbookToModelsWithHandler(wb, null);
        }

        /// <summary>
        /// One new model is built per worksheet, and its position in the returned array equals the
        /// worksheet index. Each model is imported first, then registered with GridFormulaEngine
        /// under the sheet's name, and then given its formula, resizing and cell-type settings. A
        /// workbook with no worksheets yields an empty array.
        /// </summary>
        internal static SpreadsheetGridModel[] ConvertWorkbookToModelsWithHandler(MellaRio.Core.IWorkbook wb, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (wb == null)
                throw new ArgumentNullException(nameof(wb));

            int wsCount = wb.Worksheets.Count;
            var award = new SpreadsheetGridModel[wsCount];
            int i = 1; // model's spreadsheet index
            for (int wsIndex = 0; wsIndex < wsCount; wsIndex++)
            {
                var model = new SpreadsheetGridModel();
                model.ImportWorksheetData(wb, wb.Worksheets[wsIndex], dataImportHandler);
                GridFormulaEngine.RegisterSheetCell(wb.Worksheets[wsIndex].Name, model, i);

                model.FormulaEngine.SupportBlanksInSheetNames = true;
                model.FormulaEngine.UseNoAmpersandQuotes = true;
                model.Options.AllowExcelLikeResizing = true;

                model.TableStyle.CellType = nameof(Scroll.TableCellExpressionControl);

                award[wsIndex] = model;
            }

            return award;
        }

        /// <summary>
        /// Validation, sizing and layout follow ImportWorksheetData, with hyperlinks (which also
        /// receive the workbook) and text boxes added. There is no per-cell loop, so cell contents
        /// are not copied here. As there, a used range ending at row or column 0 returns before any
        /// layout is imported.
        /// </summary>
        internal static void ImportSheetCells(this SpreadsheetGridModel aThis, MellaRio.Core.IWorkbook wb, MellaRio.Core.IWorksheet gs, ImportSpreadCellFromExcelHandler dataImportHandler)
        {
            if (gs == null)
                throw new ArgumentNullException(nameof(gs));

            if (aThis == null)
                throw new ArgumentNullException(nameof(aThis));

            int maxRow = 0;
            int maxColumn = 0;

            MellaRio.Core.IXLSRange used = gs.Range;
            if (!gs.RowColumnHeadersVisible)
            {
                //
                // Set the default cell size so as to 0
                //
                aThis.RowHeights[0] = 0;
                aThis.ColumnWidths[0] = 0;
            }

            if (used.LastRow <= 0 || used.LastColumn <= 0)
                return;

            aThis.RowCount = used.LastRow + 1;
            aThis.ColumnCount = used.LastColumn + 1;

            foreach (MellaRio.Core.IListObject listObject in gs.ListObjects)
            {
                if (maxRow < listObject.Location.LastRow)
                    maxRow = listObject.Location.LastRow;

                if (maxColumn < listObject.Location.LastColumn)
                    maxColumn = listObject.Location.LastColumn;
            }

            if (aThis.RowCount < maxRow)
            {
                aThis.RowCount = maxRow + 1;
            }

            if (aThis.ColumnCount < maxColumn)
            {
                aThis.ColumnCount = maxColumn + 1;
            }

            ImportRowHeights(gs, aThis);
            ImportColumnWidths(gs, aThis);
            ImportFrozenPanes(gs, aThis);
            ImportMergedCells(gs, aThis);
            ImportNamedRanges(gs, aThis);
            ImportComboBoxes(gs, aThis);
            ImportHyperlinkCells(gs, wb, aThis);
            ImportPictures(gs, aThis);
            ImportTextBoxes(gs, aThis);
        }
        #endregion
        #endregion
    }
}
