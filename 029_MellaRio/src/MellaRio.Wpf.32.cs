using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using Spire.CompoundFile.XLS.Native;

/// <summary>
/// Disposable text layout; callers own the instance and must dispose it once done with the bounds
/// and brush it exposes.
/// </summary>
internal partial interface ITextLayout : IDisposable {
    BrushHost GetBrushHost();

    void SetFont(System.Drawing.Font font);

    System.Drawing.Color GetColor();

    int GetLineCount();

    System.Drawing.Rectangle GetBounds();

    bool IsWrapped();

    bool IsVisible();

    bool IsEnabled();

    bool IsClipped();
}

/// <summary>
/// Named value holder that can be locked; GetChild allows nesting, so walking children must stop on
/// a null child.
/// </summary>
internal partial interface IValueHolder {
    object GetValue();

    void SetValue(object value);

    bool HasValue();

    string GetName();

    void SetName(string name);

    bool IsEmpty();

    bool IsLocked();

    void SetLocked(bool locked);

    ItemList2 GetItems();

    IValueHolder GetChild();
}

/// <summary>
/// Combines the public chart text area with the internal font contract so one object serves both.
/// </summary>
internal interface IChartTextAreaExtended : MellaRio.Core.IChartTextArea, MellaRio.Core.Interfaces.IInternalFont {
    OColor OColor { get; }
    Stream LayoutStream { get; set; }
    bool HasTextRotation { get; }
    ChartParagraphType ParagraphType { get; set; }
}

internal enum NumberKind {
    Negative,
    Positive, None, HeaderFooter
}

internal enum NodeColor2
{
    Default = 0x00,

    Alternate = 0x01,
    // DirectoryEntry2's name for the directory entry colour 0x01 (MS-CFB: 0x00 red, 0x01 black; twin 015 DirectoryEntry.cs:31)
    Black = Alternate
}

/// <summary>
/// Edge coordinates rather than size; width is Right - Left, e.g. Left 10 and Right 40 give 30.
/// </summary>
internal struct TextRunBounds
{
    internal int Left;
    internal int Top;
    internal int Right;
    internal int Bottom;
}

    /// <summary>
    /// COM stream contract declared with the IUnknown-based layout; the vtable order of these
    /// methods must match the native interface exactly, so members may not be reordered, inserted
    /// or removed.
    /// </summary>
    [CLSCompliant(false)]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    [Guid("0000000A-0000-0000-C000-000000000046")]
    internal interface IComStream
    {
        /// <summary>
        /// PreserveSig keeps the raw HRESULT as the return value instead of turning failures into
        /// exceptions, so every caller must check the returned int itself.
        /// </summary>
        [PreserveSig]
        int ReadAt([In] ulong offset, [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] buffer,
            [In] uint count, out uint bytesRead);
        [PreserveSig]
        int WriteAt([In] ulong offset, [In, Out, MarshalAs(UnmanagedType.LPArray)]byte[] buffer,
            [In] uint count, out uint bytesWritten);
        [PreserveSig]
        int Flush();
        /// <summary>
        /// Size is unsigned 64-bit, so a negative length from obvero must be rejected before
        /// the cast rather than wrapped into a huge value.
        /// </summary>
        [PreserveSig]
        int SetSize([In]UInt64 size);
        /// <summary>
        /// LockRegion and UnlockRegion take the same offset, length and lockType triple; an unlock
        /// must repeat the exact values used for the lock.
        /// </summary>
        [PreserveSig]
        int LockRegion([In] ulong offset, [In] ulong length, [In] uint lockType);
        [PreserveSig]
        int UnlockRegion([In] ulong offset, [In] ulong length, [In] uint lockType);
        /// <summary>
        /// Stat fills a ComBuffer by out parameter; its contents are only meaningful when the
        /// returned HRESULT reports success.
        /// </summary>
        [PreserveSig]
        int Stat(out ComBuffer stat, [In] uint flags);
    }

/// <summary>
/// Bit values double from 1 up to 2048, so twelve independent bits fit in the low bits of an int; the callers'
/// names after them alias these bits or take the next ones.
/// </summary>
internal enum Flag {
    None = 0,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 16,
    Bit5 = 32,
    Bit6 = 64,
    Bit7 = 128,
    Bit8 = 256,
    Bit9 = 512,
    Bit10 = 1024,
    Bit11 = 2048,
    // the callers' ValueN carry their bit value N (ContentTypeCatalog.CellStyleFlagsFromByte/ToByte and EnumTextConverter2.ToText
    // list them as the bits WorkbookWriter2 writes, (Flag)(1 << bit)); Value0 is the empty set (SheetRecordWriter.WriteRecordHeader tests (Flag)0
    // where WorkbookWriter2 tests Value0)
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value8 = 8,
    Value16 = 16,
    Value32 = 32,
    Value64 = 64,
    Value128 = 128,
    Value256 = 256,
    Value512 = 512,
    Value1024 = 1024,
    Value2048 = 2048,
    // PivotField2 SetFlag stores dfd/dfg as the whole word and HasFlag reads them back as word == 0 and word == 1
    dfd = 0,
    dfg = 1,
    // the callers' other names: no number of theirs reaches a file; fresh bits after Bit11 (RecordParser2 sets Default under the
    // condition where its twin SheetXmlReader.ReadSheetElement2 sets DataField)
    Default = 0x1000,
    DataField = 0x1000,
    Hidden = 0x2000,
    Collapsed = 0x4000
}

internal enum CellType3
{
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    Type6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Blank = 7,
    Boolean = 8,
    Empty = 9,
    Error = 10,
    Formula = 11,
    Number = 12,
    Rk = 13,
    RkNumber = 14,
    String = 15
}

