using System;
using WelriTec;
using WelriTec.Convertors;

namespace WelriTec.Documents.Convertors
{
    internal enum AutoFormatDocumentType
    {
        // Summary:
        //     Normal.
        Normal = 0,
        //
        // Summary:
        //     Letter.
        Letter = 1,
        //
        // Summary:
        //     Email.
        Email = 2,
    }
    
    internal enum CultureInfoType
    {
        CurrentCulture = 0, 
        CurrentUICulture = 1
    }
    
    internal enum DirEntryColor
    {
        Red = 0, 
        Black = 1
    }
    
    internal enum DirEntryType
    {
        Invalid = 0, 
        Storage = 1, 
        Stream = 2, 
        LockBytes = 3, 
        Property = 4, 
        Root = 5,
        // The names DirectoryEntry (Dir, File) and DirectoryEntry2 (UserStorage, UserStream) give storage and stream (MS-CFB object
        // types 1 and 2)
        UserStorage = Storage,
        UserStream = Stream,
        Dir = Storage,
        File = Stream
    }

    internal enum EditRevisionType
    {
        Insertion = 0, 
        Deletion = 1
    }

    internal enum MfMetafileType
    {
        Invalid = 0, 
        Wmf = 1, 
        WmfPlaceable = 2, 
        EmfOnly = 3, 
        EmfPlusOnly = 4, 
        EmfPlusDual = 5
    }

    internal enum Platform
    {
        Windows = 0, 
        Unix = 1, 
        MacOS = 2
    }
    

    [Flags]
    internal enum TableStyleOptions
    {
        None = 0,
        FirstRow = 32,
        LastRow = 64,
        FirstColumn = 128,
        LastColumn = 256,
        RowBands = 512,
        ColumnBands = 1024,
        Default2003 = 1536,
        Default = 672
    }

    internal enum TcgType
    {
        PlfMcd = 1, 
        PlfAcd = 2, 
        PlfKme = 3, 
        PlfKme2 = 4, 
        TcgSttbf = 16, 
        MacroNames = 17, 
        CTBWRAPPER = 18, 
        Terminator = 64
    }
    
    internal enum UnitConversionType
    {
        // Summary:
        //     No conversion.
        None = 0,
        //
        // Summary:
        //     Fixed value.
        Fixed = 1,
        //
        // Summary:
        //     EMU to point.
        EmuToPoint = 2,
        //
        // Summary:
        //     EMU to millimeter.
        EmuToMillimeter = 3,
        //
        // Summary:
        //     To percent.
        Percent = 4,
    }
    
    /// <summary>
    /// Enumeration for source of Warnings.
    /// </summary>
    internal enum WarningSourceCore
    {
        /// <summary>
        /// Not specified.
        /// </summary>
        None,
        
        /// <summary>
        /// Vml Shape.
        /// </summary>
        Shapes,
        
        /// <summary>
        /// DrawingML Shape.
        /// </summary>
        DML,
        
        /// <summary>
        /// Metafile Shape.
        /// </summary>
        Metafile,
        
        /// <summary>
        /// Xps Shape.
        /// </summary>
        Xps,
        
        /// <summary>
        /// Pdf Shape.
        /// </summary>
        Pdf,
        
        /// <summary>
        /// Generic Image like wmf/emf/png etc.
        /// </summary>
        Image,
        
        /// <summary>
        /// SVG Image.
        /// </summary>
        Svg,
    }

    /// <summary>
    /// Enumeration for type of warnings.
    /// </summary>
    internal enum WarningTypeCore
    {
        /// <summary>
        /// Layout.
        /// </summary>
        Layout,
        
        /// <summary>
        /// Major loss of layout.
        /// </summary>
        MajorLayout,
        
        /// <summary>
        /// Minor loss of layout. Can be text misalignment etc.
        /// </summary>
        MinorLayout,
        
        /// <summary>
        /// Font specific.
        /// </summary>
        Font,
        
        /// <summary>
        /// Bitmaps maynot be drawn.
        /// </summary>
        MainContent,
    }
    
    /// <summary>
    /// XmlDocumentTextHandling.
    /// </summary>
    [Flags]
    internal enum XmlDocumentTextHandling
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0x00,
        /// <summary>
        /// Text handling
        /// </summary>
        Text = 0x01,
        /// <summary>
        /// Significant Whitespace.
        /// </summary>
        SignificantWhitespace = 0x02,
        /// <summary>
        /// Whitespace.
        /// </summary>
        Whitespace = 0x04,
        /// <summary>
        /// Text And Significant.
        /// </summary>
        TextAndSignificant = 0x03,
        /// <summary>
        /// Text And Significant And Ignorable.
        /// </summary>
        TextAndSignificantAndIgnorable = 0x07
    }
}

// PrId: every caller names it WelriTec.Fields.Shape.PrId (Shape.PrId), none names it in WelriTec.Documents.Convertors.
namespace WelriTec.Fields.Shape
{
    internal enum PrId
    {
        Add = 0, 
        Alignment = 1, 
        Author = 2, 
        BackgroundPatternColor = 3, 
        Border = 4, 
        Borders = 5, 
        Clear = 6, 
        Color = 7, 
        DateTime = 8, 
        DocPr = 9, 
        Font = 10, 
        ForegroundPatternColor = 11, 
        FormFieldPr = 12, 
        Frame = 13, 
        HasTolerances = 14, 
        Initial = 15, 
        Key = 16, 
        Leader = 17, 
        LineStyle = 18, 
        Lists = 19, 
        Paragraph = 20, 
        ParagraphBreakRunPr = 21, 
        ParagraphFormat = 22, 
        ParaPr = 23, 
        Parent = 24, 
        PositionTwips = 25, 
        RawDistanceFromText = 26, 
        RawLineWidth = 27, 
        RemoveByIndex = 28, 
        RemoveByPositionTwips = 29, 
        RunPr = 30, 
        Shading = 31, 
        Shadow = 32, 
        Style = 33, 
        Styles = 34, 
        TabStop = 35, 
        Texture = 36, 
        ToleranceTwips = 37, 
        Undocumented40 = 38, 
        RemoveAt = 39, 
        Set = 40, 
        TextColumn = 41, 
        SpaceAfter = 42, 
        Width = 43, 
        PageSetup = 44, 
        SectPr = 45, 
        FootnoteType = 46, 
        Name = 47, 
        Flags = 48, 
        ShapePr = 49, 
        Element = 50, 
        Uri = 51, 
        CellPr = 52, 
        TablePr = 53
    }
}
