/// <summary>
/// Holds chart layout settings: a gap from 0 to 500 that starts at 150, a visibility flag, and
/// primary and secondary SeriesStyle objects that are created on first read, so those getters never
/// return null.
/// </summary>
internal class ChartLayout
{
    private int gap = 150;

    private SeriesStyle secondary;

    private SeriesStyle primary;

    private bool visible;

    internal int Gap
    {
        get
        {
            return gap;
        }
        set
        {
            // Out-of-range values are ignored and the old gap is kept, so setting 600 leaves 150.
            if (value < 0 || value > 500)
            {
                return;
            }

            gap = value;
        }
    }

    internal SeriesStyle Primary
    {
        get
        {
            if (primary == null)
            {
                primary = new SeriesStyle();
            }

            return primary;
        }
    }

    internal SeriesStyle Secondary
    {
        get
        {
            if (secondary == null)
            {
                secondary = new SeriesStyle();
            }

            return secondary;
        }
    }

    internal bool IsVisible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }
}
