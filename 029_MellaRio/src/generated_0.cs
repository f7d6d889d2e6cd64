using System;
using System.Drawing;

/// <summary>
/// Page-setup accessors. SpecialName marks each method as accessor-like for tools that honor the
/// flag. C# still calls them as plain methods, so BlackAndWhite() and BlackAndWhite(bool) are
/// ordinary overloads, one to read and one to write.
/// </summary>
internal partial interface CellWriter2 : IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    bool BlackAndWhite();

    [System.Runtime.CompilerServices.SpecialName]
    void BlackAndWhite(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    double Zoom();

    [System.Runtime.CompilerServices.SpecialName]
    bool FitToPage();

    [System.Runtime.CompilerServices.SpecialName]
    bool ShowGridlines();

    [System.Runtime.CompilerServices.SpecialName]
    BorderWriter Header();

    [System.Runtime.CompilerServices.SpecialName]
    BorderWriter Footer();

    [System.Runtime.CompilerServices.SpecialName]
    double TopMargin();

    [System.Runtime.CompilerServices.SpecialName]
    ValueRange PaperSize();

    [System.Runtime.CompilerServices.SpecialName]
    double LeftMargin();

    [System.Runtime.CompilerServices.SpecialName]
    PaneKind PrintRange();

    [System.Runtime.CompilerServices.SpecialName]
    double RightMargin();

    [System.Runtime.CompilerServices.SpecialName]
    ValueRange PaperSource();

    [System.Runtime.CompilerServices.SpecialName]
    double BottomMargin();

    [System.Runtime.CompilerServices.SpecialName]
    Alignment6 Scaling();

    [System.Runtime.CompilerServices.SpecialName]
    IDisplayItem Printer();

    [System.Runtime.CompilerServices.SpecialName]
    int Copies();

    [System.Runtime.CompilerServices.SpecialName]
    bool CenterHorizontally();

    [System.Runtime.CompilerServices.SpecialName]
    int FirstPageNumber();

    [System.Runtime.CompilerServices.SpecialName]
    bool PrintComments();

    [System.Runtime.CompilerServices.SpecialName]
    void CenterVertically(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    bool CenterVertically();

    [System.Runtime.CompilerServices.SpecialName]
    void ZoomEnabled(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    bool PrintGridlines();

    [System.Runtime.CompilerServices.SpecialName]
    void FitToPageEnabled(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    bool DraftQuality();

    [System.Runtime.CompilerServices.SpecialName]
    void ShowGridlinesEnabled(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    IDocumentReader PageBreaks();

    [System.Runtime.CompilerServices.SpecialName]
    string HeaderText();
}

/// <summary>
/// Each value is a single bit, so members combine with |, for example Flag1 | Flag8 = 9. There is
/// no Flags attribute, so ToString prints 9 rather than member names, and 0 has no name.
/// </summary>
internal enum ViewFlags
{
    Flag1 = 1,
    Flag2 = 2,
    Flag4 = 4,
    Flag8 = 8,
    Flag16 = 16,
    Flag32 = 32
}

/// <summary>
/// Value is typed object, so value types are boxed on set and must be unboxed to their exact type
/// on get.
/// </summary>
internal interface IValueHolder2
{
    object Value { get; set; }
}

internal enum ResultKind2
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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 4,
    Backward = 5,
    Downward = 6,
    Forward = 7,
    Horizontal = 8,
    HorizontalReversed = 9,
    Upward = 10,
    Vertical = 11,
    VerticalReversed = 12
}

// Error-bar value types in the order of ECMA-376 ST_ErrValType (cust, fixedVal, percentage, stdDev, stdErr);
// the renderers' own casts (StepKind2)0/1/2 read as custom, fixed value and percentage.
internal enum StepKind2
{
    Custom,
    FixedValue,
    Percentage,
    StandardDeviation,
    StandardError,
    Fixed = FixedValue,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = 0,
    Value1 = 1,
    Value2 = 2,
    Value3 = 3,
    Value4 = 4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    InHorizontalCenter = 5,
    InVerticalCenter = 6,
    Normal = 7,
    Percent = 8,
    Step = 9
}

[CLSCompliant(false)]
internal interface IFormulaRenderer : ExternalReferencePtg
{
    string RenderFormula(MellaRio.Core.Spreadsheet.FormulaUtil formulaUtil, int firstIndex, int secondIndex, bool flag);
}

[CLSCompliant(false)]
internal interface ISizeSetter
{
    [System.Runtime.CompilerServices.SpecialName]
    void SetSize(int size);

    // The cell range of an ARRAY / SHRFMLA record, as ArrayFormulaRecord reads and writes it through this interface.
    int GetFirstRow();
    void SetFirstRow(int value);
    int GetLastRow();
    void SetLastRow(int value);
    int GetFirstColumn();
    void SetFirstColumn(int value);
    int GetLastColumn();
    void SetLastColumn(int value);
    // The record's formula tokens (FormulaUtil.ToFormulaString).
    MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] Tokens();
}

/// <summary>
/// Flag0 to Flag4 take 0 through 4 in sequence and Flag8 is set to 8, which leaves 5 to 7 unnamed.
/// Values overlap bitwise (Flag3 is 3, the same as Flag1 | Flag2), so these do not act as
/// independent bits.
/// </summary>
internal enum CellFlags3
{
    Flag0,
    Flag1,
    Flag2,
    Flag3,
    Flag4,
    Flag8 = 8,
    // The picture fill's mode under the names FillFormat3.Crop() (None), the ODS fill reader SheetXmlReader4.LoadFill
    // (Texture) and SpreadsheetXmlWriter.WriteDrawing (Image) give it; nothing fixes their values (fresh).
    None = 16,
    Texture = 17,
    Image = 18
}

internal enum ItemStyle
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
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Style0,
    Value1 = Style1,
    Value2 = Style2,
    Value3 = Style3,
    Value4 = Style4,
    Value5 = Style5,
    Value6 = Style6,
    Value7 = Style7,
    Value8 = Style8,
    Value9 = Style9,
    Value10 = Style10,
    Value11 = Style11,
    Value12 = Style12,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    DarkGray = 13,
    Dash = 14,
    DashDot = 15,
    DashDotDot = 16,
    Default = 17,
    Dot = 18,
    LightGray = 19,
    LongDash = 20,
    LongDashDot = 21,
    LongDashDotDot = 22,
    MediumGray = 23,
    None = 24,
    RoundDot = 25,
    Solid = 26,
    SquareDot = 27
}

internal enum ShapeKind6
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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AccentCallout3 = 16,
    Arc = 17,
    BentArrow = 18,
    BlockArc = 19,
    BorderCallout2 = 20,
    BracePair = 21,
    Callout = 22,
    Callout2 = 23,
    ClientData = 24,
    CurvedConnector3 = 25,
    CurvedLeftArrow = 26,
    Empty = 27,
    Extrusion = 28,
    Fill = 29,
    Formulas = 30,
    Handles = 31,
    ImageData = 32,
    Lock = 33,
    Path = 34,
    RightTriangle = 35,
    Shadow = 36,
    Skew = 37,
    Stroke = 38,
    Text = 39,
    TextBox = 40,
    Textbox = 41,
    TextPath = 42
}

