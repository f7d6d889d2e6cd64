/*
 * Holds switches for a chart series (labels, markers, smoothing, stacking) as plain get/set pairs,
 * all starting as false. It also holds two layout objects. PrimaryLayout and SecondaryLayout never
 * return null: each builds its object on first access and then returns that same instance, so
 * callers change the returned object in place.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class ChartSeriesFlags
{
    private ElementConfig primaryLayout;
    private ChartDocument2 secondaryLayout;
    private bool showLabels;
    private bool showMarkers;
    private bool isSmooth;
    private bool isStacked;

    [SpecialName]
    internal bool ShowLabels()
    {
        return this.showLabels;
    }

    [SpecialName]
    internal void ShowLabels(bool value)
    {
        this.showLabels = value;
    }

    [SpecialName]
    internal bool ShowMarkers()
    {
        return this.showMarkers;
    }

    [SpecialName]
    internal void ShowMarkers(bool value)
    {
        this.showMarkers = value;
    }

    [SpecialName]
    internal bool IsSmooth()
    {
        return this.isSmooth;
    }

    [SpecialName]
    internal void IsSmooth(bool value)
    {
        this.isSmooth = value;
    }

    [SpecialName]
    internal bool IsStacked()
    {
        return this.isStacked;
    }

    [SpecialName]
    internal void IsStacked(bool value)
    {
        this.isStacked = value;
    }

    [SpecialName]
    internal ElementConfig PrimaryLayout()
    {
        // There is no setter for either layout, so the object created here stays attached for the
        // life of this instance.
        if (this.primaryLayout == null)
        {
            this.primaryLayout = new ElementConfig();
        }
        return this.primaryLayout;
    }

    [SpecialName]
    internal ChartDocument2 SecondaryLayout()
    {
        if (this.secondaryLayout == null)
        {
            this.secondaryLayout = new ChartDocument2();
        }
        return this.secondaryLayout;
    }
}
