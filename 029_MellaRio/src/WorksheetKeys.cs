using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Spire.CompoundFile.XLS.Native;

/// <summary>
/// The values are sparse fixed codes, so new members must take explicit values and must not reuse
/// existing ones.
/// </summary>
internal enum CellKind
{
    Code0 = 0,
    Code1 = 1,
    Code2 = 2,
    Code3 = 3,
    Code7 = 7,
    Code20 = 20,
    Code30 = 30,
    Code31 = 0x1f,
    Code32 = 0x20,
    Code33 = 0x21,
    Code34 = 0x22,
    Code36 = 0x24,
    Code39 = 0x27,
    Code41 = 0x29,
    Code43 = 0x2b,
    Code44 = 0x2c,
    Code45 = 0x2d,
    Code46 = 0x2e,
    Code47 = 0x2f,
    Code48 = 0x30,
    Code49 = 0x31,
    Code52 = 0x34,
    Code55 = 0x37,
    Code61 = 0x3d,
    Code64 = 0x40,
    Code66 = 0x42,
    Code81 = 0x51,
    Code82 = 0x52,
    Code84 = 0x54,
    Code86 = 0x56,
    Code90 = 90,
    Code91 = 0x5b,
    Code213 = 0xd5,
    Code216 = 0xd8,
    Code218 = 0xda,
    Code351 = 0x15f,
    Code354 = 0x162,
    Code358 = 0x166,
    Code420 = 0x1a4,
    Code886 = 0x376,
    Code961 = 0x3c1,
    Code962 = 0x3c2,
    Code963 = 0x3c3,
    Code964 = 0x3c4,
    Code965 = 0x3c5,
    Code966 = 0x3c6,
    Code971 = 0x3cb,
    Code972 = 0x3cc,
    Code974 = 0x3ce,
    Code981 = 0x3d5,
    // The callers' names of the codes (MS-XLS COUNTRY, Windows country codes), as RecordParser4.DispatchMessage.MapCodeToEnum
    // reads them from the record and LocaleIdentifiers turns them into locale ids; 0 is no country (None), and
    // General, the country of a new workbook (Workbook2; its twin Workbook3 passes None there).
    None = Code0,
    UnitedStates = Code1,
    Canada = Code2,
    LatinAmerica = Code3,
    Russia = Code7,
    Egypt = Code20,
    Greece = Code30,
    Netherlands = Code31,
    Belgium = Code32,
    France = Code33,
    Spain = Code34,
    Hungary = Code36,
    Italy = Code39,
    Switzerland = Code41,
    Austria = Code43,
    UnitedKingdom = Code44,
    Denmark = Code45,
    Sweden = Code46,
    Norway = Code47,
    Poland = Code48,
    Germany = Code49,
    Mexico = Code52,
    Brazil = Code55,
    Australia = Code61,
    NewZealand = Code64,
    Thailand = Code66,
    Japan = Code81,
    SouthKorea = Code82,
    Korea = Code82,
    Vietnam = Code84,
    China = Code86,
    Turkey = Code90,
    India = Code91,
    Algeria = Code213,
    Tunisia = Code216,
    Libya = Code218,
    Portugal = Code351,
    Iceland = Code354,
    Finland = Code358,
    CzechRepublic = Code420,
    Taiwan = Code886,
    Lebanon = Code961,
    Jordan = Code962,
    Syria = Code963,
    Iraq = Code964,
    Kuwait = Code965,
    SaudiArabia = Code966,
    UnitedArabEmirates = Code971,
    Israel = Code972,
    Qatar = Code974,
    Iran = Code981,
    General = Code0,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Blank = 982,
    Boolean = 983,
    Date = 984,
    DateText = 985,
    Days = 986,
    Default = 987,
    Error = 988,
    Formula = 989,
    Hours = 990,
    Minutes = 991,
    Months = 992,
    Number = 993,
    Numeric = 994,
    Quarters = 995,
    RkNumber = 996,
    Seconds = 997,
    String = 998,
    Unknown = 999,
    Years = 1000
}

/// <summary>
/// Marked non-CLS-compliant because it exposes an unsigned ushort.
/// </summary>
[CLSCompliant(false)]
internal interface ExternalReferencePtg
{
    ushort Identifier { get; set; }
}

internal enum BlendDirection
{
    None,
    Horizontal,
    Vertical,
    ForwardDiagonal,
    BackwardDiagonal,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BottomLeft = 5,
    BottomRight = 6,
    CenterIn = 7,
    CenterOut = 8,
    FromBottomLeft = 9,
    FromBottomRight = 10,
    FromTopLeft = 11,
    FromTopRight = 12,
    Normal = 13,
    Reversed = 14,
    TopLeft = 15,
    TopRight = 16
}

internal enum DataSourceInfo
{
    Source0,
    Source1,
    Source2,
    Source3,
    Source4,
    Source5,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Source0,
    Value1 = Source1,
    Value2 = Source2,
    Value3 = Source3,
    Value4 = Source4,
    Value5 = Source5,
    // the bar layouts: LabelLayout.ComputeLayoutRows and its twin BarChartLayout.BuildLabelPoints switch alike (ColumnClustered/_0 ring or connector 1, ColumnStacked/_1
    // the same 0, ColumnPercentStacked/_2 nothing, BarClustered/_3 segment or leader 1, BarStacked/_4 the same 0); BarPercentStacked the sixth
    ColumnClustered = Source0,
    ColumnStacked = Source1,
    ColumnPercentStacked = Source2,
    BarClustered = Source3,
    BarStacked = Source4,
    BarPercentStacked = Source5,
    drawPlusShapeStyle_0_value = Source0,
    drawPlusShapeStyle_1_value = Source1,
    drawPlusShapeStyle_2_value = Source2,
    drawPlusShapeStyle_3_value = Source3,
    drawPlusShapeStyle_4_value = Source4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Box = 6,
    ConeToMax = 7,
    ConeToPoint = 8,
    Cylinder = 9,
    PyramidToMax = 10,
    PyramidToPoint = 11
}