/// <summary>
/// Values are not contiguous (10 and others are absent), so the enum cannot be used as a dense
/// array index.
/// </summary>
// The drawing object type (the OBJ record's object type codes: 0 group, 1 line, ... 11 check box, 18 list box, 25 note);
// members named as the callers name them. EditBox = 13 from the file-format spec.
internal enum ShapeKind
{
    Group = 0,
    Line = 1,
    Rectangle = 2,
    Oval = 3,
    Arc = 4,
    Chart = 5,
    TextBox = 6,
    Button = 7,
    Picture = 8,
    Polygon = 9,
    CheckBox = 11,
    OptionButton = 12,
    EditBox = 13,
    Label = 14,
    Kind15 = 15,
    Spinner = 16,
    ScrollBar = 17,
    ListBox = 18,
    GroupBox = 19,
    DropDown = 20,
    Comment = 25,
    Kind24 = 24,
    Kind30 = 30,
    Kind29 = 29,
    // Names callers use: SharedString passes ComboBox and PacketWriter writes it as DropDown;
    // DataItem passes INLINESHAPES and is the OptionButton class; ParagraphFormat passes AutoShape as (ShapeKind)30.
    ComboBox = 20,
    INLINESHAPES = 12,
    AutoShape = 30,
    // The embedded OLE object (EmbeddedObject): the table's 24, which every switch over the kinds (ShapeCollection,
    // and ErrorCode6 in Shape.cs's paint switch) lists between ComboBox 20 and Comment 25.
    OleObject = 24,
    // Constructors' names whose class the code reads and copies under one kind: SheetRecord3 (6, the TextBox case),
    // CodedRecord (9, the Polygon case), StyledCell (5, the Chart case), ShapeWrapper (25, the Comment case).
    Sheet = 6,
    Code = 9,
    series = 5,
    Wrapped = 25,
    // const_N: the value N its name carries.
    const_0 = 0, const_1 = 1, const_2 = 2, const_3 = 3, const_4 = 4, const_5 = 5, const_6 = 6, const_7 = 7,
    const_8 = 8, const_9 = 9, const_10 = 10, const_11 = 11, const_12 = 12, const_13 = 13, const_14 = 14,
    const_15 = 15, const_16 = 16, const_17 = 17, const_18 = 18, const_19 = 19, const_20 = 20, const_21 = 21,
    const_22 = 22, const_23 = 23, const_24 = 24, const_25 = 25, const_29 = 29, const_30 = 30,
    // ResourceTreeWriter.WriteChildren's names for the classes it casts to, by the kind each class's constructor passes (WorksheetAccessor, SectionLink, SheetRecord3, Link2, VisibilityController, DataItem, PageView2, ChildCollector, ShapeWrapper, ParagraphFormat); EmbeddedSheet (StyledCell, 5) would repeat that switch's Chart case, so it takes a fresh value
    Worksheet = Rectangle,
    SectionLink = Oval,
    SheetRecord = TextBox,
    Link = Button,
    Visibility = CheckBox,
    DataItem = OptionButton,
    PageView = Label,
    ChildCollector = GroupBox,
    Wrapper = Comment,
    Paragraph = AutoShape,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 31,
    BentArrow = 32,
    BentConnector2 = 33,
    BlockArc = 34,
    Callout1 = 35,
    Callout3 = 36,
    Callout90 = 37,
    Camera = 38,
    cell = 39,
    Container = 40,
    CurvedConnector3 = 41,
    CurvedLeftArrow = 42,
    CurvedUpArrow = 43,
    Default = 44,
    Diagram = 45,
    DialogFrame = 46,
    Drawing = 47,
    EllipseRibbon = 48,
    Embedded = 49,
    EmbeddedSheet = 50,
    Equation = 51,
    etext = 52,
    Frame = 53,
    Image = 54,
    LeftBracket = 55,
    Middle = 56,
    None = 57,
    OfficeArt = 58,
    Other = 59,
    shape_text = 60,
    spr2182 = 61,
    Text = 62,
    text_frame = 63,
    Unknown = 64,
    Variant = 65
}

internal interface IColorPalette
{
    System.Drawing.Color GetColor(int index);
}

internal delegate void IndexChangedHandler(int index);

internal enum AreaKind
{
    Area0,
    Area1,
    Area2,
    Area3,
    Area4,
    Area5,
    Area6,
    Area7,
    Area8,
    Area9,
    Area10,
    Area11,
    Area12,
    Area13,
    Area14,
    Area15,
    Area16,
    // the callers' numbered names alias the placeholders of the same number
    Value6 = Area6,
    Value12 = Area12,
    Value14 = Area14,
    Value15 = Area15,
    // ChartView makes the chart area with (AreaKind)0 and the plot area with (AreaKind)1
    ChartArea = 0,
    PlotArea = 1,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AxisTitle = 17,
    Canvas = 18,
    ChartTitle = 19,
    DataLabel = 20,
    DataPoint = 21,
    DataTable = 22,
    DisplayUnit = 23,
    DisplayUnitLabel = 24,
    DownBars = 25,
    Fill = 26,
    Floor = 27,
    Footer = 28,
    Legend = 29,
    Line = 30,
    Marker = 31,
    None = 32,
    Overlay = 33,
    Plot = 34,
    Shape = 35,
    Text = 36,
    TextBox = 37,
    Toolbar = 38,
    TrendLineLabel = 39,
    TrendlineLabel = 40,
    UpBars = 41,
    Walls = 42,
    ZoomControl = 43
}

internal enum ArrowShapeKind
{
    Outer,
    Middle,
    Inner,
    // arrow head length ([MS-ODRAW] lineStartArrowLength/lineEndArrowLength: 0 short, 1 medium, 2 long)
    Short = 0,
    Medium = 1,
    Long = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Horizontal = 3,
    Vertical = 4,
    Stacked = 5
}

    /// <summary>
    /// Flags enum: sides combine bitwise, e.g. Left | Bottom = 0x0009, so each side must stay a
    /// distinct single bit; the country codes after them are plain numbers and are never combined.
    /// </summary>
    [Flags]
    internal enum BorderStyle2
    {
        Left = 0x0001,
        Top = 0x0002,
        Right = 0x0004,
        Bottom = 0x0008,
        DiagonalDown = 0x0010,
        DiagonalUp = 0x0020,
        // the countries (MS-XLS Country iCountryDef): SheetRecordParser.4 ToOpcode passes these file codes, LocaleIdMapper.ToLocaleId names them in the same order
        UnitedStates = 1,
        Canada = 2,
        LatinAmerica = 3,
        Russia = 7,
        Egypt = 20,
        Greece = 30,
        Netherlands = 31,
        Belgium = 32,
        France = 33,
        Spain = 34,
        Hungary = 36,
        Italy = 39,
        Switzerland = 41,
        Austria = 43,
        UnitedKingdom = 44,
        Denmark = 45,
        Sweden = 46,
        Norway = 47,
        Poland = 48,
        Germany = 49,
        Mexico = 52,
        Brazil = 55,
        Australia = 61,
        NewZealand = 64,
        Thailand = 66,
        Japan = 81,
        Korea = 82,
        Vietnam = 84,
        China = 86,
        Turkey = 90,
        India = 91,
        Algeria = 213,
        Tunisia = 216,
        Libya = 218,
        Portugal = 351,
        Iceland = 354,
        Finland = 358,
        CzechRepublic = 420,
        Taiwan = 886,
        Lebanon = 961,
        Jordan = 962,
        Syria = 963,
        Iraq = 964,
        Kuwait = 965,
        SaudiArabia = 966,
        UnitedArabEmirates = 971,
        Israel = 972,
        Qatar = 974,
        Iran = 981,
        // the text run marks (Segment2.Limit): no number of theirs reaches a file; fresh single bits above the sides and the country codes
        Hidden = 0x0400,
        LineBreak = 0x0800,
        SuperScript = 0x1000,
        Extended = 0x2000
}

internal enum FillKind2
{
    None,
    Solid,
    Pattern,
    Gradient,
    // the pivot-field subtotal functions are flag bits: WorksheetXmlWriter.3 tests (FillKind2)0/2/4/128/.../2048 and counts bits 1-13 of
    // the field's flags; ValueConverter2.StylesContentType maps the item-type codes 1-12 to them in MS-XLS order (Sxvd grbitSub: fDefault 0x1, fSum 0x2,
    // fCounta 0x4, fAverage 0x8, fMax 0x10, fMin 0x20, fProduct 0x40, fCount 0x80, fStdev 0x100, fStdevp 0x200, fVar 0x400, fVarp 0x800)
    Automatic = 0x1,
    Sum = 0x2,
    Count = 0x4,
    Average = 0x8,
    Max = 0x10,
    Min = 0x20,
    Product = 0x40,
    CountNumbers = 0x80,
    StdDev = 0x100,
    StdDevP = 0x200,
    Var = 0x400,
    VarP = 0x800,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Circle = 4096,
    Linear = 4097,
    PathRectOut = 4098,
    PathSpheric = 4099,
    Rectangle = 4100,
    Shape = 4101
}

    /// <summary>
    /// Each member is a single bit, so values can be OR-ed into one int; new members must use the
    /// next unused power of two.
    /// </summary>
    internal enum FlagOption : int
    {
        Bit0 = 1,
        Bit1 = 2,
        Bit2 = 4,
        Bit3 = 8,
        Bit4 = 16,
        Bit5 = 32,
        Bit6 = 64,
        Bit7 = 128,
        // The names SheetXmlWriter9.cs gives the bits (by value).
        Option1 = Bit0,
        Option2 = Bit1,
        Option4 = Bit2,
        Option8 = Bit3,
        Option16 = Bit4,
        Option32 = Bit5,
        Option64 = Bit6,
        Option128 = Bit7
    }

