/*
 * Stores a chart marker's style, an optional size and a MarkerSpec created on demand. A size of −1
 * means unset, and MarkerSize then reports FixedSize, which is 7.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class MarkerFormat
{
    private int size = -1;
    internal const int FixedSize = 7;
    private MarkerSpec spec;
    private MarkerStyle markerStyle;

    [System.Runtime.CompilerServices.SpecialName]
    internal MarkerStyle GetMarkerStyle()
    {
        return this.markerStyle;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMarkerStyle(MarkerStyle style)
    {
        this.markerStyle = style;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal int MarkerSize()
    {
        if (!this.IsSizeUnset())
        {
            return this.size;
        }
        return MarkerFormat.FixedSize;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMarkerSize(int value)
    {
        // Values outside 2–72 are ignored, so passing 1 or 100 keeps the previous size. No setter
        // returns the size to the unset state.
        if (value >= 2 && value <= 72)
        {
            this.size = value;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal MarkerSpec GetOrCreateSpec()
    {
        // The spec is created on first request, so later calls return that same instance.
        if (this.spec == null)
        {
            this.spec = new MarkerSpec();
        }
        return this.spec;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsSizeUnset()
    {
        return (this.size < 0);
    }
}
