/// <summary>
/// Holds one column's filter state. Content's runtime type follows Kind: Color uses
/// CellBorderMatcher, Custom uses FilterCollection2, Dynamic uses DateRangeFilter, Values uses
/// ElementCollection3, Icon uses ChartInfo and Top10 uses CellSpanInfo. Code that changes Kind must
/// also replace Content, or the casts below throw.
/// </summary>
internal class SheetCellState {
    private readonly EntryCollection2 entries;
    private bool suppressed;
    private int depth;
    private object content;
    private CellChangeKind kind = CellChangeKind.None;
    private bool visible = true;

    internal SheetCellState(EntryCollection2 owner, int depth) {
        this.Depth = depth;
        this.entries = owner;
    }

    internal SheetCellState(EntryCollection2 owner, int depth, bool suppressed, bool visible) {
        this.Depth = depth;
        this.entries = owner;
        this.suppressed = suppressed;
        this.visible = visible;
    }

    /// <summary>
    /// True only when the filter is not suppressed and is visible. Setting it writes both flags, so
    /// Enabled = true also clears a separate Suppressed.
    /// </summary>
    public bool Enabled {
        get {
            return !this.suppressed && this.visible;
        }
        set {
            this.suppressed = !value;
            this.visible = value;
        }
    }

    internal bool Suppressed {
        get {
            return this.suppressed;
        }
        set {
            this.suppressed = value;
        }
    }

    internal bool Visible {
        get {
            return this.visible;
        }
        set {
            this.visible = value;
        }
    }

    public object Content()
    {
        return this.content;
    }

    public void Content(object value)
    {
        this.content = value;
    }

    public CellChangeKind Kind {
        get {
            return this.kind;
        }
        set {
            this.kind = value;
        }
    }

    public int Depth {
        get {
            return this.depth;
        }
        set {
            this.depth = value;
        }
    }

    internal EntryCollection2 Context {
        get {
            return this.entries;
        }
    }

    /// <summary>
    /// Kind is copied before the switch so the switch picks the source's content type. For None, or
    /// any kind not listed, Content keeps its previous value and is not cleared.
    /// </summary>
    internal void CopyFrom(SheetCellState other) {
        this.kind = other.kind;
        this.suppressed = other.suppressed;
        this.visible = other.visible;
        switch (this.kind) {
            case CellChangeKind.Color: {
                CellBorderMatcher val = (CellBorderMatcher)other.content;
                // The new matcher and the new ChartInfo take this state as their owner, so they
                // are built fresh rather than shared with the source.
                CellBorderMatcher val2 = new CellBorderMatcher(this);
                this.content = val2;
                val2.CopyFrom(val, true);
                break;
            }
            case CellChangeKind.Custom: {
                FilterCollection2 val3 = (FilterCollection2)other.content;
                FilterCollection2 obj = new FilterCollection2();
                this.content = obj;
                obj.CopyFrom(val3);
                break;
            }
            case CellChangeKind.Dynamic: {
                DateRangeFilter val4 = (DateRangeFilter)other.content;
                DateRangeFilter obj2 = new DateRangeFilter();
                this.content = obj2;
                obj2.CopyFrom(val4);
                break;
            }
            case CellChangeKind.Values: {
                ElementCollection3 val5 = (ElementCollection3)other.content;
                ElementCollection3 obj3 = new ElementCollection3();
                this.content = obj3;
                obj3.CopyFrom(val5);
                break;
            }
            case CellChangeKind.Icon: {
                ChartInfo val6 = (ChartInfo)other.content;
                ChartInfo obj4 = new ChartInfo(this);
                this.content = obj4;
                obj4.CopyFrom(val6);
                break;
            }
            case CellChangeKind.Top10: {
                CellSpanInfo val7 = (CellSpanInfo)other.content;
                CellSpanInfo obj5 = new CellSpanInfo();
                this.content = obj5;
                obj5.CopyFrom(val7);
                break;
            }
        }

    }

    /// <summary>
    /// True only when the text has neither '*' nor '?'.
    /// </summary>
    private static bool HasNoWildcards(string text) {
        if (text.IndexOf('*') == -1)
            return text.IndexOf('?') == -1;
        return false;
    }

    /// <summary>
    /// Only edits an existing value list and does nothing for other kinds. A null name sets
    /// IsActive; any other name is removed from the list.
    /// </summary>
    internal void SetText(string name) {
        if (this.kind != CellChangeKind.Values)
            return;

        ElementCollection3 obj = (ElementCollection3)this.content;
        if (name == null)
            obj.IsActive(true);
        else
            obj.RemoveByName(name);
    }