internal enum ArrowHead : int
{
    None = 0x00,
    Arrow = 0x01,
    Stealth = 0x02,
    Diamond = 0x03,
    Oval = 0x04,
    Open = 0x05,
    Triangle = Arrow,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    Value5 = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 6,
    Distributed = 7,
    Flat = 8,
    General = 9,
    Justify = 10,
    Left = 11,
    Right = 12,
    Round = 13,
    Square = 14
}

    internal enum BorderKind2
    {
        Single = 1,
        Double = 2,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        a = 3,
        b = 4,
        Chart = 5,
        d = 6,
        Drawing = 7,
        Grow = 8,
        Horizontal = 9,
        Line = 10,
        Marker = 11,
        RNTEXT = 12,
        Sequence = 13,
        Series = 14,
        SeriesEntry = 15,
        SheetValue = 16,
        Vertical = 17
}

        internal enum TriStateKind
        {
            Off,
            On,
            Mixed
        }

internal enum LabelMode : int
{
    Auto = 0x00,
    Manual = 0x01,
    Hidden = 0x02,
    // Kinds of a rich-text piece (TextPiece) that CellTextLayout splits and lays out; held in memory only.
    None,
    Text,
    LineBreak,
    Whitespace,
    Rich
}

    /// <summary>
    /// Success and Failure are 1 and -1 rather than 0 and 1, so a default-initialised value of 0 is
    /// neither result.
    /// </summary>
    internal enum ParseResult : int
    {
        Success = 1,
        Failure = -1,
        // Failed: Failure
        Failed = Failure,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        Completed = 2,
        Continue = 3,
        Empty = 4,
        Handled = 5,
        Process = 6
    }

internal enum LookupOutcome
{
    NotFound = 0x00,
    Found = 0x01,
    Partial = 0x02,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Matched = 3,
    MatchedAll = 4,
    None = 5
}

/// <summary>
/// Returns a stream for the given name; the receiver disposes the stream it gets.
/// </summary>
internal delegate Stream StreamProvider(string name);

internal enum Pen2 : int
{
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
    Style5,
    Style6,
    Style7,
    Style8,
    Style9,
    Style10,
    Style11,
    Style12,
    Style13,
    Style14,
    Style15,
    Style16,
    Style17,
    Style18,
    Style19,
    Style20,
    Style21,
    Style22,
    Style23,
    Style24,
    Style25,
    Style26,
    Style27,
    Style28,
    Style29,
    Style30,
    Style31,
    Style32,
    Style33,
    Style34,
    Style35,
    Style36,
    Style37,
    Style38,
    Style39,
    Style40,
    Style41,
    Style42,
    Style43,
    Style44,
    Style45,
    Style46,
    Style47,
    Style48,
    Style49,
    // the caller's other name (ShapeStyle3.IsActive): nothing numbers it, so a fresh value after the placeholders
    None = 50
}

internal enum FillKind3 : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    Kind6 = 6,
    Kind7 = 7,
    Kind8 = 8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 9,
    BottomLeft = 10,
    BottomRight = 11,
    Center = 12,
    Picture = 13,
    Right = 14,
    TopLeft = 15,
    TopRight = 16
}

/// <summary>
/// Disposable holder of a visibility flag, a layout mode and an element set.
/// </summary>
internal interface IPropertyHolder : IDisposable
{
    bool Visible();
    void SetVisible(bool visible);
    LayoutMode2 Mode();
    void SetMode(LayoutMode2 mode);
    IElementSet GetElements();
    ITextLayout Layout();
}

    internal enum AlignmentMode3 : int
    {
        Near = 0x00,
        Center = 0x01,
        Far = 0x02,
        // the callers' numbered names alias the placeholders of the same number
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        // Start/End: the near/far ends (EnumTextConverter2.ParseToken.DescribeMode takes Start, Center, End)
        Start = Near,
        End = Far,
        // date axis base unit as CellFormatRecord2 writes it (Month 1, Year 2; Day the rest) and [MS-XLS] AxcExt duBase (0 days, 1 months, 2 years)
        Day = 0,
        Month = 1,
        Year = 2,
        Days = Day,
        Months = Month,
        Years = Year
    }

internal interface IColorStyle
{
    System.Drawing.Color GetColor();
    void SetColor(System.Drawing.Color color);
    float GetWidth();
    void SetWidth(float width);
}

    internal enum ShapeKind2 : int
    {
        Kind0 = 0x00,
        Kind1 = 0x01,
        Kind2 = 0x02,
        Kind3 = 0x03,
        Kind4 = 0x04,
        Kind5 = 0x05,
        // the text alignment names, on the cell alignment codes of ItemKind: shapes start at (ShapeKind2)7 (left) and
        // (ShapeKind2)9 (top), and the painters test 7 or 9 against 0 or 8 (bottom, right) for the start side
        Bottom = 0,
        Center = 1,
        CenterAcross = 2,
        Distributed = 3,
        Fill = 4,
        General = 5,
        Justify = 6,
        Left = 7,
        Right = 8,
        Top = 9,
        // the callers' numbered names alias the placeholders of the same number
        Item000 = Kind0,
        Item007 = 7,
        Item008 = 8,
        Item009 = 9,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        beziertab = 10,
        beziertb = 11,
        BottomLeft = 12,
        BottomRight = 13,
        CheckBox = 14,
        Default = 15,
        DistributedIndent = 16,
        DownArrow = 17,
        ExplosionBack1 = 18,
        ExplosionBack2 = 19,
        ExplosionBack3 = 20,
        Horizontal = 21,
        HorizontalStacked = 22,
        JustifyLow = 23,
        LeftArrow = 24,
        LeftCenter = 25,
        LeftIndent = 26,
        ListBox = 27,
        None = 28,
        OptionButton = 29,
        RightCenter = 30,
        RightIndent = 31,
        Stacked = 32,
        Standard = 33,
        Start = 34,
        ThaiDistributed = 35,
        TopLeft = 36,
        TopRight = 37,
        trej = 38,
        UpArrow = 39,
        Vertical = 40,
        Vertical270 = 41,
        Vertical90 = 42,
        VerticalFarEast = 43,
        VerticalStacked = 44
}

    internal enum OperandKind2 : int
    {
        Kind0 = 0,
        Kind1 = 1,
        Kind2 = 2,
        Kind3 = 3,
        Kind4 = 4,
        Kind5 = 5,
        Kind6 = 6,
        Kind7 = 7,
        // The callers' names. No cast, table or file meets these numbers: values of our own.
        Function = 8,
        Reference = 9,
        Expression = 10,
        Operand = 11,
        Value = 12,
        Name = 13,
        Operator = 14,
        Constant = 15,
        UnaryOperator = 16,
        BinaryOperator = 17,
        NameReference = 18,
        ExternalName = 19,
        Parenthesis = 20,
        Identifier = 21,
        Array = 22,
        ArrayConstant = 23,
        Token = 24,
        Date = 25,
        CellValue = 26,
        UserFunction = 27,
        AddInFunction = 28,
        Union = 29,
        StringConstant = 30,
        String = 31,
        SpecialReference = 32,
        Operation = 33,
        Missing = 34,
        Literal = 35,
        FieldReference = 36,
        ExpressionList = 37,
        Elapsed = 38,
        DoubleNumber = 39,
        Default = 40,
        Bool = 41,
        BoolValue = 42,
        Unresolved = 43,
        Text = 44,
        Standard = 45
    }

