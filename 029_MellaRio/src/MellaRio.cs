/*
 * Holds small data and adapter types for spreadsheet and chart records: a table of named colour
 * constants, a chart-item adapter that creates default border settings on first use, size values
 * kept as scaled integers, a per-kind list of cell selections, comparable cell or range reference
 * keys, print flags, named-area definitions and a colour adjustment holder. The adapter and the
 * selection list hold no values of their own; they read and write through the object passed to
 * their constructor. The other types are plain holders whose setters store values directly, apart
 * from the size, sheet-name and rotation setters that convert or derive a second value.
 */
using System;
using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Named colours as signed 32-bit integers; every value is negative, so the highest bit is set in
/// each, and White is -1, with all bits set. Cyan and Aqua share one value, as do Magenta and
/// Fuchsia, so a reverse lookup from value to name cannot tell those pairs apart.
/// </summary>
internal class ArgbColors
{
    internal const int AliceBlue = -984833;

    internal const int AntiqueWhite = -332841;

    internal const int Cyan = -16711681;

    internal const int Aquamarine = -8388652;

    internal const int Azure = -983041;

    internal const int Beige = -657956;

    internal const int Bisque = -6972;

    internal const int Black = -16777216;

    internal const int BlanchedAlmond = -5171;

    internal const int Blue = -16776961;

    internal const int BlueViolet = -7722014;

    internal const int Brown = -5952982;

    internal const int BurlyWood = -2180985;

    internal const int CadetBlue = -10510688;

    internal const int Chartreuse = -8388864;

    internal const int Chocolate = -2987746;

    internal const int Coral = -32944;

    internal const int CornflowerBlue = -10185235;

    internal const int Cornsilk = -1828;

    internal const int Crimson = -2354116;

    internal const int Aqua = -16711681;

    internal const int DeepPink = -60269;

    internal const int DeepSkyBlue = -16728065;

    internal const int DimGray = -9868951;

    internal const int DarkBlue = -16777077;

    internal const int DarkCyan = -16741493;

    internal const int DarkGoldenrod = -4684277;

    internal const int DarkGray = -5658199;

    internal const int DarkGreen = -16751616;

    internal const int DarkKhaki = -4343957;

    internal const int DarkMagenta = -7667573;

    internal const int DarkOliveGreen = -11179217;

    internal const int DarkOrange = -29696;

    internal const int DarkOrchid = -6737204;

    internal const int DarkRed = -7667712;

    internal const int DarkSalmon = -1468806;

    internal const int DarkSeaGreen = -7357301;

    internal const int DarkSlateBlue = -12042869;

    internal const int DarkSlateGray = -13676721;

    internal const int DarkTurquoise = -16724271;

    internal const int DarkViolet = -7077677;

    internal const int DodgerBlue = -14774017;

    internal const int FireBrick = -5103070;

    internal const int FloralWhite = -1296;

    internal const int ForestGreen = -14513374;

    internal const int Magenta = -65281;

    internal const int Gainsboro = -2302756;

    internal const int GhostWhite = -460545;

    internal const int Gold = -10496;

    internal const int Goldenrod = -2448096;

    internal const int Gray = -8355712;

    internal const int Green = -16744448;

    internal const int GreenYellow = -5374161;

    internal const int Honeydew = -983056;

    internal const int HotPink = -38476;

    internal const int IndianRed = -3318692;

    internal const int Indigo = -11861886;

    internal const int Ivory = -16;

    internal const int Khaki = -989556;

    internal const int Lavender = -1644806;

    internal const int LavenderBlush = -3851;

    internal const int LawnGreen = -8586240;

    internal const int LemonChiffon = -1331;

    internal const int Lime = -16711936;

    internal const int LimeGreen = -13447886;

    internal const int Linen = -331546;

    internal const int LightBlue = -5383962;

    internal const int LightCoral = -1015680;

    internal const int LightCyan = -2031617;

    internal const int LightGoldenrodYellow = -329096;

    internal const int LightGray = -2894893;

    internal const int LightGreen = -7278960;

    internal const int LightPink = -18751;

    internal const int LightSalmon = -24454;

    internal const int LightSeaGreen = -14634326;

    internal const int LightSkyBlue = -7876870;

    internal const int LightSlateGray = -8943463;

    internal const int LightSteelBlue = -5192482;

    internal const int LightYellow = -32;

    internal const int Fuchsia = -65281;

    internal const int Maroon = -8388608;

    internal const int MediumAquamarine = -10039894;

    internal const int MediumBlue = -16777011;