internal enum ValueKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    // The callers' names. PackedRecord keeps None/Number/String/Error/Boolean in the 3 low bits
    // of an entry byte (in memory only), so they must lie in 0..7: 0..4 here. Nothing fixes the others and no
    // number of theirs reaches a file: fresh values.
    None = 0,
    Number = 1,
    String = 2,
    Error = 3,
    Boolean = 4,
    Array = 6,
    Reference = 7,
    Value = 8,
    Int32 = 9,
    Integer = 10,
    Double = 11,
    Single = 12,
    DateTime = 13,
    Duration = 14,
    Blob = 15,
    Empty = 16,
    Zero = 17,
    One = 18,
    Formula = 19,
    Default = 20,
    Secondary = 21,
    Custom = 22
}

internal enum OperandKind
{
    Reference,
    Value,
    Array,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Default = 3,
    forOneCell = 4,
    Range = 5
}

internal enum FitMode
{
    None,
    FitWidth,
    FitPage,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    FlipX = 3,
    FlipXY = 4,
    FlipY = 5,
    Horizontal = 6,
    Scale = 7,
    Stretch = 8,
    Vertical = 9
}

/// <summary>
/// One name for several lists the callers keep apart (each file uses one of them): the ten time periods of a
/// conditional format (0..9 in the file's order: the parsers map record codes 15..24 to Today/Yesterday/... and
/// to Value0..Value9 alike, and the writer prints the number); the comparison of a filter or rule (None and
/// the autofilter's order Less, Equal, LessOrEqual, Greater, NotEqual, GreaterOrEqual); the kind of a cell value;
/// the class of a formula operand (Reference, Value, Array); the sign of a value. Numbers are only distinct
/// within a list.
/// </summary>
internal enum ValueKind2
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    Kind8,
    Kind9,
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value5 = Kind5,
    Value6 = Kind6,
    Value7 = Kind7,
    Value8 = Kind8,
    Value9 = Kind9,
    Today = Kind0,
    Yesterday = Kind1,
    Tomorrow = Kind2,
    Last7Days = Kind3,
    ThisMonth = Kind4,
    LastMonth = Kind5,
    NextMonth = Kind6,
    ThisWeek = Kind7,
    LastWeek = Kind8,
    NextWeek = Kind9,
    None = 10,
    Less = 11,
    Equal = 12,
    LessOrEqual = 13,
    Greater = 14,
    NotEqual = 15,
    GreaterOrEqual = 16,
    Unknown = 20,
    Blank = 21,
    Number = 22,
    Text = 23,
    String = 24,
    Boolean = 25,
    Error = 26,
    Date = 27,
    DateTime = 28,
    Integer = 29,
    Bytes = 30,
    Object = 31,
    Formula = 32,
    Default = 33,
    Reference = 40,
    Value = 41,
    Array = 42,
    Negative = 50,
    Neutral = 51,
    Positive = 52
}

/// <summary>
/// Pairs a numeric value with an index, presumably so the position survives when entries are
/// reordered.
/// </summary>
internal struct ValueEntry
{
    internal double Value;
    internal int Index;
}

internal enum ElementKind
{
    Element0,
    Element1,
    Element2,
    Element3,
    Element4,
    // LabelRenderer.GetLabelInterval tests by number the axis kinds its twin CellRenderer3.GetLabelInterval names (0/2 category, 1/3 value)
    PrimaryCategory = 0,
    PrimaryValue = 1,
    SecondaryCategory = 2,
    SecondaryValue = 3,
    // ChartLayout's names: IsConnectionValid/ctor/HasNoItems twin LogarithmicAxis CanStart/ctor (Title, Legend = 0/2), the crossing-axis
    // switches ResolveSeriesLayout/CellRenderer3.LayoutItemGroups twin LogarithmicAxis.CreateRenderer (Title -> GetTitleBox as PrimaryCategory -> RulerTopHost)
    Title = 0,
    XAxis = 1,
    Legend = 2,
    YAxis = 3,
    ZAxis = 4,
    // PagePreview's axes by its constructor and getter order, as ChartView's (ElementKind)0, 2, 1, 3, 4: HorizontalBar() is the
    // category axis and RulerTopHost() the value axis wherever both are read (BarChartLayout.PlotSeries, ChartPointBuilder.ComputeLayout)
    HorizontalBar = 0,
    RulerTop = 1,
    VerticalBar = 2,
    RulerLeft = 3,
    CornerBar = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 5,
    Automatic = 6,
    Bar = 7,
    Category = 8,
    Custom = 10,
    Edge = 11,
    Horizontal = 12,
    Line = 14,
    Origin = 15,
    PercentStacked = 16,
    Rotated270 = 17,
    Rotated90 = 18,
    SecondaryHorizontal = 21,
    Series = 22,
    Stacked = 23,
    StackedBar = 24,
    Value = 25,
    Zero = 28,
    Time = 29
}

/// <summary>
/// Values are distinct single bits, so members can be combined with bitwise OR even without a Flags
/// attribute.
/// </summary>
internal enum SourceKind : byte
{
    First = 1,
    Second = 2,
    Third = 4,
    Fourth = 8,
    // The pivot cache source types under the names the cache readers and writers give them (MS-XLS SXVS).
    Worksheet = 1,
    External = 2,
    Consolidation = 4,
    Scenario = 16,
    // the callers' numbered names SourceN on the number N (ContentTypeCatalog pairs Source1/2/4/8 with the flags First..Fourth; Source3 the number between)
    Source1 = 1,
    Source2 = 2,
    Source3 = 3,
    Source4 = 4,
    Source8 = 8
}

internal enum PatternType
{
    Pattern0,
    Pattern1,
    Pattern2,
    Pattern3,
    Pattern4,
    Pattern5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Dash = 6,
    DashDot = 7,
    DashDotDot = 8,
    Dot = 9,
    None = 10,
    Solid = 11
}

