using System;
using System.Drawing;
using Spire.CompoundFile.XLS.Native;

internal enum LineStyle4
{
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
    Style5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Dash = 6,
    DashDot = 7,
    DashDotDot = 8,
    Dot = 9,
    None = 10,
    Solid = 11
}

/// <summary>
/// Members start at 1 and rise by one up to Code188 = 188. No member is 0, so default(FunctionCode)
/// and an unset field hold an unnamed value.
/// </summary>
internal enum FunctionCode
{
    Code1 = 1,
    Code2,
    Code3,
    Code4,
    Code5,
    Code6,
    Code7,
    Code8,
    Code9,
    Code10,
    Code11,
    Code12,
    Code13,
    Code14,
    Code15,
    Code16,
    Code17,
    Code18,
    Code19,
    Code20,
    Code21,
    Code22,
    Code23,
    Code24,
    Code25,
    Code26,
    Code27,
    Code28,
    Code29,
    Code30,
    Code31,
    Code32,
    Code33,
    Code34,
    Code35,
    Code36,
    Code37,
    Code38,
    Code39,
    Code40,
    Code41,
    Code42,
    Code43,
    Code44,
    Code45,
    Code46,
    Code47,
    Code48,
    Code49,
    Code50,
    Code51,
    Code52,
    Code53,
    Code54,
    Code55,
    Code56,
    Code57,
    Code58,
    Code59,
    Code60,
    Code61,
    Code62,
    Code63,
    Code64,
    Code65,
    Code66,
    Code67,
    Code68,
    Code69,
    Code70,
    Code71,
    Code72,
    Code73,
    Code74,
    Code75,
    Code76,
    Code77,
    Code78,
    Code79,
    Code80,
    Code81,
    Code82,
    Code83,
    Code84,
    Code85,
    Code86,
    Code87,
    Code88,
    Code89,
    Code90,
    Code91,
    Code92,
    Code93,
    Code94,
    Code95,
    Code96,
    Code97,
    Code98,
    Code99,
    Code100,
    Code101,
    Code102,
    Code103,
    Code104,
    Code105,
    Code106,
    Code107,
    Code108,
    Code109,
    Code110,
    Code111,
    Code112,
    Code113,
    Code114,
    Code115,
    Code116,
    Code117,
    Code118,
    Code119,
    Code120,
    Code121,
    Code122,
    Code123,
    Code124,
    Code125,
    Code126,
    Code127,
    Code128,
    Code129,
    Code130,
    Code131,
    Code132,
    Code133,
    Code134,
    Code135,
    Code136,
    Code137,
    Code138,
    Code139,
    Code140,
    Code141,
    Code142,
    Code143,
    Code144,
    Code145,
    Code146,
    Code147,
    Code148,
    Code149,
    Code150,
    Code151,
    Code152,
    Code153,
    Code154,
    Code155,
    Code156,
    Code157,
    Code158,
    Code159,
    Code160,
    Code161,
    Code162,
    Code163,
    Code164,
    Code165,
    Code166,
    Code167,
    Code168,
    Code169,
    Code170,
    Code171,
    Code172,
    Code173,
    Code174,
    Code175,
    Code176,
    Code177,
    Code178,
    Code179,
    Code180,
    Code181,
    Code182,
    Code183,
    Code184,
    Code185,
    Code186,
    Code187,
    Code188
}

internal enum SortOrder4
{
    Order0,
    Order1
}

internal enum ErrorKind
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    Kind4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Absolute = 5,
    Cell = 6,
    Chart = 7,
    ChartSheet = 8,
    Chartsheet = 9,
    Error = 10,
    Information = 11,
    Invalid = 12,
    Legacy = 13,
    Macro = 14,
    Publish = 15,
    Range = 16,
    Reference = 17,
    Separate = 18,
    spr5745 = 19,
    spr5746 = 20,
    Warning = 21
}

[System.Reflection.DefaultMember("Item")]
internal interface IRecordCollection
{
    [System.Runtime.CompilerServices.SpecialName]
    ItemList2 First();

    [System.Runtime.CompilerServices.SpecialName]
    ItemList2 Last();

    int Count { get; }

    /// <summary>
    /// GetItem is keyed by a PatternKind2 value (0 to 72), while RemoveAt takes an int position.
    /// </summary>
    CellItem GetItem(PatternKind2 kind);

    CellItem GetItem(int index);

    void RemoveAt(int index);
}

internal enum Underline2
{
    Style0,
    Style1,
    Style2,
    Style3,
    Style4,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Double = 5,
    DoubleAccounting = 6,
    None = 7,
    Single = 8,
    SingleAccounting = 9
}