    internal const int MediumOrchid = -4565549;

    internal const int MediumPurple = -7114533;

    internal const int MediumSeaGreen = -12799119;

    internal const int MediumSlateBlue = -8689426;

    internal const int MediumSpringGreen = -16713062;

    internal const int MediumTurquoise = -12004916;

    internal const int MediumVioletRed = -3730043;

    internal const int MidnightBlue = -15132304;

    internal const int MintCream = -655366;

    internal const int MistyRose = -6943;

    internal const int Moccasin = -6987;

    internal const int NavajoWhite = -8531;

    internal const int Navy = -16777088;

    internal const int OldLace = -133658;

    internal const int Olive = -8355840;

    internal const int OliveDrab = -9728477;

    internal const int Orange = -23296;

    internal const int OrangeRed = -47872;

    internal const int Orchid = -2461482;

    internal const int PaleGoldenrod = -1120086;

    internal const int PaleGreen = -6751336;

    internal const int PaleTurquoise = -5247250;

    internal const int PaleVioletRed = -2396013;

    internal const int PapayaWhip = -4139;

    internal const int PeachPuff = -9543;

    internal const int Peru = -3308225;

    internal const int Pink = -16181;

    internal const int Plum = -2252579;

    internal const int PowderBlue = -5185306;

    internal const int Purple = -8388480;

    internal const int Red = -65536;

    internal const int RosyBrown = -4419697;

    internal const int RoyalBlue = -12490271;

    internal const int SaddleBrown = -7650029;

    internal const int Salmon = -360334;

    internal const int SandyBrown = -744352;

    internal const int SeaGreen = -13726889;

    internal const int SeaShell = -2578;

    internal const int Sienna = -6270419;

    internal const int Silver = -4144960;

    internal const int SkyBlue = -7876885;

    internal const int SlateBlue = -9807155;

    internal const int SlateGray = -9404272;

    internal const int Snow = -1286;

    internal const int SpringGreen = -16711809;

    internal const int SteelBlue = -12156236;

    internal const int Tan = -2968436;

    internal const int Teal = -16744320;

    internal const int Thistle = -2572328;

    internal const int Tomato = -40121;

    internal const int Turquoise = -12525360;

    internal const int Violet = -1146130;

    internal const int Wheat = -663885;

    internal const int White = -1;

    internal const int WhiteSmoke = -657931;

    internal const int Yellow = -256;

    internal const int YellowGreen = -6632142;
}

/// <summary>
/// Wraps a chart item and exposes size, style, orientation and rotation; every property accessor
/// first calls EnsureBorderFormat, so a caller never has to create the border format before reading
/// or writing.
/// </summary>
internal class SheetPropertiesAdapter
{
    private ChartItem item;

    internal SheetPropertiesAdapter(ChartItem item)
    {
        this.item = item;
    }

    /// <summary>
    /// Runs only when the item reports no border format: it obtains one through BorderFormat() and
    /// gives it Standard font kind, Automatic display mode and Center alignment. When a format
    /// already exists it returns at once, so settings a caller has changed are never reset to these
    /// defaults.
    /// </summary>
    private void EnsureBorderFormat()
    {
        if (item.GetBorderFormat() != null)
        {
            return;
        }
        BorderFormat3 border = item.BorderFormat();
        border.hlm().SetKind(FontFamilyKind.Standard);
        border.hlo().SetDisplayMode(PageOrientation.Automatic);
        border.hlo().SetAlignment(Alignment2.Center);
    }

    /// <summary>
    /// Returns the size held by the item's shadow, not by the border format, although the border
    /// format is still ensured first.
    /// </summary>
    public SizeInfo Size
    {
        get
        {
            EnsureBorderFormat();
            return item.Shadow().FontStyle;
        }
    }

    /// <summary>
    /// Does not call EnsureBorderFormat, so asking the question creates nothing on the item. It
    /// returns false when the shadow format or its font styles are missing, and otherwise true for
    /// any unit other than None.
    /// </summary>
    public bool HasLayout()
    {
        if (item.GetShadowFormat() == null)
        {
            return false;
        }
        if (item.GetShadowFormat().FontStyles() == null)
        {
            return false;
        }
        return item.GetShadowFormat().FontStyles().Unit != DashKind.None;
    }

    public FormulaToken4 Style
    {
        get
        {
            EnsureBorderFormat();
            return item.Shadow().Alignment;
        }
        set
        {
            EnsureBorderFormat();
            item.Shadow().Alignment = value;
        }
    }