internal enum AlignmentMode4
{
    Mode0,
    Mode1,
    Mode2,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 3,
    Medium = 4,
    Narrow = 5
}

/// <summary>
/// Declared as IUnknown-based, so member order fixes each method's vtable slot. Reordering,
/// inserting or removing a member sends calls to the wrong native method. The Guid selects the
/// native interface for QueryInterface and must stay as given.
/// </summary>
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.Guid("0000000d-0000-0000-C000-000000000046")]
[CLSCompliant(false)]
internal interface IEnumUnknown
{
    /// <summary>
    /// Under the COM enumerator pattern, fetched can come back lower than count when the sequence
    /// runs out, so callers should read fetched rather than assume count items arrived.
    /// </summary>
    int Next(uint count, ref ComBuffer item, ref uint fetched);

    int Skip(uint count);

    int Reset();

    int Clone(ref IEnumUnknown clone);
}

internal enum FillMode3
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
    // cell value kinds: ProjectWriter picks the cell record by number and Worksheet2 parses kind 4 as a formula:
    // 0 bool record (Boolean), 1 error-code record (Error), 2/3/8 one number writer (Integer, Number, DateTime; the code
    // does not order these three), 4/5 the formula writer (Formula; ArrayFormula, Cell.CompareResult's other formula kind),
    // 6 string-index record (String), 7 blank record (Blank)
    Boolean = Mode0,
    Error = Mode1,
    Integer = Mode2,
    Number = Mode3,
    DateTime = Mode8,
    Formula = Mode4,
    ArrayFormula = Mode5,
    String = Mode6,
    Blank = Mode7,
    // Allocator.FindMatchingCell's double-valued kind: the one Cell.ValueKind2 names Number for a double
    Double = Mode3,
    // the same cell kinds under the names CellRangeCollection/Allocator.CollectCells/FormulaEvaluator7.ApplyTextCase give them (a missing value, a text value)
    Empty = Mode7,
    Text = Mode6,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Fill = 9,
    Gradient = 10,
    Hatch = 11,
    Justify = 12,
    Resource = 13,
    RichText = 14,
    Texture = 15
}