/// <summary>
/// Several members share a value, for example State2, State6 and State20 are all 5, and State22 and
/// State23 are both 16. Enum.ToString and parsing therefore cannot tell these aliases apart, and a
/// switch cannot have cases for both names.
/// </summary>
internal enum Session
{
    State1 = 1,
    State2 = 5,
    State3 = 2,
    State4 = 3,
    State5 = 4,
    State6 = 5,
    State7 = 6,
    State8 = 6,
    State9 = 7,
    State10 = 7,
    State11 = 8,
    State12 = 8,
    State13 = 9,
    State14 = 9,
    State15 = 10,
    State16 = 11,
    State17 = 17,
    State18 = 13,
    State19 = 14,
    State20 = 5,
    State21 = 15,
    State22 = 0x10,
    State23 = 0x10,
    /// <summary>
    /// The value 255 breaks the otherwise small sequence, so the enum must not be treated as a
    /// contiguous range.
    /// </summary>
    State24 = 255,
    State25 = 0x14,
    State26 = 0x15,
    State27 = 0x16,
    State28 = 0x17,
    State29 = 0x18,
    State30 = 0x19,
    State31 = 0x1a,
    State32 = 0x1b,
    State33 = 0x1c,
    State34 = 30,
    // the workbook file formats: FormatDetector.LoadWorkbookFromStream names what its twin SpreadsheetUtilities.DetectDocumentType
    // returns by number, in the same order (compound file 5; zip package 6, its extensions 7, 8, 9, 16 and the two for 14;
    // byte-order mark 15; the two closing extension tests 1 and 11); Workbook2 loads a compound workbook as Excel97
    Xls = 5,
    Excel97 = 5,
    Biff8 = 5,
    Kind5 = 5,
    Xlsx = 6,
    Xlsm = 7,
    Xltx = 8,
    Xltm = 9,
    Xlsb = 14,
    Xlam = 16,
    Csv = 15,
    Html = 1,
    Xml = 11,
    // PackageWriter2 starts at Excel2007 and leaves the workbook in it after writing the package, where Workbook2 starts at Xlsx
    Excel2007 = 6,
    // the older binary formats: FormatDetector names them by their BOF versions; Excel2 to Excel4 are the same formats
    Biff2 = 256,
    Excel2 = 256,
    Biff3 = 257,
    Excel3 = 257,
    Biff4 = 258,
    Excel4 = 258,
    Biff5 = 259,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Excel2010 = 260,
    Version2010 = 260,
    Excel2013 = 261,
    Version2013 = 261,
    Compact = 262,
    Default = 263,
    Document = 264,
    Drawing = 265,
    Ods = 266,
    Ots = 267,
    Outline = 268,
    Pdf = 269,
    Presentation = 270,
    RotatedListWithHeaders = 271,
    Spreadsheet = 272,
    Tabular = 273,
    Text = 274,
    Unknown = 275,
    xv = 276,
    xw = 277,
    xx = 278,
    xy = 279,
    Xps = 280
}

internal enum StrikeMode
{
    None,
    Single,
    Double
}

internal enum FormatInfo
{
    Format0,
    Format1,
    Format2,
    Format3,
    Format4,
    Format5
}

internal enum AlignmentMode
{
    Left,
    Center,
    Right,
    // arrow head length and width ([MS-ODRAW] line end arrow length: 0 short, 1 medium, 2 long; width: 0 narrow, 1 medium, 2 wide)
    Short = 0,
    Medium = 1,
    Long = 2,
    Narrow = 0,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 3,
    Middle = 4,
    RightTop = 5,
    Top = 6
}

internal enum CellArea
{
    Inside,
    Outside,
    // the sort order of a sort key (ScreenModel: the default is ascending): the readers set the descending order as All (.xlsx
    // descending="1") and Calculated (.xls SortCond12 bit 0), the .xlsx writer tests Data; None is the ascending order
    None = Inside,
    All = Outside,
    Data = Outside,
    Calculated = Outside
}

internal enum BorderSideKind
{
    None,
    Left,
    Top,
    Right,
    Bottom,
    DiagonalDown,
    DiagonalUp,
    // the shadow sides ShapeConverter maps: no number of theirs reaches a file; fresh values after the placeholders
    Outer = 7,
    Inner = 8
}

internal enum RelationKind
{
    First = 1,
    Second
}

internal enum CfvoKind
{
    Min,
    Max,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Color = 2,
    None = 3,
    Number = 4,
    SameAsPositive = 5
}

internal enum AlignmentMode2
{
    Near,
    Center,
    Far,
    // the callers' numbered names alias the placeholders of the same number
    Mode0 = 0,
    Mode1 = 1,
    Mode2 = 2,
    Value1 = 1,
    Value2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 3,
    // the picture format kind under its second name FormulaKind (DocumentProtection, CellFormat9, CellTokenMapper.ParseTokenKind5):
    // ParseVisibilityState/ToDisplayString order these as EnumTextConverter2's ParseAlignmentMode2/ToText order 0-2;
    // None is DocumentProtection's 'no password encryptor' value, (AlignmentMode2)0 in the twin WorkbookEncryption
    Normal = 0,
    Array = 1,
    Shared = 2,
    None = 0,
    Horizontal = 4,
    Indexed = 5,
    Rgb = 6,
    Theme = 7,
    Vertical = 8
}

internal interface BitSource : IAttachmentList
{
    int Width();
    int Height();
    bool IsScaled();
}

internal enum Alignment5
{
    Near,
    Center,
    Far,
    // const_N: the value N its name carries
    const_0 = 0,
    const_1 = 1,
    const_2 = 2,
    // the shape placements: SheetXmlWriter7.2/7.4/7.5 are one routine (mode 0 / None / General writes both VML client-data marks,
    // 0 or Move / None or Stretch / General or Left the second); BiffSheetReader.3 sets 1 where the mode is not 2; SheetGroup and its
    // twin CellStyle9.6 take const_0 / FreeFloating for the twip-rectangle case; CellStyle9.3 sets Absolute, OneCell, TwoCell alike
    None = 0,
    General = 0,
    FreeFloating = 0,
    Absolute = 0,
    Move = 1,
    Stretch = 1,
    Left = 1,
    OneCell = 1,
    MoveAndSize = 2,
    TwoCell = 2,
    // CellStyle9.2 switches to Relative for the cell-based values as its twin CellStyle9.6 switches to MoveAndSize
    Relative = 2,
    // the print-comments setting: WorksheetXmlWriter writes it unless it is 1, its twin SheetXmlWriter9.WriteHeaderXml unless it is Vertical, the
    // readers' defaults are Default and Top; InPlace and AtEnd after None in the order of ECMA-376 ST_CellComments (none, asDisplayed, atEnd)
    Default = 1,
    Top = 1,
    Vertical = 1,
    InPlace = 1,
    AtEnd = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AddWidth = 3,
    Fixed = 4,
    List = 5,
    NoAdjust = 6,
    NoUse = 7
}

