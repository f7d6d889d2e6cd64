/*
 * Holds the caption and layout settings of a text-box layer attached either to a whole worksheet
 * or to a single cell. The caption lives in two forms: a plain string in label, and optional token
 * bytes in data. Whenever data is present, BuildLabel and ExportLabel decode it through
 * CellFactory, so the bytes take precedence over the cached string. SetLabel clears data and the
 * per-run Segment entries, while SetLabelText rebuilds data from text. The nameLocked and autoName
 * flags decide what HasLabel reports. CopyFrom duplicates all of this into another sheet,
 * re-encoding the token bytes for the target context.
 */
using System;
using System.Collections;
using System.IO;
using System.Drawing;
internal class TextBoxFormat : LayerState
{
    /// <summary>
    /// Non-null only when built from a cell; GetDefaultSize picks its numbers by this cell's kind.
    /// </summary>
    internal CellProperties cell;
    private Alignment7 fillStyle = Alignment7.Left;
    private Alignment7 lineStyle = Alignment7.Left;
    private int angle;
    /// <summary>
    /// Segment runs, each identified by its start and length pair; null until GetOrAddEntry first
    /// needs it, and reset to null by SetLabel and ClearEntries.
    /// </summary>
    private ArrayList entries;
    internal string label;
    private bool nameLocked;
    private bool autoName;
    private BorderStyle6 border;
    /// <summary>
    /// Encoded caption tokens; while non-null, each BuildLabel call overwrites label with their
    /// decoded display text.
    /// </summary>
    internal byte[] data;
    /// <summary>
    /// pendingSet turns true on the first SetPending call, so an explicit false can be told apart
    /// from the untouched default.
    /// </summary>
    private bool pending;
    internal bool pendingSet;
    private bool active = true;

    internal TextBoxFormat(Worksheet2 sheet) : base(sheet)
    {
        SetLinkTarget(ConstructMode.Worksheet);
    }

