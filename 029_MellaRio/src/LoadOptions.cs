// Written from its callers: the load options of Workbook2, the arrowhead-length code, the code list of
// CellTokenMapper.ChartTypeToString, the package load state, and the library's formula/file exception under the name the callers give it.
// FormulaException3 is the library's exception carrying an ErrorCode and a message: RecordException (same
// constructor, caught by FormulaEvaluator.6 and Cell3.7).
global using FormulaException3 = RecordException;
using System.Collections;
using System.Globalization;

/// <summary>
/// The options a Workbook2 is opened with (Workbook2 LoadFromFile/LoadFromStream read them; XlsWorkbook
/// passes a format and the password to open). Defaults are those of a new WorkbookOptions2.
/// </summary>
internal class LoadOptions
{
    internal FileFormat2 Format;
    internal CellKind Kind = CellKind.General;
    internal bool IsCalculated;
    internal bool AutoRecalc = true;
    internal bool IsPrepared = true;
    internal bool UseCulture;
    internal CultureInfo Culture;
    internal bool UseGridSetting;
    internal bool ShowGrid = true;
    internal bool IsClosing;
    internal bool IsOpen;
    internal DirtyTracker Encryption;
    internal bool UseFastReader;
    internal bool CompoundOnly;
    internal ViewOptions ReaderSettings = new ViewOptions();
    internal string Password;

    internal LoadOptions() : this(FileFormat2.Auto)
    {
    }

    internal LoadOptions(FileFormat2 format)
    {
        Format = format;
    }

    internal void SetPassword(string password)
    {
        Password = password;
    }
}

/// <summary>
/// Arrowhead length of a line end (shape property 467 lineStartArrowLength / 469 lineEndArrowLength,
/// MS-ODRAW MSOLINEENDLENGTH; ECMA-376 ST_LineEndLength sm/med/lg, med the default). The public twin is
/// MellaRio.ShapeArrowLengthType. The other names are the callers' for the same three codes.
/// </summary>
internal enum SummaryType
{
    Type0 = 0,      // msolineShortArrow, "sm"
    Type1 = 1,      // msolineMediumLenArrow, "med"
    Type2 = 2,      // msolineLongArrow, "lg"
    Value0 = Type0,
    Value1 = Type1,
    Value2 = Type2,
    Horizontal = Type0,
    Upward = Type1,
    Vertical = Type1,
    Downward = Type2,
    Stacked = Type2
}

/// <summary>
/// The fifteen codes (0 to 14) CellTokenMapper.ChartTypeToString/ParseChartType turn into text and back.
/// </summary>
internal enum ChartType
{
    Type0 = 0,
    Type1 = 1,
    Type2 = 2,
    Type3 = 3,
    Type4 = 4,
    Type5 = 5,
    Type6 = 6,
    Type7 = 7,
    Type8 = 8,
    Type9 = 9,
    Type10 = 10,
    Type11 = 11,
    Type12 = 12,
    Type13 = 13,
    Type14 = 14
}

/// <summary>
/// The state of one package (xlsx) load shared by WorkbookLoader/PackageWriter3 and the part readers they
/// create: the workbook, the workbook part's path, the workbook part's relationships (id -> FileLocation),
/// the relationships of the part being read, the sheet entries, the style-index and sheet-index maps, and
/// the parts found on the way (Notes: PartInfo, avrd: SheetProperties).
/// </summary>
internal class SheetRegistry
{
    internal Workbook3 Host;
    internal string Locale;
    internal ArrayList Offsets = new ArrayList();
    internal ArrayList Notes = new ArrayList();
    internal ArrayList avrd = new ArrayList();
    private Hashtable mappings = new Hashtable();
    private Hashtable aliases = new Hashtable();
    private Hashtable entries = new Hashtable();
    private ArrayList buffer = new ArrayList();

    internal SheetRegistry(Workbook3 host)
    {
        Host = host;
    }

    internal Hashtable ReadMappings()
    {
        return mappings;
    }

    internal void SetMappings(Hashtable value)
    {
        mappings = value;
    }

    internal Hashtable GetAliases()
    {
        return aliases;
    }

    internal void SetAliases(Hashtable value)
    {
        aliases = value;
    }

    internal Hashtable GetEntries()
    {
        return entries;
    }

    internal ArrayList GetBuffer()
    {
        return buffer;
    }
}