internal enum ValueKind7
{
    Kind0,
    Kind1,
    Kind2,
    Kind3,
    // text direction: the twins CellPainter.cs:180/376 pass (ValueKind7)2 where PointGeometry.cs:452/776 name Horizontal
    Horizontal = Kind2,
    // trimming: StringFormatSettings.cs starts its trimming at Word where its twin StringFormatSettings.2.cs has Kind2
    Word = Kind2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Category = 4,
    Center = 5,
    Downward = 6,
    Exact = 7,
    Far = 8,
    Justify = 10,
    Landscape = 11,
    Multiply = 12,
    Near = 13,
    Normal = 14,
    Overlay = 15,
    Portrait = 16,
    Primary = 17,
    Screen = 18,
    Secondary = 19,
    Solid = 20,
    Stacked = 21,
    Upward = 22,
    Value = 23,
    Vertical = 24,
    Vertical270 = 25
}

internal enum VerticalAlignment2
{
    Align0,
    Align1,
    Align2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Baseline = 3,
    LineBreak = 4,
    Space = 5,
    symbol = 6,
    text = 7,
    Word = 8
}

internal enum Orientation3
{
    Orientation0,
    Orientation1,
    Orientation2,
    /// <summary>
    /// Orientation32 has value 3, following Orientation2. Orientation4 to Orientation6 take 4 to 6.
    /// </summary>
    Orientation32,
    Orientation4,
    Orientation5,
    Orientation6,
    // a two-colour gradient's shading style as GradientFill (the copy of FillStyle) and its painters name it, with
    // ColorMode2's values (the Office gradient style values: 1 horizontal .. 5 from corner, 7 from centre)
    Horizontal = 1,
    Vertical = 2,
    DiagonalUp = 3,
    DiagonalDown = 4,
    FromCorner = 5,
    FromCenter = 7,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Bevel = 8,
    Default = 9,
    Drawing = 10,
    HorizontalBand = 11,
    Miter = 12,
    MiterClipped = 13,
    None = 14,
    Round = 15,
    Unknown = 16
}

/// <summary>
/// Most members here only read or only write. Zoom is the one with both a getter and a setter.
/// </summary>
internal interface IApplicationContext : MellaRio.Core.IExcelApplication
{
    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.IXLSRange ActiveCell();

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.IWorksheet ActiveSheet();

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.IWorkbook ActiveWorkbook();

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.IWorkbooks Workbooks();

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.IXLSRange Selection();

    [System.Runtime.CompilerServices.SpecialName]
    bool ScreenUpdating();

    [System.Runtime.CompilerServices.SpecialName]
    void SetUpdating(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    bool DisplayAlerts();

    [System.Runtime.CompilerServices.SpecialName]
    int CalculationMode();

    [System.Runtime.CompilerServices.SpecialName]
    int IterationCount();

    [System.Runtime.CompilerServices.SpecialName]
    int Version();

    [System.Runtime.CompilerServices.SpecialName]
    string Name();

    [System.Runtime.CompilerServices.SpecialName]
    string Path();

    [System.Runtime.CompilerServices.SpecialName]
    void Caption(string value);

    [System.Runtime.CompilerServices.SpecialName]
    string Author();

    [System.Runtime.CompilerServices.SpecialName]
    string Title();

    [System.Runtime.CompilerServices.SpecialName]
    string Subject();

    [System.Runtime.CompilerServices.SpecialName]
    void SetDefaultFilePath(string value);

    [System.Runtime.CompilerServices.SpecialName]
    string Comments();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsSaved();

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.SkipExtRecordsType SkipExtRecords();

    // Whether a save may replace an existing file of the same name.
    bool CanOverwrite();

    // Wraps a part's data stream in the compressor the application saves package parts with (the xlsx part
    // writers make their entries' data through it: ZipArchive.StreamTransform).
    System.IO.Stream CompressionLevel(System.IO.Stream stream);

    // The .xls compound files: a file to create or open at a path in an STGM mode, one read from a stream, a new one
    // in memory (XlsWorkbook's serializer and loader, WorkbookDataObject).
    IStreamContainer CreateCompoundFile(string fileName, STGM mode);

    IStreamContainer CreateCompoundFile(System.IO.Stream stream);

    IStreamContainer CreateCompoundFile();

    [System.Runtime.CompilerServices.SpecialName]
    double Width();

    [System.Runtime.CompilerServices.SpecialName]
    double Height();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsReadOnly();

    [System.Runtime.CompilerServices.SpecialName]
    char Separator();

    [System.Runtime.CompilerServices.SpecialName]
    string Delimiter();

    [System.Runtime.CompilerServices.SpecialName]
    void Template(string value);

    [System.Runtime.CompilerServices.SpecialName]
    string Locale();

    [System.Runtime.CompilerServices.SpecialName]
    void SetCulture(string value);

    // The culture values are read and written in (the application's culture, SetCulture).
    System.Globalization.CultureInfo GetFileCultureInfo();

    [System.Runtime.CompilerServices.SpecialName]
    double Zoom();

    [System.Runtime.CompilerServices.SpecialName]
    void Zoom(double value);

    [System.Runtime.CompilerServices.SpecialName]
    bool IsVisible();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsDirty();

    [System.Runtime.CompilerServices.SpecialName]
    int Decimals();

    [System.Runtime.CompilerServices.SpecialName]
    bool HasPassword();

    [System.Runtime.CompilerServices.SpecialName]
    void ShowFormulas(bool value);

    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.DataProviderType DataProvider();

    double ConvertUnits(double value, MellaRio.MeasureUnits fromUnits, MellaRio.MeasureUnits toUnits);
}

/// <summary>
/// Sequential layout marshals the fields in declaration order, so their order must match the native
/// structure. CharSet Unicode and the LPWStr attribute marshal Text as a pointer to UTF-16
/// characters.
/// </summary>
[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, CharSet = System.Runtime.InteropServices.CharSet.Unicode)]
[CLSCompliant(false)]
internal struct VariantRecord
{
    [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.LPWStr)]
    public string Text;
    public uint Flags;
    public Spire.CompoundFile.XLS.Native.VARTYPE Type;
}