internal interface CountSourceBase
{
    int GetCount(string name, bool ignoreCase);
}

internal partial interface ControlBase : IDisposable
{
    Font Font { get; set; }

    Color ForeColor { get; set; }

    BorderWriter Alignment { get; }

    bool IsItalic { get; }

    bool Locked { set; }

    bool Wrapped { get; set; }

    bool IsUnderlined { get; }
}

internal enum CellStyle3
{
    Style0,
    Style1,
    Style2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 3,
    Opaque = 4,
    Transparent = 5
}

internal interface IChartAreaFlags
{
    bool IsEnabled { get; set; }

    bool IsReadOnly { get; }
}

// A chart series as its callers and its two implementations (ChartSeries2, ChartSeriesGroup) use it: each value a
// getter method, and a setter method of the same name where the value can be set.
internal partial interface CellItem : IDisposable
{
    int ZOrder();
    IWorkbookStream Stream();
    SeriesBase FillFormatRef();
    SeriesBase BorderFormatRef();
    BorderWriter MarkerFormatRef();
    BrushHost ErrorBarsRef();
    IStreamReader ShapePropertiesRef();
    string Name();
    bool IsSmooth();
    IFormulaCollection PointsRef();
    bool HasShadow();
    PatternKind2 NextToken();
    DataSourceInfo DataSource();
    bool IsInvertedFlag();
    int GapWidth();
    int Overlap();
    void Overlap(int value);
    bool IsHidden();
    bool IsExploded();
    void IsExploded(bool value);
    bool IsPlotOrderFixed();
    bool IsEnabled();
    bool IsDirty();
    List<string> Categories();
    BorderWriter AreaFormatRef();
    ITextLayout CategoryLabelsRef();
    ITextLayout ValueLabelsRef();
    int Rotation();
    int HoleSize();
    void HoleSize(int value);
    int SecondPlotSize();
    bool ShowLeaderLines();
    BorderWriter SurfaceFormatRef();
    int DepthPercent();
    bool ShowDropLines();
    void ShowDropLines(bool value);
    ToggleKind Layout();
    int Order();
    bool IsSelected();
    void IsSelected(bool value);
    float Transparency();
    ErrorCode7 MarkerShape();
    double BubbleSize();
    bool IsReversed();
    void IsReversed(bool value);
}

internal enum Placement
{
    Top,
    Bottom,
    Left,
    Right,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Both = 4,
    Horizontal = 5,
    None = 6,
    TopLeft = 7,
    Vertical = 8
}

// Kind of value a shape property entry holds (PropertySet2/PropertyRecord3). 0, 2, 4 and 5 are given by the code
// ((PropertyKind)0 plain ints, const_0/const_2 the decompiled 0 and 2, the record reader's 4/5 byte data and arrays);
// Rgb and Struct (a hyperlink) take 1 and 3. The kind never reaches a file (PropertySet2.Serialize writes by kind).
internal enum PropertyKind
{
    Int,
    Rgb,
    String,
    Struct,
    ByteArray,
    ComplexArray,
    Integer = Int,
    Simple = Int,
    const_0 = Int,
    const_2 = String,
    Color = Rgb,
    ole_obj = Struct,
    Binary = ByteArray,
    // The names the shape-format and record code gives the kinds (as DefaultKey): the same property ids are set
    // with (DefaultKey)0 (464, 466, 467), with String (50048, 50049) and with ole_obj (50050) elsewhere.
    None = Int,
    Complex = String,
    Reference = Struct
}

internal enum AnchorType
{
    Anchor0,
    Anchor1,
    Anchor2,
    Anchor3,
    Anchor4,
    Anchor5,
    Anchor6,
    // An auto-filter criterion's comparison, by ContentTypeCatalog.BorderEdgeFromCode/BorderEdgeToByte (the file's
    // operator codes of MS-XLS AutoFilter: 1 <, 2 =, 3 <=, 4 >, 5 <>, 6 >=); Anchor6 is "no criterion" (code 0).
    LessOrEqual = Anchor0,
    Less = Anchor1,
    Equal = Anchor2,
    Greater = Anchor3,
    NotEqual = Anchor4,
    GreaterOrEqual = Anchor5,
    None = Anchor6,
    // GreatThan/LessThan: the comparisons Greater/Less under the names CriteriaCollection uses (beside Equal/NotEqual)
    GreatThan = Greater,
    LessThan = Less,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Contain = 7,
    Default = 8,
    NotContain = 9
}

internal enum ColorIndexKind
{
    /// <summary>
    /// The values are explicit indexes declared out of numeric order; only the numbers matter, not
    /// the member order.
    /// </summary>
    Index136 = 0x88,
    Index137 = 0x89,
    Index138 = 0x8a,
    Index139 = 0x8b,
    Index140 = 140,
    Index141 = 0x8d,
    Index142 = 0x8e,
    Index143 = 0x8f,
    Index144 = 0x90,
    Index145 = 0x91,
    Index146 = 0x92,
    Index147 = 0x93,
    Index148 = 0x94,
    Index149 = 0x95,
    Index150 = 150,
    Index151 = 0x97,
    Index152 = 0x98,
    Index153 = 0x99,
    Index174 = 0xae,
    Index175 = 0xaf,
    Index156 = 0x9c,
    Index157 = 0x9d,
    Index158 = 0x9e,
    Index159 = 0x9f,
    Index160 = 160,
    Index161 = 0xa1,
    Index162 = 0xa2,
    Index163 = 0xa3,
    Index164 = 0xa4,
    Index165 = 0xa5,
    Index166 = 0xa6,
    Index167 = 0xa7,
    Index168 = 0xa8,
    Index169 = 0xa9,
    Index170 = 170,
    Index171 = 0xab,
    Index172 = 0xac,
    Index173 = 0xad,
    Index154 = 0x9a,
    Index155 = 0x9b,
    /// <summary>
    /// Index255 stands apart from the 136 to 175 block.
    /// </summary>
    Index255 = 0xff,
    // the callers' numbered names alias the placeholders of the same number
    Preset136 = Index136,
    Preset137 = Index137,
    Preset138 = Index138,
    Preset139 = Index139,
    Preset140 = Index140,
    Preset141 = Index141,
    Preset142 = Index142,
    Preset143 = Index143,
    Preset144 = Index144,
    Preset145 = Index145,
    Preset146 = Index146,
    Preset147 = Index147,
    Preset148 = Index148,
    Preset149 = Index149,
    Preset150 = Index150,
    Preset151 = Index151,
    Preset152 = Index152,
    Preset153 = Index153,
    Preset154 = Index154,
    Preset155 = Index155,
    Preset156 = Index156,
    Preset157 = Index157,
    Preset158 = Index158,
    Preset159 = Index159,
    Preset160 = Index160,
    Preset161 = Index161,
    Preset162 = Index162,
    Preset163 = Index163,
    Preset164 = Index164,
    Preset165 = Index165,
    Preset166 = Index166,
    Preset167 = Index167,
    Preset168 = Index168,
    Preset169 = Index169,
    Preset170 = Index170,
    Preset171 = Index171,
    Preset172 = Index172,
    Preset173 = Index173,
    Preset174 = Index174,
    Preset175 = Index175,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 256
}

