// Class held by no folder: the application object of the spreadsheet library (the IApplicationContext every
// XlsObject is made with), and the base of ExcelObjectFactory, whose overrides make the public front objects
// (MellaRio.Worksheet, CellRange, ChartSerie, ...) and call back here for the workbooks. Written from its callers:
// ExcelObjectFactory (the Create members it overrides or calls as base.X), the casts (AppHost)context in the
// collections, and IApplicationContext. The Create members whose result types no folder holds (XlsFont,
// conditional formats) are not written.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Parser.Biff_Records;
using Spire.CompoundFile.XLS.Native;

internal partial class AppHost : IApplicationContext, IWorkbooks
{
    // Sheets in a new workbook.
    private const int DefaultSheetCount = 3;

    private readonly List<IWorkbook> workbooks = new List<IWorkbook>();
    private IWorkbook activeWorkbook;
    private bool screenUpdating = true;
    private string defaultFilePath = string.Empty;
    private string template;
    private string culture = CultureInfo.CurrentCulture.Name;
    private double zoom = 100;
    private string caption;
    private bool showFormulas;

    public object Parent
    {
        get { return null; }
    }

    #region Workbooks

    public int Count
    {
        get { return workbooks.Count; }
    }

    public IWorkbook Create(int sheetCount)
    {
        return Add(CreateWorkbook(this, sheetCount, ExcelVersion.Version97to2003));
    }

    public IWorkbook Open(Stream stream, ExcelParseOptions options)
    {
        return Add(CreateWorkbook(this, stream, options, ExcelVersion.Version97to2003));
    }

