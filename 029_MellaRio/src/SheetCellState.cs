/// <summary>
/// Holds one column's filter state. Value's runtime type follows Kind: Color uses
/// CellStyle10, Custom uses CriteriaCollection, Dynamic uses PeriodWindow, Values uses
/// ConditionCollection, Icon uses ViewSlot and Top10 uses ItemState. Code that changes Kind must
/// also replace Value, or the casts below throw.
/// </summary>
internal class StyleEntry2 {
    private readonly StyleEntryCollection entries;
    private bool suppressed;
    private int depth;
    private object content;
    private ChartType2 kind = ChartType2.None;
    private bool visible = true;

    internal StyleEntry2(StyleEntryCollection owner, int depth) {
        this.depth = depth;
        this.entries = owner;
    }

    internal StyleEntry2(StyleEntryCollection owner, int depth, bool suppressed, bool visible) {
        this.depth = depth;
        this.entries = owner;
        this.suppressed = suppressed;
        this.visible = visible;
    }

    /// <summary>
    /// True only when the filter is not hidden and is visible. Setting it writes both flags, so
    /// SetEnabled(true) also clears a separate Hidden.
    /// </summary>
    public bool Enabled() {
        return !this.suppressed && this.visible;
    }

    public void SetEnabled(bool value) {
        this.suppressed = !value;
        this.visible = value;
    }