internal enum LogicalOperator
{
    And,
    Or,
    Not,
    Xor
}

internal enum BorderEdge
{
    /// <summary>
    /// Six single bits from 1 to 32 make up AllEdges (0x3f = 63). Edge64 lies outside that mask, so
    /// it is not part of AllEdges.
    /// </summary>
    Edge8 = 8,
    Edge16 = 0x10,
    Edge32 = 0x20,
    Edge1 = 1,
    Edge2 = 2,
    Edge4 = 4,
    AllEdges = 0x3f,
    Edge64 = 0x40,
    // The callers' names, on the codes the code gives: the DXF writer (SheetRecordWriter4) writes edge 4 as the top
    // border property, 8 bottom, 1 left, 2 right, 32 diagonal-up, 16 diagonal-down (the file format's property
    // types 6, 7, 8, 9, 13, 14); SheetRegion matches a cell's 4 with the upper cell's 8 and its 1 with the left cell's 2.
    Left = Edge1,
    Right = Edge2,
    Top = Edge4,
    Bottom = Edge8,
    DiagonalDown = Edge16,
    DiagonalUp = Edge32,
    // The two edges past the six: the DXF reader (SheetRecordReader) reads the file's property 12 (inside horizontal
    // border) into 63 and 11 (inside vertical) into 64; CellFormat2.2 and CellFormat7 mark 63 with the outline flag
    // (0x10000000) and 64 with the diagonal flag (0x80000000); CellBorders keeps All in slot 6 and Diagonal in slot 7.
    All = AllEdges,
    Outline = AllEdges,
    Inside = Edge64,
    Inner = Edge64,
    Diagonal = Edge64,
    InsideHorizontal = AllEdges,
    Horizontal = AllEdges,
    InsideVertical = Edge64,
    Vertical = Edge64
}

internal enum ExtendedRecordId
{
    Record1950 = 0x79e,
    Record1951 = 0x79f,
    Record1952 = 0x7a0
}

internal interface IChartRangeRecord
{
#if MELLARIO_UNSETTLED_CHARTRANGE_ISDEFAULT // neither range record (ChartCategoryRangeRecord, ChartValueRangeRecord) holds it and no file reads it
    bool IsDefault { get; set; }
#endif
}

internal enum LayoutMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
    Mode6,
    Mode7,
    Mode8,
    Mode9,
    Mode10,
    Mode11,
    Mode12,
    Mode13,
    Mode14,
    Mode15,
    Mode16,
    Mode17,
    Mode18,
    Mode19,
    Mode20,
    Mode21,
    Mode22,
    Mode23,
    Mode24,
    Mode25,
    Mode26,
    Mode27,
    Mode28,
    Mode29,
    Mode30,
    Mode31,
    Mode32,
    Mode33,
    Mode34,
    Mode35,
    Mode36,
    Mode37,
    Mode38,
    Mode39,
    Mode40,
    Mode41,
    Mode42,
    Mode43,
    Mode44,
    Mode45,
    Mode46,
    Mode47,
    Mode48,
    Mode49,
    // the callers' other names: no number of theirs reaches a file; a fresh value after the placeholders (FillStyle's
    // mode before any preset is chosen, as GradientFill's BorderStyle5.None; ShapeStyle2's no layout)
    None = 50
}

internal enum ContrastMode
{
    // the names ContrastColorHelper.ResolveColor tests (the pie slice edge colour); no number of theirs is stored
    Transparent,
    WindowText,
    Original,
    Darker,
    MuchDarker,
    Lighter,
    MuchLighter,
    BlackOrWhite,
    AutoSubtle,
    AutoStrong,
    // PieChart's default: ResolveColor names no case for it, so it keeps the slice colour
    Normal
}

/// <summary>
/// False is 0, so default(TriState) is False, not Mixed.
/// </summary>
internal enum TriState
{
    True = 1,
    False = 0,
    Mixed = 2
}

internal enum SheetState
{
    Visible,
    Hidden,
    VeryHidden
}

/// <summary>
/// The type of a conditional-format value object (cfvo). Numbers from the code's own table (ContentTypeCatalog
/// ScaleTypeFromCode/ScaleTypeToCode: .xls cfvoType 7, 3, 2, 1, 4, 5 = Value0..Value5 = formula, max, min, number, percent,
/// percentile); autoMin and autoMax, the two types the 2010 format adds, follow in that order. The other names are the ones
/// the callers give the same types.
/// </summary>
internal enum ValueKind3
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    Formula = Kind0,
    Max = Kind1,
    Min = Kind2,
    Number = Kind3,
    Percent = Kind4,
    Percentile = Kind5,
    AutoMin = Kind6,
    AutoMax = Kind7,
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    Value4 = Kind4,
    Value5 = Kind5,
    Maximum = Max,
    HighestValue = Max,
    Highest = Max,
    Minimum = Min,
    LowestValue = Min,
    Lowest = Min,
    AutomaticMinimum = AutoMin,
    AutomaticMin = AutoMin,
    AutoMinimum = AutoMin,
    AutomaticMaximum = AutoMax,
    AutomaticMax = AutoMax,
    AutoMaximum = AutoMax,
    // the conditional-format rule types: FormulaCell.2 numbers them as its twin FormulaCell3 numbers RecordKind (the file rule type 1/2 read as 0/1, the formula builder 5..16, as RecordKind takes them); ValueConverter2.StylesContentType and RecordWriter4.3 name them
    CellIs = 0,
    CellValue = 0,
    Expression = 1,
    ColorScale = 2,
    DataBar = 3,
    IconSet = 4,
    Top10 = 5,
    UniqueValues = 6,
    DuplicateValues = 7,
    ContainsText = 8,
    NotContainsText = 9,
    BeginsWith = 10,
    EndsWith = 11,
    ContainsBlanks = 12,
    NotContainsBlanks = 13,
    ContainsErrors = 14,
    NotContainsErrors = 15,
    TimePeriod = 16,
    AboveAverage = 17,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Blank = 18,
    Boolean = 19,
    Date = 20,
    Error = 21,
    Float = 22,
    FloatOneSkip = 23,
    FloatPair = 24,
    FloatPairWithSkip = 25,
    General = 26,
    IntegerWithSkip = 27,
    Nothing = 28,
    Text = 29,
    Time = 30
}

