/*
 * Holds the marker settings for one chart series: its symbol, its size and a fill style that is
 * created only when first asked for. A negative stored size means "automatic", and Size then
 * reports the default of 7.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class DmlChartMarkerParser
{
    internal const int DefaultSize = 7;
    internal MarkerStyle Symbol
    {
        get
        {
            return this.symbol;
        }
        set
        {
            this.symbol = value;
        }
    }
    internal int Size
    {
        get
        {
            // Stays automatic until a size is accepted. For example, a new instance reports 7, and
            // after Size = 10 it reports 10.
            if (IsSizeAuto)
            {
                return DefaultSize;
            }
            return this.markersize;
        }
        set
        {
            // Values outside 2..72 are dropped without notice. For example, Size = 100 leaves the
            // earlier value in place. Because -1 is rejected, the setter can never bring the size
            // back to automatic.
            if (value >= 2 && value <= 72)
            {
                this.markersize = value;
            }
        }
    }
    internal SeriesStyle Properties
    {
        get
        {
            // The style is created on first access, and the same instance is returned after that.
            if (this.fill == null)
            {
                this.fill = new SeriesStyle();
            }
            return this.fill;
        }
    }

    internal bool IsSizeAuto
    {
        get
        {
            return markersize < 0;
        }
    }

    public DmlChartMarkerParser()
    {
    }

    private SeriesStyle fill;
    private MarkerStyle symbol;
    private int markersize = -1;
}
