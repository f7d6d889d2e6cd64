/*
 * Models one trend-line item that belongs to a DrawingItemCollection and holds its line format,
 * data-label renderer and layout settings. The constructor builds the LineFormat and
 * DataLabelRenderer from the PagePreview. It starts the item hidden and unlocked, with kind
 * Exponential and row and column 2. Label either returns the stored text or, once Modified is
 * true, builds text around the owning collection's series name. Dispose releases the label
 * renderer at most once, and the finalizer path leaves it alone.
 */
using System;
using System.Drawing;

internal partial class DrawingItem : ItemBase
{
    private LineFormat style;
    private DrawingItemCollection owner;
    private double angle;
    private bool isVisible;
    private bool locked;
    private double width;
    private double height;
    private bool modified;
    private string label;
    private int row;
    private int column;
    private TrendType kind;
    private DataLabelRenderer content;
    private double[] values;
    private double scale;
    private bool sizeChanged;
    private int order;
    private bool selected;
    private bool disposed;
    /// <summary>
    /// Starts as PointF.Empty, which is (0,0), until a caller positions the item.
    /// </summary>
    internal PointF Location = PointF.Empty;

    internal DrawingItem(PagePreview preview, DrawingItemCollection owner)
    {
        style = new LineFormat(preview, BrushStyle.TrendLine);
        this.owner = owner;
        angle = 0;
        isVisible = false;
        locked = false;
        width = 0;
        height = 0;
        modified = false;
        label = "";
        row = 2;
        column = 2;
        kind = TrendType.Exponential;
        // The renderer is given this item, so it holds a reference back to the item that later
        // disposes it.
        content = new DataLabelRenderer(preview, this, AreaKind.TrendLineLabel);
    }

    internal DrawingItemCollection Owner
    {
        get { return owner; }
    }

    public IItemCollection OwnerCollection
    {
        get { return owner; }
    }

    internal LineFormat Style
    {
        get { return style; }
    }

    /// <summary>
    /// Returns the same LineFormat object as Style, typed as BorderWriter, so changes made through
    /// either reach one object.
    /// </summary>
    public BorderWriter Border
    {
        get { return style; }
    }

    public double Angle
    {
        get { return angle; }
        set { angle = value; }
    }

    public bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    public bool Locked
    {
        get { return locked; }
        set { locked = value; }
    }

    public double Width
    {
        get { return width; }
        set { width = value; }
    }

    public double Height
    {
        get { return height; }
        set
        {
            // Any assignment, even of an unchanged value, sets the flag that SizeChanged reports.
            height = value;
            sizeChanged = true;
        }
    }

    internal bool SizeChanged
    {
        get { return sizeChanged; }
    }

    public bool Modified
    {
        get { return modified; }
        set { modified = value; }
    }

    public string Label
    {
        get
        {
            // This key goes with every text piece fetched from RecordTableEnumerator.b below.
            int key = 11;
            // While Modified is false, the stored text comes back as is. For a fresh item that is
            // "" until Label is assigned.
            if (!Modified)
            {
                return label;
            }
            // The generated text places the series Name() between two fetched pieces, so owner
            // must be non-null here.
            ChartSeries2 series = owner.GetSeries();
            switch (Kind)
            {
                case TrendType.Exponential:
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                case TrendType.Linear:
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                case TrendType.Logarithmic:
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                // MovingAverage puts the column number first. For example, column 2 makes the text
                // start with "2", because Concat turns the int into its string form.
                case TrendType.MovingAverage:
                    return string.Concat(new object[]
                    {
                        column,
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key),
                        series.Name(),
                        MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)
                    });
                case TrendType.Polynomial:
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
                case TrendType.Power:
                    return string.Concat(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), series.Name(), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
            }
            // Any Kind not matched above gives an empty label.
            return "";
        }
        set
        {
            label = value;
            // Assigning a label clears Modified, so the getter returns the assigned text until
            // Modified is set true again.
            Modified = false;
        }
    }

    public int Row
    {
        get { return row; }
        set { row = value; }
    }

    public int Column
    {
        get { return column; }
        set { column = value; }
    }

    public TrendType Kind
    {
        get { return kind; }
        set { kind = value; }
    }

    internal DataLabelRenderer Content
    {
        get { return content; }
    }

    public IWorkbookStream ContentStream
    {
        get { return content; }
    }

    internal double[] Values
    {
        get { return values; }
        set { values = value; }
    }

    internal double Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public int Order
    {
        get { return order; }
        set { order = value; }
    }

    internal bool Selected
    {
        get { return selected; }
        set { selected = value; }
    }

    /// <summary>
    /// Runs only when Dispose() was never called. It passes false so the managed content object is
    /// not touched during finalization.
    /// </summary>
    ~DrawingItem()
    {
        Dispose(false);
    }

    public void Dispose()
    {
        Dispose(true);

        // Dispose(true) has already released content, so finalization would add nothing.
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        // Repeated calls stop here, so content is disposed at most once.
        if (disposed)
        {
            return;
        }
        if (disposing && content != null)
        {
            content.Dispose();
        }
        disposed = true;
    }
}
