/*
 * Holds the shared drawing enumerations: font kinds, families, styles and encodings, text layout
 * and alignment options, pen caps and joins, fill and gradient modes, and TrueType table
 * identifiers. The Flags enums other than TextRenderingMode use single-bit values and their
 * combinations, which join by bitwise OR.
 */
using System;
using System.Drawing;

namespace LanvoDex.Graphics
{
    /// <summary>
    /// It has the same members in the same order as the view-layer RenderingIntents, so the two
    /// share the values 0 to 3.
    /// </summary>
    internal enum ColorIntent
    {
        AbsoluteColorimetric,
        RelativeColorimetric,
        Saturation,
        Perceptual,
    }

    internal enum CompositeFontType
    {
        /// <summary>
        /// Type0 font type.
        /// </summary>
        Type0,
        /// <summary>
        /// TrueType font type.
        /// </summary>
        TrueType
    }

    internal enum FontEncoding
    {
        Unknown,
        StandardEncoding,
        MacRomanEncoding,
        MacExpertEncoding,
        WinAnsiEncoding,
        PDFDocEncoding,
        IdentityH
    }
    
    /// <summary>
    /// One line can carry several marks, so a line that both opens and closes a paragraph is
    /// FirstParagraphLine | LastParagraphLine, value 12.
    /// </summary>
    [Flags]
    public enum LineType
    {
        None = 0,
        NewLineBreak = 1,
        LayoutBreak = 2,
        FirstParagraphLine = 4,
        LastParagraphLine = 8
    }

    /// <summary>
    /// The values do not follow the order of declaration: HeiseiKakuGothicW5 is 0, so an
    /// uninitialized field of this type holds it.
    /// </summary>
    public enum PdfCjkFontFamily
    {
        HanyangSystemsGothicMedium = 2,
        HanyangSystemsShinMyeongJoMedium = 3,
        HeiseiKakuGothicW5 = 0,
        HeiseiMinchoW3 = 1,
        MonotypeHeiMedium = 4,
        MonotypeSungLight = 5,
        SinoTypeSongLight = 6
    }

    public enum PdfColorSpace
    {
        RGB,
        CMYK,
        GrayScale,
        Indexed
    }

    public enum PdfDashStyle
    {
        
        Solid,
        
        Dash,
        
        Dot,
        
        DashDot,
        
        DashDotDot,
        
        Custom
    }

    /// <summary>
    /// Both equals Start | End, value 3, so (x &amp; Both) == Both checks that both ends are set.
    /// </summary>
    [Flags]
    
    public enum PdfExtend
    {
        
        None = 0x0,
        
        Start = 0x1,
        
        End = 0x2,
        
        Both = Start | End
    }

    /// <summary>
    /// Winding comes first here and is 0, while the view-layer FillMode puts Alternate at 0, so
    /// mapping between the two must go by name, not by number.
    /// </summary>
    public enum PdfFillMode
    {
        Winding,
        Alternate
    }

    public enum PdfFontFamily
    {
        Helvetica,
        Courier,
        TimesRoman,
        Symbol,
        ZapfDingbats
    }

    /// <summary>
    /// Regular is 0 and marks the absence of every other style, while Bold | Italic gives 3.
    /// </summary>
    [Flags]
    public enum PdfFontStyle
    {
        Regular = 0x0,
        Bold = 0x1,
        Italic = 0x2,
        Underline = 0x4,
        Strikeout = 0x8
    }

    internal enum PdfGridImagePosition
    {
        Fit,
        Center,
        Stretch,
        Tile
    }

    
    public enum PdfHorizontalAlignment
    {
        
        Left,
        
        Center,
        
        Right
    }

    public enum PdfImageType
    {
        Bitmap,
        Metafile
    }

    public enum PdfLayoutBreakType
    {
        FitPage,
        FitElement
    }

    public enum PdfLayoutType
    {
        Paginate,
        OnePage
    }

    public enum PdfLineCap
    {
        Flat,
        Round,
        Square
    }

    public enum PdfLineJoin
    {
        Miter,
        Round,
        Bevel
    }

    public enum PdfLinearGradientMode
    {
        BackwardDiagonal,
        ForwardDiagonal,
        Horizontal,
        Vertical
    }

    public enum PdfMatrixOrder
    {
        Prepend,
        Append
    }

    
    public enum PdfSubSuperScript
    {
        
        None,
        
        SuperScript,
        
        SubScript
    }

    
    public enum PdfTextAlignment
    {
        
        Left,
        
        Center,
        
        Right,
        
        Justify
    }

    
    public enum PdfVerticalAlignment
    {
        
        Top,
        
        Middle,
        
        Bottom
    }

    
    public enum PdfWordWrapType
    {
        
        None,
        
        Word,
        
        WordOnly,
        
        Character,
    }

    internal enum Separator
    {
        None,
        Separator,
        LineBreakSeparator,
        InitialQuotePunctuation,
        G7FFLetter
    }

    
     /// <summary>
     /// Values start at 1, so 0 names no member, and Center is 3, equal to Left | Right, so these
     /// are codes rather than combinable bits.
     /// </summary>
     public enum TextAlign
    {
        
        Left = 0x1,
        
        Right = 0x2,
        
        Center = 0x3,
        
        Justify = 0x4
    }

    /// <summary>
    /// Despite the Flags mark, the members are consecutive codes 0 to 7, and OR-ing two can give a
    /// third: Stroke | FillStroke is 3, None.
    /// </summary>
    [Flags]
    internal enum TextRenderingMode
    {
        Fill = 0,
        Stroke = 1,
        FillStroke = 2,
        None = 3,
        ClipFill = 4,
        ClipStroke = 5,
        ClipFillStroke = 6,
        Clip = 7
    }

    internal enum TtfCmapEncoding
    {

        /// <summary>
        /// Unknown encoding.        
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Symbol font.
        /// </summary>
        Symbol = 1,

        /// <summary>
        /// Unicode font.
        /// </summary>
        Unicode = 2,

        /// <summary>
        /// Macintosh font.
        /// </summary>
        Macintosh = 3,
    }

    /// <summary>
    /// Values are the TrueType cmap subtable format numbers 0, 4 and 6.
    /// </summary>
    internal enum TtfCmapFormat
    {
        Apple = 0,
        Microsoft = 4,
       
        Trimmed = 6
    }

    internal enum TtfMacintoshEncodingID
    {
        Roman = 0,       
        Japanese = 1,
        Chinese = 2,
       
    }   

    internal enum TtfMicrosoftEncodingID
    {
        Undefined = 0,
        Unicode = 1
    }

    /// <summary>
    /// Values match the TrueType name table record IDs 0 through 7.
    /// </summary>
    internal enum TtfNameID
    {
        Copyright = 0,

        FontFamily = 1,

        FontSubFamily = 2,

        FontIdentifier = 3,

        FontName = 4,

        Version = 5,

        PostScriptName = 6,

        Trademark = 7
    }

    /// <summary>
    /// Values are the TrueType platform IDs 0 to 3, and the Macintosh and Microsoft encoding enums
    /// above pair with platforms 1 and 3.
    /// </summary>
    internal enum TtfPlatformID
    {
        AppleUnicode = 0,
        Macintosh = 1,
        Iso = 2,
        Microsoft = 3
    }
}