internal enum BorderStyle5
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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 25,
    Fifth = 26,
    First = 27,
    Fourth = 28,
    None = 29,
    Second = 30,
    Third = 31
}

internal enum LinkMode
{
    Mode0,
    Mode1,
    // the callers' other names (a data bar's fill type: DataBarFormat, GradientShapeBuilder, SheetXmlWriter9's x14 data bar
    // writer): no number of theirs reaches a file; fresh values after the placeholders
    None = 2,
    Gradient = 3,
    Solid = 4
}

internal enum RowLayout2
{
    Layout0,
    Layout1,
    Layout2,
    Layout3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Layout0,
    Value1 = Layout1,
    Value2 = Layout2,
    Value3 = Layout3,
    // the tick marks: SpreadsheetRecordReader.ReadRecord switches the Tick record's bytes 0-3 to None, Inside, Outside, Cross and MellaRio.2
    // writes them back (MS-XLS Tick tktMajor/tktMinor: 0 none, 1 inside, 2 outside, 3 cross)
    None = 0,
    Inside = 1,
    Outside = 2,
    Cross = 3,
    // the tick-mark text converters' names (EnumTextConverter2.ColorToArgbHex, CellTokenMapper.ParseHexColor) in the order of the DrawingML reader's
    // none, inside, outside, cross (ChartAxisReader); the axis default outside/none (ResolveFormat, CellProperties)
    Compact = None,
    Custom = Cross,
    Outline = Inside,
    Tabular = Outside,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Medium = 6,
    Thin = 9
}

/// <summary>
/// GetItem returns object, so callers cast the result to the type they expect.
/// </summary>
internal interface IWorkbookView
{
    [System.Runtime.CompilerServices.SpecialName]
    int Index();

    [System.Runtime.CompilerServices.SpecialName]
    int Count();

    object GetItem(int first, int second);

    void Refresh();

    bool Validate();

    [System.Runtime.CompilerServices.SpecialName]
    object Parent();

    [System.Runtime.CompilerServices.SpecialName]
    int Left();

    [System.Runtime.CompilerServices.SpecialName]
    int Top();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();
}