    /// <summary>
    /// Index is not used. Only removes matching date entries from an existing value list; it never
    /// switches the filter to Values.
    /// </summary>
    internal void ApplyRange(int index, AttributeKind2 grouping, int year, int month, int day, int hour, int minute, int second) {
        if (this.kind != CellChangeKind.Values)
            return;

        ElementCollection3 obj = (ElementCollection3)this.content;
        obj.RemoveMatching(grouping, year, month, day, hour, minute, second);
    }

    /// <summary>
    /// Switches to a new value list only if another kind is active. An existing value list is kept
    /// and the new date entry is added to it. Index is not used.
    /// </summary>
    internal void SetRange(int index, AttributeKind2 grouping, int year, int month, int day, int hour, int minute, int second) {
        if (this.kind != CellChangeKind.Values) {
            this.kind = CellChangeKind.Values;
            this.content = new ElementCollection3();
        }

        ElementCollection3 obj = (ElementCollection3)this.content;
        Element2 val = new Element2(grouping, year, month, day, hour, minute, second);
        obj.AddElement(val);
    }

    /// <summary>
    /// Replaces any earlier filter with an icon filter for the given cell and index.
    /// </summary>
    internal void SetPairValue(Cell5 cell, int index) {
        ChartInfo obj = new ChartInfo(this);
        obj.SetCell(cell);
        obj.SetIndex(index);
        this.content = obj;
        this.kind = CellChangeKind.Icon;
    }