/// <summary>
/// Only 0x00 and 0x08 are defined; the value is a bit mask rather than a count.
/// </summary>
internal enum FlushMode : int
{
    None = 0x00,
    Flush = 0x08
}

// Operand kind of a formula object (FormulaBuilder, FormulaExpression, ParsedFormula): None is 0, the unset
// field's value; 2 is a reference kind (ShapeFormat2.2 and TextBlock2 set (ValueKind4)2 before reading the text, where
// CellFormat3 sets Text).
internal enum ValueKind4 : int
{
    None = 0x00,
    Cell = 0x01,
    Area = 0x02,
    Range = Area,
    Name = 0x03,
    Union = 0x04,
    Array = 0x05,
    TextArray = 0x06,
    Other = TextArray,
    // CellFormat3 passes Text where its twin TextBlock2 passes (ValueKind4)2
    Text = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AreaReference = 7,
    Bubble = 8,
    CellReference = 9,
    Constant = 10,
    Date = 11,
    DateTime = 12,
    Formula = 13,
    Fraction = 14,
    General = 15,
    List = 16,
    NamedFormula = 17,
    NamedRange = 18,
    Number = 19,
    Pending = 20,
    Reference = 21,
    Reference3D = 22,
    Scatter = 23,
    Scientific = 24,
    Unknown = 25,
    Unresolved = 26,
    Values = 27
}

internal enum EventKind : int
{
    Event0 = 0,
    Event1,
    Event2,
    Event3,
    Event4,
    Event5,
    Event6,
    Event7,
    Event8,
    Event9,
    Event10,
    Event11,
    Event12,
    Event13,
    Event14,
    Event15,
    Event16,
    Event17,
    Event18,
    Event19,
    Event20,
    Event21,
    Event22,
    Event23,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Detail = 24,
    Exception = 25,
    Info = 26,
    Message = 27,
    Note = 28,
    Range = 29,
    RowBasic = 30,
    RowEmpty = 31,
    RowFromSource = 32,
    StyleFromName = 33,
    StyleRanged = 34,
    StyleSimple = 35,
    ValueFromSource = 36,
    ValueIndexed = 37,
    ValueMessage = 38,
    ValueRange = 39,
    ValueSimple = 40,
    Warning = 41
}

/// <summary>
/// Workbook object state in getter and setter pairs; some values, such as IsInitialized and
/// ScaleFactor, expose only a getter here.
/// </summary>
internal partial interface IWorkbookObject : IDisposable
{
#if MELLARIO_WORKBOOKOBJECT_FLAGS_UNUSED // called through the interface by no file; which of the points' flags it names is settled by no twin (ShapeElement/LayoutNode hold no member of this name)
    bool GetIsInitialized();
#endif
    bool GetIsDirty();
    void SetIsDirty(bool value);
#if MELLARIO_WORKBOOKOBJECT_FLAGS_UNUSED // as above
    bool GetIsActive();
    void SetIsActive(bool value);
#endif
    BrushHost GetBrushHost();
    BorderWriter GetController();
    IStreamReader GetEventRouter();
    double GetScaleFactor();
    ConnectorKind GetPrimaryStyle();
    void SetPrimaryStyle(ConnectorKind value);
    object GetCachedValue();
    void SetTagObject(object value);
    void SetLabelText(string value);
    bool GetIsVisible();
    double GetWidthValue();
    ConnectorKind GetSecondaryStyle();
    void SetSecondaryStyle(ConnectorKind value);
    object GetTagObject();
    void SetCachedValue(object value);
    string GetSubtitleText();
    void SetTitleText(string value);
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    double GetMinimumValue();
    string GetLabelText();
    void SetSubtitleText(string value);
    bool GetIsSelected();
    void SetIsSelected(bool value);
    float GetCachedHeight();
    void SetCachedHeight(float value);
    bool GetIsHighlighted();
}
    internal enum TrendType : int
    {
        Exponential = 0,
        Linear = 1,
        Logarithmic = 2,
        MovingAverage = 3,
        Polynomial = 4,
        Power = 5,
        // the callers' numbered names alias the placeholders of the same number
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        Value3 = 3,
        Value4 = 4,
        Value5 = 5
    }

internal enum PlanarConfiguration
{
    Contiguous = 0x01,
    Separate = 0x02,
    Mixed = 0x03
}

internal enum EntryType : int
{
    Invalid = 0x00,
    Storage = 0x01,
    Stream = 0x02,
    LockBytes = 0x03,
    Property = 0x04,
    Root = 0x05,
    // DirectoryEntry2's name for the unallocated entry (MS-CFB object type 0x00; twin 015 DirectoryEntry.cs:30 Invalid)
    Empty = Invalid
}

internal enum FormatMode : int
{
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Mode7 = 7,
    Mode33 = 33,
    Mode34 = 34,
    Mode39 = 39,
    Mode44 = 44,
    Mode49 = 49,
    Mode61 = 61,
    Mode81 = 81,
    Mode82 = 82,
    Mode86 = 86,
    Mode91 = 91
}

    /// <summary>
    /// Backed by short, so every record number must stay within the Int16 range when new ones are
    /// added.
    /// </summary>
    internal enum RecordNumber : short
    {
        Record320 = 320,
        Record321 = 321,
        Record322 = 322,
        Record323 = 323,
        Record327 = 327,
        Record328 = 328,
        Record329 = 329,
        Record330 = 330,
        Record331 = 331,
        Record332 = 332,
        Record333 = 333,
        Record334 = 334,
        Record335 = 335,
        Record336 = 336
    }

        internal struct ContentItem
        {
            public int Index;
            public string Text;
        }

internal enum RecordKind2 : int
{
    HorizontalDpi = 0,
    VerticalDpi = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    // Kinds of a linked book (SUPBOOK): the workbook's own sheets, another file, add-in functions, DDE and OLE links, as the
    // BIFF reader (RecordParser4.ReadEmbeddedWorkbook) tells them apart and NameTableRecord writes them; the file keeps no number for them,
    // so these are numbered from 1000, clear of the values above.
    Internal = 1000,
    External = 1001,
    AddIn = 1002,
    Dde = 1003,
    Ole = 1004,
    // The same kinds under the names other files give them: the .xlsx externalLink reader/writer (externalBook, ddeLink,
    // oleLink children; WorksheetXmlReader4/SheetWriter2), and Hyperlink3's tests whose second rendering
    // (ExternalReference2.cs) names them IsolatedRange/RelativeRange/SpecialWord/DdeLink/OleLink: the own book that the
    // formula printer drops (IsFileLink), the add-in whose names it prints (IsUrlLink), the unset kind (IsEmpty), and
    // the DDE/OLE links whose address is "application\u0003topic".
    ExternalBook = External,
    DdeLink = Dde,
    OleLink = Ole,
    SquareAreaBorder = Internal,
    IntersectionAreaBorder = AddIn,
    Border = HorizontalDpi,
    ExternalNameBorder = Dde,
    ExternalNameIntersectionBorder = Ole,
    // SpreadsheetPackageWriter skips kinds other than Workbook, Url and File where its twin PackageWriter2 skips kinds other than Internal, Url and File
    Workbook = Internal,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    alrf = 1005,
    anlv = 1006,
    AppendDataSourceRelationship = 1007,
    Default = 1008,
    ExternalPath = 1009,
    ExternalWorkbook = 1010,
    File = 1011,
    FileWithLocation = 1012,
    Linked = 1013,
    Local = 1014,
    MergeDataSourceRelationship = 1015,
    Normal = 1016,
    Same = 1017,
    Self = 1018,
    SelfReference = 1019,
    Tabs = 1020,
    Url = 1021
}

