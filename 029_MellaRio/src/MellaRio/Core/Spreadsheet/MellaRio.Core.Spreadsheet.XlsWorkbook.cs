/*
 * Renders part of a worksheet, or one chart, by saving this workbook into a memory stream and
 * reloading it as a Workbook2 held in documentCache, which later calls reuse. The range methods
 * set a temporary print area, hide every other visible sheet and copy the page margins onto the
 * cached sheet. They then hand the cached workbook to a PageExporter, and afterwards put the
 * visibility, print area and fit-to-page flag back. Each render ends by resetting fSaving, setting
 * savedFlag and calling RaiseChanged. Only the range methods drop the cache, and only when
 * ClearCacheOnConverted is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet.Collections;
using Image = System.Drawing.Image;
using ImageFormat = System.Drawing.Imaging.ImageFormat;
namespace MellaRio.Core.Spreadsheet
{
	public partial class XlsWorkbook : XlsObject, IWorkbook
	{
        /// <summary>
        /// Fills exactly one output: a null outputValueEmf renders an image at dpiX/dpiY into
        /// outputValueImage, otherwise page 0 is written to outputValueEmf and the DPI values are
        /// unused.
        /// </summary>
        internal void RenderRange(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, float dpiX, float dpiY, ref Image outputValueImage, ref Stream outputValueEmf)
        {
            ConverterSetting imageOrPrintOptions = null;
            using (MemoryStream stream = new MemoryStream())
            {
                // The cache is a snapshot reloaded from a saved copy, so edits made to this
                // workbook after it was built do not reach the export until documentCache is set
                // back to null.
                if (documentCache == null)
                {
                    SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    // Rewinds the stream after SaveAs so the Workbook2 constructor reads the saved
                    // copy from its start rather than from its end.
                    stream.Position = 0;
                    LoadOptions loadOptions = new LoadOptions(FileFormat2.Version2010);
                    if (!string.IsNullOrEmpty(this.PasswordToOpen))
                    {
                        loadOptions.SetPassword(this.PasswordToOpen);
                    }
                    documentCache = new Workbook2(stream, loadOptions);
                }
                // The shared setting object is changed in place, so the two Tiff format values
                // stay on InnerWorkBook.ConverterSetting after return; only SheetFitToPage is put
                // back.
                ConverterSetting innerSetting = InnerWorkBook.ConverterSetting;
                if (innerSetting != null)
                {
                    imageOrPrintOptions = innerSetting;
                }
                else
                {
                    imageOrPrintOptions = new ConverterSetting();
                }
                imageOrPrintOptions.SaveFormat = BuiltinFormat.Tiff;
                imageOrPrintOptions.ImageFormat = ImageFormat.Tiff;
                // Holds the sheet values whose visibility this call changed, so they can be
                // restored after export.
                ArrayList arrayList = new ArrayList();
                Worksheet2 targetSheet = documentCache.Sheets().GetSheet(sheetIndex);
                // Kept so the sheet's own print area comes back once the range has been rendered.
                string printArea = targetSheet.ActiveCell().PrintArea;
                // An all-zero range such as (0,0,0,0) leaves the print area untouched, so the
                // whole current print area is rendered; any non-zero value, e.g. (2,1,10,4),
                // builds a new area from the first and last cell addresses.
                if (firstRow != 0 || firstColumn != 0 || lastColumn != 0 || lastRow != 0)
                {
                    targetSheet.ActiveCell().PrintArea = FormatDetector.FormatCellAddress(firstRow, firstColumn) + RecordTableEnumerator.b("", 0) + FormatDetector.FormatCellAddress(lastRow, lastColumn);
                }
                if (documentCache.ExportSettings() == null)
                {
                    documentCache.ExportSettings(new ConverterSetting());
                }
                // The caller's value is saved here, forced to true for the export and restored at
                // the end.
                bool sheetFitToPage = imageOrPrintOptions.SheetFitToPage;
                imageOrPrintOptions.SheetFitToPage = true;
                // A hidden target is made visible for the export and its index recorded, so it can
                // be hidden again afterwards.
                if (targetSheet.BorderStyle() != ViewMode3.Visible)
                {
                    targetSheet.SetBorderStyle(ViewMode3.Visible);
                    arrayList.Add(sheetIndex);
                }
                foreach (Worksheet2 item in documentCache.Sheets())
                {
                    // Every other Visible sheet is hidden and the value of its RowCount() is
                    // recorded; sheets whose RowCount() equals sheetIndex, or that are not
                    // Visible, are left as they are.
                    if (item.RowCount() == sheetIndex || item.BorderStyle() != ViewMode3.Visible)
                    {
                        continue;
                    }
                    item.SetBorderStyle(ViewMode3.Hidden);
                    arrayList.Add(item.RowCount());
                }
                // Margins come from InnerWorkBook's live page setup, so margin changes made after
                // the cache was built still reach the export.
                targetSheet.ActiveCell().TopMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.TopMargin);
                targetSheet.ActiveCell().LeftMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.LeftMargin);
                targetSheet.ActiveCell().BottomMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.BottomMargin);
                targetSheet.ActiveCell().RightMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.RightMargin);
                PageExporter exporter = new PageExporter(documentCache, imageOrPrintOptions);
                if (outputValueEmf == null)
                {
                    outputValueImage = exporter.RenderImage(sheetIndex, dpiX, dpiY);
                }
                else
                {
                    exporter.RenderToStream(0, outputValueEmf, imageOrPrintOptions);
                }
                // Recorded values other than sheetIndex are looked up with GetSheet and made
                // Visible again.
                foreach (int num in arrayList)
                {
                    if (num == sheetIndex)
                    {
                        continue;
                    }
                    documentCache.Sheets().GetSheet(num).SetBorderStyle(ViewMode3.Visible);
                }
                // The target is re-hidden only when it was hidden before this call.
                if (arrayList.Contains(sheetIndex))
                {
                    targetSheet.SetBorderStyle(ViewMode3.Hidden);
                }
                targetSheet.ActiveCell().PrintArea = printArea;
                imageOrPrintOptions.SheetFitToPage = sheetFitToPage;
            }
            fSaving = false;
            savedFlag = true;
            // Clearing the cache here makes the next render save and reload the workbook again.
            if (InnerWorkBook.ConverterSetting.ClearCacheOnConverted)
            {
                documentCache = null;
            }
            RaiseChanged();
        }

        /// <summary>
        /// Runs the same save, hide, print-area and margin steps as RenderRange, but returns the
        /// byte buffers from PageExporter.GetImageBuffers; the empty queue created first is
        /// replaced by that result.
        /// </summary>
        internal Queue<byte[]> RenderRangeToQueue(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn)
        {
            Queue<byte[]> _list = new Queue<byte[]>();

            ConverterSetting converterSetting = null;
            using (MemoryStream stream = new MemoryStream())
            {
                if (documentCache == null)
                {
                    SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    stream.Position = 0;
                    LoadOptions loadOptions = new LoadOptions(FileFormat2.Version2010);

                    if (!string.IsNullOrEmpty(PasswordToOpen))
                        loadOptions.SetPassword(PasswordToOpen);

                    documentCache = new Workbook2(stream, loadOptions);
                }

                ConverterSetting innerSetting = InnerWorkBook.ConverterSetting;
                if (innerSetting != null)
                {
                    converterSetting = innerSetting;
                }
                else
                {
                    converterSetting = new ConverterSetting();
                }

                converterSetting.SaveFormat = BuiltinFormat.Tiff;
                converterSetting.ImageFormat = ImageFormat.Tiff;

                ArrayList hiddenSheetIndexs = new ArrayList();
                Worksheet2 targetSheet = documentCache.Sheets().GetSheet(sheetIndex);
                string pageArea = targetSheet.ActiveCell().PrintArea;
                if (firstRow != 0 || firstColumn != 0 || lastColumn != 0 || lastRow != 0)
                {
                    targetSheet.ActiveCell().PrintArea = FormatDetector.FormatCellAddress(firstRow, firstColumn) + RecordTableEnumerator.b("", 5) + FormatDetector.FormatCellAddress(lastRow, lastColumn);
                }
                if (documentCache.ExportSettings() == null)
                {
                    documentCache.ExportSettings(new ConverterSetting());
                }
                bool sheetFitToPage = converterSetting.SheetFitToPage;
                converterSetting.SheetFitToPage = true;
                if (targetSheet.BorderStyle() != ViewMode3.Visible)
                {
                    targetSheet.SetBorderStyle(ViewMode3.Visible);
                    hiddenSheetIndexs.Add(sheetIndex);
                }
                foreach (Worksheet2 work in documentCache.Sheets())
                {
                    if (work.RowCount() == sheetIndex || work.BorderStyle() != ViewMode3.Visible)
                        continue;
                    work.SetBorderStyle(ViewMode3.Hidden);
                    hiddenSheetIndexs.Add(work.RowCount());
                }
                targetSheet.ActiveCell().TopMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.TopMargin);
                targetSheet.ActiveCell().LeftMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.LeftMargin);
                targetSheet.ActiveCell().BottomMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.BottomMargin);
                targetSheet.ActiveCell().RightMargin(InnerWorkBook.Worksheets[sheetIndex].PageSetup.RightMargin);
                PageExporter helper = new PageExporter(documentCache, converterSetting);

                _list = helper.GetImageBuffers();

                foreach (int hiddenSheet in hiddenSheetIndexs)
                {
                    if (hiddenSheet == sheetIndex)
                        continue;
                    documentCache.Sheets().GetSheet(hiddenSheet).SetBorderStyle(ViewMode3.Visible);
                }
                if (hiddenSheetIndexs.Contains(sheetIndex))
                {
                    targetSheet.SetBorderStyle(ViewMode3.Hidden);
                }
                targetSheet.ActiveCell().PrintArea = pageArea;
                converterSetting.SheetFitToPage = sheetFitToPage;
            }
            fSaving = false;
            savedFlag = true;
            if (InnerWorkBook.ConverterSetting.ClearCacheOnConverted)
            {
                documentCache = null;
            }
            RaiseChanged();
            return _list;
        }

		/// <summary>
		/// Returns the queue from RenderRangeToQueue unchanged, with the same all-zero range rule.
		/// </summary>
		public Queue<byte[]> SaveAsSVGData(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			return RenderRangeToQueue(sheetIndex, firstRow, firstColumn, lastRow, lastColumn);
		}

		/// <summary>
		/// Passing the caller's stream selects the EMF branch; if EmfStream is null, the image
		/// branch runs instead and its image is discarded.
		/// </summary>
		public void SaveAsEmfStream(int sheetIndex, Stream EmfStream, int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			System.Drawing.Image Image = null;
			RenderRange(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, 0, 0, ref Image, ref EmfStream);
		}

		public System.Drawing.Image SaveAsImages(int sheetIndex, int firstRow, int firstColumn, int lastRow, int lastColumn, float dpiX, float dpiY)
		{
			// A null stream selects the image branch of RenderRange.
			System.Drawing.Image Image = null;
			Stream emfHelp = null;
			RenderRange(sheetIndex, firstRow, firstColumn, lastRow, lastColumn, dpiX, dpiY, ref Image, ref emfHelp);
			return Image;
		}

		public System.Drawing.Image SaveAsImages(int sheetIndex, float dpiX, float dpiY)
		{
			// The all-zero range renders the sheet's existing print area.
			return SaveAsImages(sheetIndex, 0, 0, 0, 0, dpiX, dpiY);
		}

		/// <summary>
		/// fileFormat is ignored; both overloads pass null as the second argument.
		/// </summary>
		[Obsolete("the parameter[fileFormat] is useless")]
		public void SaveToPdf(Stream stream, FileFormat fileFormat)
		{
			SaveToPdf(stream, null);
		}

		public void SaveToPdf(Stream stream)
		{
			SaveToPdf(stream, null);
		}

		public Image SaveChartAsImage(Worksheet worksheet, int charIndex, ConverterSetting imageOrPrintOptions)
		{
			System.Drawing.Image pictureChart = null;

			// Returns null without touching the cache when the worksheet is null, has no chart
			// collection, or charIndex is not below Charts.Count.
			if (worksheet == null || worksheet.Charts == null || worksheet.Charts.Count <= charIndex)
			{
				return null;
			}
			fSaving = true;
			pictureChart = null;
			// Any source version other than 2013 or 2016 is set to Version2010; for example
			// Version97to2003 becomes Version2010, while Version2016 stays.
			if (sourceExcelVersion != ExcelVersion.Version2013 && sourceExcelVersion != ExcelVersion.Version2016)
			{
				sourceExcelVersion = ExcelVersion.Version2010;
			}
			using (MemoryStream stream = new MemoryStream())
			{
				if (documentCache == null)
				{
					// When the cache is built, it keeps the 97-2003 format if this workbook's
					// Version is 97-2003 and uses 2010 otherwise, with matching load options so
					// the saved copy reopens in the same format.
					if (this.Version == ExcelVersion.Version97to2003)
					{
						SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
					}
					else
					{
						SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
					}

					stream.Position = 0;

					LoadOptions loadOptions = new LoadOptions(this.Version == ExcelVersion.Version97to2003 ? FileFormat2.Version97to2003 : FileFormat2.Version2010);

					if (!string.IsNullOrEmpty(PasswordToOpen))
						loadOptions.SetPassword(PasswordToOpen);

					documentCache = new Workbook2(stream, loadOptions);
				}

				if (imageOrPrintOptions == null)
				{
					imageOrPrintOptions = new ConverterSetting();
				}
				// The chart is taken from the cached workbook by worksheet.Index and charIndex,
				// and the license is set on it before ToBitmap renders it.
				documentCache.Sheets().GetSheet(worksheet.Index).Children()[charIndex].SetLicense(InternalLicense);
				pictureChart = documentCache.Sheets().GetSheet(worksheet.Index).Children()[charIndex].ToBitmap();
			}
			// Unlike the range methods, this path never clears documentCache, so the cached copy
			// remains for later calls.
			fSaving = false;
			savedFlag = true;
			RaiseChanged();
			return pictureChart;
		}

	}
}
