/*
 * Holds the option state for one chart entry inside a GroupItemCollection: range-checked numeric
 * settings, flags that only take effect for certain kinds, and sub-objects created on first use.
 * The kind drives the rest. The three-argument constructor and the Kind setter call Refresh, which
 * writes kind-specific defaults and then builds or clears the ViewState2 details object. CopyFrom
 * copies another instance's scalar fields and deep-copies only the sub-objects the source actually
 * has. Several getters return false for kinds that do not qualify while the stored value stays, so
 * a later kind change can expose it again.
 */
using System;

internal class ChartOptions
{
    private GroupItemCollection owner;

    internal byte[] rawData;

    private ViewState2 details;

    private FunctionId kind;

    private bool enabled;

    private bool isEditable;

    private ElementRecord primaryLabel;

    private bool autoSize;

    private ElementRecord secondaryLabel;

    private bool transparent;

    private ElementRecord tertiaryLabel;

    private bool hidden;

    private WorkbookPartHost leftBorder;

    private WorkbookPartHost rightBorder;

    private bool printable;

    /// <summary>
    /// Default 150. The ZoomPercent setter accepts 0 through 500 inclusive.
    /// </summary>
    private int zoomPercent = 150;

    private int rotation;

    private int overlap;

    /// <summary>
    /// Default 75. The HoleSizePercent setter accepts 5 through 200 inclusive.
    /// </summary>
    private int holeSizePercent = 75;

    private ViewMode4 fillFormat;

    /// <summary>
    /// Stays true until the ScaleFactor setter clears it. Only the internal UseAutoScale setter
    /// turns it back on.
    /// </summary>
    private bool useAutoScale = true;

    private double scaleFactor = 1.0;

    private int scalePercent = 100;

    private GradientDirection lineFormat;

    private bool sizeWithWindow;

    /// <summary>
    /// Default 50. ApplyKindDefaults sets 0 for kinds 44 to 49 except 45's partners noted there,
    /// and the setter accepts 0 or 10 through 90.
    /// </summary>
    private int depthPercent = 50;

    private bool reversed;

    private bool shadow = true;

    private bool showLabels = true;

    private ElementRecord titleLabel;

    private ChartItem markers;

    private ChartItem dataLabels;

    private ChartItem errorBars;

    private ChartItem trendlines;

    /// <summary>
    /// Refresh runs last, after owner, kind and enabled are stored, so kind defaults and details
    /// exist as soon as construction finishes.
    /// </summary>
    internal ChartOptions(GroupItemCollection A_0, FunctionId A_1, bool A_2)
    {
        this.owner = A_0;
        this.kind = A_1;
        this.enabled = A_2;
        this.Refresh();
    }

    /// <summary>
    /// Skips Refresh, so fields keep their initializers and details stays null until Refresh, the
    /// Kind setter or CopyFrom supplies one.
    /// </summary>
    internal ChartOptions(GroupItemCollection A_0)
    {
        this.owner = A_0;
    }

    internal GroupItemCollection Owner()
    {
            return this.owner;
        }

    /// <summary>
    /// Defaults come first so that the ViewState2 built in UpdateDetails receives this instance
    /// with its kind defaults already written.
    /// </summary>
    internal void Refresh()
    {
        this.ApplyKindDefaults();
        this.UpdateDetails();
    }

    /// <summary>
    /// Only sets values and never resets them, so earlier settings survive a kind change. Switching
    /// from kind 46 to kind 7 leaves autoSize true, printable true and depthPercent 0, and also
    /// sets overlap to 100. Kinds that are not listed change nothing.
    /// </summary>
    internal void ApplyKindDefaults()
    {
        switch ((int)this.kind)
        {
            case 7: case 8: case 10: case 11: case 15: case 16:
            case 19: case 20: case 22: case 23: case 25: case 26:
            case 29: case 30: case 32: case 33:
            case 51: case 52: case 54: case 55:
                this.overlap = 100;
                break;
            case 35: case 36:
                this.printable = true;
                break;
            case 44: case 45: case 47: case 48:
                this.printable = true;
                this.depthPercent = 0;
                break;
            case 46: case 49:
                this.autoSize = true;
                this.printable = true;
                this.depthPercent = 0;
                break;
        }
    }

    internal ViewState2 Details()
    {
            return this.details;
        }