/// <summary>
/// These widths sit just below the Int16 maximum of 32767, so they fit a 16-bit field; they must
/// not be renumbered.
/// </summary>
internal enum Width2
{
    Narrow = 32763,
    Normal = 32764,
    Wide = 32765,
    // PivotField2.GetWidth's names: Auto is the value it reads back as 32764 (SetWidth stores the value itself);
    // Unset is fixed by nothing: a fresh value, no item index and none of the three above
    Auto = Normal,
    Unset = -1
}

internal enum BrushPalette : int
{
    Default = 0x00,
    Custom = 0x01,
    System = 0x02,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    FitWidth = 3,
    Horizontal = 4,
    None = 5,
    Scale = 6,
    Stretch = 7,
    Vertical = 8
}

/// <summary>
/// Byte-backed, so values run only from 0x00 to 0x10 here and any addition must stay below 256.
/// </summary>
internal enum SegmentKind : byte
{
    Segment0 = 0x00,
    Segment1 = 0x01,
    Segment2 = 0x02,
    Segment3 = 0x03,
    Segment4 = 0x04,
    Segment5 = 0x05,
    Segment6 = 0x06,
    Segment7 = 0x07,
    Segment8 = 0x08,
    Segment9 = 0x09,
    Segment10 = 0x0A,
    Segment11 = 0x0B,
    Segment12 = 0x0C,
    Segment13 = 0x0D,
    Segment14 = 0x0E,
    Segment15 = 0x0F,
    Segment16 = 0x10,
    // shape guide formula operators (DrawingML fmla order: */ +- +/ ?: abs at2 cat2 cos max min mod pin sat2 sin sqrt tan val)
    MultiplyDivide = Segment0,
    multiply = Segment0,
    AddSubtract = Segment1,
    addSubtract = Segment1,
    AddDivide = Segment2,
    addDivide = Segment2,
    IfElse = Segment3,
    Absolute = Segment4,
    ArcTangent = Segment5,
    At2 = Segment5,
    ArcTan2 = Segment5,
    ArcTan = Segment5,
    CosineArcTangent = Segment6,
    Cat2 = Segment6,
    CosArcTan2 = Segment6,
    Cosine = Segment7,
    Cos = Segment7,
    Maximum = Segment8,
    Max = Segment8,
    Minimum = Segment9,
    Min = Segment9,
    min = Segment9,
    Modulus = Segment10,
    Mod = Segment10,
    Pin = Segment11,
    pin = Segment11,
    SineArcTangent = Segment12,
    Sat2 = Segment12,
    SinArcTan2 = Segment12,
    Sine = Segment13,
    Sin = Segment13,
    SquareRoot = Segment14,
    Sqrt = Segment14,
    sqrt = Segment14,
    Tangent = Segment15,
    Value = Segment16,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Arc = 17,
    Bezier = 18,
    Close = 19,
    Line = 20,
    Start = 21
}

internal enum ChangeState : int
{
    Unchanged = 0x00,
    Changed = 0x01,
    // the callers' other names: Legacy and Pending take fresh values after the placeholders; Biff8 and xgx (the 65535-row,
    // 255-column limits of WorkbookOptions2.Reset) are Legacy, Biff12 and xp (1048575 rows, 16383 columns) Pending, as
    // Workbook2.ResolveState and the Legacy->Pending token conversion CellFormulaCodec and Workbook2.ConvertToPending share show
    Biff12 = Pending,
    Biff8 = Legacy,
    Legacy = 4,
    Pending = 5,
    xgx = Legacy,
    xp = Pending
}

internal interface IStreamSource
{
    System.IO.Stream GetStream();
}

internal enum AnchorKind : int
{
    TwoCell = 0,
    OneCell = 1,
    Absolute = 2
}

    internal enum BorderResult
    {
        None,
        Inner,
        Outer,
        All,
        // the texture flips (ShapeConverter Map from ArrowStyle's flips): no number of theirs reaches a file; fresh values
        FlipX = 4,
        FlipY = 5,
        FlipBoth = 6
    }

internal enum Alignment6 : int
{
    Left,
    Center,
    Right,
    Justify,
    // Tick-label positions in the order of ECMA-376 ST_TickLblPos (high, low, nextTo, none); the renderers
    // test (Alignment6)2 and (Alignment6)3 where their twins test NextToAxis and None/Hidden.
    High = 0,
    Low = 1,
    NextToAxis = 2,
    None = 3,
    Hidden = 3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 4,
    AxisCategory = 5,
    Both = 6,
    Bottom = 7,
    Logarithmic = 8,
    Opposite = 9,
    Top = 10,
    // NextTo: the tick-label position NextToAxis
    NextTo = NextToAxis
}

internal enum ErrorCode3
{
    None = 0x00,
    Null = 0x01,
    DivZero = 0x02,
    Value = 0x03,
    Ref = 0x04,
    Name = 0x05,
    Num = 0x06,
    NotAvailable = 0x07,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Absolute = 8,
    Default = 9,
    DivideByZero = 10,
    Shape = 11,
    Text = 12,
    XLBorder = 13,
    XLBottom = 14
}

    /// <summary>
    /// Byte-backed flag set: only the low four bits are defined, and combinations such as Bit0 |
    /// Bit3 = 0x09 still fit in one byte.
    /// </summary>
    [Flags]
    internal enum OptionBits : byte
    {
        Bit0 = 0x01,
        Bit1 = 0x02,
        Bit2 = 0x04,
        Bit3 = 0x08
    }

internal enum FillKind4 : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Gradient = 4,
    None = 5,
    Pattern = 6,
    Solid = 7,
    Texture = 8
}

internal interface IAxisSettings
{
    double GetValue();
    void SetValue(double value);
    SpartlineVerticalAxisType AxisType();
    void SetAxisType(SpartlineVerticalAxisType axisType);
}

            internal enum BorderPattern
            {
                Pattern0,
                Pattern1,
                Pattern2,
                Pattern3,
                Pattern4,
                Pattern5,
                Pattern6,
                Pattern7,
                Pattern8,
                Pattern9,
                Pattern10,
                Pattern11,
                Pattern12,
                Pattern13,
                Pattern14,
                Pattern15,
                Pattern16,
                Pattern17,
                Pattern18,
                Pattern19,
                Pattern20,
                Pattern21,
                Pattern22,
                Pattern23,
                Pattern24,
                Pattern25,
                Pattern26,
                Pattern27,
                Pattern28,
                Pattern29,
                Pattern30,
                Pattern31,
                Pattern32,
                Pattern33,
                Pattern34,
                Pattern35,
                Pattern36
            }

/// <summary>
/// Pairs an owner with an index into it; Index only has meaning relative to Owner, which may be
/// null in a default value.
/// </summary>
internal struct AxisRef
{
    internal ErrorValue2 Owner;
    internal int Index;
}

