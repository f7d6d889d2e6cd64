/*
 * Enums and two event-handler delegates used across the library. The enums carry no code, so each
 * is only its number. Most count up from 0, but some skip values, which changes what casts and
 * defaults produce.
 */
namespace LanvoDex
{
    /// <summary>
    /// This is the type of ICompressor.Level. It names a filter kind, not a strength, so it is not
    /// interchangeable with PdfCompressionLevel.
    /// </summary>
    internal enum CompressionType
    {
        None = 0,
        Zlib = 1,
        LZW = 2,
        ASCII85 = 3,
        ASCIIHex = 4,
    }

    public delegate void DrawPageInBookletEventHandler(object sender, DrawPageInBookletEventArgs args);

    public enum FileFormat
    {
        PDF = 0,
        XPS = 1,
        DOC = 2,
        HTML = 3,
        SVG = 4,
        DOCX = 5,
    }

    public enum HttpReadType
    {
        Open = 0,
        Save = 1,
    }

    public delegate void PageAddedEventHandler(object sender, PageAddedEventArgs args);

    public enum PdfAlignmentStyle
    {
        None = 0,
        TopLeft = 1,
        TopCenter = 2,
        TopRight = 3,
        MiddleLeft = 4,
        MiddleCenter = 5,
        MiddleRight = 6,
        BottomLeft = 7,
        BottomCenter = 8,
        BottomRight = 9,
    }

    public enum PdfBorderOverlapStyle
    {
        Overlap = 0,
        Inside = 1,
    }

    /// <summary>
    /// Values skip numbers (0, 1, 3, 5, 7, 9), so casting 2 or 4 yields an unnamed value;
    /// Enum.IsDefined tells them apart. The numbers match Spire.Compression.CompressionLevel member
    /// for member.
    /// </summary>
    public enum PdfCompressionLevel
    {
        None = 0,
        BestSpeed = 1,
        BelowNormal = 3,
        Normal = 5,
        AboveNormal = 7,
        Best = 9,
    }

    /// <summary>
    /// Values are not grouped by family: Pdf_X1A2001 = 2 sits between the two A profiles, so a
    /// range check on the number does not select a single family.
    /// </summary>
    public enum PdfConformanceLevel
    {
        None = 0,
        Pdf_A1B = 1,
        Pdf_X1A2001 = 2,
        Pdf_A1A = 3,
    }

    public enum PdfCrossReferenceType
    {
        CrossReferenceTable = 0,
        CrossReferenceStream = 1,
    }

    public enum PdfDockStyle
    {
        None = 0,
        Bottom = 1,
        Top = 2,
        Left = 3,
        Right = 4,
        Fill = 5,
    }

    internal enum PdfFileFormat
    {
        Plain = 0,
        Linearized = 1,
    }

    public enum PdfNumberStyle
    {
        None = 0,
        Numeric = 1,
        LowerLatin = 2,
        LowerRoman = 3,
        UpperLatin = 4,
        UpperRoman = 5,
    }

    public enum PdfPageLayout
    {
        SinglePage = 0,
        OneColumn = 1,
        TwoColumnLeft = 2,
        TwoColumnRight = 3,
        TwoPageLeft = 4,
        TwoPageRight = 5,
    }

    public enum PdfPageMode
    {
        UseNone = 0,
        UseOutlines = 1,
        UseThumbs = 2,
        FullScreen = 3,
        UseOC = 4,
        UseAttachments = 5,
    }

    public enum PdfPageOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }

    /// <summary>
    /// Values are step indices: (int)RotateAngle270 is 3, not 270.
    /// </summary>
    public enum PdfPageRotateAngle
    {
        RotateAngle0 = 0,
        RotateAngle90 = 1,
        RotateAngle180 = 2,
        RotateAngle270 = 3,
    }

    public enum PdfPrintPageScaling
    {
        FitSize = 0,
        ActualSize = 1,
        ShrinkOversized = 2,
        CustomSacle = 3,
    }

    public enum PdfTransitionDimension
    {
        Horizontal = 0,
        Vertical = 1,
    }

    /// <summary>
    /// Values are 0, 90, 180, 270 and 315, so casting a small index such as 1 gives an unnamed
    /// value.
    /// </summary>
    public enum PdfTransitionDirection
    {
        LeftToRight = 0,
        BottomToTop = 90,
        RightToLeft = 180,
        TopToBottom = 270,
        TopLeftToBottomRight = 315,
    }

    public enum PdfTransitionMotion
    {
        Inward = 0,
        Outward = 1,
    }

    public enum PdfTransitionStyle
    {
        Split = 0,
        Blinds = 1,
        Box = 2,
        Wipe = 3,
        Dissolve = 4,
        Glitter = 5,
        Replace = 6,
        Fly = 7,
        Push = 8,
        Cover = 9,
        Uncover = 10,
        Fade = 11,
    }

    /// <summary>
    /// Each value equals the minor number in its name, so (int)Version1_4 is 4, and a comparison
    /// such as v &gt;= Version1_5 orders versions correctly.
    /// </summary>
    public enum PdfVersion
    {
        Version1_0 = 0,
        Version1_1 = 1,
        Version1_2 = 2,
        Version1_3 = 3,
        Version1_4 = 4,
        Version1_5 = 5,
        Version1_6 = 6,
        Version1_7 = 7,
    }

    public enum PrintScalingMode
    {
        AppDefault = 0,
        None = 1,
    }

    internal enum StreamFilters
    {
        DCTDecode = 0,
        FlateDecode = 1,
    }

    internal enum TemplateType
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Left = 3,
        Right = 4,
    }
}