    public PageOrientation Orientation
    {
        get
        {
            EnsureBorderFormat();
            return item.BorderFormat().hlo().GetDisplayMode();
        }
        set
        {
            EnsureBorderFormat();
            item.BorderFormat().hlo().SetDisplayMode(value);
        }
    }

    /// <summary>
    /// Rotation is kept as an integer scaled by ExcelConstants.MsPerMinute. The getter divides it
    /// back and rounds to one decimal, so a stored 90 * MsPerMinute reads as 90.0.
    /// </summary>
    public double Rotation
    {
        get
        {
            EnsureBorderFormat();
            return Math.Round((double)item.BorderFormat().hlo().GetFormat().Sheet / (double)ExcelConstants.MsPerMinute, 1);
        }
        set
        {
            EnsureBorderFormat();
            // Accepts 0.0 to 359.9 inclusive; 360.0 or any negative angle throws before anything
            // is written, so the stored value is left unchanged.
            if (value < 0.0 || value > 359.9)
            {
                throw new CriteriaException(StatusCode.OutOfRange, RecordTableEnumerator.b("", 17));
            }
            // The cast truncates toward zero, so any fraction smaller than one scaled unit is lost
            // on write.
            item.BorderFormat().hlo().GetFormat().Sheet = (int)(value * ExcelConstants.MsPerMinute);
        }
    }
}

/// <summary>
/// Stores width and height as integer units scaled by ExcelConstants.EmusPerPoint and exposes them
/// as doubles, together with a unit kind.
/// </summary>
internal class SizeInfo
{
    internal int WidthUnits;

    internal int HeightUnits;

    private DashKind unit;

    internal SizeInfo()
    {
        // Starts as Absolute, so the None check in the setters only matters after Unit has been
        // set to None.
        unit = DashKind.Absolute;
    }

    public double Width
    {
        get
        {
            return WidthUnits / ExcelConstants.EmusPerPoint;
        }
        set
        {
            // A positive size switches a None unit back to Absolute; zero or negative values leave
            // the unit as it is, and any other unit is never changed here.
            if (value > 0.0 && unit == DashKind.None)
            {
                unit = DashKind.Absolute;
            }
            // The cast truncates, so a width smaller than one scaled unit is stored as 0.
            WidthUnits = (int)(value * ExcelConstants.EmusPerPoint);
        }
    }

    public double Height
    {
        get
        {
            return HeightUnits / ExcelConstants.EmusPerPoint;
        }
        set
        {
            if (value > 0.0 && unit == DashKind.None)
            {
                unit = DashKind.Absolute;
            }
            HeightUnits = (int)(value * ExcelConstants.EmusPerPoint);
        }
    }

    public DashKind Unit
    {
        get
        {
            return unit;
        }
        set
        {
            unit = value;
        }
    }

    /// <summary>
    /// Copies the unit and both raw unit counts, so no rounding happens on the way.
    /// </summary>
    internal void CopyFrom(SizeInfo other)
    {
        unit = other.unit;
        HeightUnits = other.HeightUnits;
        WidthUnits = other.WidthUnits;
    }
}

/// <summary>
/// Holds CellSelection objects, each tagged with a kind byte. The methods below act only on
/// selections whose kind equals the current alignment of the worksheet's cells.
/// </summary>
internal class EntryList7 : ArrayList
{
    private Worksheet2 worksheet;

    public EntryList7(Worksheet2 worksheet)
    {
        this.worksheet = worksheet;
    }

    /// <summary>
    /// Falls back to kind 3 when the worksheet has no current cells, so lookups still run against
    /// that default kind.
    /// </summary>
    internal byte ReadKind()
    {
        int kind = 3;
        if (worksheet.CurrentCells() != null)
        {
            kind = worksheet.Cells().GetAlignment();
        }
        return (byte)kind;
    }

    /// <summary>
    /// With no current cells on the worksheet the call does nothing, and the kind is not stored
    /// anywhere else.
    /// </summary>
    internal void WriteKind(byte kind)
    {
        if (worksheet.CurrentCells() != null)
        {
            worksheet.Cells().SetAlignment(kind);
        }
    }

