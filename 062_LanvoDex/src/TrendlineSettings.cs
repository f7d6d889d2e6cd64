/*
 * Stores trendline settings: numeric values, a label, visibility and smoothing flags, a
 * ResourceSet and a TrendlineType. Order and Period silently ignore out-of-range values and keep
 * the previous one. Format creates its SeriesStyle lazily, so it never returns null.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class TrendlineSettings
{
    /// <summary>
    /// order and period start at 0, which is outside the ranges their setters accept, and stay 0
    /// until a valid value is assigned.
    /// </summary>
    private int order;

    private int period;

    private SeriesStyle format;

    private double spacing;

    private bool isVisible;

    private bool isSmoothed;

    private double intercept;

    private double offset;

    private string label;

    private ResourceSet data;

    private TrendlineType kind;

    internal double Spacing
    {
        get { return spacing; }
        set { spacing = value; }
    }

    internal bool IsVisible
    {
        get { return isVisible; }
        set { isVisible = value; }
    }

    internal bool IsSmoothed
    {
        get { return isSmoothed; }
        set { isSmoothed = value; }
    }

    internal double Intercept
    {
        get { return intercept; }
        set { intercept = value; }
    }

    internal double Offset
    {
        get { return offset; }
        set { offset = value; }
    }

    internal string Label
    {
        get { return label; }
        set { label = value; }
    }

    internal int Order
    {
        get { return order; }
        set
        {
            // Values outside 2 through 6 are dropped without an error; for example, setting 7
            // leaves the prior order (initially 0) unchanged.
            if (value < 2 || value > 6)
            {
                return;
            }
            order = value;
        }
    }

    internal int Period
    {
        get { return period; }
        set
        {
            // Accepts 2 through 255 inclusive; a value of 1 or 256 returns early and keeps the
            // current period.
            if (value < 2 || value > 255)
            {
                return;
            }
            period = value;
        }
    }

    internal SeriesStyle Format
    {
        get
        {
            if (format == null)
            {
                format = new SeriesStyle();
            }
            return format;
        }
    }

    internal ResourceSet Data
    {
        get { return data; }
        set { data = value; }
    }

    internal TrendlineType Kind
    {
        get { return kind; }
        set { kind = value; }
    }
}