internal enum ArrangementKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    DayMonthYear = 6,
    DayYearMonth = 7,
    MonthDayYear = 8,
    MonthYearDay = 9,
    YearDayMonth = 10,
    YearMonthDay = 11
}

internal enum StreamKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4
}

/// <summary>
/// Laid out to match a COM storage-medium record: a TYMED tag, a data handle and a release pointer.
/// The field order must not change because it is passed by reference to native code.
/// </summary>
internal struct ComStreamRef
{
    public System.Runtime.InteropServices.ComTypes.TYMED Tymed;
    public IntPtr Data;
    public IntPtr ReleaseObject;
}

// A series' format as its implementations (ChartSeries3, ChartSeries4) give it: getter methods, setters named Set...
internal partial interface SeriesBase
{
    BorderWriter Border();

    CellItem Owner();

    double Weight();

    ChartKind Kind();

    IList Items();

    void SetItems(IList value);

    IList Values();

    void SetValues(IList value);

    StepKind2 Bounds();

    bool IsEmpty();

    bool IsLocked();
}

internal enum AlignMode
{
    Mode0,
    Mode1,
    Mode2,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AtMaximum = 3,
    Auto = 4,
    Automatic = 5,
    Custom = 6,
    Fixed = 7,
    Maximum = 8,
    None = 9,
    Reversed = 10,
    TimeScale = 11,
    Value = 12
}

/// <summary>
/// Mirrors the COM STATSTG layout used for storage and stream statistics. The field order and types
/// must match the native structure, and the name is marshalled as a wide string pointer.
/// </summary>
[CLSCompliant(false)]
internal struct ComBuffer
{
    [MarshalAs(UnmanagedType.LPWStr)]
    public string Name;
    internal STGTY Type;
    public ulong Size;
    public System.Runtime.InteropServices.ComTypes.FILETIME ModifiedTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME CreatedTime;
    public System.Runtime.InteropServices.ComTypes.FILETIME AccessedTime;
    public uint Mode;
    public LOCKTYPE LocksSupported;
    public Guid ClassId;
    public uint StateBits;
    public uint Reserved;
}

internal enum OrientationType
{
    Horizontal = 1,
    Vertical = 2
}

/// <summary>
/// The GUID is that of the COM IDataObject interface, so the vtable order of these methods must
/// match it exactly. Reordering them would call the wrong native slot.
/// </summary>
[ComImport, Guid("0000010e-0000-0000-C000-000000000046"),
InterfaceType(ComInterfaceType.InterfaceIsIUnknown), CLSCompliant(false)]
internal interface IRootStorage
{
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetData(ref ClipboardData2 format, ref ComStreamRef medium);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetDataHere(ref ClipboardData2 format, ref ComStreamRef medium);
    /// <summary>
    /// PreserveSig makes each method return the raw HRESULT instead of throwing, so callers must
    /// check the result themselves.
    /// </summary>
    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint QueryGetData(ref ClipboardData2 format);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint GetCanonicalFormatEtc(ref ClipboardData2 format, ref ClipboardData2 canonicalFormat);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint SetData(ref ClipboardData2 format, ref ComStreamRef medium, int release);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumFormatEtc(uint direction, ref IEntryCollection enumerator);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint DAdvise(ref ClipboardData2 format, uint advise, IntPtr sink, ref uint connection);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint DUnadvise(uint connection);

    [MethodImpl(MethodImplOptions.PreserveSig)]
    uint EnumDAdvise(ref IntPtr enumerator);
}