internal enum PatternKind2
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
    Kind22,
    Kind23,
    Kind24,
    Kind25,
    Kind26,
    Kind27,
    Kind28,
    Kind29,
    Kind30,
    Kind31,
    Kind32,
    Kind33,
    Kind34,
    Kind35,
    Kind36,
    Kind37,
    Kind38,
    Kind39,
    Kind40,
    Kind41,
    Kind42,
    Kind43,
    Kind44,
    Kind45,
    Kind46,
    Kind47,
    Kind48,
    Kind49,
    Kind50,
    Kind51,
    Kind52,
    Kind53,
    Kind54,
    Kind55,
    Kind56,
    Kind57,
    Kind58,
    Kind59,
    Kind60,
    Kind61,
    Kind62,
    Kind63,
    Kind64,
    Kind65,
    Kind66,
    Kind67,
    Kind68,
    Kind69,
    Kind70,
    Kind71,
    Kind72,
    // the callers' numbered names: ValueN/PatternN = KindN (Formatter.ToColorCode maps FunctionId.ValueN to ValueN, 0-72; ArrayConstantReader.SerializeTable and AxisScaleSolver.ReadRecordTable are one routine, PatternN where the other casts N)
    Pattern0 = Kind0,
    Pattern1 = Kind1,
    Pattern2 = Kind2,
    Pattern4 = Kind4,
    Pattern5 = Kind5,
    Pattern6 = Kind6,
    Pattern7 = Kind7,
    Pattern8 = Kind8,
    Pattern10 = Kind10,
    Pattern11 = Kind11,
    Pattern12 = Kind12,
    Pattern13 = Kind13,
    Pattern14 = Kind14,
    Pattern15 = Kind15,
    Pattern16 = Kind16,
    Pattern19 = Kind19,
    Pattern20 = Kind20,
    Pattern22 = Kind22,
    Pattern23 = Kind23,
    Pattern25 = Kind25,
    Pattern26 = Kind26,
    Pattern29 = Kind29,
    Pattern30 = Kind30,
    Pattern32 = Kind32,
    Pattern33 = Kind33,
    Pattern35 = Kind35,
    Pattern36 = Kind36,
    Pattern37 = Kind37,
    Pattern38 = Kind38,
    Pattern39 = Kind39,
    Pattern40 = Kind40,
    Pattern41 = Kind41,
    Pattern42 = Kind42,
    Pattern44 = Kind44,
    Pattern45 = Kind45,
    Pattern46 = Kind46,
    Pattern47 = Kind47,
    Pattern48 = Kind48,
    Pattern49 = Kind49,
    Pattern51 = Kind51,
    Pattern52 = Kind52,
    Pattern54 = Kind54,
    Pattern55 = Kind55,
    Pattern57 = Kind57,
    Pattern58 = Kind58,
    Pattern59 = Kind59,
    Pattern60 = Kind60,
    Pattern61 = Kind61,
    Pattern62 = Kind62,
    Pattern63 = Kind63,
    Pattern64 = Kind64,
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
    Value10 = Kind10,
    Value11 = Kind11,
    Value12 = Kind12,
    Value13 = Kind13,
    Value14 = Kind14,
    Value15 = Kind15,
    Value16 = Kind16,
    Value17 = Kind17,
    Value18 = Kind18,
    Value19 = Kind19,
    Value20 = Kind20,
    Value21 = Kind21,
    Value22 = Kind22,
    Value23 = Kind23,
    Value24 = Kind24,
    Value25 = Kind25,
    Value26 = Kind26,
    Value27 = Kind27,
    Value28 = Kind28,
    Value29 = Kind29,
    Value30 = Kind30,
    Value31 = Kind31,
    Value32 = Kind32,
    Value33 = Kind33,
    Value34 = Kind34,
    Value35 = Kind35,
    Value36 = Kind36,
    Value37 = Kind37,
    Value38 = Kind38,
    Value39 = Kind39,
    Value40 = Kind40,
    Value41 = Kind41,
    Value42 = Kind42,
    Value43 = Kind43,
    Value44 = Kind44,
    Value45 = Kind45,
    Value46 = Kind46,
    Value47 = Kind47,
    Value48 = Kind48,
    Value49 = Kind49,
    Value50 = Kind50,
    Value51 = Kind51,
    Value52 = Kind52,
    Value53 = Kind53,
    Value54 = Kind54,
    Value55 = Kind55,
    Value56 = Kind56,
    Value57 = Kind57,
    Value58 = Kind58,
    Value59 = Kind59,
    Value60 = Kind60,
    Value61 = Kind61,
    Value62 = Kind62,
    Value63 = Kind63,
    Value64 = Kind64,
    Value65 = Kind65,
    Value66 = Kind66,
    Value67 = Kind67,
    Value68 = Kind68,
    Value69 = Kind69,
    Value70 = Kind70,
    Value71 = Kind71,
    Value72 = Kind72,
    // chart types: AxisScaleSolver.RenderLayout RenderLayout names the kinds its twin ArrayConstantReader.PaintLayout tests by number, in the same order (secondary placeholder Kind14/Line, the 12/60 axis test, the layout chain)
    Column = Kind0,
    ColumnStacked = Kind1,
    ColumnStacked100 = Kind2,
    Bar = Kind6,
    BarStacked = Kind7,
    BarStacked100 = Kind8,
    Scatter = Kind12,
    ScatterLine = Kind13,
    Line = Kind14,
    LineStacked = Kind15,
    LineStacked100 = Kind16,
    Doughnut = Kind35,
    DoughnutExploded = Kind36,
    Area = Kind37,
    AreaStacked = Kind38,
    AreaStacked100 = Kind39,
    Area3D = Kind40,
    AreaStacked3D = Kind41,
    AreaStacked100_3D = Kind42,
    Pie = Kind44,
    Bubble = Kind60,
    // AxisScaleSolver.ArrangeLayout and ArrayConstantReader.ArrangeLayout are one routine: its secondary placeholder (Default; Line there, Kind14 in ArrayConstantReader.PaintLayout) and its BarStacked tests (StackedBar there)
    Default = Kind14,
    StackedBar = Kind7,
    // AxisScaleSolver.EdgeMargin IsNavigationKey is the twin of ArrayConstantReader IsFrameKind (the rotated-axis kinds 6-11, 24-26, 31-33, 53-55), taken in the order written
    MoveLeft = Kind6,
    MoveRight = Kind7,
    MoveUp = Kind8,
    MoveDown = Kind9,
    MoveHome = Kind10,
    MoveEnd = Kind11,
    PageUp = Kind24,
    PageDown = Kind25,
    PageLeft = Kind26,
    PageRight = Kind31,
    DocumentStart = Kind32,
    DocumentEnd = Kind33,
    NextField = Kind53,
    PreviousField = Kind54,
    NextSheet = Kind55,
    // error codes (MS-XLS BErr)
    ErrorNull = 0x00,
    ErrorDivision = 0x07,
    ErrorValue = 0x0F,
    ErrorReference = 0x17,
    ErrorName = 0x1D,
    ErrorNumber = 0x24,
    // names the code gives no number and no file stores: fresh values after the placeholders
    Absolute = 73,
    AbsolutePercent = 74,
    All = 75,
    Area100PercentStacked = 76,
    AreaPercentStacked = 77,
    Bar100PercentStacked = 78,
    Bar3DClustered = 79,
    Bar3DStacked = 80,
    Bar3DStacked100 = 81,
    BarClustered = 82,
    BarOfPie = 83,
    BarPercentStacked = 84,
    Bubble3D = 85,
    Center = 86,
    Child = 87,
    Column100PercentStacked = 88,
    Column3D = 89,
    Column3DClustered = 90,
    Column3DStacked = 91,
    Column3DStacked100 = 92,
    column_header = 93,
    column_header_quaternary = 94,
    column_header_secondary = 95,
    column_header_tertiary = 96,
    column_headers_totals = 97,
    column_headers_totals_secondary = 98,
    column_headers_totals_tertiary = 99,
    ColumnClustered = 100,
    ColumnPercentStacked = 101,
    Cone = 102,
    Cone3D = 103,
    ConeBarClustered = 104,
    ConeBarStacked = 105,
    ConeBarStacked100 = 106,
    ConeClustered = 107,
    ConeStacked = 108,
    ConeStacked100 = 109,
    Cylinder = 110,
    Cylinder3D = 111,
    CylinderBarClustered = 112,
    CylinderBarStacked = 113,
    CylinderBarStacked100 = 114,
    CylinderClustered = 115,
    CylinderStacked = 116,
    CylinderStacked100 = 117,
    ExplodedPie = 118,
    Filled = 119,
    First = 120,
    Histogram = 121,
    Line100PercentStacked = 122,
    Line3D = 123,
    LineFullStacked = 124,
    LineMarkers = 125,
    LineMarkers100PercentStacked = 126,
    LineMarkersStacked = 127,
    LineMarkersStacked100 = 128,
    LinePercentStacked = 129,
    LineSmooth = 130,
    LineSmoothMarkers = 131,
    Mesh = 132,
    MultiPie = 133,
    MultiSeries = 134,
    NameX = 135,
    Outline = 136,
    OutlineMarkers = 137,
    Pareto = 138,
    PercentStacked = 139,
    PercentStacked3D = 140,
    PercentStackedBar = 141,
    PercentStackedColumn = 142,
    PercentStackedLine = 143,
    PercentStackedLineMarkers = 144,
    Pie3D = 145,
    Pie3DExploded = 146,
    PieExploded = 147,
    PieOfPie = 148,
    Pyramid = 149,
    Pyramid3D = 150,
    PyramidFull = 151,
    PyramidStacked = 152,
    Radar = 153,
    RadarFilled = 154,
    RadarMarkers = 155,
    Ref3D = 156,
    Ring = 157,
    RingSplit = 158,
    row_header = 159,
    ScatterLineMarkers = 160,
    ScatterLines = 161,
    ScatterMarker = 162,
    ScatterMarkers = 163,
    ScatterSmooth = 164,
    ScatterSmoothMarkers = 165,
    Solid = 166,
    Spider = 167,
    SpiderFilled = 168,
    SpiderMarked = 169,
    Stacked = 170,
    StackedBar100 = 171,
    StackedColumn = 172,
    StackedColumn100 = 173,
    StackedPercent = 174,
    Standard = 175,
    Stock = 176,
    StockVolume = 177,
    Surface = 178,
    TopLeft = 179
}

