/*
 * Holds per-area layout state for a chart view. ShapeLayout pairs a TextBoxLayout with a
 * collection of shapes and a collection of pending shapes, and turns the layout's ComputeScale
 * into pixel metrics such as row height, padding and marker size. TextFormat pairs a TextBoxLayout
 * with a status code, an index and two PatternKind values, and resolves a display name. ColorStop
 * carries a colour and a width that can be compared channel by channel. Both layout classes own
 * their TextBoxLayout and release it through the standard Dispose and finalizer pattern, and
 * ShapeLayout also disposes every cell in both of its collections.
 */
using System;
using System.Collections;

internal partial class ShapeLayout : IPropertyHolder
{
    /// <summary>
    /// Created in the constructor and owned by this object. Container and Metrics hand out this
    /// same instance, and Dispose3 disposes it.
    /// </summary>
    private TextBoxLayout layout;

    private ChartView workbook;

    private LayoutMode2 mode;

    private ElementCollection2 shapes;

    /// <summary>
    /// Cells here lower the visible counts, are looked up by key in IsHiddenAt, and are scanned by
    /// HasStyledPendingShapes, which picks the cell width.
    /// </summary>
    private ElementCollection2 pendingShapes;

    internal System.Collections.ArrayList Entries = new System.Collections.ArrayList();

    internal bool IsDirty;

    private bool autoSize = true;

    private bool visible = true;

    internal bool IsUpdating;

    private bool disposed;

