/*
 * Renders a worksheet's charts to images, exports the workbook to PDF, and collects page column
 * and row data. Each method first writes the current workbook into a memory stream with SaveAs,
 * using the 97-2003 version when Version is 97to2003 and the 2010 version otherwise. It then
 * reloads that stream as a Workbook2, with LoadOptions of the matching format and the open
 * password, and renders from that copy. The chart methods build documentCache only when it is
 * null, SplitPageInfo always replaces it, and SaveToPdf works from a local copy. Each method sets
 * fSaving at the start and, on normal return, clears it, sets savedFlag and calls RaiseChanged.
 */
using System;
using System.Xml.XPath;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Exceptions;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Converter.Exporting.EMF;

namespace MellaRio.Core.Spreadsheet
{
    /// <summary>
    /// Represent Excel file.
    /// </summary>
    public partial class XlsWorkbook : XlsObject, IWorkbook
    {
        #region public function SaveChartAsImage(...)
        /// <summary>
        /// Save chart to emf png or jpg Image.
        /// </summary>
        /// <param name="worksheet">worksheet</param>
        /// <param name="imageOrPrintOptions">imageOrPrintOptions</param>
        ///
        /// <returns>Image</returns>
        public Image[] SaveChartAsImage(Worksheet worksheet, Converter.Exporting.EMF.ConverterSetting imageOrPrintOptions)
        {
            fSaving = true;
            List<Image> images = new List<Image>();
            // fileVersion keeps the previous sourceExcelVersion. sourceExcelVersion becomes 2010
            // unless it was 2013 or 2016, so 2007 turns into 2010 and 2016 stays 2016. This method
            // does not write fileVersion back.
            fileVersion = sourceExcelVersion;
            sourceExcelVersion = ExcelVersion.Version2010;
            if (fileVersion == ExcelVersion.Version2013 || fileVersion == ExcelVersion.Version2016)
                sourceExcelVersion = fileVersion;
            using (MemoryStream stream = new MemoryStream())
            {
                // The copy is built only on the first call that finds documentCache null. Later
                // chart calls reuse it without saving the workbook again.
                if (documentCache == null)
                {
                    // The version passed to SaveAs decides the saved layout, and the LoadOptions
                    // below must use the matching format (Xls or Xlsx) or the reload would misread
                    // the stream.
                    if (Version == ExcelVersion.Version97to2003)
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
                    else
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    // SaveAs leaves the stream at its end, so it is rewound before Workbook2 reads
                    // it.
                    stream.Position = 0;
                    LoadOptions loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                        ? FileFormat2.Xls : FileFormat2.Xlsx);
                    // The open password is passed on so the reloaded copy can be read when the
                    // workbook is protected.
                    if (!String.IsNullOrEmpty(PasswordToOpen))
                        loadOptions.SetPassword(PasswordToOpen);
                    documentCache = new Workbook2(stream, loadOptions);
                }
                // A null settings argument is replaced with defaults, so callers may pass null.
                if (imageOrPrintOptions == null)
                    imageOrPrintOptions = new Converter.Exporting.EMF.ConverterSetting();
                PageImageExporter workbookConvertor = new PageImageExporter(documentCache, imageOrPrintOptions);
                // worksheet.Index picks the sheet at the same position in the cached copy, so this
                // relies on both workbooks having the same sheet order. Every child is cast to
                // SheetContext, and a child of another type would throw InvalidCastException.
                IEnumerator enumerator = documentCache.Sheets().rgm(worksheet.Index).Children().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        SheetContext chart = (SheetContext)enumerator.Current;
                        // The object returned by ptd is cast to Image, with its format taken from
                        // imageOrPrintOptions.
                        images.Add((Image)chart.ptd(imageOrPrintOptions));
                    }
                }
                finally
                {
                    // The finally block disposes the enumerator when it implements IDisposable, as
                    // a foreach loop would.
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            // Only reached on normal return: saving ends, the workbook is marked saved and
            // listeners are notified.
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
            return images.ToArray();
        }