internal enum DataType2
{
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Type0,
    Value1 = Type1,
    Value2 = Type2,
    Value3 = Type3,
    Value4 = Type4,
    Value5 = Type5,
    // how many values a piece holds: PieceCollection tests by number (0 three, 1 four, 2 five, 3 two, 4 six, 5 one) what its twin SheetXmlWriter3.3 names
    Triple = Type0,
    Quad = Type1,
    Quint = Type2,
    Pair = Type3,
    Full = Type4,
    Single = Type5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Blank = 6,
    Boolean = 7,
    Date = 8,
    Error = 9,
    Exponential = 10,
    Linear = 11,
    Logarithmic = 12,
    MovingAverage = 13,
    Number = 14,
    Polynomial = 15,
    Power = 16,
    Text = 17
}

internal enum PrintScale
{
    Scale0,
    Scale1,
    Scale2,
    Scale3,
    Scale4,
    Scale5,
    Scale6,
    Scale7,
    Scale8,
    Scale9,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    AutoLight = 10,
    AutoMedium = 11,
    Contrast = 12,
    DarkerLight = 13,
    DarkerMedium = 14,
    LighterLight = 15,
    LighterMedium = 16,
    None = 17,
    Original = 18,
    WindowText = 19
}

internal enum ZoomLevel2
{
    Level0,
    Level1,
    Level2,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Level0,
    Value1 = Level1,
    Value2 = Level2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bottom = 3,
    High = 4,
    Low = 5,
    Medium = 6,
    Middle = 7,
    Top = 8
}