    private IWorkbook Add(XlsWorkbook workbook)
    {
        workbooks.Add(workbook);
        activeWorkbook = workbook;
        return workbook;
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, ExcelVersion version)
    {
        return new XlsWorkbook(this, owner, DefaultSheetCount, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, int sheetCount, ExcelVersion version)
    {
        return new XlsWorkbook(this, owner, sheetCount, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, string fileName, ExcelVersion version)
    {
        return new XlsWorkbook(this, owner, fileName, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, string fileName, ExcelParseOptions options, ExcelVersion version)
    {
        return new XlsWorkbook(this, owner, fileName, options, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, Stream stream, ExcelVersion version, ExcelParseOptions options)
    {
        return new XlsWorkbook(this, owner, stream, options, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, Stream stream, ExcelParseOptions options, ExcelVersion version)
    {
        return new XlsWorkbook(this, owner, stream, options, version);
    }

    public virtual XlsWorkbook CreateWorkbook(object owner, Stream stream, string fileName, int sheetsCount, int maxSheetIndex,
                                              ExcelVersion version, string password, Encoding encoding)
    {
        return new XlsWorkbook(this, owner, stream, fileName, sheetsCount, maxSheetIndex, version, password, encoding);
    }

    #endregion

    #region Objects of a workbook

    internal virtual XlsWorksheet CreateWorksheet(object sheet)
    {
        return new XlsWorksheet(this, sheet);
    }

    internal virtual XlsWorksheet CreateWorksheet(object sheet, BiffRecordReader2 stream, ExcelParseOptions options, bool compoundFile,
                                                  Dictionary<int, int> sheetPasswordHash, MellaRio.Core.Spreadsheet.Security.IDecryptor decryptor)
    {
        return new XlsWorksheet(this, sheet, stream, options, compoundFile, sheetPasswordHash, decryptor);
    }

    public virtual DataValidationRange CreateDataValidationRange(IXLSRange owner)
    {
        return new DataValidationRange(owner);
    }

    // A sheet's data validation in a group, new or over a read DV record, and a range's validation over one.
    public virtual XlsValidation CreateValidation(MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations)
    {
        return new XlsValidation(validations);
    }

    internal virtual XlsValidation CreateValidation(MellaRio.Core.Spreadsheet.Collections.XlsDataValidationCollection validations, DataValidationRecord validation)
    {
        return new XlsValidation(validations, validation);
    }

    public virtual XlsValidationWrapper CreateValidation(XlsRange validationRange, XlsValidation innerValidation)
    {
        return new XlsValidationWrapper(validationRange, innerValidation);
    }

    public virtual XlsChartSerie CreateChartSerie(object owner)
    {
        return new XlsChartSerie(this, owner);
    }

    public virtual XlsChart CreateChart(object owner)
    {
        return new XlsChart(this, owner);
    }

    public virtual XlsRange CreateRange(object worksheet)
    {
        return new XlsRange(this, worksheet);
    }

    // XlsRange takes the column before the row.
    public virtual XlsRange CreateRange(object worksheet, int row, int column)
    {
        return new XlsRange(this, worksheet, column, row);
    }

    public virtual XlsRange CreateRange(object worksheet, int row1, int column1, int row2, int column2)
    {
        return new XlsRange(this, worksheet, column1, row1, column2, row2);
    }

    internal virtual XlsRange CreateRange(object worksheet, BiffRecordRaw record, bool shared)
    {
        return new XlsRange(this, worksheet, record, shared);
    }

    internal virtual XlsRange CreateRange(object worksheet, BiffRecordRaw[] records, ref int index)
    {
        return new XlsRange(this, worksheet, records, ref index);
    }

    internal virtual XlsRange CreateRange(object worksheet, BiffRecordRaw[] records, ref int index, bool shared)
    {
        return new XlsRange(this, worksheet, records, ref index, shared);
    }

    public virtual XlsRange CreateRange(object worksheet, List<BiffRecordRaw> records, ref int index, bool shared)
    {
        return new XlsRange(this, worksheet, records, ref index, shared);
    }


    // Hyperlinks of a sheet (ExcelObjectFactory makes the public HyperLink over each).
    public virtual XlsHyperLink CreateHyperLink(object owner)
    {
        return new XlsHyperLink(this, owner);
    }

    public virtual XlsHyperLink CreateHyperLink(object owner, IXLSRange range)
    {
        return new XlsHyperLink(this, owner, range);
    }

    // Cell comments: a new one, one over the shape container of a BIFF note (ExcelObjectFactory makes the
    // ExcelCommentWrapper over each).
    public virtual MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateComment(object owner)
    {
        return new MellaRio.Core.Spreadsheet.Shapes.XlsComment(this, owner);
    }

    internal virtual MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateXlsComment(object owner, SpContainerRecord records)
    {
        return new MellaRio.Core.Spreadsheet.Shapes.XlsComment(this, owner);
    }

    internal virtual MellaRio.Core.Spreadsheet.Shapes.XlsComment CreateXlsComment(object owner, SpContainerRecord records, ExcelParseOptions options)
    {
        return new MellaRio.Core.Spreadsheet.Shapes.XlsComment(this, owner, records, options);
    }

    // Fonts: a new one, a copy of another font, one over a FONT record's body (ExcelObjectFactory makes the public
    // XlsFontStyle over each).
    public virtual XlsFont CreateFont(object owner)
    {
        return new XlsFont(this, owner);
    }

    public virtual XlsFont CreateFont(IFont fontImpl)
    {
        return new XlsFont(fontImpl);
    }

    internal virtual XlsFont CreateFont(object owner, FontFormat fontImpl)
    {
        return new XlsFont(this, owner, fontImpl);
    }

    // Named styles (ExcelObjectFactory makes the public ExtendedStyle over each).
    public virtual XlsStyle CreateStyle(XlsWorkbook workbook, string name)
    {
        return new XlsStyle(workbook, name);
    }

    public virtual XlsStyle CreateStyle(XlsWorkbook workbook, string name, bool isBuiltIn)
    {
        return new XlsStyle(workbook, name, null, isBuiltIn);
    }

    public virtual XlsStyle CreateStyle(XlsWorkbook workbook, string name, XlsStyle baseStyle)
    {
        return new XlsStyle(workbook, name, baseStyle);
    }

    internal virtual XlsStyle CreateStyle(XlsWorkbook workbook, StyleRecord2 record)
    {
        return new XlsStyle(workbook, record);
    }

    #endregion

    #region IApplicationContext

    // No sheet view here: there is no active cell or selection.
    public IXLSRange ActiveCell()
    {
        return null;
    }

    public IWorksheet ActiveSheet()
    {
        XlsWorkbook book = activeWorkbook as XlsWorkbook;
        return book != null ? book.ActiveSheet : null;
    }

    public IWorkbook ActiveWorkbook()
    {
        return activeWorkbook;
    }

    public IWorkbooks Workbooks()
    {
        return this;
    }

    public IXLSRange Selection()
    {
        return ActiveCell();
    }

    public bool ScreenUpdating()
    {
        return screenUpdating;
    }

    public void SetUpdating(bool value)
    {
        screenUpdating = value;
    }

    public bool DisplayAlerts()
    {
        return false;
    }

    public int CalculationMode()
    {
        return (int)ExcelCalculationMode.Auto;
    }

    public int IterationCount()
    {
        return 100;
    }

    // Version number of the file format the library writes by default (BIFF8).
    public int Version()
    {
        return 8;
    }

    public string Name()
    {
        return caption ?? string.Empty;
    }

    public string Path()
    {
        return defaultFilePath;
    }

    public void Caption(string value)
    {
        caption = value;
    }

    public string Author()
    {
        return Environment.UserName;
    }

    public string Title()
    {
        return string.Empty;
    }

    public string Subject()
    {
        return string.Empty;
    }

    public void SetDefaultFilePath(string value)
    {
        defaultFilePath = value;
    }

    public string Comments()
    {
        return string.Empty;
    }

    public bool IsSaved()
    {
        return false;
    }

    public bool CanOverwrite()
    {
        return true;
    }

    // Deflate, as ZipArchive compresses its own entries; the part's buffer stays open for the entry to take.
    public Stream CompressionLevel(Stream stream)
    {
        return new System.IO.Compression.DeflateStream(stream, System.IO.Compression.CompressionMode.Compress, true);
    }

    // The managed compound file (MS-CFB): STGM_CREATE makes a new file at the path, else the file is read.
    public IStreamContainer CreateCompoundFile(string fileName, STGM mode)
    {
        return new CompoundFile2(fileName, (mode & STGM.STGM_CREATE) != 0);
    }

    public IStreamContainer CreateCompoundFile(Stream stream)
    {
        return new CompoundFile2(stream);
    }

    public IStreamContainer CreateCompoundFile()
    {
        return new CompoundFile2();
    }

    public SkipExtRecordsType SkipExtRecords()
    {
        return default(SkipExtRecordsType);
    }

    public double Width()
    {
        return 0;
    }

    public double Height()
    {
        return 0;
    }

    public bool IsReadOnly()
    {
        return false;
    }

    public char Separator()
    {
        return ',';
    }

    public string Delimiter()
    {
        return CultureInfo.CurrentCulture.TextInfo.ListSeparator;
    }

    public void Template(string value)
    {
        template = value;
    }

    public string Locale()
    {
        return culture;
    }

    public void SetCulture(string value)
    {
        culture = value;
    }

    public CultureInfo GetFileCultureInfo()
    {
        return CultureInfo.GetCultureInfo(culture);
    }

    public double Zoom()
    {
        return zoom;
    }

    public void Zoom(double value)
    {
        zoom = value;
    }

    public bool IsVisible()
    {
        return false;
    }

    public bool IsDirty()
    {
        return false;
    }

    public int Decimals()
    {
        return 2;
    }

    public bool HasPassword()
    {
        return false;
    }

    public void ShowFormulas(bool value)
    {
        showFormulas = value;
    }

    public DataProviderType DataProvider()
    {
        return default(DataProviderType);
    }

    public double ConvertUnits(double value, MeasureUnits fromUnits, MeasureUnits toUnits)
    {
        return UnitConverter.ConvertLength(value, fromUnits, toUnits);
    }

    #endregion
}