    internal bool Hidden {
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

    public object Value()
    {
        return this.content;
    }

    public void SetValue(object value)
    {
        this.content = value;
    }

    public ChartType2 Kind() {
        return this.kind;
    }

    public void SetKind(ChartType2 value) {
        this.kind = value;
    }

    public int Key() {
        return this.depth;
    }

    public void SetKey(int value) {
        this.depth = value;
    }

    internal StyleEntryCollection Owner() {
        return this.entries;
    }

    /// <summary>
    /// Kind is copied before the switch so the switch picks the source's content type. For None, or
    /// any kind not listed, Value keeps its previous value and is not cleared.
    /// </summary>
    internal void CopyFrom(StyleEntry2 other) {
        this.kind = other.kind;
        this.suppressed = other.suppressed;
        this.visible = other.visible;
        switch (this.kind) {
            case ChartType2.Color: {
                CellStyle10 val = (CellStyle10)other.content;
                // The new colour filter and the new ViewSlot take this entry as their owner, so they
                // are built fresh rather than shared with the source.
                CellStyle10 val2 = new CellStyle10(this);
                this.content = val2;
                val2.CopyFrom(val, true);
                break;
            }
            case ChartType2.Custom: {
                CriteriaCollection val3 = (CriteriaCollection)other.content;
                CriteriaCollection obj = new CriteriaCollection();
                this.content = obj;
                obj.CopyFrom(val3);
                break;
            }
            case ChartType2.Dynamic: {
                PeriodWindow val4 = (PeriodWindow)other.content;
                PeriodWindow obj2 = new PeriodWindow();
                this.content = obj2;
                obj2.CopyFrom(val4);
                break;
            }
            case ChartType2.Values: {
                ConditionCollection val5 = (ConditionCollection)other.content;
                ConditionCollection obj3 = new ConditionCollection();
                this.content = obj3;
                obj3.CopyFrom(val5);
                break;
            }
            case ChartType2.Icon: {
                ViewSlot val6 = (ViewSlot)other.content;
                ViewSlot obj4 = new ViewSlot(this);
                this.content = obj4;
                obj4.CopyFrom(val6);
                break;
            }
            case ChartType2.Top10: {
                ItemState val7 = (ItemState)other.content;
                ItemState obj5 = new ItemState();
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
        if (this.kind != ChartType2.Values)
            return;

        ConditionCollection obj = (ConditionCollection)this.content;
        if (name == null)
            obj.IsDirty = true;
        else
            obj.RemoveByName(name);
    }

    /// <summary>
    /// Index is not used. Only removes matching date entries from an existing value list; it never
    /// switches the filter to Values.
    /// </summary>
    internal void UpdateLayout(int index, TableStyleKind grouping, int year, int month, int day, int hour, int minute, int second) {
        if (this.kind != ChartType2.Values)
            return;

        ConditionCollection obj = (ConditionCollection)this.content;
        obj.RemoveMatching(grouping, year, month, day, hour, minute, second);
    }

    /// <summary>
    /// Switches to a new value list only if another kind is active. An existing value list is kept
    /// and the new date entry is added to it. Index is not used.
    /// </summary>
    internal void ApplyLayout(int index, TableStyleKind grouping, int year, int month, int day, int hour, int minute, int second) {
        if (this.kind != ChartType2.Values) {
            this.kind = ChartType2.Values;
            this.content = new ConditionCollection();
        }

        ConditionCollection obj = (ConditionCollection)this.content;
        obj.AddFull(grouping, year, month, day, hour, minute, second);
    }

    /// <summary>
    /// Replaces any earlier filter with an icon filter for the given cell and index.
    /// </summary>
    internal void SetFormat(BorderKind cell, int index) {
        ViewSlot obj = new ViewSlot(this);
        obj.Target(cell);
        obj.Index(index);
        this.content = obj;
        this.kind = ChartType2.Icon;
    }

    /// <summary>
    /// Solid fill with Visible off. The fill-colour flag is set only for a non-empty color,
    /// so an empty color registers a format without it. The registered format's index becomes the
    /// filter's ColumnIndex.
    /// </summary>
    internal void SetColor(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor color) {
        CellRangeState val = this.entries.Owner();
        Worksheet2 val2 = val.Sheet;
        CellStyle10 val3 = new CellStyle10(this);
        this.content = val3;
        this.kind = ChartType2.Color;
        val3.Visible(false);
        CellFormat7 obj = new CellFormat7(val2.Records());
        obj.PatternKind(FillPattern3.Solid);
        obj.FillProps.CopyFrom(color.bagm);
        if (!color.Color.IsEmpty)
            obj.MarkChanged(RecordKind4.FillForeground);
        val3.ColumnIndex(val2.Records().Formats().Register(obj));
    }

    /// <summary>
    /// Visible is on here, unlike SetColor.
    /// </summary>
    internal void SetColorPair(FillPattern3 pattern, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor primary, MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor secondary) {
        CellStyle10 val = new CellStyle10(this);
        val.Visible(true);
        this.content = val;
        this.kind = ChartType2.Color;
        CellRangeState val2 = this.entries.Owner();
        Worksheet2 val3 = val2.Sheet;
        CellFormat7 obj = new CellFormat7(val3.Records());
        if (FillPattern3.None != pattern) {
            // Solid uses only the primary color. The second colour is set to RGB 0 without its change
            // flag.
            if (FillPattern3.Solid == pattern) {
                obj.PatternKind(FillPattern3.Solid);
                obj.FillProps.CopyFrom(primary.bagm);
                obj.MarkChanged(RecordKind4.FillForeground);
                obj.amhr.SetColor(FormulaErrorKind.Rgb, 0);
                val.ColumnIndex(val3.Records().Formats().Register(obj));
            }
            else {
                // Other patterns use primary as the fill colour and secondary as the second colour, and flag
                // both as changed.
                obj.PatternKind(pattern);
                obj.FillProps.CopyFrom(primary.bagm);
                obj.MarkChanged(RecordKind4.FillForeground);
                obj.amhr.CopyFrom(secondary.bagm);
                obj.MarkChanged(RecordKind4.FillBackground);
                val.ColumnIndex(val3.Records().Formats().Register(obj));
            }
        }
        else {
            // With no pattern, fixed indexed colors are used and no change flags are set.
            obj.PatternKind(pattern);
            obj.FillProps.SetColor(FormulaErrorKind.Indexed, 100);
            obj.amhr.SetColor(FormulaErrorKind.Indexed, 101);
            val.ColumnIndex(val3.Records().Formats().Register(obj));
        }
    }

    /// <summary>
    /// Same as SetText but adds. Switches to a new value list if needed, then a null name sets
    /// IsDirty (blanks match) and any other name is added.
    /// </summary>
    internal void SetNote(string name) {
        if (this.kind != ChartType2.Values) {
            this.kind = ChartType2.Values;
            this.content = new ConditionCollection();
        }

        ConditionCollection obj = (ConditionCollection)this.content;
        if (name == null)
            obj.IsDirty = true;
        else
            obj.AddName(name);
    }

    internal void SetFormula(string text) {
        // Plain text becomes a fresh one-name value list and discards any earlier list. Text with
        // wildcards becomes a single editable Equal criterion, because a value list holds literal
        // names.
        if (HasNoWildcards(text)) {
            this.kind = ChartType2.Values;
            this.content = new ConditionCollection();
            ConditionCollection obj = (ConditionCollection)this.content;
            obj.AddName(text);
        }
        else {
            this.SetOptions(AnchorType.Equal, text, false, AnchorType.None, null);
        }

    }

    /// <summary>
    /// Keeps an existing value list and only sets IsDirty (blanks match) on it.
    /// </summary>
    internal void Commit() {
        if (ChartType2.Values != this.kind) {
            this.kind = ChartType2.Values;
            this.content = new ConditionCollection();
        }

        ConditionCollection obj = (ConditionCollection)this.content;
        obj.IsDirty = true;
    }

    /// <summary>
    /// One NotEqual criterion with a null value (match-any off).
    /// </summary>
    internal void ResetToDefault() {
        this.kind = ChartType2.Custom;
        CriteriaCollection obj = new CriteriaCollection();
        obj.MatchAny(false);
        this.content = obj;
        Binding val = new Binding();
        val.Mode = AnchorType.NotEqual;
        val.Value = null;
        obj.AddCriteria(val);
    }

#if AUTOFILTER_B
    // Out: A's criterion (Binding) has no Flag; nothing built calls this.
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
#endif

    /// <summary>
    /// Always replaces Value with a new list. The second criterion is added only when secondKind
    /// is not None, so the list holds one or two items.
    /// </summary>
    internal void SetOptions(AnchorType firstKind, object firstValue, bool matchAny, AnchorType secondKind, object secondValue) {
        this.kind = ChartType2.Custom;
        CriteriaCollection obj = new CriteriaCollection();
        obj.MatchAny(matchAny);
        this.content = obj;
        Binding val = new Binding();
        val.Mode = firstKind;
        val.Value = firstValue;
        obj.AddCriteria(val);

        if (secondKind != AnchorType.None) {
            val = new Binding();
            val.Mode = secondKind;
            val.Value = secondValue;
            obj.AddCriteria(val);
        }
    }

    internal void SetListValue(FontSizeIndex font) {
        PeriodWindow obj = new PeriodWindow();
        obj.FilterType = font;
        this.kind = ChartType2.Dynamic;
        this.content = obj;
    }

    internal void SetFlags(bool first, bool second, int value) {
        ItemState obj = new ItemState(first, second, value);
        this.content = obj;
        this.kind = ChartType2.Top10;
    }

    /// <summary>
    /// Tests a bare value with no cell. Icon and Top10 cannot be judged from a value alone, so they
    /// pass every value, as do unknown kinds.
    /// </summary>
    internal bool Matches(object value) {
        switch (this.kind) {
            case ChartType2.Color:
            case ChartType2.Dynamic:
                return ((PeriodWindow)this.content).IsInPeriod(value, this.entries.Owner().Sheet.Records().GetWorkbook().GetSettings().IsDate1904());
            case ChartType2.Values:
                return ((ConditionCollection)this.content).Contains(value);
            case ChartType2.Custom:
                // Date1904 comes from the workbook's settings, so date serials are
                // read in the workbook's date system.
                return ((CriteriaCollection)this.content).Matches(value, this.entries.Owner().Sheet.Records().GetWorkbook().GetSettings().IsDate1904());
            case ChartType2.Icon:
            case ChartType2.Top10:
                return true;
            default:
                return true;
        }
    }

    /// <summary>
    /// Tests a cell at a row and column. Unlike Matches, Icon is checked here. Top10 and unknown
    /// kinds always pass.
    /// </summary>
    internal bool Evaluate(Cell cell, int row, int column) {
        switch (this.kind) {
            case ChartType2.Color:
                return ((CellStyle10)this.content).MatchesRange(cell, row, column);
            case ChartType2.Dynamic:
                return ((PeriodWindow)this.content).IsTransactionInPeriod(cell, this.entries.Owner().Sheet.Records().GetWorkbook().GetSettings().IsDate1904());
            case ChartType2.Custom:
                return ((CriteriaCollection)this.content).MatchesSource(cell, this.entries.Owner().Sheet.Records().GetWorkbook().GetSettings().IsDate1904());
            case ChartType2.Values:
                return ((ConditionCollection)this.content).MatchesQuery(cell);
            case ChartType2.Icon:
                return ((ViewSlot)this.content).Accepts(cell);
            case ChartType2.Top10:
                return true;
            default:
                return true;
        }
    }
}