    internal TextBoxFormat(CellProperties cell) : base(cell.Sheet())
    {
        this.cell = cell;
        this.SetLinkTarget(ConstructMode.Cell);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public Alignment7 GetFillStyle()
    {
        return this.fillStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetFillStyle(Alignment7 value)
    {
        // Any value outside this set is ignored silently and the previous style is kept; for
        // example, General leaves fillStyle unchanged.
        if (value == Alignment7.Left || value == Alignment7.Right || value == Alignment7.Top || value == Alignment7.Bottom || value == Alignment7.Distributed)
        {
            this.fillStyle = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Alignment7 GetLineStyle()
    {
        return this.lineStyle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLineStyle(Alignment7 value)
    {
        // Accepts a different set than the fill style: None and General are allowed here, while
        // Bottom and Distributed are ignored.
        if (value == Alignment7.None || value == Alignment7.Left || value == Alignment7.Right || value == Alignment7.Top || value == Alignment7.General)
        {
            this.lineStyle = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetAngle()
    {
        return this.angle;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetAngle(int value)
    {
        // Values from -90 to 90 are stored as given, and 255 is the only value accepted outside
        // that range; for example, 91 throws ArgumentException while -90 is stored.
        if (value < -90 || value > 90)
        {
            if (value == 255)
            {
                this.angle = value;
                return;
            }
            throw new System.ArgumentException("Value can only be between -90 andn 90");
        }
        else
        {
            this.angle = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int GetRotation()
    {
        return this.angle;
    }

    /// <summary>
    /// Rotation and angle share one field, so this setter goes through the same range check.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRotation(int value)
    {
        this.SetAngle(value);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ArrayList GetEntries()
    {
        return this.entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEntries(ArrayList value)
    {
        this.entries = value;
    }

    public void ClearEntries()
    {
        this.entries = null;
    }

    /// <summary>
    /// Finds an existing run by a linear scan that must match both start and length; a run with the
    /// same start but another length gets its own new Segment appended to the list.
    /// </summary>
    public Segment GetOrAddEntry(int start, int length)
    {
        Segment result = null;
        if (this.entries == null)
        {
            this.entries = new ArrayList();
        }
        for (int i = 0; i < this.entries.Count; i++)
        {
            result = (Segment)this.entries[i];
            if (result.GetStart() == start && result.GetLength() == length)
            {
                return result;
            }
        }
        result = new Segment(start, length, this.GetContext().Workbook(), true);
        this.entries.Add(result);
        return result;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string BuildLabel()
    {
        // Decoding happens on every call while data is set, so label acts only as a cache of the
        // last decoded text.
        if (this.data != null)
        {
            Worksheet2 sheet = this.GetContext();
            IRecordProperties properties = CellFactory.Create(sheet.Workbook(), sheet.Document());
            properties.SetTokenBytes(this.data);
            this.label = properties.GetDisplayText();
        }
        return this.label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabel(string value)
    {
        // A null value is allowed and switches autoName on. Any text change drops data and
        // entries, so the plain string becomes the caption.
        if (value != null && value.Length > 255)
        {
            throw new RecordException(ErrorCode.ValueTooLong, "The Caption");
        }
        this.label = value;
        this.nameLocked = false;
        this.autoName = value == null;
        this.entries = null;
        this.data = null;
    }

    /// <summary>
    /// Unlike SetLabel, this skips the length check, keeps data and entries, and leaves autoName
    /// untouched when the value is non-null.
    /// </summary>
    internal void ApplyLabel(string value)
    {
        this.label = value;
        this.nameLocked = false;
        if (value == null)
        {
            this.autoName = true;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasLabel()
    {
        bool result;
        // When autoName is set, the answer is false without decoding anything; otherwise the
        // caption must be non-null and non-empty.
        if (this.autoName)
        {
            result = false;
        }
        else
        {
            string text = this.BuildLabel();
            if (text != null)
            {
                if (!(text == string.Empty))
                {
                    return true;
                }
            }
            result = false;
        }
        return result;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabelLocked(bool value)
    {
        // Locking turns autoName off but sets nameLocked only when the current caption is empty;
        // unlocking clears everything through SetLabel(null), which also switches autoName back
        // on.
        if (value)
        {
            this.autoName = false;
            string text = this.BuildLabel();
            if (text == null || text == string.Empty)
            {
                this.nameLocked = true;
            }
        }
        else
        {
            this.SetLabel(null);
        }
    }

    /// <summary>
    /// Starts from a copy of the sheet's filter content with extra flags reset, and applies bold
    /// when the Bold change flag is not set. For a title with the Size flag set, the size becomes
    /// 1.2 times the base (10 becomes 12) and the method returns before any colour change.
    /// Otherwise a title gets 18. For a non-title, the size is copied only when the flag is set. In
    /// both cases, a sheet index from 41 to 48 also turns the colour white.
    /// </summary>
    internal static void ApplyDefaultFormat(Worksheet2 sheet, FontFormat font, bool isTitle)
    {
        font.CopyFrom(sheet.Filter().BuildContent());
        font.ResetExtraFlags();
        int index;
        if (isTitle)
        {
            if (!sheet.Filter().BuildContent().IsChangeFlagSet(NodeFlag.Bold))
            {
                font.ApplyBold(true);
            }
            if (sheet.Filter().BuildContent().IsChangeFlagSet(NodeFlag.Size))
            {
                font.SetSize(sheet.Filter().BuildContent().Size() * 1.2);
                return;
            }
            index = sheet.SheetIndexValue();
            if (index == -1 || index == 2)
            {
                font.SetSize(18.0);
                return;
            }
            if (index >= 41 && index <= 48)
            {
                font.SetSize(18.0);
                font.formatData.SetColor(FormulaErrorKind.Rgb, Color.White.ToArgb());
                return;
            }
            font.SetSize(18.0);
            return;
        }
        if (!sheet.Filter().BuildContent().IsChangeFlagSet(NodeFlag.Bold))
        {
            font.ApplyBold(true);
        }
        if (sheet.Filter().BuildContent().IsChangeFlagSet(NodeFlag.Size))
        {
            font.SetSize(sheet.Filter().BuildContent().Size());
        }
        index = sheet.SheetIndexValue();
        if (index >= 41 && index <= 48)
        {
            font.formatData.SetColor(FormulaErrorKind.Rgb, Color.White.ToArgb());
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetNameLocked()
    {
        return this.nameLocked;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetNameLocked(bool value)
    {
        this.nameLocked = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetAutoName()
    {
        return this.autoName;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAutoName(bool value)
    {
        this.autoName = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetOffsetX()
    {
        return this.GetOffsetXRaw();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override void SetOffsetX(int value)
    {
        // Writing X also sets the hidden flag and clears the updated and primary markers.
        this.SetOffsetXRaw(value);
        this.SetHiddenFlag(true);
        this.SetUpdated(false);
        this.SetPrimary(false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetPageIndex()
    {
        // The page index is stored in the raw Y offset slot.
        return this.GetOffsetYRaw();
    }

    /// <summary>
    /// Writing the page index sets the locked flag and clears the updated and secondary markers.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void SetPageIndex(int value)
    {
        this.SetOffsetYRaw(value);
        this.SetLockedFlag(true);
        this.SetUpdated(false);
        this.SetSecondary(false);
    }

    /// <summary>
    /// Returns a two-element array: 2000,3500 for a Primary cell, 100,1400 for a Secondary cell and
    /// 2000,80 without a cell. Any other cell kind leaves the array at its initial 0,0.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    private int[] GetDefaultSize()
    {
        int[] array = new int[2];
        if (this.cell != null)
        {
            ValueKind7 kind = this.cell.Kind();
            if (kind != ValueKind7.Primary)
            {
                if (kind == ValueKind7.Secondary)
                {
                    array[0] = 100;
                    array[1] = 1400;
                }
            }
            else
            {
                array[0] = 2000;
                array[1] = 3500;
            }
        }
        else
        {
            array[0] = 2000;
            array[1] = 80;
        }
        return array;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BorderStyle6 GetBorder()
    {
        return this.border;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetBorder(BorderStyle6 value)
    {
        this.border = value;
    }

    internal void CopyFrom(TextBoxFormat source, CopyOptions options)
    {
        // The base state is copied first. After that, entries are rebuilt as new Segments bound to
        // this workbook with their fonts copied. When the source list is null or empty, this
        // object's own entries are left as they were.
        base.CopyFrom(source);
        this.SetAutoName(source.GetAutoName());
        this.angle = source.angle;
        this.fillStyle = source.fillStyle;
        this.lineStyle = source.lineStyle;
        this.border = source.border;
        this.label = source.label;
        source.ExportLabel();
        if (source.GetEntries() != null)
        {
            if (source.GetEntries().Count > 0)
            {
                this.entries = new ArrayList();
                for (int i = 0; i < source.entries.Count; i++)
                {
                    Segment entry = (Segment)source.entries[i];
                    Segment copy = new Segment(entry.GetStart(), entry.GetLength(), this.GetContext().Workbook(), true);
                    copy.GetFont().CopyFrom(entry.GetFont());
                    this.entries.Add(copy);
                }
            }
        }
        // The source bytes are loaded in the source context and copied into a target-context
        // record, passing the source sheet index and options for the remapping. When the source
        // has no data, this object's data is left unchanged.
        if (source.data != null)
        {
            SheetContext sourceContext = source.GetContext().Document();
            SheetContext targetContext = this.GetContext().Document();
            IRecordProperties sourceProperties = CellFactory.Create(sourceContext.Workbook, sourceContext);
            sourceProperties.SetTokenBytes(source.data);
            IRecordProperties targetProperties = CellFactory.Create(targetContext.Workbook, targetContext);
            targetProperties.CopyWithRemap(sourceProperties, sourceContext.GetIndex(), options);
            this.data = targetProperties.Data();
        }
        this.nameLocked = source.nameLocked;
        this.active = source.active;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsLocked3()
    {
        // Returns false only when the binding tracker is not visible and the animator reports
        // Unlocked; every other combination counts as locked.
        if (!this.GetBindingTracker().Visible)
        {
            if (this.GetAnimator().GetLockState() == LockState.Unlocked)
            {
                return false;
            }
        }
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string ExportLabel()
    {
        // Decodes the token bytes as a Text value and returns its title; with no data it returns
        // null and does not fall back to label.
        if (this.data != null)
        {
            Worksheet2 sheet = this.GetContext();
            IRecordProperties properties = CellFactory.Create(sheet.Workbook(), sheet.Document());
            properties.SetTokenBytes(this.data);
            properties.SetValueType(ValueKind4.Text);
            return properties.Title();
        }
        return null;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetLabelText(string value)
    {
        // The factory parses the text. If it yields token bytes, label caches their display text;
        // otherwise data ends up null and the raw value is stored. Entries and autoName are not
        // touched.
        Worksheet2 sheet = this.GetContext();
        IRecordProperties properties = CellFactory.Create(sheet.Workbook(), sheet.Document(), value);
        this.data = properties.Data();
        if (properties.Data() != null)
        {
            this.label = properties.GetDisplayText();
        }
        else
        {
            this.label = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetPending()
    {
        return this.pending;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetPending(bool value)
    {
        this.pending = value;
        this.pendingSet = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool GetActive()
    {
        return this.active;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetActive(bool value)
    {
        this.active = value;
    }
}