internal enum EdgeCode : int
{
    None = 0,
    Left = 1,
    Top = 2,
    Right = 3,
    Bottom = 4,
    // the callers' numbered names alias the codes of the same number
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    // error bar value type, on the codes SpreadsheetRecordReader.PositionRenderTarget reads ([MS-XLS] SerAuxErrBar sertm: 1 percentage, 2 fixed, 3 std deviation, 4 custom, 5 std error)
    Percentage = 1,
    FixedValue = 2,
    StandardDeviation = 3,
    Custom = 4,
    StandardError = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    All = 6,
    Cell = 7,
    Fixed = 8
}

    /// <summary>
    /// Values are explicit and non-sequential, so conversions to and from stored numbers must go
    /// through these exact constants.
    /// </summary>
    internal enum CompressionType : int
    {
        None = 1,
        Ccitt = 2,
        Lzw = 5,
        Group3Fax = 3,
        Group4Fax = 4,
        Jpeg = 6,
        PackBits = 32773,
        // TIFF compression codes under the names ImageSaver gives them (TIFF 6.0 Compression: 2 CCITT modified Huffman RLE, 3 Group 3 fax, 4 Group 4 fax)
        Rle = Ccitt,
        CCITT3 = Group3Fax,
        CCITT4 = Group4Fax
    }

internal enum LevelKind
{
    Level0 = 0x0,
    Level1 = 0x1,
    Level2 = 0x2,
    Level3 = 0x3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    a = 4,
    b = 5,
    c = 6,
    d = 7,
    e = 8,
    f = 9,
    g = 10,
    h = 11,
    i = 12,
    j = 13,
    k = 14
}

internal enum ItemCode
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code4 = 4,
    Code5 = 5,
    Code6 = 6,
    Code7 = 7,
    Code8 = 8,
    Code9 = 9,
    Code10 = 10,
    Code11 = 11,
    Code12 = 12,
    Code13 = 13,
    Code14 = 14,
    Code15 = 15,
    Code16 = 16,
    Code17 = 17,
    Code18 = 18,
    Code19 = 19,
    Code20 = 20,
    Code21 = 21,
    Code22 = 22,
    Code23 = 23,
    Code24 = 24,
    Code25 = 25,
    Code26 = 26,
    Code27 = 27,
    Code28 = 28,
    Code29 = 29
}

internal interface IRefreshable
{
    void Refresh();
}

/// <summary>
/// None is -1 so it can never collide with a real item index, which start at 0.
/// </summary>
internal enum RenderFlags : int
    {
        None = -1,
        // preset geometries in the order of ECMA-376 ST_ShapeType from 1 (1 = line, 5 = rect, 76 = heart; CellTokenMapper maps
        // them to the MS-ODRAW shape types, e.g. 76 to 74 heart); 0 = not a preset, 188 = no preset of that name
        // (CellTokenMapper.GetCodeByName). ShapeSettingsRegistry registers 76 with the heart's two-curve path.
        NotPrimitive = 0,
        Heart = 76,
        Item0 = 0,
        Item1 = 1,
        Item2 = 2,
        Item3 = 3,
        Item4 = 4,
        Item5 = 5,
        Item6 = 6,
        Item7 = 7,
        Item8 = 8,
        Item9 = 9,
        Item10 = 10,
        Item11 = 11,
        Item12 = 12,
        Item13 = 13,
        Item14 = 14,
        Item15 = 15,
        Item16 = 16,
        Item17 = 17,
        Item18 = 18,
        Item19 = 19,
        Item20 = 20,
        Item21 = 21,
        Item22 = 22,
        Item23 = 23,
        Item24 = 24,
        Item25 = 25,
        Item26 = 26,
        Item27 = 27,
        Item28 = 28,
        Item29 = 29,
        Item30 = 30,
        Item31 = 31,
        Item32 = 32,
        Item33 = 33,
        Item34 = 34,
        Item35 = 35,
        Item36 = 36,
        Item37 = 37,
        Item38 = 38,
        Item39 = 39,
        Item40 = 40,
        Item41 = 41,
        Item42 = 42,
        Item43 = 43,
        Item44 = 44,
        Item45 = 45,
        Item46 = 46,
        Item47 = 47,
        Item48 = 48,
        Item49 = 49,
        Item50 = 50,
        Item51 = 51,
        Item52 = 52,
        Item53 = 53,
        Item54 = 54,
        Item55 = 55,
        Item56 = 56,
        Item57 = 57,
        Item58 = 58,
        Item59 = 59,
        Item60 = 60,
        Item61 = 61,
        Item62 = 62,
        Item63 = 63,
        Item64 = 64,
        Item65 = 65,
        Item66 = 66,
        Item67 = 67,
        Item68 = 68,
        Item69 = 69,
        Item70 = 70,
        Item71 = 71,
        Item72 = 72,
        Item73 = 73,
        Item74 = 74,
        Item75 = 75,
        Item76 = 76,
        Item77 = 77,
        Item78 = 78,
        Item79 = 79,
        Item80 = 80,
        Item81 = 81,
        Item82 = 82,
        Item83 = 83,
        Item84 = 84,
        Item85 = 85,
        Item86 = 86,
        Item87 = 87,
        Item88 = 88,
        Item89 = 89,
        Item90 = 90,
        Item91 = 91,
        Item92 = 92,
        Item93 = 93,
        Item94 = 94,
        Item95 = 95,
        Item96 = 96,
        Item97 = 97,
        Item98 = 98,
        Item99 = 99,
        Item100 = 100,
        Item101 = 101,
        Item102 = 102,
        Item103 = 103,
        Item104 = 104,
        Item105 = 105,
        Item106 = 106,
        Item107 = 107,
        Item108 = 108,
        Item109 = 109,
        Item110 = 110,
        Item111 = 111,
        Item112 = 112,
        Item113 = 113,
        Item114 = 114,
        Item115 = 115,
        Item116 = 116,
        Item117 = 117,
        Item118 = 118,
        Item119 = 119,
        Item120 = 120,
        Item121 = 121,
        Item122 = 122,
        Item123 = 123,
        Item124 = 124,
        Item125 = 125,
        Item126 = 126,
        Item127 = 127,
        Item128 = 128,
        Item129 = 129,
        Item130 = 130,
        Item131 = 131,
        Item132 = 132,
        Item133 = 133,
        Item134 = 134,
        Item135 = 135,
        Item136 = 136,
        Item137 = 137,
        Item138 = 138,
        Item139 = 139,
        Item140 = 140,
        Item141 = 141,
        Item142 = 142,
        Item143 = 143,
        Item144 = 144,
        Item145 = 145,
        Item146 = 146,
        Item147 = 147,
        Item148 = 148,
        Item149 = 149,
        Item150 = 150,
        Item151 = 151,
        Item152 = 152,
        Item153 = 153,
        Item154 = 154,
        Item155 = 155,
        Item156 = 156,
        Item157 = 157,
        Item158 = 158,
        Item159 = 159,
        Item160 = 160,
        Item161 = 161,
        Item162 = 162,
        Item163 = 163,
        Item164 = 164,
        Item165 = 165,
        Item166 = 166,
        Item167 = 167,
        Item168 = 168,
        Item169 = 169,
        Item170 = 170,
        Item171 = 171,
        Item172 = 172,
        Item173 = 173,
        Item174 = 174,
        Item175 = 175,
        Item176 = 176,
        Item177 = 177,
        Item178 = 178,
        Item179 = 179,
        Item180 = 180,
        Item181 = 181,
        Item182 = 182,
        Item183 = 183,
        Item184 = 184,
        Item185 = 185,
        Item186 = 186,
        Item187 = 187,
        Item188 = 188
    }