    /// <summary>
    /// Builds both element collections and the text layout against the same view, so counts and
    /// lookups all refer to that view's data.
    /// </summary>
    internal ShapeLayout(ChartView view, object owner, AreaKind kind)
    {
        layout = new TextBoxLayout(view, owner, kind);
        workbook = view;
        mode = LayoutMode2.Default;
        shapes = new ElementCollection2(view);
        pendingShapes = new ElementCollection2(view);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ChartView Workbook()
    {
        return workbook;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextBoxLayout Metrics()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextLayout Container()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LayoutMode2 Mode()
    {
        return mode;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Mode(LayoutMode2 value)
    {
        mode = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection2 PendingShapes()
    {
        return pendingShapes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IElementSet Elements()
    {
        return shapes;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ElementCollection2 Shapes()
    {
        return shapes;
    }

    /// <summary>
    /// Returns the view's page count minus the pending cells that ActiveCount reports. For example,
    /// 10 pages with 3 active pending cells gives 7.
    /// </summary>
    internal int GetVisibleCount()
    {
        // An empty pending collection means nothing is excluded, so the full page count is
        // returned without calling ActiveCount.
        if (pendingShapes.Count == 0)
        {
            return Workbook().PageListView().Count;
        }

        return Workbook().PageListView().Count - pendingShapes.ActiveCount();
    }

    /// <summary>
    /// Same rule as the overload above, applied to the points of one series group instead of the
    /// view's pages.
    /// </summary>
    internal int GetVisibleCount(ChartSeriesGroup series)
    {
        if (pendingShapes.Count == 0)
        {
            return series.PointsRef().Count;
        }

        return series.PointsRef().Count - pendingShapes.ActiveCount();
    }

    /// <summary>
    /// Returns true only when the pending collection holds a cell for this key and that cell's
    /// get_Visible is true. An empty collection or a missing key both yield false.
    /// </summary>
    internal bool IsHiddenAt(int key)
    {
        if (pendingShapes.Count == 0)
        {
            return false;
        }

        TextCell cell = pendingShapes.FindByKey(key);
        if (cell == null)
        {
            return false;
        }

        if (cell.get_Visible())
        {
            return true;
        }

        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool AutoSize()
    {
        return autoSize;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void AutoSize(bool value)
    {
        autoSize = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool Visible()
    {
        return visible;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Visible(bool value)
    {
        visible = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRowHeight()
    {
        // Every metric below returns 0 when the layout has no cell font. Here the scale is
        // rounded, so a scale of 12.5 gives a row height of 13.
        if (layout.CellFont() != null)
        {
            return DrawingUtils.RoundHalfUp(layout.ComputeScale());
        }

        return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetBorderWidth()
    {
        int width = 0;
        if (layout.CellFont() == null)
        {
            return 0;
        }

        // Border width is a fifth of the scale, so a scale of 15 gives 3.
        width = DrawingUtils.RoundHalfUp(layout.ComputeScale() * 0.2F);
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetMarkerSize()
    {
        int size = 0;
        if (layout.CellFont() == null)
        {
            return 0;
        }

        // Uses the same fifth of the scale as the border width but enforces a floor of 4. A scale
        // of 10 gives 2, which is raised to 4.
        size = DrawingUtils.RoundHalfUp(layout.ComputeScale() * 0.2F);
        if (size < 4)
        {
            return 4;
        }

        return size;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetPadding()
    {
        int padding = 0;
        float factor = 0;
        if (layout.CellFont() == null)
        {
            return 0;
        }

        // Fonts of size 6 or less use the larger factor, so small text gets proportionally more
        // padding.
        if (layout.CellFont().Size <= 6)
        {
            factor = 0.6F;
        }
        else
        {
            factor = 0.465F;
        }

        // Example: a size 10 font with a scale of 20 gives 20 × 0.465 = 9.3, which rounds to 9.
        // Anything below 3 is raised to 3.
        padding = DrawingUtils.RoundHalfUp(layout.ComputeScale() * factor);
        if (padding < 3)
        {
            return 3;
        }

        return padding;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetCellWidth()
    {
        // 36 is used when any pending cell carries a themed marker or style (see
        // HasStyledPendingShapes); otherwise 27.
        if (HasStyledPendingShapes())
        {
            return 36;
        }

        return 27;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal System.Drawing.SizeF GetSize()
    {
        // Unlike the other metrics, the height here is not gated on a cell font; it always calls
        // ComputeScale.
        return new System.Drawing.SizeF(GetCellWidth(), layout.ComputeScale());
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetOffset()
    {
        float offset = 0;
        if (layout.CellFont() == null)
        {
            return 0;
        }

        // A quarter of the scale with a floor of 2, returned negated. A scale of 20 gives −5, and
        // a scale of 4 gives 1, which is raised to 2 and so returns −2.
        offset = layout.ComputeScale() * 0.25F;
        if (offset < 2)
        {
            offset = 2;
        }

        return -offset;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal float GetSpacing()
    {
        float spacing = 0;
        float factor = 0;
        if (layout.CellFont() == null)
        {
            return 0;
        }

        if (layout.CellFont().Size <= 6)
        {
            factor = 0;
        }
        else
        {
            // The factor grows with font size. A size 10 font gives 0.01 + 0.2 = 0.21, so with a
            // scale of 20 the spacing is 4.2, returned as −4.2.
            factor = 0.01F + (layout.CellFont().Size * 0.02F);
        }

        spacing = layout.ComputeScale() * factor;
        // Caps the magnitude at 10 before negation, so the result is never below −10. Fonts of
        // size 6 or less get zero spacing.
        if (spacing > 10)
        {
            spacing = 10;
        }

        return -spacing;
    }

    /// <summary>
    /// Returns true on the first pending cell that is not visible and whose series marker format or
    /// page style has a theme other than None; false if none qualifies or the collection is empty.
    /// </summary>
    private bool HasStyledPendingShapes()
    {
        foreach (TextCell cell in PendingShapes())
        {
            // Series-formatted cells are judged only by their series: a missing series, a visible
            // cell, a non-numeric series or an unthemed marker skips the cell without falling
            // through to the style check.
            if (cell.get_Formatter() == BorderKind2.Series)
            {
                ChartSeriesGroup series = cell.get_SeriesGroup();
                if (series == null)
                {
                    continue;
                }

                if (cell.get_Visible())
                {
                    continue;
                }

                if (!series.IsNumericType())
                {
                    continue;
                }

                if (series.GetMarkerFormat().GetSegments().Theme() == ItemStyle.None)
                {
                    continue;
                }

                return true;
            }

            // Every other cell is judged by its PageView style's view options, with the same
            // visibility and theme rules.
            PageView pageView = cell.get_Style();
            if (pageView == null)
            {
                continue;
            }

            if (cell.get_Visible())
            {
                continue;
            }

            if (pageView.GetViewOptions().GetSegments().Theme() == ItemStyle.None)
            {
                continue;
            }

            return true;
        }

        return false;
    }

    ~ShapeLayout()
    {
        Dispose3(false);
    }

    public void Dispose()
    {
        Dispose3(true);
        System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The disposed flag makes repeated calls do nothing, so Dispose after a finalizer run, or
    /// Dispose twice, does not dispose the cells again.
    /// </summary>
    protected virtual void Dispose3(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        // Managed members are released only on the explicit Dispose path; from the finalizer, only
        // the flag is set.
        if (disposing)
        {
            if (layout != null)
            {
                layout.Dispose();
            }

            if (pendingShapes != null)
            {
                foreach (TextCell cell in pendingShapes)
                {
                    cell.Dispose();
                }
            }

            if (shapes != null)
            {
                foreach (TextCell cell in shapes)
                {
                    cell.Dispose();
                }
            }
        }

        disposed = true;
    }
}

internal partial class TextFormat : IDocumentReader
{
    private TextBoxLayout layout;

    private int index = 0;

    private string text = "";

    private ErrorCode5 status;

    private PatternKind primary = PatternKind.Solid;

    private PatternKind fill = PatternKind.Solid;

    private bool isOpen;

    private bool isActive;

    private bool disposed;

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsActive()
    {
        return isActive;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void IsActive(bool value)
    {
        isActive = value;
    }

    /// <summary>
    /// Starts active with index 0 and sets the layout's text flow to General alignment.
    /// </summary>
    internal TextFormat(ChartView view, object owner, AreaKind kind)
    {
        layout = new TextBoxLayout(view, owner, kind);
        index = 0;
        layout.GetTextFlow().SetMode(TextAlign.General);
        isActive = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal TextBoxLayout Metrics()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ITextLayout Container()
    {
        return layout;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ErrorCode5 Status()
    {
        return status;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Style(ErrorCode5 value)
    {
        status = value;
    }

    /// <summary>
    /// Any non-empty text set through Text is returned as is. Otherwise the name comes from
    /// RecordTableEnumerator.b, with one branch per status code and a final return for codes not
    /// listed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string Name()
    {
        if (text != "")
        {
            return text;
        }

        ErrorCode5 code = status;
        if (code == ErrorCode5.Timeout)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.Overflow)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.Denied)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.Busy)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.NotFound)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.InvalidArgument)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.NotSupported)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.Failed)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }
        else if (code == ErrorCode5.Success)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
        }

        return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Text(string value)
    {
        text = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Index(int value)
    {
        // Setting an index also clears IsActive, so a TextFormat that the constructor marked
        // active becomes inactive once an index is assigned.
        index = value;
        IsActive(false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PatternKind Primary()
    {
        return primary;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Border(PatternKind value)
    {
        primary = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public PatternKind Fill()
    {
        return fill;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Fill(PatternKind value)
    {
        fill = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsOpen()
    {
        return isOpen;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void IsOpen(bool value)
    {
        isOpen = value;
    }

    ~TextFormat()
    {
        Dispose5(false);
    }

    public void Dispose()
    {
        Dispose5(true);
        System.GC.SuppressFinalize(this);
    }

    protected virtual void Dispose5(bool disposing)
    {
        if (disposed)
        {
            return;
        }

        if (disposing)
        {
            if (layout != null)
            {
                layout.Dispose();
            }
        }

        disposed = true;
    }
}

// ColorStop: the stop GradientBrushBuilder2 sorts (ItemComparer2) and reads as IColorStyle (colour and width).
internal class ColorStop : IColorStyle
{
    private System.Drawing.Color color;

    private float width = 0;

    [System.Runtime.CompilerServices.SpecialName]
    public System.Drawing.Color GetColor()
    {
        return color;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetColor(System.Drawing.Color value)
    {
        color = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float GetWidth()
    {
        return width;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetWidth(float value)
    {
        width = value;
    }

    /// <summary>
    /// Compares the A, R, G and B channels one at a time rather than using Color equality, so a
    /// named colour and an ARGB colour with the same channels match. The other stop must be
    /// non-null.
    /// </summary>
    internal bool IsSameAs(ColorStop other)
    {
        if (GetColor().A != other.GetColor().A)
        {
            return false;
        }

        if (GetColor().R != other.GetColor().R)
        {
            return false;
        }

        if (GetColor().G != other.GetColor().G)
        {
            return false;
        }

        if (GetColor().B != other.GetColor().B)
        {
            return false;
        }

        // Width uses exact float equality, so widths that differ only by rounding are treated as
        // different stops.
        if (GetWidth() != other.GetWidth())
        {
            return false;
        }

        return true;
    }
}