internal interface IRecordConsumer
{
    void Consume(System.Collections.Generic.IList<MellaRio.Core.Parser.Biff_Records.IRecordStorage> records);
}

// the accessors as the properties its implementers (ChartFormatSnapshot, ChartSerieFormatAdapter) declare; IsAutoFormat,
// which no implementer holds and no caller reads, is left out
internal interface IChartFormat2
{
    bool HasBorder { get; }

    MellaRio.Core.Spreadsheet.Charts.XlsChartBorder Border { get; }

    MellaRio.Core.Spreadsheet.Charts.XlsChartInterior Interior { get; }

    FillFormat4 Fill { get; }

    MellaRio.ChartShadow Shadow { get; }

    MellaRio.Format3D Format3D { get; }
}

internal enum ShadowType
{
    Type0,
    Type1,
    Type2,
    Type3,
    Type4,
    Type5,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    BubbleSize = 6,
    CategoryName = 7,
    Editable = 8,
    Enabled = 9,
    Frozen = 10,
    Inner = 11,
    Locked = 12,
    Offset = 13,
    Outer = 14,
    Percentage = 15,
    Perspective = 16,
    ReadOnly = 17,
    Reflection = 18,
    Required = 19,
    Value = 20
}

internal interface ISeriesFormat : IDisposable
{
    [System.Runtime.CompilerServices.SpecialName]
    VerticalAlignment2 Alignment();

    [System.Runtime.CompilerServices.SpecialName]
    void SetAlignment(VerticalAlignment2 value);

    [System.Runtime.CompilerServices.SpecialName]
    string Text();

    [System.Runtime.CompilerServices.SpecialName]
    void SetText(string value);

    [System.Runtime.CompilerServices.SpecialName]
    Font Font();

    [System.Runtime.CompilerServices.SpecialName]
    void SetFont(Font value);

    [System.Runtime.CompilerServices.SpecialName]
    Color ForeColor();

    [System.Runtime.CompilerServices.SpecialName]
    void SetForeColor(Color value);
}

internal interface IPtgFactory
{
    StyledText Create(ParseSettings settings, object value);

    StyledText Create(ParseSettings settings, TypeCode typeCode, object value);

    [System.Runtime.CompilerServices.SpecialName]
    ProtectionLevel Parser();

    [System.Runtime.CompilerServices.SpecialName]
    ColorTagParser TagParser();

    void Register(FormatContext context);
}

internal enum Justify2
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    Mode4
}