// StateKind placeholder (State0..State2, named by no caller) left out: its callers name line-end kinds (None, Triangle,
// Stealth, Diamond, Oval, Open), the table ArrowHead above; StateKind is a global alias of ArrowHead.
#if MELLARIO_WPF32_STATEKIND_PLACEHOLDER
internal enum StateKind : int
{
    State0 = 0,
    State1 = 1,
    State2 = 2
}
#endif

internal enum AnchorKind2 : int
{
    TopLeft,
    TopRight,
    BottomLeft,
    BottomRight,
    // the axis sides: AxisScaleSolver.BuildSeries and ArrayConstantReader.BuildSeries are one routine (its mirror switch turns Left/Start, Top/InsideStart,
    // Bottom/InsideEnd, Right/End into their opposites); CellRenderer3.13 takes 0 to 3 as the sides and 0 and 1 as the start side,
    // so they take 0 to 3 in the order of that switch
    Left = 0,
    Start = 0,
    Top = 1,
    InsideStart = 1,
    Bottom = 2,
    InsideEnd = 2,
    Right = 3,
    End = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Far = 4,
    Near = 5
}

    internal enum Orientation2
    {
        Horizontal,
        Vertical,
        Both,
        // the callers' numbered names alias the placeholders of the same number
        Value0 = 0,
        Value1 = 1,
        Value2 = 2,
        // the date axis type: LabelRenderer.GetLabelInterval tests by number ((Orientation2)2) what its twin CellRenderer3.GetLabelInterval names Time; the sibling layouts test it as Date/TimeScale
        Date = 2,
        Time = 2,
        TimeScale = 2,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        Auto = 3,
        Automatic = 4,
        Category = 5,
        Column = 6,
        Custom = 7,
        Depth = 8,
        Logarithmic = 9,
        Radial = 10,
        Row = 11,
        Standard = 12,
        // RenderHelpers tests Value where its twin DrawingUtils tests Logarithmic
        Value = 9
}

internal enum SliceStyle
{
    Style0,
    Style1,
    Style2
}

    internal enum ValueKind5
    {
        Kind0,
        Kind1,
        Kind2,
        // the callers' numbered names alias the placeholders of the same number
        Value0 = Kind0,
        Value1 = Kind1,
        Value2 = Kind2,
        // the pivot cache item kinds: MessageFrame tests by number (1 attribute list, 3 piece collection, 5 error value) what its twin SheetRecordReader2.3 names as it builds the same objects
        Attributes = 1,
        Pieces = 3,
        Error = 5,
        // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
        Auto = 6,
        Automatic = 7,
        BianryValue = 8,
        Boolean = 9,
        Cursor = 10,
        Custom = 11,
        DATA = 12,
        Double = 13,
        Empty = 14,
        ENCODING = 15,
        FitToPage = 16,
        Fixed = 17,
        FORMULA = 18,
        General = 19,
        Manual = 20,
        Maximum = 21,
        Number = 22,
        Numeric = 23,
        Percent = 24,
        Period = 25,
        Scaled = 26,
        Text = 27,
        WhiteFontColor = 28,
        Zoom = 29
}

    internal enum BlockTable2
    {
        Table0 = 0,
        Table1 = 1,
        Table2 = 2
    }

internal enum PathAction
{
    Action0,
    Action1,
    Action2,
    Action3,
    Action4,
    Action5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ArcTo = 6,
    Close = 7,
    CurveTo = 8,
    LineTo = 9,
    MoveTo = 10,
    None = 11
}

internal enum AnchorCode
{
    Code0,
    Code1,
    Code2,
    Code3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Code0,
    Value1 = Code1,
    Value2 = Code2,
    Value3 = Code3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bevel = 4,
    Default = 5,
    Miter = 6,
    Round = 7
}

internal interface IPlotSource
{
    DirectoryEntry Entry { get; }

    void Commit();
}

internal enum BookData : int
{
    Data0 = 0,
    Data1 = 1,
    Data2 = 2,
    Data3 = 3,
    Data4 = 4,
    Data5 = 5,
    Data6 = 6
}

/// <summary>
/// Members are declared out of numeric order; code must compare by value, not by position.
/// </summary>
internal enum AlignmentKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind4 = 4,
    Kind7 = 7,
    Kind3 = 3,
    Kind2 = 2,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value7 = Kind7,
    // Value5 and Value6: the value each name carries (Formatter.ToSideKind lists Value0 to Value7 as distinct cases)
    Value5 = 5,
    Value6 = 6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 8,
    CenterAcrossSelection = 9,
    Default = 10,
    Distributed = 11,
    Fill = 12,
    General = 13,
    Justify = 14,
    Left = 15,
    Right = 16,
    Superscript = 17
}

internal enum BorderSide
{
    None = 0,
    Left = 1,
    Right = 2,
    Top = 3,
    Bottom = 4,
    DiagonalDown = 5,
    DiagonalUp = 6,
    // the shadow sides ShapeConverter maps: no number of theirs reaches a file; fresh values after the placeholders
    Outer = 7,
    Inner = 8
}

        /// <summary>
        /// Sequential layout with 4-byte packing fixes the field offsets: two ushorts fill the
        /// first 4 bytes, then seven ints follow, 32 bytes in all. Field order and types must not
        /// change if this is passed to native code.
        /// </summary>
        [StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Pack = 4)]
        internal struct RowColumnBounds
        {
            internal ushort Kind;
            internal ushort Version;
            internal int FirstRow;
            internal int LastRow;
            internal int FirstColumn;
            internal int LastColumn;
            internal int RowOffset;
            internal int ColumnOffset;
            internal int Reserved;
        }