    internal void Details(ViewState2 value)
    {
            this.details = value;
        }

    internal ViewState2 GetDetails()
    {
        return this.details;
    }

    /// <summary>
    /// For a listed kind, any previous details object is replaced by a fresh ViewState2 and Apply
    /// runs on it. Every other kind sets details to null, which makes the four Get accessors below
    /// return null. For example, kind 44 gets details but kind 45 does not.
    /// </summary>
    private void UpdateDetails()
    {
        switch ((int)this.kind)
        {
            case 13:
            case 21: case 22: case 23: case 24: case 25: case 26: case 27:
            case 28: case 29: case 30: case 31: case 32: case 33: case 34:
            case 36: case 37: case 38: case 39:
            case 44:
            case 46: case 47: case 48: case 49: case 50: case 51:
            case 52: case 53: case 54: case 55: case 56: case 57:
            case 60: case 61: case 62:
            case 64:
                this.details = new ViewState2(this);
                this.details.Apply();
                return;
        }
        this.details = null;
    }

    /// <summary>
    /// Scalar fields and kind are copied without calling Refresh. ElementRecord and
    /// WorkbookPartHost copies are gated by the copied flag and by the source field being non-null.
    /// When either condition fails, this instance's existing object is left in place rather than
    /// cleared. New sub-objects are bound to owner.GetOwner(), so owner must already be set.
    /// </summary>
    internal void CopyFrom(ChartOptions A_0)
    {
        this.kind = A_0.kind;
        this.enabled = A_0.enabled;
        this.rotation = A_0.rotation;
        this.zoomPercent = A_0.zoomPercent;
        this.printable = A_0.printable;
        this.overlap = A_0.overlap;
        this.enabled = A_0.enabled;
        this.depthPercent = A_0.depthPercent;
        this.reversed = A_0.reversed;
        this.transparent = A_0.transparent;
        this.shadow = A_0.shadow;
        this.sizeWithWindow = A_0.sizeWithWindow;
        this.scalePercent = A_0.scalePercent;
        this.useAutoScale = A_0.useAutoScale;
        this.holeSizePercent = A_0.holeSizePercent;
        this.lineFormat = A_0.lineFormat;
        this.fillFormat = A_0.fillFormat;
        this.scaleFactor = A_0.scaleFactor;
        // The tertiary label is copied only when transparent, just copied from the source, is
        // true.
        if (this.transparent && A_0.tertiaryLabel != null)
        {
            this.tertiaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            this.tertiaryLabel.aoko(A_0.tertiaryLabel);
        }
        this.isEditable = A_0.isEditable;
        // The primary label is gated on isEditable, and it is read from the source field directly
        // so the kind check in IsEditable does not apply.
        if (this.isEditable && A_0.primaryLabel != null)
        {
            this.primaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            this.primaryLabel.aoko(A_0.primaryLabel);
        }
        this.autoSize = A_0.autoSize;
        if (this.autoSize && A_0.secondaryLabel != null)
        {
            this.secondaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            this.secondaryLabel.aoko(A_0.secondaryLabel);
        }
        this.showLabels = A_0.showLabels;
        if (this.showLabels && A_0.titleLabel != null)
        {
            this.titleLabel = new ElementRecord(this.owner.GetOwner(), this);
            this.titleLabel.aoko(A_0.titleLabel);
        }
        // Both borders depend on the hidden flag. Each border is copied only if the source has
        // one.
        this.hidden = A_0.hidden;
        if (this.hidden)
        {
            if (A_0.leftBorder != null)
            {
                this.leftBorder = new WorkbookPartHost(this.owner.GetOwner());
                this.leftBorder.CopyFrom(A_0.leftBorder);
            }
            if (A_0.rightBorder != null)
            {
                this.rightBorder = new WorkbookPartHost(this.owner.GetOwner());
                this.rightBorder.CopyFrom(A_0.rightBorder);
            }
        }
        // An existing details object is reused. A new one is created without Apply because
        // CopyFrom on ViewState2 fills it from the source.
        if (A_0.details != null)
        {
            if (this.details == null)
            {
                this.details = new ViewState2(this);
            }
            this.details.CopyFrom(A_0.details);
        }
        // The four chart items are always rebuilt from the source when present, using the same
        // element type codes 12 to 15 as the lazy accessors.
        if (A_0.markers != null)
        {
            this.markers = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)12);
            this.markers.CopyFrom(A_0.markers);
        }
        if (A_0.dataLabels != null)
        {
            this.dataLabels = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)13);
            this.dataLabels.CopyFrom(A_0.dataLabels);
        }
        if (A_0.errorBars != null)
        {
            this.errorBars = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)14);
            this.errorBars.CopyFrom(A_0.errorBars);
        }
        if (A_0.trendlines != null)
        {
            this.trendlines = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)15);
            this.trendlines.CopyFrom(A_0.trendlines);
        }
    }

    /// <summary>
    /// Each of these four accessors returns null whenever details is null, meaning the kind is
    /// outside the UpdateDetails list or Refresh never ran.
    /// </summary>
    internal ShapeStyle7 GetItemLabel()
    {
        if (this.details == null)
        {
            return null;
        }
        return this.details.GetLayoutDirect();
    }

    internal ElementRecord GetLegend()
    {
        if (this.details == null)
        {
            return null;
        }
        return this.details.GetPresenterDirect();
    }

    internal ShapeColorFormat GetPlotSpan()
    {
        if (this.details == null)
        {
            return null;
        }
        return this.details.GetCanvasDirect();
    }

    internal ZoomState GetPlotArea()
    {
        if (this.details == null)
        {
            return null;
        }
        return this.details.GetZoomDirect();
    }

    internal FunctionId Kind()
    {
            return this.kind;
        }

    /// <summary>
    /// Assigning the current kind returns early, so details is not rebuilt. A different kind reruns
    /// the defaults and replaces details.
    /// </summary>
    internal void Kind(FunctionId value)
    {
            if (this.kind == value)
            {
                return;
            }
            this.kind = value;
            this.Refresh();
        }

    /// <summary>
    /// Stores the kind without Refresh, so defaults and details stay as they were for the previous
    /// kind.
    /// </summary>
    internal void SetKind(FunctionId A_0)
    {
        this.kind = A_0;
    }

    /// <summary>
    /// Finds the position by reference identity with a linear scan over the owner, then throws
    /// CriteriaException if this instance is not in it.
    /// </summary>
    internal int IndexInOwner()
    {
            for (int i = 0; i < this.owner.Count; i++)
            {
                if (object.ReferenceEquals(this, this.owner.krn(i)))
                {
                    return i;
                }
            }
            throw new CriteriaException((StatusCode)0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
        }

    /// <summary>
    /// Counts the CellEntry items from the owner's owner whose CurrentRecord is this exact
    /// instance. The result is 0 when none match.
    /// </summary>
    internal int CountInOwner
    {
        get
        {
            int count = 0;
            foreach (CellEntry entry in this.owner.GetOwner().puh())
            {
                if (object.ReferenceEquals(entry.CurrentRecord, this))
                {
                    count++;
                }
            }
            return count;
        }
    }

    public bool Enabled()
    {
            return this.enabled;
        }

    public void Enabled(bool value)
    {
            this.enabled = value;
        }

    /// <summary>
    /// Reads as false unless IsLegacyDrawing accepts the current kind. The setter silently ignores
    /// other kinds, and SetFlagged writes the field with no check.
    /// </summary>
    public bool IsEditable()
    {
            if (ShapeCollection2.IsLegacyDrawing(this.kind))
            {
                return this.isEditable;
            }
            return false;
        }

    public void IsEditable(bool value)
    {
            if (ShapeCollection2.IsLegacyDrawing(this.kind))
            {
                this.isEditable = value;
            }
        }

    internal void SetFlagged(bool A_0)
    {
        this.isEditable = A_0;
    }

    /// <summary>
    /// Created and cached on first access. GetPrimaryLabel returns the field without creating it,
    /// which lets callers tell an untouched label from an existing one.
    /// </summary>
    public ElementRecord PrimaryLabel()
    {
            if (this.primaryLabel == null)
            {
                this.primaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            }
            return this.primaryLabel;
        }

    /// <summary>
    /// Only kinds 7, 8, 15, 16, 46 and 49 expose the flag. ApplyKindDefaults turns it on for 46 and
    /// 49.
    /// </summary>
    public bool AutoSize()
    {
            switch ((int)this.kind)
            {
                case 7: case 8: case 15: case 16: case 46: case 49:
                    return this.autoSize;
            }
            return false;
        }

    public void AutoSize(bool value)
    {
            switch ((int)this.kind)
            {
                case 7: case 8: case 15: case 16: case 46: case 49:
                    this.autoSize = value;
                    break;
            }
        }

    /// <summary>
    /// Bypasses the kind check that the AutoSize setter applies.
    /// </summary>
    internal void SetAutoSize(bool A_0)
    {
        this.autoSize = A_0;
    }

    public ElementRecord SecondaryLabel()
    {
            if (this.secondaryLabel == null)
            {
                this.secondaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            }
            return this.secondaryLabel;
        }

    /// <summary>
    /// Visible for legacy drawings and WordArt kinds. For other kinds the getter reports false and
    /// the setter does nothing.
    /// </summary>
    public bool Transparent()
    {
            if (ShapeCollection2.IsLegacyDrawing(this.kind) || ShapeCollection2.IsWordArt(this.kind))
            {
                return this.transparent;
            }
            return false;
        }

    public void Transparent(bool value)
    {
            if (ShapeCollection2.IsLegacyDrawing(this.kind) || ShapeCollection2.IsWordArt(this.kind))
            {
                this.transparent = value;
            }
        }

    internal void SetTransparent(bool A_0)
    {
        this.transparent = A_0;
    }

    public ElementRecord TertiaryLabel()
    {
            if (this.tertiaryLabel == null)
            {
                this.tertiaryLabel = new ElementRecord(this.owner.GetOwner(), this);
            }
            return this.tertiaryLabel;
        }

    /// <summary>
    /// Reports false for any kind that is not a legacy drawing. The setter ignores writes in that
    /// case, while SetHidden does not.
    /// </summary>
    public bool Hidden()
    {
            if (!ShapeCollection2.IsLegacyDrawing(this.kind))
            {
                return false;
            }
            return this.hidden;
        }

    public void Hidden(bool value)
    {
            if (!ShapeCollection2.IsLegacyDrawing(this.kind))
            {
                return;
            }
            this.hidden = value;
        }

    internal void SetHidden(bool A_0)
    {
        this.hidden = A_0;
    }

    /// <summary>
    /// Both border accessors create the WorkbookPartHost on first use. GetLeftBorder and
    /// GetRightBorder return null if it was never created.
    /// </summary>
    internal WorkbookPartHost LeftBorder()
    {
            if (this.leftBorder == null)
            {
                this.leftBorder = new WorkbookPartHost(this.owner.GetOwner());
            }
            return this.leftBorder;
        }

    public WorkbookPartHost RightBorder()
    {
            if (this.rightBorder == null)
            {
                this.rightBorder = new WorkbookPartHost(this.owner.GetOwner());
            }
            return this.rightBorder;
        }

    internal WorkbookPartHost GetLeftBorder()
    {
        return this.leftBorder;
    }

    internal WorkbookPartHost GetRightBorder()
    {
        return this.rightBorder;
    }

    public bool Printable()
    {
            return this.printable;
        }

    public void Printable(bool value)
    {
            this.printable = value;
        }

    public int ZoomPercent()
    {
            return this.zoomPercent;
        }

    /// <summary>
    /// Values outside 0 to 500 throw ArgumentException. For example, 500 is stored and 501 throws.
    /// </summary>
    public void ZoomPercent(int value)
    {
            if (value < 0 || value > 500)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
            }
            this.zoomPercent = value;
        }

    public int Rotation()
    {
            return this.rotation;
        }

    /// <summary>
    /// Accepts 0 through 360 inclusive and otherwise throws ArgumentException.
    /// </summary>
    public void Rotation(int value)
    {
            if (value < 0 || value > 360)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 3));
            }
            this.rotation = value;
        }

    public int Overlap()
    {
            return this.overlap;
        }

    /// <summary>
    /// Accepts -100 through 100. This range check throws CriteriaException rather than
    /// ArgumentException.
    /// </summary>
    public void Overlap(int value)
    {
            if (value < -100 || value > 100)
            {
                throw new CriteriaException((StatusCode)0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
            this.overlap = value;
        }

    public int HoleSizePercent()
    {
            return this.holeSizePercent;
        }

    /// <summary>
    /// Values below 5 or above 200 throw CriteriaException. For example, 4 fails and 5 is stored.
    /// </summary>
    public void HoleSizePercent(int value)
    {
            if (value < 5 || value > 200)
            {
                throw new CriteriaException((StatusCode)0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 9));
            }
            this.holeSizePercent = value;
        }

    public ViewMode4 FillFormat()
    {
            return this.fillFormat;
        }

    public void FillFormat(ViewMode4 value)
    {
            this.fillFormat = value;
        }

    public double ScaleFactor()
    {
            return this.scaleFactor;
        }

    /// <summary>
    /// Has no range check. Setting an explicit factor also switches automatic scaling off.
    /// </summary>
    public void ScaleFactor(double value)
    {
            this.scaleFactor = value;
            this.useAutoScale = false;
        }

    internal bool UseAutoScale()
    {
            return this.useAutoScale;
        }

    internal void UseAutoScale(bool value)
    {
            this.useAutoScale = value;
        }

    public int ScalePercent()
    {
            return this.scalePercent;
        }

    /// <summary>
    /// Accepts 0 through 300 inclusive. It is independent of scaleFactor and does not touch
    /// useAutoScale.
    /// </summary>
    public void ScalePercent(int value)
    {
            if (value < 0 || value > 300)
            {
                throw new ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11));
            }
            this.scalePercent = value;
        }

    public GradientDirection LineFormat()
    {
            return this.lineFormat;
        }

    public void LineFormat(GradientDirection value)
    {
            this.lineFormat = value;
        }

    public bool SizeWithWindow()
    {
            return this.sizeWithWindow;
        }

    public void SizeWithWindow(bool value)
    {
            this.sizeWithWindow = value;
        }

    public int DepthPercent()
    {
            return this.depthPercent;
        }

    /// <summary>
    /// Zero is allowed as a special value outside the 10 to 90 band. For example, 0 and 10 are
    /// stored, while 5 and 95 throw CriteriaException.
    /// </summary>
    public void DepthPercent(int value)
    {
            if (value != 0 && (value < 10 || value > 90))
            {
                throw new CriteriaException((StatusCode)0, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 15));
            }
            this.depthPercent = value;
        }

    internal bool Reversed()
    {
            return this.reversed;
        }

    internal void Reversed(bool value)
    {
            this.reversed = value;
        }

    public bool Shadow()
    {
            return this.shadow;
        }

    public void Shadow(bool value)
    {
            this.shadow = value;
        }

    internal bool ShowLabels()
    {
            return this.showLabels;
        }

    /// <summary>
    /// Also gates whether CopyFrom duplicates the source's title label.
    /// </summary>
    internal void ShowLabels(bool value)
    {
            this.showLabels = value;
        }

    /// <summary>
    /// Created on first access and bound to the owner's owner. GetTitleLabel returns the field
    /// without creating it.
    /// </summary>
    internal ElementRecord TitleLabel()
    {
            if (this.titleLabel == null)
            {
                this.titleLabel = new ElementRecord(this.owner.GetOwner(), this);
            }
            return this.titleLabel;
        }

    internal ElementRecord GetTitleLabel()
    {
        return this.titleLabel;
    }

    internal ElementRecord GetTertiaryLabel()
    {
        return this.tertiaryLabel;
    }

    internal ElementRecord GetPrimaryLabel()
    {
        return this.primaryLabel;
    }

    internal ElementRecord GetSecondaryLabel()
    {
        return this.secondaryLabel;
    }

    /// <summary>
    /// Each ChartItem accessor creates its item on first use with its own element type code: 12 for
    /// markers, 13 for data labels, 14 for error bars and 15 for trendlines.
    /// </summary>
    internal ChartItem Markers()
    {
            if (this.markers == null)
            {
                this.markers = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)12);
            }
            return this.markers;
        }

    internal ChartItem DataLabels()
    {
            if (this.dataLabels == null)
            {
                this.dataLabels = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)13);
            }
            return this.dataLabels;
        }

    internal ChartItem ErrorBars()
    {
            if (this.errorBars == null)
            {
                this.errorBars = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)14);
            }
            return this.errorBars;
        }

    /// <summary>
    /// Same lazy pattern as the other chart items, written as a property and using element type 15.
    /// </summary>
    internal ChartItem Trendlines
    {
        get
        {
            if (this.trendlines == null)
            {
                this.trendlines = new ChartItem(this.owner.GetOwner(), this, (ChartElementType)15);
            }
            return this.trendlines;
        }
    }
}
