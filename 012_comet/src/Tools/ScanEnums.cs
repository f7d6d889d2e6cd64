// Written from its callers: the format, naming, cut and page enums the handlers name (ScanFormat, DocFormat, ...).
using comet.Enums;

namespace comet
{
    /// <summary>
    /// Document output formats, by their place in the Document format list (see Document_Format).
    /// </summary>
    public enum ScanFormat
    {
        JPG_File = Document_Format.JPG,
        BMP_File = Document_Format.BMP,
        PNG_File = Document_Format.PNG,
        Tiff_File = Document_Format.TIF,
        PDF_File = Document_Format.PDF,
        JPG_OCR_File = Document_Format.Txt,
        Word_File = Document_Format.Word,
        Excel_File = Document_Format.Excel,
        PDF_TextSearchable_File = Document_Format.WordPDF
    }

    /// <summary>
    /// Document formats as the capture handler names them; HTML is no entry of the format list.
    /// </summary>
    public enum DocFormat
    {
        PDF = Document_Format.PDF,
        HTML = 9
    }

    public enum WorkModuleIndex
    {
        DocumentModule = ModuleType.Document
    }

    public enum ScanFileType
    {
        FileIndex = Document_NameType.Number,
        FileTime = Document_NameType.DateTime
    }

    public enum FileNameMode
    {
        PrefixPlusNumber = Document_NameType.Number
    }

    public enum PdfPageType
    {
        SinglePageMode = Document_PageType.Single,
        MultiPageMode = Document_PageType.Multi
    }

    public enum StillCutType
    {
        MultiPageCutMode = Document_CutType.MultiCut
    }

    /// <summary>
    /// Card naming: counter, date and time, card number, or read by the networked hand-held reader.
    /// </summary>
    public enum NameTypeEnum
    {
        Number = Cert_NameType.Number,
        Time = Cert_NameType.DateTime,
        Id = Cert_NameType.CertNumber,
        联网手持 = 3
    }

    /// <summary>
    /// Card formats that export the card data to a spreadsheet (see Cert_Format).
    /// </summary>
    public enum FormatEnum
    {
        离线 = Cert_Format.Excel_JPG,
        在线 = Cert_Format.Excel
    }

    /// <summary>
    /// Spreadsheet templates for card data, named after their files in Model\ (see Cert_ExcelModel).
    /// </summary>
    public enum ExcelModelEnum
    {
        证件信息模板 = Cert_ExcelModel.DefaultXsl,
        员工身份 = Cert_ExcelModel.EmployeeXsl,
        驾照信息 = Cert_ExcelModel.DriverXsl,
        个人简历 = Cert_ExcelModel.ResumeXsl,
        公司企业 = Cert_ExcelModel.CompanyXsl,
        申请办理 = Cert_ExcelModel.ApplyXsl,
        学生证 = Cert_ExcelModel.SchoolXsl,
        公安印证 = Cert_ExcelModel.BooksXsl,
        医保卡 = Cert_ExcelModel.MedicineXsl
    }
}