/// <summary>
/// Unknown is -1 and the other members are listed out of numeric order; the numbers themselves
/// carry meaning, so never rely on declaration order or renumber them.
/// </summary>
internal enum ShapeKind3 : int
{
    Unknown = - 1,
    // The shape-type names the preset renderers pass (same numbers as the TypeN members; CellErrorValue.cs's MSOSPT table).
    Arc = 19,
    BentConnector4 = 35,
    BentConnector5 = 36,
    CurvedConnector2 = 37,
    Callout3 = 43,
    AccentCallout1 = 44,
    AccentCallout2 = 45,
    AccentCallout3 = 46,
    BorderCallout1 = 47,
    BorderCallout2 = 48,
    BorderCallout3 = 49,
    Ribbon = 53,
    LeftBracket = 85,
    BentArrow = 91,
    BlockArc = 95,
    CircularArrow = 99,
    CurvedRightArrow = 102,
    CurvedLeftArrow = 103,
    EllipseRibbon = 107,
    Callout90 = 178,
    AccentCallout90 = 179,
    BorderCallout90 = 180,
    Sun = 183,
    Moon = 184,
    BracePair = 186,
    BentConnector2 = 33,
    BentConnector3 = 34,
    CurvedConnector3 = 38,
    Callout1 = 41,
    AccentBorderCallout1 = 50,
    NoSmoking = 57,
    CloudCallout = 106,
    BracketPair = 185,
    Type7 = 7,
    Type8 = 8,
    Type4 = 4,
    Type2 = 2,
    Type10 = 10,
    Type5 = 5,
    Type6 = 6,
    Type9 = 9,
    Type11 = 11,
    Type56 = 56,
    Type22 = 22,
    Type16 = 16,
    Type84 = 84,
    Type65 = 65,
    Type96 = 96,
    Type23 = 23,
    Type57 = 57,
    Type95 = 95,
    Type74 = 74,
    Type73 = 73,
    Type183 = 183,
    Type184 = 184,
    Type19 = 19,
    Type185 = 185,
    Type186 = 186,
    Type21 = 21,
    Type85 = 85,
    Type86 = 86,
    Type87 = 87,
    Type88 = 88,
    Type13 = 13,
    Type66 = 66,
    Type68 = 68,
    Type67 = 67,
    Type69 = 69,
    Type70 = 70,
    Type76 = 76,
    Type182 = 182,
    Type91 = 91,
    Type101 = 101,
    Type89 = 89,
    Type90 = 90,
    Type102 = 102,
    Type103 = 103,
    Type104 = 104,
    Type105 = 105,
    Type93 = 93,
    Type94 = 94,
    Type15 = 15,
    Type55 = 55,
    Type78 = 78,
    Type77 = 77,
    Type79 = 79,
    Type80 = 80,
    Type81 = 81,
    Type82 = 82,
    Type83 = 83,
    Type99 = 99,
    Type109 = 109,
    Type176 = 176,
    Type110 = 110,
    Type111 = 111,
    Type112 = 112,
    Type113 = 113,
    Type114 = 114,
    Type115 = 115,
    Type116 = 116,
    Type117 = 117,
    Type118 = 118,
    Type119 = 119,
    Type120 = 120,
    Type177 = 177,
    Type121 = 121,
    Type122 = 122,
    Type123 = 123,
    Type124 = 124,
    Type125 = 125,
    Type126 = 126,
    Type127 = 127,
    Type128 = 128,
    Type130 = 130,
    Type135 = 135,
    Type131 = 131,
    Type132 = 132,
    Type133 = 133,
    Type134 = 134,
    Type71 = 71,
    Type72 = 72,
    Type187 = 187,
    Type12 = 12,
    Type58 = 58,
    Type59 = 59,
    Type92 = 92,
    Type60 = 60,
    Type54 = 54,
    Type53 = 53,
    Type108 = 108,
    Type107 = 107,
    Type97 = 97,
    Type98 = 98,
    Type64 = 64,
    Type188 = 188,
    Type61 = 61,
    Type62 = 62,
    Type63 = 63,
    Type106 = 106,
    Type180 = 180,
    Type47 = 47,
    Type48 = 48,
    Type49 = 49,
    Type179 = 179,
    Type44 = 44,
    Type45 = 45,
    Type46 = 46,
    Type178 = 178,
    Type41 = 41,
    Type42 = 42,
    Type43 = 43,
    Type181 = 181,
    Type50 = 50,
    Type51 = 51,
    Type52 = 52,
    Type189 = 189,
    Type190 = 190,
    Type191 = 191,
    Type192 = 192,
    Type194 = 194,
    Type193 = 193,
    Type196 = 196,
    Type195 = 195,
    Type197 = 197,
    Type198 = 198,
    Type199 = 199,
    Type200 = 200,
    Type17 = 17,
    Type100 = 100,
    Type32 = 32,
    Type33 = 33,
    Type34 = 34,
    Type35 = 35,
    Type36 = 36,
    Type37 = 37,
    Type38 = 38,
    Type39 = 39,
    Type40 = 40
}

/// <summary>
/// MinValue is expected to stay at or below MaxValue, and LogBase applies only when IsLogScale is
/// set.
/// </summary>
internal interface IAxisScale
{
    bool IsLogScale { get; set; }

    bool IsReversed { get; set; }

    double MaxValue { get; set; }

    double MinValue { get; set; }

    double LogBase { get; set; }
}

internal enum CalcMode : int
{
    Manual = 0,
    Automatic = 1,
    AutomaticExceptTables = 2,
    // the external path's segment kinds ExternalLink writes (PathSegmentToChar), on the key characters of [MS-XLS] VirtualPath
    // (1 volume, 2 same volume, 3 down directory, 4 up directory, 6 startup, 7 alt startup, 8 library)
    Volume = 1,
    SameVolume = 2,
    DownDirectory = 3,
    UpDirectory = 4,
    Startup = 6,
    AltStartup = 7,
    Library = 8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the others
    Disabled = 9,
    None = 10
}

internal enum PathCommand
{
    Command0 = 0,
    Command1 = 1,
    Command2 = 2,
    Command3 = 3,
    Command4 = 4,
    Command5 = 5,
    Command6 = 6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    ArcTo = 7,
    Close = 8,
    CurveTo = 9,
    LineTo = 10,
    MoveTo = 11,
    None = 12,
    QuadTo = 13
}

    /// <summary>
    /// Serialises a workbook into the supplied XmlWriter; the caller owns the writer and closes it.
    /// </summary>
    internal interface IXlsWriter
    {
        void Write(XmlWriter writer, IWorkbook workbook);
    }

    internal enum PathPointType : byte
    {
        Type0,
        Type1,
        Type2,
        Type3,
        Type4,
        Type5,
        // path commands by the code's own tables and PathGeometry's switch (0 ends a figure, 1 takes 2 values, 2 takes 2,
        // 3 takes 4, 4 takes 4, 5 takes 6)
        Close = Type0,
        close = Type0,
        MoveTo = Type1,
        LineTo = Type2,
        ArcTo = Type3,
        arcTo = Type3,
        QuadBezierTo = Type4,
        QuadraticBezierTo = Type4,
        CubicBezierTo = Type5,
        // the path commands: ChartDrawer's preset geometry writes m, l, arc, close (ECMA-376 path moveTo, lnTo); MergeRenderer's two paths
        // take 12 coordinates for b, d, c, d (+ a): one point for b and d, three for c, none for a closing the first
        m = MoveTo,
        l = LineTo,
        b = MoveTo,
        d = LineTo,
        c = CubicBezierTo,
        a = Close
    }

/// <summary>
/// Field order mirrors a clipboard format record; changing order or types changes any marshalled
/// layout.
/// </summary>
internal struct ClipboardData2
{
    public CLIPFORMAT Format;
    public IntPtr Handle;
    public DVASPECT Aspect;
    public int Index;
    public System.Runtime.InteropServices.ComTypes.TYMED Medium;
}

internal enum GradientKind : int
{
    Kind0 = 0,
    Kind1 = 1,
    Kind2 = 2,
    Kind3 = 3,
    Kind4 = 4,
    Kind5 = 5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Circle = 6,
    Corner = 7,
    DiagonalDown = 8,
    DiagonalUp = 9,
    FromCenter = 10,
    FromCorner = 11,
    Horizontal = 12,
    Linear = 13,
    Path = 14,
    Radial = 15,
    Rectangle = 16,
    Rectangular = 17,
    Vertical = 18
}

internal enum BorderStyle3 : int
{
    None = 0,
    Thin = 1,
    Medium = 2,
    Thick = 3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AddSubtract = 4,
    Cosine = 5,
    MultiplyDivide = 6,
    Pin = 7,
    Sine = 8
}

    internal delegate void ValueChangedHandler(object sender, PageLayout2 args);

    /// <summary>
    /// Numbering starts at 1, so a default 0 matches no named member.
    /// </summary>
    internal enum ResolutionUnitType
    {
        None = 1,
        Inch = 2
    }