    /// <summary>
    /// Solid fill with UseDefault off. The background-fill flag is set only for a non-empty color,
    /// so an empty color registers a format without it. The registered format becomes the matcher's
    /// brush.
    /// </summary>
    internal void ApplyCellsColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color) {
        CellRangeStyle val = this.entries.Owner;
        SheetContext val2 = val.Sheet;
        CellBorderMatcher val3 = new CellBorderMatcher(this);
        this.content = val3;
        this.kind = CellChangeKind.Color;
        val3.SetUseDefault(false);
        SheetShape obj = new SheetShape(val2.Workbook);
        obj.Placement(AlignmentCode.Solid);
        obj.BackgroundFill = color.Color;
        if (!color.Color.IsEmpty)
            obj.SetChangeFlag(NodeFlag.BackgroundFill);
        val3.SetBrush(val2.Workbook.Formats().Register(obj));
    }

    /// <summary>
    /// UseDefault is on here, unlike ApplyCellsColor.
    /// </summary>
    internal void ApplyCellsColorPair(AlignmentCode pattern, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor primary, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor secondary) {
        CellBorderMatcher val = new CellBorderMatcher(this);
        val.SetUseDefault(true);
        this.content = val;
        this.kind = CellChangeKind.Color;
        CellRangeStyle val2 = this.entries.Owner;
        SheetContext val3 = val2.Sheet;
        SheetShape obj = new SheetShape(val3.Workbook);
        if (AlignmentCode.None != pattern) {
            // Solid uses only the primary color. The foreground is set to RGB 0 without its change
            // flag.
            if (AlignmentCode.Solid == pattern) {
                obj.Placement(AlignmentCode.Solid);
                obj.BackgroundFill = primary.Color;
                obj.SetChangeFlag(NodeFlag.BackgroundFill);
                obj.ForegroundFill.SetColor(ColorMode.Rgb, 0);
                val.SetBrush(val3.Workbook.Formats().Register(obj));
            }
            else {
                // Other patterns use primary as background and secondary as foreground, and flag
                // both as changed.
                obj.Placement(pattern);
                obj.BackgroundFill = primary.Color;
                obj.SetChangeFlag(NodeFlag.BackgroundFill);
                obj.ForegroundFill = secondary.Color;
                obj.SetChangeFlag(NodeFlag.ForegroundFill);
                val.SetBrush(val3.Workbook.Formats().Register(obj));
            }
        }
        else {
            // With no pattern, fixed indexed colors are used and no change flags are set.
            obj.Placement(pattern);
            obj.BackgroundFill.SetColor(ColorMode.Indexed, 100);
            obj.ForegroundFill.SetColor(ColorMode.Indexed, 101);
            val.SetBrush(val3.Workbook.Formats().Register(obj));
        }
    }

    /// <summary>
    /// Same as SetText but adds. Switches to a new value list if needed, then a null name sets
    /// IsActive and any other name is added.
    /// </summary>
    internal void AssignText(string name) {
        if (this.kind != CellChangeKind.Values) {
            this.kind = CellChangeKind.Values;
            this.content = new ElementCollection3();
        }

        ElementCollection3 obj = (ElementCollection3)this.content;
        if (name == null)
            obj.IsActive(true);
        else
            obj.AddName(name);
    }

    internal void SetFilterText(string text) {
        // Plain text becomes a fresh one-name value list and discards any earlier list. Text with
        // wildcards becomes a single editable Equal criterion, because a value list holds literal
        // names.
        if (HasNoWildcards(text)) {
            this.kind = CellChangeKind.Values;
            this.content = new ElementCollection3();
            ElementCollection3 obj = (ElementCollection3)this.content;
            obj.AddName(text);
        }
        else {
            this.SetPairList(ValueKind2.Equal, text, false, ValueKind2.None, null);
        }

    }

    /// <summary>
    /// Keeps an existing value list and only sets IsActive on it.
    /// </summary>
    internal void ActivateSheet() {
        if (CellChangeKind.Values != this.kind) {
            this.kind = CellChangeKind.Values;
            this.content = new ElementCollection3();
        }

        ElementCollection3 obj = (ElementCollection3)this.content;
        obj.IsActive(true);
    }

    /// <summary>
    /// One editable NotEqual criterion with a null value. HasSingleFlag checks for this shape.
    /// </summary>
    internal void InitializeList() {
        this.kind = CellChangeKind.Custom;
        FilterCollection2 obj = new FilterCollection2();
        obj.SetReadOnly(false);
        this.content = obj;
        ArrayItem val = new ArrayItem();
        val.Kind = ValueKind2.NotEqual;
        val.Value = null;
        obj.Add(val);
    }

    /// <summary>
    /// True only for a Custom filter with exactly one NotEqual criterion whose Flag is set. Every
    /// other case returns false.
    /// </summary>
    internal bool HasSingleFlag() {
        if (this.kind == CellChangeKind.Custom) {
            FilterCollection2 obj = (FilterCollection2)this.content;
            if (obj.Count == 1) {
                ArrayItem val = obj[0];
                if (val.Kind == ValueKind2.NotEqual)
                    return val.Flag;
            }
        }

        return false;
    }

    /// <summary>
    /// Always replaces Content with a new list. The second criterion is added only when secondKind
    /// is not None, so the list holds one or two items.
    /// </summary>
    internal void SetPairList(ValueKind2 firstKind, object firstValue, bool readOnly, ValueKind2 secondKind, object secondValue) {
        this.kind = CellChangeKind.Custom;
        FilterCollection2 obj = new FilterCollection2();
        obj.SetReadOnly(readOnly);
        this.content = obj;
        ArrayItem val = new ArrayItem();
        val.Kind = firstKind;
        val.Value = firstValue;
        obj.Add(val);

        if (secondKind != ValueKind2.None) {
            val = new ArrayItem();
            val.Kind = secondKind;
            val.Value = secondValue;
            obj.Add(val);
        }
    }

    internal void SetRecord(CellFont font) {
        DateRangeFilter obj = new DateRangeFilter();
        obj.Kind = font;
        this.kind = CellChangeKind.Dynamic;
        this.content = obj;
    }

    internal void SetOptions(bool first, bool second, int value) {
        CellSpanInfo obj = new CellSpanInfo(first, second, value);
        this.content = obj;
        this.kind = CellChangeKind.Top10;
    }

    /// <summary>
    /// Tests a bare value with no cell. Icon and Top10 cannot be judged from a value alone, so they
    /// pass every value, as do unknown kinds.
    /// </summary>
    internal bool Matches(object value) {
        switch (this.Kind) {
            case CellChangeKind.Color:
            case CellChangeKind.Dynamic:
                return ((DateRangeFilter)this.content).Matches(value, this.entries.Owner.Sheet.Workbook.Settings.Calculation.Date1904);
            case CellChangeKind.Values:
                return ((ElementCollection3)this.content).ContainsItem(value);
            case CellChangeKind.Custom:
                // Date1904 comes from the workbook's calculation settings, so date serials are
                // read in the workbook's date system.
                return ((FilterCollection2)this.content).ContainsMatch(value, this.entries.Owner.Sheet.Workbook.Settings.Calculation.Date1904);
            case CellChangeKind.Icon:
            case CellChangeKind.Top10:
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// Tests a cell at a row and column. Unlike Matches, Icon is checked here. Top10 and unknown
    /// kinds always pass.
    /// </summary>
    internal bool TryApply(Cell3 cell, int row, int column) {
        switch (this.Kind) {
            case CellChangeKind.Color:
                return ((CellBorderMatcher)this.content).MatchesCell(cell, row, column);
            case CellChangeKind.Dynamic:
                return ((DateRangeFilter)this.content).Matches(cell, this.entries.Owner.Sheet.Workbook.Settings.Calculation.Date1904);
            case CellChangeKind.Custom:
                return ((FilterCollection2)this.content).ContainsCriteria(cell, this.entries.Owner.Sheet.Workbook.Settings.Calculation.Date1904);
            case CellChangeKind.Values:
                return ((ElementCollection3)this.content).HasMatch(cell);
            case CellChangeKind.Icon:
                return ((ChartInfo)this.content).Matches(cell);
            case CellChangeKind.Top10:
                return true;
            default:
                return true;
        }
    }
}
