/*
 * Enums for PDF actions. PdfSubmitFormFlags is the only bit set among them.
 */
namespace LanvoDex.Actions
{
    public enum PdfActionDestination
    {
        FirstPage = 0,
        LastPage = 1,
        NextPage = 2,
        PrevPage = 3,
    }

    public enum PdfFilePathType
    {
        Relative = 0,
        Absolute = 1,
    }

    /// <summary>
    /// Members are powers of two that combine with |, so GetMethod | Xfdf is 8 + 32 = 40. No member
    /// uses 4096.
    /// </summary>
    [System.Flags]
    public enum PdfSubmitFormFlags
    {
        IncludeExclude = 1,
        IncludeNoValueFields = 2,
        ExportFormat = 4,
        GetMethod = 8,
        SubmitCoordinates = 16,
        Xfdf = 32,
        IncludeAppendSaves = 64,
        IncludeAnnotations = 128,
        SubmitPdf = 256,
        CanonicalFormat = 512,
        ExclNonUserAnnots = 1024,
        ExclFKey = 2048,
        EmbedForm = 8192,
    }
}