internal enum TextAlign
{
    // (TextAlign)0 is what the layout code sets on the gridlines of a hidden axis, as LogarithmicAxis sets TextAlign.None.
    None,
    Align1,
    Align2,
    Align3,
    Align4,
    Align5,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = None,
    Value1 = Align1,
    Value2 = Align2,
    Value3 = Align3,
    // LayoutNode and ChartSeriesGroup set Left where their twin ChartSeries2 sets Value0 (the marker line of kind 60)
    Left = None,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Automatic = 6,
    Center = 7,
    Custom = 8,
    Default = 9,
    General = 10,
    Gradient = 11,
    Parent = 12,
    Pattern = 13,
    Picture = 14,
    Solid = 15,
    Texture = 16
}

internal enum ChartType3
{
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    Type6,
    Type7,
    Type8,
    Type9,
    Type10,
    Type11,
    Type12,
    Type13,
    Type14,
    Type15,
    // cell format extension keys, read from the file (RecordParser4.ParseRecordTree casts them and reads 4-5, 7-11, 13 as colours and 6 as a gradient): MS-XLS ExtProp extType; the other spellings alias them
    ForeColor = Type4,
    ForegroundColor = Type4,
    FillColor = Type4,
    BackColor = Type5,
    BackgroundColor = Type5,
    FillBackColor = Type5,
    Gradient = Type6,
    TopBorderColor = Type7,
    BottomBorderColor = Type8,
    LeftBorderColor = Type9,
    RightBorderColor = Type10,
    DiagonalBorderColor = Type11,
    TextColor = Type13,
    FontColor = Type13,
    FontScheme = Type14,
    Indent = Type15,
    // the spellings of the other rendering of this list (RecordCollection3 in Collections/CellFormatRecord2.cs, SizeEncoder),
    // by the twin EntryCollection5: its gradient key, and its indent key (SheetShape.Transparency, over 15 only, as Indent)
    GradientFill = Type6,
    Transparency = Type15,
    // EntryCollection5's underline key: neither the reader's table nor the spec gives it a code; a fresh value
    Underline = 16,
    // RecordCollection3.ApplyTo's name for the same key (values 1 and 2)
    Script = Underline
}