        /// <summary>
        /// Save chart to emf png or jpg Image.
        /// </summary>
        /// <param name="worksheet">worksheet</param>
        /// <param name="chartIndex">chartIndex</param>
        /// <param name="imageOrPrintOptions">imageOrPrintOptions</param>
        ///
        /// <returns>Image</returns>
        public Image SaveChartAsEmfImage(Worksheet worksheet, int chartIndex,
            Converter.Exporting.EMF.ConverterSetting imageOrPrintOptions)
        {
            // Passing a null emfStream makes the overload render into its own memory stream.
            return SaveChartAsEmfImage(worksheet, chartIndex, imageOrPrintOptions, null);
        }
        /// <summary>
        /// Save chart to emf png or jpg Image.
        /// </summary>
        /// <param name="worksheet">worksheet</param>
        /// <param name="chartIndex">chartIndex</param>
        /// <param name="imageOrPrintOptions">imageOrPrintOptions</param>
        ///<param name="emfStream">emfStream</param>
        /// <returns>Image</returns>
        public Image SaveChartAsEmfImage(Worksheet worksheet, int chartIndex,
            Converter.Exporting.EMF.ConverterSetting imageOrPrintOptions, Stream emfStream)
        {
            Image image = null;
            // A null worksheet or chart collection returns null before any state is changed.
            if (worksheet == null || worksheet.Charts == null)
                return null;
            // An index equal to or above Count returns null: with 3 charts, index 3 gives null and
            // index 2 is the last chart rendered. Negative indexes are not checked here.
            if (worksheet.Charts.Count <= chartIndex)
                return null;
            fSaving = true;
            image = null;
            // Here sourceExcelVersion is adjusted in place, without first copying it to
            // fileVersion.
            if (sourceExcelVersion != ExcelVersion.Version2013 && sourceExcelVersion != ExcelVersion.Version2016)
                sourceExcelVersion = ExcelVersion.Version2010;
            using (MemoryStream stream = new MemoryStream())
            {
                if (documentCache == null)
                {
                    if (Version == ExcelVersion.Version97to2003)
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
                    else
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    stream.Position = 0;
                    LoadOptions loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                        ? FileFormat2.Xls : FileFormat2.Xlsx);
                    if (!String.IsNullOrEmpty(PasswordToOpen))
                        loadOptions.SetPassword(PasswordToOpen);
                    documentCache = new Workbook2(stream, loadOptions);
                }
                if (imageOrPrintOptions == null)
                    imageOrPrintOptions = new Converter.Exporting.EMF.ConverterSetting();
                // A caller-supplied emfStream replaces the internal stream, so the EMF bytes also
                // land in the caller's stream.
                Stream imageStream = new MemoryStream();
                if (emfStream != null)
                    imageStream = emfStream;
                // The format is forced to EMF on the settings object the caller passed,
                // overwriting any format they set.
                imageOrPrintOptions.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
                documentCache.Sheets().rgm(worksheet.Index).Children().ajws(chartIndex).ptd(imageStream, imageOrPrintOptions);
                // imageStream is left undisposed, which Image.FromStream needs for as long as the
                // returned image is used.
                image = Image.FromStream(imageStream);
            }
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
            return image;
        }
        /// <summary>
        /// Save chart to emf png or jpg Image.
        /// </summary>
        /// <param name="worksheet">worksheet</param>
        /// <param name="imageOrPrintOptions">imageOrPrintOptions</param>
        ///
        /// <returns>Image</returns>
        public Image[] SaveChartAsEmfImage(Worksheet worksheet,
            Converter.Exporting.EMF.ConverterSetting imageOrPrintOptions)
        {
            // Same flow as the first SaveChartAsImage, except that every chart is rendered as EMF
            // into a stream of its own.
            fSaving = true;
            List<Image> images = new List<Image>();
            fileVersion = sourceExcelVersion;
            sourceExcelVersion = ExcelVersion.Version2010;
            if (fileVersion == ExcelVersion.Version2013 || fileVersion == ExcelVersion.Version2016)
                sourceExcelVersion = fileVersion;
            using (MemoryStream stream = new MemoryStream())
            {
                if (documentCache == null)
                {
                    if (Version == ExcelVersion.Version97to2003)
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
                    else
                        SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                    stream.Position = 0;
                    LoadOptions loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                        ? FileFormat2.Xls : FileFormat2.Xlsx);
                    if (!String.IsNullOrEmpty(PasswordToOpen))
                        loadOptions.SetPassword(PasswordToOpen);
                    documentCache = new Workbook2(stream, loadOptions);
                }
                if (imageOrPrintOptions == null)
                {
                    imageOrPrintOptions = new Converter.Exporting.EMF.ConverterSetting();
                }
                PageImageExporter workbookConvertor = new PageImageExporter(documentCache, imageOrPrintOptions);
                IEnumerator enumerator = documentCache.Sheets().rgm(worksheet.Index).Children().GetEnumerator();
                try
                {
                    while (enumerator.MoveNext())
                    {
                        SheetContext chart = (SheetContext)enumerator.Current;
                        Stream stream2 = new MemoryStream();
                        // The format is set to EMF on each pass, so the caller's settings object
                        // keeps EMF afterwards.
                        imageOrPrintOptions.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
                        chart.ptd(stream2, imageOrPrintOptions);
                        // Each chart's stream stays open, because the image built from it is
                        // returned to the caller.
                        Image img = Image.FromStream(stream2);
                        images.Add(img);
                    }
                }
                finally
                {
                    IDisposable disposable = enumerator as IDisposable;
                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
            return images.ToArray();
        }

        #endregion

        #region To the PDF
        #region [Obsolete] public void SaveToPdf(Stream stream, FileFormat fileFormat, ConverterSetting convertSetting)
        /// <summary>
        /// Save work book to Pdf
        /// </summary>
        /// <param name="stream">output stream</param>
        /// <param name="fileFormat">obsolete</param>
        /// <param name="convertSetting">Parameter used to print or save pictures</param>
        [Obsolete("the parameter[fileFormat] is useless")]
        public void SaveToPdf(Stream stream, FileFormat fileFormat, Converter.Exporting.EMF.ConverterSetting convertSetting) { SaveToPdf(stream, convertSetting); }
        #endregion
        #region public void SaveToPdf(Stream stream, ConverterSetting convertSetting)
        /// <summary>
        /// Save work book to Pdf
        /// </summary>
        /// <param name="stream">output stream</param>
        /// <param name="convertSetting">Parameter used to print or save pictures</param>
        public void SaveToPdf(Stream stream, Converter.Exporting.EMF.ConverterSetting convertSetting)
        {
            ///save Office version
            fileVersion = sourceExcelVersion;
            if (fileVersion == ExcelVersion.Version2013 || fileVersion == ExcelVersion.Version2016)
                sourceExcelVersion = fileVersion;
            else
                sourceExcelVersion = ExcelVersion.Version2010;
            if (stream == null)
            {
                // A null output stream is rejected before any saving starts.
                throw new System.ArgumentNullException(
                    "Please check which file you have loaded.\r\n" +
                    "If SaveToPdf Xls,try to ignore this conException");
            }
            fSaving = true;
            // This method keeps its copy in a local stream, so documentCache is left untouched.
            Stream workbookStream = new MemoryStream();
            LoadOptions loadOptions;
            try
            {
                if (Version == ExcelVersion.Version97to2003)
                    SaveAs(workbookStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
                else
                    SaveAs(workbookStream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                workbookStream.Position = 0;
                loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                    ? FileFormat2.Xls : FileFormat2.Xlsx);
            }
            catch (Exception)
            {
                // When SaveAs throws and a file name is known, the format is chosen from that
                // name. The lowercase name is tested against strings returned by
                // RecordTableEnumerator.b: a match selects Xlsx, anything else Xls.
                if (!string.IsNullOrEmpty(FullFileName))
                {
                    if (FullFileName.ToLower().Contains(RecordTableEnumerator.b("", 15))
                        || FullFileName.ToLower().Contains(RecordTableEnumerator.b("", 15)))
                        loadOptions = new LoadOptions(FileFormat2.Xlsx);
                    else
                        loadOptions = new LoadOptions(FileFormat2.Xls);
                }
                else
                {
                    // With no file name, the fallback is the stream held in mDataHolder.aiwl. If
                    // it is absent, the original exception is rethrown.
                    if (mDataHolder == null || mDataHolder.aiwl == null)
                        throw;
                    workbookStream = mDataHolder.aiwl;
                    workbookStream.Position = 0;
                    if (Version == ExcelVersion.Version97to2003)
                        loadOptions = new LoadOptions(FileFormat2.Xls);
                    else
                        loadOptions = new LoadOptions(FileFormat2.Xlsx);
                }
            }
            if (!string.IsNullOrEmpty(PasswordToOpen))
                loadOptions.SetPassword(PasswordToOpen);
            Workbook2 importDoc;
            // A stream with content is loaded directly, and the file path is attached when known.
            // An empty stream, such as one left by a SaveAs that failed before writing, makes the
            // copy load from FullFileName instead.
            if (workbookStream != null && workbookStream.Length != 0)
            {
                importDoc = new Workbook2(workbookStream, loadOptions);
                if (!string.IsNullOrEmpty(FullFileName))
                    importDoc.FilePath(FullFileName);
            }
            else
            {
                importDoc = new Workbook2(FullFileName, loadOptions);
            }
            if (convertSetting == null)
                convertSetting = new Converter.Exporting.EMF.ConverterSetting();
            // SaveFormat is forced to PDF on the caller's settings object before export.
            convertSetting.SaveFormat = BuiltinFormat.PDFType;
            // The settings are applied to the imported copy, then the exporter is built on it with
            // the internal license and writes the PDF to the caller's stream.
            importDoc.ExportSettings(convertSetting);
            PageImageExporter conjalleTroDF = new PageImageExporter(importDoc, convertSetting);
            conjalleTroDF.SetLicense(InternalLicense);
            conjalleTroDF.SaveToStream(stream);
            // The output stream is flushed but not closed, so the caller still owns it.
            stream.Flush();
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
            // Restores the version captured at the start, so only this method reverts its change
            // to sourceExcelVersion.
            sourceExcelVersion = fileVersion;
        }
        #endregion
        #endregion
        /// <summary>
        /// Spilt page info.
        /// </summary>
        /// <param name="converterSetting"></param>
        /// <returns></returns>
        public List<Dictionary<int, PageColRow>> SplitPageInfo(Converter.Exporting.EMF.ConverterSetting converterSetting)
        {
            fSaving = true;
            List<Dictionary<int, PageColRow>> pageColRows = new List<Dictionary<int, PageColRow>>();
            // The initial LoadOptions is replaced in both the try and the catch path, and the
            // catch path either assigns its own or rethrows.
            Stream stream = new MemoryStream();
            LoadOptions loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                ? FileFormat2.Xls : FileFormat2.Xlsx);
            // Here the version is always forced to 2010, even when the workbook was 2013 or 2016,
            // and it is not restored afterwards.
            sourceExcelVersion = ExcelVersion.Version2010;
            try
            {
                if (Version == ExcelVersion.Version97to2003)
                    SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version97to2003);
                else
                    SaveAs(stream, ExcelSaveType.SaveAsXLS, ExcelVersion.Version2010);
                stream.Position = 0;
                loadOptions = new LoadOptions(Version == ExcelVersion.Version97to2003
                    ? FileFormat2.Xls : FileFormat2.Xlsx);
            }
            catch (Exception)
            {
                // This mirrors the SaveToPdf fallback, testing the lowercase file name against
                // RecordTableEnumerator.b output to choose Xlsx or Xls.
                if (!string.IsNullOrEmpty(FullFileName))
                {
                    if (FullFileName.ToLower().Contains(RecordTableEnumerator.b("", 4))
                        || FullFileName.ToLower().Contains(RecordTableEnumerator.b("", 4)))
                        loadOptions = new LoadOptions(FileFormat2.Xlsx);
                    else
                        loadOptions = new LoadOptions(FileFormat2.Xls);
                }
                else
                {
                    if (mDataHolder == null || mDataHolder.aiwl == null)
                        throw;
                    stream = mDataHolder.aiwl;
                    stream.Position = 0;
                    if (Version == ExcelVersion.Version97to2003)
                        loadOptions = new LoadOptions(FileFormat2.Xls);
                    else
                        loadOptions = new LoadOptions(FileFormat2.Xlsx);
                }
            }
            if (!string.IsNullOrEmpty(PasswordToOpen))
                loadOptions.SetPassword(PasswordToOpen);
            // documentCache is always replaced here, so later chart calls render from this new
            // copy instead of an older one.
            if (stream != null && stream.Length != 0)
                documentCache = new Workbook2(stream, loadOptions);
            else
                documentCache = new Workbook2(FullFileName, loadOptions);
            if (converterSetting == null)
            {
                converterSetting = new Converter.Exporting.EMF.ConverterSetting();
            }
            // PDF is set as the save format before the exporter is built, and CollectPageColRows
            // supplies the returned list.
            converterSetting.SaveFormat = BuiltinFormat.PDFType;
            PageImageExporter exporter = new PageImageExporter(documentCache, converterSetting);
            pageColRows = exporter.CollectPageColRows();
            fSaving = false;
            savedFlag = true;
            RaiseChanged();
            return pageColRows;
        }
        [Obsolete("the parameter[fileFormat] is useless")]
        public void SaveToPdf(string fileName, FileFormat fileFormat)
        {
            // fileFormat is ignored; the call goes to the file-name overload with null settings,
            // which then take default values.
            SaveToPdf(fileName, null);
        }
    }
}