    /// <summary>
    /// Returns the range list of the first selection with the current kind, or null when none
    /// matches or the list is empty.
    /// </summary>
    public ArrayList GetMatchingEntries()
    {
        byte kind = ReadKind();
        for (int i = 0; i < Count; i++)
        {
            CellSelection selection = (CellSelection)this[i];
            if (selection.Kind2 == kind)
            {
                return selection.Ranges2;
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the lookups, this does not stop at the first match: every selection of the current
    /// kind receives the range.
    /// </summary>
    internal void UpdateEntries(int firstRow, int firstColumn, int lastRow, int lastColumn, bool flag)
    {
        byte kind = ReadKind();
        for (int i = 0; i < Count; i++)
        {
            CellSelection selection = (CellSelection)this[i];
            if (selection.Kind2 == kind)
            {
                selection.AddRange(firstRow, firstColumn, lastRow, lastColumn, flag);
            }
        }
    }

    /// <summary>
    /// Gives the cell address of the first matching selection; with no match it returns a fixed
    /// string from RecordTableEnumerator.
    /// </summary>
    internal string GetLabel()
    {
        byte kind = ReadKind();
        for (int i = 0; i < Count; i++)
        {
            CellSelection selection = (CellSelection)this[i];
            if (selection.Kind2 == kind)
            {
                return FormatDetector.FormatCellAddress(selection.Row2, selection.Column2);
            }
        }
        return RecordTableEnumerator.b("", 2);
    }

    /// <summary>
    /// The address is parsed before the list is examined. With an empty list a new selection for
    /// the current kind is added.
    /// </summary>
    internal void SetLabel(string address)
    {
        int row;
        int column;
        FormatDetector.ParseCellAddress(address, out row, out column);
        byte kind = ReadKind();
        CellSelection selection;
        if (Count == 0)
        {
            selection = new CellSelection(kind);
            selection.SelectCell(row, column);
            Add(selection);
            return;
        }
        // Replaces the first selection of the current kind with a new one holding just that cell.
        // If the list is not empty and no entry has that kind, the list stays as it was.
        for (int i = 0; i < Count; i++)
        {
            selection = (CellSelection)this[i];
            if (selection.Kind2 == kind)
            {
                selection = new CellSelection(kind);
                selection.SelectCell(row, column);
                this[i] = selection;
                return;
            }
        }
    }
}

/// <summary>
/// Identifies one cell or a rectangular range together with an enabled flag, a key and a label.
/// Only the range constructor sets the end row and column, so single-cell keys leave both at 0.
/// </summary>
internal class ReferenceKey
{
    private bool enabled;

    private string key;

    private string label;

    private bool isRange;

    private int startRow;

    private int endRow;

    private int startColumn;

    private int endColumn;

    internal ReferenceKey(bool enabled, string key, string label, int startRow, int startColumn)
    {
        this.enabled = enabled;
        this.key = key;
        this.label = label;
        isRange = false;
        this.startRow = startRow;
        this.startColumn = startColumn;
    }

    internal ReferenceKey(bool enabled, string key, string label, int startRow, int startColumn, int endRow, int endColumn)
    {
        this.enabled = enabled;
        this.key = key;
        this.label = label;
        isRange = true;
        this.startRow = startRow;
        this.startColumn = startColumn;
        this.endColumn = endColumn;
        this.endRow = endRow;
    }

    public bool Enabled
    {
        get { return enabled; }
    }

    public string Key
    {
        get { return key; }
    }

    public string Label
    {
        get { return label; }
    }

    public bool IsRange
    {
        get { return isRange; }
    }

    public int EndColumn
    {
        get { return endColumn; }
    }

    public int StartColumn
    {
        get { return startColumn; }
    }

    public int EndRow
    {
        get { return endRow; }
    }

    public int StartRow
    {
        get { return startRow; }
    }

    /// <summary>
    /// Checks the range flag first, then the flag, key, label and start row; strings are compared
    /// by value. A single cell then compares only its start column, while a range also compares its
    /// end column and end row. A null argument throws a NullReferenceException on the first field
    /// access.
    /// </summary>
    internal bool IsEquivalentTo(ReferenceKey other)
    {
        if (isRange != other.isRange)
        {
            return false;
        }
        if (enabled != other.enabled || !(key == other.key) || !(label == other.label) || startRow != other.startRow)
        {
            return false;
        }
        if (!IsRange)
        {
            return startColumn == other.startColumn;
        }
        if (startColumn != other.startColumn || endColumn != other.endColumn)
        {
            return false;
        }
        return endRow == other.endRow;
    }
}

/// <summary>
/// Both flags default to true; the properties are plain wrappers over the public fields, and
/// Caption is not touched by either of them.
/// </summary>
internal class PrintOptions
{
    internal string Caption;

    internal bool PrintableState = true;

    internal bool SelectableState = true;

    public bool Printable
    {
        get
        {
            return PrintableState;
        }
        set
        {
            PrintableState = value;
        }
    }

    public bool Selectable
    {
        get
        {
            return SelectableState;
        }
        set
        {
            SelectableState = value;
        }
    }
}

/// <summary>
/// Describes a named definition that covers one or more areas on a sheet, with optional description
/// and raw bytes.
/// </summary>
internal class NameDefinition
{
    private string name;

    private ArrayList areas;

    private string sheetName;

    private ushort sheetIndex;

    private EntryCollection2 entries;

    private string description;

    internal byte[] RawData;

    /// <summary>
    /// This constructor leaves the area list empty, so PrimaryArea throws until an area is added.
    /// </summary>
    internal NameDefinition(EntryCollection2 entries)
    {
        this.entries = entries;
        areas = new ArrayList();
    }

    internal NameDefinition(EntryCollection2 entries, string name, RangeBounds area)
    {
        this.entries = entries;
        this.name = name;
        areas = new ArrayList();
        areas.Add(area);
    }

    internal NameDefinition(EntryCollection2 entries, string name, ArrayList areaList)
    {
        this.entries = entries;
        this.name = name;
        areas = new ArrayList();
        areas.AddRange(areaList);
    }

    /// <summary>
    /// Appends copies of the other definition's areas to this one's list without clearing it first,
    /// so calling it twice duplicates areas. The entries collection and RawData are not copied.
    /// </summary>
    internal void CopyFrom(NameDefinition other)
    {
        name = other.name;
        sheetName = other.sheetName;
        sheetIndex = other.sheetIndex;
        description = other.description;
        for (int i = 0; i < other.areas.Count; i++)
        {
            RangeBounds source = (RangeBounds)other.areas[i];
            RangeBounds copy = default(RangeBounds);
            copy.FirstX = source.FirstX;
            copy.FirstY = source.FirstY;
            copy.LastX = source.LastX;
            copy.LastY = source.LastY;
            areas.Add(copy);
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
        }
    }

    /// <summary>
    /// Reads index 0 of the list, so an empty list makes the ArrayList indexer throw
    /// ArgumentOutOfRangeException.
    /// </summary>
    public RangeBounds PrimaryArea
    {
        get
        {
            return (RangeBounds)areas[0];
        }
    }

    /// <summary>
    /// Returns a new array, so changing it does not change the definition; Areas below hands out
    /// the live list.
    /// </summary>
    public RangeBounds[] GetAreas()
    {
        RangeBounds[] array = new RangeBounds[areas.Count];
        areas.CopyTo(array);
        return array;
    }

    internal ArrayList Areas
    {
        get
        {
            return areas;
        }
    }

    public void AddArea(int firstX, int firstY, int lastX, int lastY)
    {
        RangeBounds item = new RangeBounds
        {
            FirstX = firstX,
            FirstY = firstY,
            LastX = lastX,
            LastY = lastY
        };
        areas.Add(item);
    }

    internal void AddArea(RangeBounds area)
    {
        areas.Add(area);
    }

    public string SheetName
    {
        get
        {
            return sheetName;
        }
        // A non-null, non-empty name also sets SheetIndex to the value from
        // PasswordHasher.ComputePasswordHash cast to ushort; a null or empty name sets it to 0.
        // Setting SheetIndex afterwards does not change the name.
        set
        {
            sheetName = value;
            if (value != null && value != "")
            {
                sheetIndex = (ushort)PasswordHasher.ComputePasswordHash(value);
                return;
            }
            sheetIndex = 0;
        }
    }

    internal ushort SheetIndex
    {
        get
        {
            return sheetIndex;
        }
        set
        {
            sheetIndex = value;
        }
    }

    public string Description
    {
        get
        {
            return description;
        }
        set
        {
            description = value;
        }
    }
}

/// <summary>
/// Holds a base value with an offset, which starts at 0, and a maximum, which starts at 255. Only
/// code in the same assembly can change the values; nothing here keeps the offset or base within
/// the maximum.
/// </summary>
internal class ColorAdjustment
{
    private int baseValue;

    private int offset;

    private int maximum = 255;

    internal ColorAdjustment(int baseValue)
    {
        this.baseValue = baseValue;
    }

    public int Offset
    {
        get
        {
            return offset;
        }
        internal set
        {
            offset = value;
        }
    }

    public int Maximum
    {
        get
        {
            return maximum;
        }
        internal set
        {
            maximum = value;
        }
    }

    public int BaseValue
    {
        get
        {
            return baseValue;
        }
        internal set
        {
            baseValue = value;
        }
    }
}