#if MELLARIO_NATIVE_STORAGE
// the native ole32 storage (COM IStorage): named only by CompoundFileStream and CompoundDocument, both out of the build
/// <summary>
/// IUnknown-based, so the order of these members defines the native vtable and must not change. The
/// Guid identifies the native interface and must stay as given.
/// </summary>
[System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsIUnknown)]
[System.Runtime.InteropServices.Guid("0000000b-0000-0000-C000-000000000046")]
[CLSCompliant(false)]
internal interface IStorageCompound
{
    /// <summary>
    /// The reserved arguments are part of the native signature and keep their slots even when
    /// unused.
    /// </summary>
    int CreateStream(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name,
        Spire.CompoundFile.XLS.Native.STGM mode,
        uint reserved1,
        uint reserved2,
        ref IStreamWriter stream);

    /// <summary>
    /// Parameter order differs from CreateStream: reserved1 comes before mode here, matching the
    /// native slot. Arguments must not be lined up with CreateStream's order.
    /// </summary>
    int OpenStream(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name,
        uint reserved1,
        Spire.CompoundFile.XLS.Native.STGM mode,
        uint reserved2,
        out IStreamWriter stream);

    int CreateStorage(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name,
        Spire.CompoundFile.XLS.Native.STGM mode,
        uint reserved1,
        uint reserved2,
        out IStorageCompound storage);

    /// <summary>
    /// priority and exclude are raw pointers, and IntPtr.Zero passes null for either.
    /// </summary>
    int OpenStorage(
        [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)] string name,
        IntPtr priority,
        Spire.CompoundFile.XLS.Native.STGM mode,
        IntPtr exclude,
        uint reserved,
        out IStorageCompound storage);

    int CopyTo(uint excludeCount, IntPtr excludeIds, IntPtr excludeNames, IStorageCompound destination);

    int MoveElementTo(string name, IStorageCompound destination, string newName, uint flags);

    int Commit(uint flags);

    int Revert();

    int EnumElements(uint reserved1, IntPtr reserved2, uint reserved3, ref IEnumUnknown enumerator);

    int DestroyElement(string name);

    int RenameElement(string oldName, string newName);

    int SetElementTimes(
        string name,
        ref System.Runtime.InteropServices.ComTypes.FILETIME created,
        ref System.Runtime.InteropServices.ComTypes.FILETIME accessed,
        ref System.Runtime.InteropServices.ComTypes.FILETIME modified);

    int SetClass(ref Guid classId);

    int SetStateBits(uint stateBits, uint mask);

    int Stat(ref ComBuffer statistics, uint flags);
}
#endif

internal interface IDisposeHandle
{
    // Dispose, as NameRangeCollection2 calls it (XlsObject.Dispose serves the implementers).
    void Dispose();
}