internal enum RecordKind
{
    Record0,
    Record1,
    Record2,
    Record3,
    Record4,
    Record5,
    Record6,
    Record7,
    Record8,
    Record9,
    Record10,
    Record11,
    Record12,
    Record13,
    Record14,
    Record15,
    Record16,
    Record17,
    // The callers' names; the enum holds several lists, numbers are distinct only within one.
    // EnumTextConverter2.ParseRecordKind/FormatRecordKind: Kind n = Record n (18 entries).
    Kind0 = Record0,
    Kind1 = Record1,
    Kind2 = Record2,
    Kind3 = Record3,
    Kind4 = Record4,
    Kind5 = Record5,
    Kind6 = Record6,
    Kind7 = Record7,
    Kind8 = Record8,
    Kind9 = Record9,
    Kind10 = Record10,
    Kind11 = Record11,
    Kind12 = Record12,
    Kind13 = Record13,
    Kind14 = Record14,
    Kind15 = Record15,
    Kind16 = Record16,
    Kind17 = Record17,
    // Conditional-format rule types, in the order of FunPart2's writer switch, as FormulaCell3 numbers them
    // ((RecordKind)0/1 for the file's rule type 1/2, 2..4 the colour scale/data bar/icon set, 5..16 its formula
    // builder) and ParseRecordKind's 18 names. Formula = the file's rule type 2 (RecordParser4.ReadRecordBody).
    CellValue = Record0,
    Expression = Record1,
    ColorScale = Record2,
    DataBar = Record3,
    IconSet = Record4,
    TopBottom = Record5,
    UniqueValues = Record6,
    DuplicateValues = Record7,
    ContainsText = Record8,
    NotContainsText = Record9,
    BeginsWith = Record10,
    EndsWith = Record11,
    ContainsBlanks = Record12,
    NotContainsBlanks = Record13,
    ContainsErrors = Record14,
    NotContainsErrors = Record15,
    TimePeriod = Record16,
    AboveAverage = Record17,
    ContainsNoBlanks = NotContainsBlanks,
    ContainsNoErrors = NotContainsErrors,
    Formula = Expression,
    // Drawing objects: the object types of the .xls Cmo record (MS-XLS FtCmo ot), as the code casts them
    // (ContainerNode = group 0, ContentNode = note 25, CellTokenMapper.ShouldSkipRecord's form controls 7..20).
    Group = 0,
    Line = 1,
    Rectangle = 2,
    Oval = 3,
    Arc = 4,
    Chart = 5,
    Text = 6,
    Button = 7,
    Picture = 8,
    Polygon = 9,
    CheckBox = 11,
    OptionButton = 12,
    Label = 14,
    Spinner = 16,
    ScrollBar = 17,
    ListBox = 18,
    GroupBox = 19,
    ComboBox = 20,
    Comment = 25,
    OfficeArt = 30,
    TextBox = Text,
    const_19 = GroupBox,
    // A drawing class's kind (its constructor, and the ShapeRenderer4.2 case that casts to it).
    PageSetup = Line,
    Range = Rectangle,
    Page = Text,
    Table = Button,
    Protection = CheckBox,
    ObjectProtection = CheckBox,
    TableRegion = Button,
    SheetGroup = GroupBox,
    ExportableGroup = Label,
    ContentNode = Comment,
    Element = ComboBox,
    // CellStyle9's names, by the shape type each sets (MS-ODRAW MSOSPT: 0, line 20, rectangle 1, ellipse 3, arc 19,
    // text box 202, picture frame 75) and the class HasContent casts to.
    Normal = Group,
    MacroSheet = Line,
    ChartSheet = Rectangle,
    BasicMacroSheet = Oval,
    MarcoSheet_A = Arc,
    ArcSheet = Text,
    XdcSheet = Picture,
    PictureSheet = OfficeArt,
    Value1 = Record1,
    Value8 = Record8,
    // Nothing fixes these and no number of theirs reaches a file: fresh values.
    None = 100,
    Unknown = 101,
    Both = 102,
    Shape = 103,
    Image = 105,
    Drawing = 106,
    Metafile = 107,
    Bitmap = 108,
    OleObject = 109,
    Connector = 110,
    Texture = 111,
    Background = 112,
    Gradient = 113,
    LinearGradient = 114,
    PathGradient = 115,
    PictureFill = 116,
    Area = 117,
    Pie = 118,
    Doughnut = 119,
    Radar = 120,
    Scatter = 121,
    Bubble = 122,
    Surface = 123,
    Stock = 124,
    MarcoSheet_B = 125,
    ProcSheet = 126,
    OpenWorksheet = 127,
    XlpSheet = 128,
    BiffSheet = 129,
    BiffSheet_2 = 130,
    XlfSheet = 131,
    XliSheet = 132,
    XlbSheet = 133,
    DialogSheet = 134,
    EditorSheet = 135,
    Sheet_G = 136,
    Sheet_X = 137,
    Internal = 138,
    External = 139,
    Local = 140,
    Self = 141,
    SelfReference = 142,
    AddIn = 143,
    Dde = 144,
    Ole = 145,
    SharedFormula = 146,
    Number = 147,
    Boolean = 148,
    Error = 149,
    Layout = 150,
    Comparison = 151,
    Options = 152,
    Series = 153,
    Source = 154,
    Rules = 155
}

internal interface ItemList2
{
    IValueHolder this[int index] { get; }

    int Count { get; }

    IValueHolder Find(object key);

    void Add(params object[] items);
}

internal enum Anchor
{
    Start,
    Middle,
    End,
    // arrow head width ([MS-ODRAW] line end arrow width: 0 narrow, 1 medium, 2 wide)
    Narrow = 0,
    Medium = 1,
    Wide = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 3,
    Top = 4
}

// Copy target of a PropertyBag (CopyOptions), held in memory only: None unless a caller names one.
internal enum CopyFlag
{
    None,
    Shapes,
    Range,
    Move,
    Flag4,
    Flag5,
    KeepReferences = Move
}

internal enum DataValidationType
{
    AnyValue,
    WholeNumber,
    Decimal,
    List,
    Date,
    Time,
    TextLength,
    Custom,
    // pivot field grouping (the callers' group-by names), on the codes SheetRecordWriter.CollectGroupedItems tests (1 seconds, 2 minutes, 3 hours,
    // 4 days, 5 months, 6 quarters, 7 years) and [MS-XLS] SXRng iByType (0 numeric range)
    Range = 0,
    RangeOfValues = Range,
    Number = Range,
    Numbers = Range,
    Seconds = 1,
    Minutes = 2,
    Hours = 3,
    Days = 4,
    Months = 5,
    Quarters = 6,
    Years = 7
}

internal interface INamedRecord
{
    string Name { get; }
}

internal interface IPageSetupTarget
{
    string Name();

    string Label();

    string Caption();

    string Description();

    string Prefix();

    string Suffix();

    string Code();

    string Key();
}

internal enum ChartKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Kind0,
    Value1 = Kind1,
    Value2 = Kind2,
    Value3 = Kind3,
    // ValueConverter2.StylesContentType ParseChartType/ToCode map codes 4 to 7 to Value4 to Value7; AxisScaleSolver.ReadRecordTable sets (ChartKind)2 where its twin ArrayConstantReader.SerializeTable sets Standard; the error-bar tests that LabelLayout.LayoutLabels/.InsertByX/.LayoutBarSegments/.LayoutRows write as != (ChartKind)2 are written != None/Hidden/Horizontal/Value in the other chart layouts
    Value4 = 4,
    Value5 = 5,
    Value6 = 6,
    Value7 = 7,
    Standard = 2,
    None = 2,
    Hidden = 2,
    Horizontal = 2,
    Value = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Both = 8,
    Line = 9,
    Minus = 10,
    Plus = 11
}

/// <summary>
/// The Description attribute holds each operator's symbol, which callers can read by reflection;
/// changing a string changes the symbol they see.
/// </summary>
internal enum OptionKind
{
    [Description(">")]
    GreaterThan,
    [Description(">=")]
    GreaterOrEqual,
    [Description("<")]
    LessThan,
    [Description("<=")]
    LessOrEqual,
    [Description("=")]
    Equal,
    [Description("!=")]
    NotEqual
}

