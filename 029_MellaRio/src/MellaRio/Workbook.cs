// Class held by no folder: the public workbook the programs use, over the internal XlsWorkbook (made by the
// ExcelObjectFactory application object; XlsWorkbook.InnerWorkBook points back here). Written from the
// programs' calls (issue 7): new Workbook(), Worksheets, ActiveSheet, CreateEmptySheets, LoadFromFile,
// LoadFromStream, OpenPassword, SaveToFile/SaveToStream with an ExcelVersion or a FileFormat, ConverterSetting,
// Dispose.
using System;
using System.IO;
using MellaRio.Collections;
using MellaRio.Core.Converter.Exporting.EMF;
using MellaRio.Core.Spreadsheet;

namespace MellaRio
{
    public partial class Workbook : IDisposable
    {
        // Sheets of a new workbook.
        private const int DefaultSheetCount = 3;

        private readonly ExcelObjectFactory factory = new ExcelObjectFactory();
        private ConverterSetting converterSetting = new ConverterSetting();
        internal XlsWorkbook excelWorkbook;

        public Workbook()
        {
            Attach(factory.CreateWorkbook(this, DefaultSheetCount, ExcelVersion.Version97to2003));
        }

        // Password used by the next LoadFromFile / LoadFromStream of an encrypted file.
        public string OpenPassword { get; set; }

        public ConverterSetting ConverterSetting
        {
            get { return converterSetting; }
            set { converterSetting = value; }
        }

        public WorksheetsCollection Worksheets
        {
            get { return excelWorkbook.Worksheets as WorksheetsCollection; }
        }

        public Worksheet ActiveSheet
        {
            get { return excelWorkbook.ActiveSheet as Worksheet; }
        }

        public ExcelVersion Version
        {
            get { return excelWorkbook.Version; }
            set { excelWorkbook.Version = value; }
        }

        // Starts over with an empty workbook of that many sheets.
        public void CreateEmptySheets(int count)
        {
            Replace(factory.CreateWorkbook(this, count, excelWorkbook.Version));
        }

        public void LoadFromFile(string fileName)
        {
            LoadFromFile(fileName, VersionOf(fileName));
        }

        public void LoadFromFile(string fileName, ExcelVersion version)
        {
            Replace(new XlsWorkbook(factory, this, fileName, ExcelParseOptions.Default, false, OpenPassword, version));
        }

        public void LoadFromStream(Stream stream)
        {
            LoadFromStream(stream, ExcelVersion.Version97to2003);
        }

        public void LoadFromStream(Stream stream, ExcelVersion version)
        {
            Replace(new XlsWorkbook(factory, this, stream, ExcelParseOptions.Default, false, OpenPassword, version));
        }

        public void SaveToFile(string fileName)
        {
            SaveToFile(fileName, VersionOf(fileName));
        }

        public void SaveToFile(string fileName, ExcelVersion version)
        {
            excelWorkbook.SaveAs(fileName, ExcelSaveType.SaveAsXLS, version);
        }

        public void SaveToFile(string fileName, FileFormat format)
        {
            switch (format)
            {
                case FileFormat.PDF:
                    excelWorkbook.SaveToPdf(fileName, converterSetting);
                    break;
                case FileFormat.XPS:
                case FileFormat.Bitmap:
                    excelWorkbook.SaveAsImageOrXps(fileName, format);
                    break;
                case FileFormat.CSV:
                    excelWorkbook.SaveAs(fileName, ",");
                    break;
                case FileFormat.Html:
                    excelWorkbook.SaveAsHtml(fileName, new HTMLOptions());
                    break;
                default:
                    SaveToFile(fileName, ToVersion(format));
                    break;
            }
        }

        public void SaveToStream(Stream stream)
        {
            excelWorkbook.SaveAs(stream, ExcelSaveType.SaveAsXLS, excelWorkbook.Version);
        }

        public void SaveToStream(Stream stream, FileFormat format)
        {
            switch (format)
            {
                case FileFormat.PDF:
                    excelWorkbook.SaveToPdf(stream, converterSetting);
                    break;
                case FileFormat.XPS:
                case FileFormat.Bitmap:
                    excelWorkbook.SaveAsImageOrXps(stream, format);
                    break;
                case FileFormat.CSV:
                    excelWorkbook.SaveAs(stream, ",");
                    break;
                default:
                    excelWorkbook.SaveAs(stream, ExcelSaveType.SaveAsXLS, ToVersion(format));
                    break;
            }
        }

        public void Dispose()
        {
            if (excelWorkbook != null)
            {
                excelWorkbook.Dispose();
                excelWorkbook = null;
            }
        }

        private void Replace(XlsWorkbook workbook)
        {
            XlsWorkbook old = excelWorkbook;
            Attach(workbook);
            if (old != null)
            {
                old.Dispose();
            }
        }

        private void Attach(XlsWorkbook workbook)
        {
            excelWorkbook = workbook;
            excelWorkbook.InnerWorkBook = this;
        }

        // .xls is the BIFF8 format; the other Excel extensions are the 2007+ package format.
        private static ExcelVersion VersionOf(string fileName)
        {
            string extension = Path.GetExtension(fileName);
            return string.Equals(extension, ".xls", StringComparison.OrdinalIgnoreCase) || string.Equals(extension, ".xlt", StringComparison.OrdinalIgnoreCase)
                ? ExcelVersion.Version97to2003
                : ExcelVersion.Version2010;
        }

        private static ExcelVersion ToVersion(FileFormat format)
        {
            switch (format)
            {
                case FileFormat.Xlsb2007: return ExcelVersion.Xlsb2007;
                case FileFormat.Xlsb2010: return ExcelVersion.Xlsb2010;
                case FileFormat.ODS: return ExcelVersion.ODS;
                case FileFormat.Version97to2003: return ExcelVersion.Version97to2003;
                case FileFormat.Version2007: return ExcelVersion.Version2007;
                case FileFormat.Version2010: return ExcelVersion.Version2010;
                case FileFormat.Version2013: return ExcelVersion.Version2013;
                case FileFormat.Version2016: return ExcelVersion.Version2016;
                default: throw new NotSupportedException(format.ToString());
            }
        }
    }
}