internal enum HorizontalAlign
{
    Align0,
    Align1,
    Align2,
    Align3,
    Align4,
    Align5,
    Align6,
    Align7,
    // The names the callers give the values: the cell alignment (MS-XLS XF alc) and the data-validation type
    // (MS-XLS DV valType, as PacketCodec reads and writes it).
    General = Align0,
    Left = Align1,
    Center = Align2,
    Right = Align3,
    Fill = Align4,
    Justify = Align5,
    CenterAcrossSelection = Align6,
    Distributed = Align7,
    Any = Align0,
    AnyValue = Align0,
    Integer = Align1,
    WholeNumber = Align1,
    Decimal = Align2,
    List = Align3,
    Date = Align4,
    Time = Align5,
    TextLength = Align6,
    Custom = Align7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Drf_Default = 8,
    Drf_FoldedText = 9,
    Drf_InlineGraphic = 10,
    Drf_PageType = 11,
    Drf_PCountExistingPage = 12,
    Drf_PCountNewDoc = 13,
    Drf_RefID = 14,
    Drf_WildcardFilename = 15,
    Text = 16
}

internal enum ViewMode4
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Mode0,
    Value1 = Mode1,
    Value2 = Mode2,
    Value3 = Mode3,
    // the split types: SpreadsheetRecordReader.ProcessTwoFlagRecord and VariantPacket read and write the BopPop split code as 0 Position,
    // 1 Value, 2 Percent, 3 Custom (MS-XLS BopPop split), the codes ParseCategory/DescribeCategory take
    Custom = Mode3,
    Percent = Mode2,
    Position = Mode0,
    Value = Mode1
}

/// <summary>
/// Both fields are pointer-sized, so the struct is 8 bytes in a 32-bit process and 16 bytes in a
/// 64-bit one. Code that assumes a fixed size gives different results across platforms.
/// </summary>
[CLSCompliant(false)]
internal struct ChartPoint
{
    public IntPtr X;
    public IntPtr Y;
}

/// <summary>
/// AddGroup takes the concrete SparklineGroup, while the inherited IList Add accepts any
/// ISparklineGroup, so the two entry points do not take the same inputs.
/// </summary>
internal interface ISparklineList : System.Collections.Generic.IList<MellaRio.Core.Spreadsheet.ISparklineGroup>
{
    void AddGroup(MellaRio.SparklineGroup group);

    MellaRio.SparklineGroup CreateGroup();
}

internal interface IGraphicsCanvas
{
    void SetAntialias(bool enabled);

    void DrawBorder(System.Drawing.Color firstColor, System.Drawing.Color secondColor, int size);

    void DrawBorderBrush(System.Drawing.Brush brush, System.Drawing.Color color, int size);

    void DrawLine(System.Drawing.Color firstColor, System.Drawing.Color secondColor, int size);

    void DrawLineBrush(System.Drawing.Brush brush, System.Drawing.Color color, int size);

    void DrawGradient(System.Drawing.Color firstColor, System.Drawing.Color secondColor, System.Drawing.Color thirdColor, int firstSize, int secondSize);

    void DrawGradientBrush(System.Drawing.Brush brush, System.Drawing.Color firstColor, System.Drawing.Color secondColor, int firstSize, int secondSize);

    void DrawBitmap(System.Drawing.Bitmap bitmap);

    void DrawPoint(System.Drawing.Color color, int firstSize, int secondSize);

    void Flush();

    void SetClip(bool enabled);

    void DrawMarker(System.Drawing.Color color, int size, System.Drawing.Point location);

    /// <summary>
    /// The four DrawText overloads differ by Point or Rectangle placement and by the trailing width
    /// and height. Because those are ref arguments, they must be assigned before the call.
    /// </summary>
    bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Point location, System.Drawing.StringFormat format);

    bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format);

    bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Point location, System.Drawing.StringFormat format, ref float width, ref float height);

    bool DrawText(Canvas canvas, System.Drawing.FontFamily family, System.Drawing.FontStyle style, int size, string text, System.Drawing.Rectangle bounds, System.Drawing.StringFormat format, ref float width, ref float height);
}