internal enum ColorValue
{
    Value0,
    Value1,
    Value2,
    Value3,
    // the cap of a line with none given: EnumTextConverter2.ClassifySearch(null) reads no text as Value3
    Default = Value3
}

internal enum FillMode2 : byte
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
    // a shape path's fill mode (PathGeometry), in the DrawingML order: none, norm, lighten, lightenLess, darken, darkenLess
    None = Mode0,
    Normal = Mode1,
    DarkenLess = Mode5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    donut = 6,
    flowChart = 7,
    segments = 8
}

internal enum PresetKind
{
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
    Code20 = 20,
    Code16 = 0x10,
    Code19 = 0x13,
    Code17 = 0x11,
    Code22 = 0x16,
    Code23 = 0x17,
    Code24 = 0x18
}

/// <summary>
/// All is 0xffff, which covers bits 0 through 15, a superset of the thirteen bits defined below.
/// </summary>
internal enum ChangeFlag : uint
{
    All = 0xffff,
    Bit0 = 1,
    Bit1 = 2,
    Bit2 = 4,
    Bit3 = 8,
    Bit4 = 0x10,
    Bit5 = 0x20,
    Bit6 = 0x40,
    Bit7 = 0x80,
    Bit8 = 0x100,
    Bit9 = 0x200,
    Bit10 = 0x400,
    Bit11 = 0x800,
    Bit12 = 0x1000,
    // the callers' names: nothing numbers them and no number of theirs reaches a file; they take the free single bits Bit0 to Bit11
    // (so All still covers them) in the order CellStyle8's merge tests them, Width last
    Border = Bit0,
    Indentation = Bit1,
    Italic = Bit2,
    Bold = Bit3,
    Font = Bit4,
    Wrapped = Bit5,
    Shrink = Bit6,
    Merged = Bit7,
    Value = Bit8,
    WidthUnits = Bit9,
    Name = Bit10,
    Width = Bit11
}

#if MELLARIO_ITEMRECORD_FILLINFO // named only by the out ItemRecord.cs
internal enum FillInfo
{
    Info0,
    Info1,
    Info2
}
#endif

internal enum BorderKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    Kind5,
    Kind6,
    Kind7,
    Kind8,
    Kind9,
    Kind10,
    Kind11,
    Kind12,
    Kind13,
    Kind14,
    Kind15,
    Kind16,
    Kind17,
    Kind18,
    Kind19,
    Kind20,
    Kind21,
    // the callers' numbered names alias the placeholders of the same number
    Border0 = Kind0,
    Border1 = Kind1,
    Border2 = Kind2,
    Border3 = Kind3,
    Border4 = Kind4,
    Border5 = Kind5,
    Border6 = Kind6,
    Border7 = Kind7,
    Border8 = Kind8,
    Border9 = Kind9,
    Border10 = Kind10,
    Border11 = Kind11,
    Border12 = Kind12,
    Border13 = Kind13,
    Border14 = Kind14,
    Border15 = Kind15,
    Border16 = Kind16,
    Border17 = Kind17,
    Border18 = Kind18,
    Border19 = Kind19,
    Border20 = Kind20,
    // the data-validation error styles: RecordParser.3 reads them from the DV record bits (MS-XLS DV errStyle 0 stop, 1 warning, 2 information)
    Stop = 0,
    Warning = 1,
    Information = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 22,
    Default = 23,
    None = 24
}

internal enum LayoutMode2
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4,
    Mode5,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    Value3 = Mode3,
    Value4 = Mode4,
    Value5 = Mode5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 6,
    Center = 7,
    Corner = 8,
    Default = 9,
    Floating = 10,
    Left = 11,
    NotDocked = 12,
    Right = 13,
    Top = 14
}

internal enum DashStyleKind
{
    Solid,
    Dash,
    Dot,
    DashDot,
    DashDotDot,
    LongDash,
    LongDashDot,
    LongDashDotDot,
    // the callers' other names (GraphicsHelper.CreatePen, ShapeConverter.Map, as its twin ChartPainter3.CreatePen): the
    // style is held in memory only (ShapeStyle3), no file numbers it, so fresh values after the others
    SquareDot,
    RoundDot
}

/// <summary>
/// Values are explicit and non-contiguous, ending with 255, so new members must not rely on
/// implicit numbering.
/// </summary>
internal enum FileFormat2
{
    Format0,
    Format1,
    Format6 = 6,
    Format11 = 11,
    Format12 = 12,
    Format13 = 13,
    Format14 = 14,
    Format5 = 5,
    Format15 = 15,
    Format16 = 0x10,
    Format255 = 0xff,
    // The callers' names, where the twin detectors SpreadsheetUtilities.DetectFileFormat (numbers) and
    // FormatDetector.DetectFormat (names) pair them: a compound (OLE) file, a zip package and its
    // binary-workbook extensions, and the two byte-order-mark kinds. Workbook2 and XlsWorkbook.SaveChartAsImage/.BuildIndexMap give
    // the other names of the first two (XlsWorkbook saves Version97to2003 as Xls, otherwise Xlsx).
    Xls = Format5,
    Excel97 = Format5,
    Version97to2003 = Format5,
    Xlsx = Format6,
    Version2010 = Format6,
    Xlsb = Format14,
    Csv = Format15,
    Html = Format12,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 256,
    Ods = 257,
    Unknown = 258,
    Xlsm = 259,
    Xml = 260
}

[Flags]
internal enum EditFlags
{
    None = 0,
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8
}

/// <summary>
/// Serializable is declared, but the class adds no serialization constructor.
/// </summary>
[Serializable]
internal class XmlFormatException : ApplicationException
{
    private const string DefaultMessage = "Error occured when parse.";

    public XmlFormatException(string message)
        : base(message)
    {
    }

    // The part of the document being read and what is wrong with it (the XML spreadsheet readers).
    public XmlFormatException(string part, string message)
        : base(DefaultMessage + " " + part + ": " + message)
    {
    }
}

internal enum AxisKind
{
    Primary = 1,
    Secondary = 2,
    // the callers' numbered names alias the placeholders of the same number
    Value1 = 1,
    Value2 = 2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    _3dFormulaOnly = 3,
    Category = 4,
    Col = 5,
    Horizontal = 6,
    Row = 7,
    Series = 8,
    Vertical = 9
}