/// <summary>
/// A member with no explicit value takes the previous value plus one. Null is 0, Div0 1, up to NA
/// at 6. Error7 to Error9 are 7 to 9, Error11 and Error12 are 11 and 12, and Error14 to Error20 are
/// 14 to 20. The values 10, 13, 21 to 23 and 26 to 28 have no name. A member added without a value
/// right after Error12 would take 13.
/// </summary>
internal enum ErrorCode6
{
    NotApplicable = -1,
    Null,
    Div0,
    Value,
    Ref,
    Name,
    Num,
    NA,
    Error7,
    Error8,
    Error9,
    Error11 = 11,
    Error12,
    Error14 = 14,
    Error15,
    Error16,
    Error17,
    Error18,
    Error19,
    Error20,
    /// <summary>
    /// Error25 is listed before Error24, and Error30 before Error29. Each carries its own value, so
    /// this order does not change their numbers.
    /// </summary>
    Error25 = 25,
    Error24 = 24,
    Error30 = 30,
    Error29 = 29,
    // The drawing-object kind Shape holds (the values of ShapeKind's table, the OBJ record's object-type codes); names
    // as Shape.cs's paint switch lists them in ascending order (OleObject between ComboBox 20 and Comment 25 is 24),
    // the rest as ShapeKind names the same values. EditBox = 13 from the file-format spec.
    None = -1,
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
    Spinner = 16,
    ScrollBar = 17,
    ListBox = 18,
    GroupBox = 19,
    ComboBox = 20,
    DropDown = 20,
    OleObject = 24,
    Comment = 25,
    AutoShape = 30,
    // ShapeConverter's other kinds: no number of theirs reaches a file; fresh values after the placeholders
    Camera = 31,
    Equation = 32
}

internal enum SizeMode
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
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Circle = 4,
    Linear = 5,
    Path = 6,
    Radial = 7,
    Rectangle = 8,
    Rectangular = 9,
    Shape = 10
}

internal enum BlendMode
{
    Mode0,
    Mode1,
    Mode2,
    Mode3,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Center = 4,
    Clockwise = 5,
    CounterClockwise = 6,
    Far = 7,
    GeneralBorder = 8,
    Horizontal = 9,
    Justify = 10,
    Multiply = 11,
    Near = 12,
    Normal = 13,
    Overlay = 14,
    Screen = 15,
    TopToBottom = 16
}

/// <summary>
/// DefaultMember names Item as the default member for languages that use one. C# sees no indexer
/// here, so callers call Item(index).
/// </summary>
[System.Reflection.DefaultMember("Item")]
internal interface ITextRunCollection
{
    int Count { get; }

    [System.Runtime.CompilerServices.SpecialName]
    ISeriesFormat Item(int index);

    ISeriesFormat Add(string text, Font font, Color color, VerticalAlignment2 alignment);

    void Clear();
}

internal enum Precision2
{
    Level0,
    Level1,
    Level2,
    // the callers' numbered names alias the placeholders of the same number
    Value1 = Level1,
    Value2 = Level2,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Auto = 3,
    Automatic = 4,
    Category = 5,
    Custom = 6,
    Default = 7,
    Double = 8,
    High = 9,
    Low = 10,
    None = 11,
    Single = 12,
    Time = 13
}

internal enum ColorTheme
{
    Color0,
    Color1,
    Color2,
    Color3,
    Color4,
    Color5,
    Color6,
    Color7,
    Color8,
    // the callers' numbered names alias the placeholders of the same number
    Value0 = Color0,
    Value2 = Color2,
    Value4 = Color4,
    Value5 = Color5,
    Value6 = Color6,
    Value7 = Color7,
    Value8 = Color8,
    // the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
    Custom = 9,
    Default = 10,
    Tile = 11
}

internal interface IPtgWriter
{
    [System.Runtime.CompilerServices.SpecialName]
    MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] GetTokens();

    [System.Runtime.CompilerServices.SpecialName]
    void SetTokens(MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] tokens);
}

/// <summary>
/// The constants mix uint and int. Comparing an int constant with a uint value, or the reverse,
/// needs a cast. Mask1 and Mask2 hold the same value, so a test against either matches both, and
/// they cannot both be case labels in one switch.
/// </summary>
internal static class BitPatterns
{
    public const uint Pattern0 = 808471376u;
    public const uint Pattern1 = 101075792u;
    public const uint Pattern2 = 117853008u;
    public const uint Pattern3 = 101010256u;
    public const int Mask0 = 67324752;
    public const int Mask1 = 134695760;
    public const int Mask2 = 134695760;
    public const int Mask3 = 33639248;
    /// <summary>
    /// 192 is 128 + 64, so Flag192 covers Flag128's bit together with bit 64.
    /// </summary>
    public const int Flag192 = 192;
    public const int Flag128 = 128;
    /// <summary>
    /// The three signatures are consecutive ushort values, 26126 to 26128.
    /// </summary>
    public const ushort Signature0 = 26126;
    public const ushort Signature1 = 26127;
    public const ushort Signature2 = 26128;
}
