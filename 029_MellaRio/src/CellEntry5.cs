/// <summary>
/// Holds one cell's formatting state: a format index, a word of bit flags and a cached text, all
/// bound to a worksheet. The cell's value is read by item index from lists reached through the
/// worksheet's Style. The flag properties each map to one bit through HasFlag and SetFlag. Value
/// looks in Style.arlv.dxd before Style.arlo, and GetText, GetNumber and GetDate turn that value
/// into a fixed type, with defaults when it is missing.
/// </summary>
internal class CellEntry5 {
    internal Worksheet4 worksheet;
    internal ushort formatIndex;
    internal ushort flags;
    internal string text;
    internal SheetEntry sheetEntry;
    private int itemIndex;
    internal bool isUsed;
    internal bool isMergedCell;
    internal bool isPending;
    internal object tag;
    internal CellEntry5(Worksheet4 worksheet) {
        this.worksheet = worksheet;
        formatIndex = 0;
        // The value -1 means no item index has been given yet, and FormattedText tests for it.
        itemIndex = -1;
    }
    internal CellEntry5(Worksheet4 worksheet, SheetEntry sheetEntry) {
        this.worksheet = worksheet;
        this.sheetEntry = sheetEntry;
        itemIndex = -1;
    }
    /// <summary>
    /// Only the format, flags and text are copied; the worksheet, sheet entry, item index and state
    /// booleans stay with this instance.
    /// </summary>
    internal void CopyFrom(CellEntry5 source) {
        formatIndex = source.formatIndex;
        flags = source.flags;
        text = source.text;
    }
    public bool IsLocked {
        get {
            return HasFlag(1);
        }
        set {
            SetFlag(value, 1);
        }
    }
    /// <summary>
    /// For ItemIndex 5 and count 2 with ahng() at 7, last is 8, clamped to 6, and ahnf gets (5, 6);
    /// for ItemIndex 1 and count -3, end is -2, clamped to 0, and ahnh gets (1, 0).
    /// </summary>
    public void MergeRange(int count) {
        if (count >= 0) {
            int first = ItemIndex;
            int last = first + count + 1;
            if (last >= worksheet.ahng()) {
                last = worksheet.ahng() - 1;
            }
            worksheet.ahnf(first, last);
        } else {
            int start = ItemIndex;
            int end = ItemIndex + count;
            if (end < 0) {
                end = 0;
            }
            worksheet.ahnh(start, end);
        }
    }
    internal bool IsHidden {
        get {
            return HasFlag(2);
        }
        set {
            SetFlag(value, 2);
        }
    }
    internal bool IsWrapped {
        get {
            return HasFlag(8);
        }
        set {
            SetFlag(value, 8);
        }
    }
    internal bool IsShrunk {
        get {
            return HasFlag(16);
        }
        set {
            SetFlag(value, 16);
        }
    }
    internal bool HasFlag(int mask) {
        return !((flags & mask) == 0);
    }
    /// <summary>
    /// The mask bits are cleared first and set again only when value is true, so other bits keep
    /// their state; flags 1011 binary with SetFlag(false, 2) becomes 1001.
    /// </summary>
    internal void SetFlag(bool value, int mask) {
        flags &= (ushort)~mask;
        flags = (ushort)(flags | (ushort)(value ? mask : 0));
    }
    internal CellEntryRef Style {
        get {
            return worksheet.ahnd.akdx;
        }
    }
    public string GetText() {
        object value = Value;
        if (value == null) {
            return "";
        }
        return value.ToString();
    }
    public double GetNumber() {
        object value = Value;
        if (value == null) {
            return 0d;
        }
        if (value is double) {
            return (double)value;
        }
        // A boxed int can't be cast straight to double, so each boxed type is unboxed as itself,
        // and any other type gives 0.
        if (value is int) {
            return (int)value;
        }
        if (value is System.DateTime) {
            return DateConverter.anfe((System.DateTime)value, false);
        }
        return 0d;
    }
    public System.DateTime GetDate() {
        object value = Value;
        if (value == null) {
            return System.DateTime.MinValue;
        }
        if (value is System.DateTime) {
            return (System.DateTime)value;
        }
        if (value is double) {
            return DateConverter.anfe((double)value, false);
        }
        if (value is int) {
            return DateConverter.anfe((double)(int)value, false);
        }
        return System.DateTime.MinValue;
    }
    public object Value {
        get {
            // A non-null entry at itemIndex in arlv.dxd wins; otherwise the getter falls back to
            // arlo, returning null if any link is missing or the index is past the list's end.
            if (Style != null
                && Style.arlv != null
                && Style.arlv.dxd != null
                && itemIndex < Style.arlv.dxd.Count
                && Style.arlv.dxd[itemIndex] != null) {
                return ((CellValueHolder)Style.arlv.dxd[itemIndex]).afbl;
            }
            if (Style == null) {
                return null;
            }
            if (Style.arlo == null) {
                return null;
            }
            if (itemIndex >= Style.arlo.Count) {
                return null;
            }
            if (Style.arlo[itemIndex] == null) {
                return null;
            }
            return ((CellValueHolder)Style.arlo[itemIndex]).afbl;
        }
    }
    public string FormattedText {
        get {
            int key = 12;
            // The cached text comes first; when ItemIndex is -1 this getter also stores the zry()
            // result in text, so later calls return it.
            if (text != null) {
                return text;
            }
            if (ItemIndex == -1) {
                text = worksheet.ahnd.akdr.akdi.zry();
                if (text == null) {
                    return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key);
                }
            }
            // When arms() is true only arlv.dxd is read, otherwise only arlo, with no fallback
            // between them as Value has.
            if (Style.arms()) {
                if (Style.arlv == null) {
                    return null;
                }
                if (Style.arlv.dxd == null) {
                    return null;
                }
                if (Style.arlv.dxd[ItemIndex] != null) {
                    return ((CellValueHolder)Style.arlv.dxd[itemIndex]).afbl.ToString();
                }
                return null;
            }
            if (Style.arlo == null) {
                return null;
            }
            if (Style.arlo[ItemIndex] == null) {
                return null;
            }
            // A holder whose afbl is null gives null, not an empty string.
            if (((CellValueHolder)Style.arlo[ItemIndex]).afbl != null) {
                return ((CellValueHolder)Style.arlo[ItemIndex]).afbl.ToString();
            }
            return null;
        }
    }
    internal string RawText {
        get {
            int key = 6;
            // The cached text comes first, then the arlo entry's value as a string, and only then
            // the CellsColor.b result.
            if (text != null) {
                return text;
            }
            if (Style.arlo[ItemIndex] != null) {
                return ((CellValueHolder)Style.arlo[ItemIndex]).afbl.ToString();
            }
            return MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", key);
        }
    }
    public int ItemIndex {
        get {
            return itemIndex;
        }
        set {
            itemIndex = value;
        }
    }
}
