/*
 * Holds five label-rendering switches, each read and written through a pair of methods with the
 * same name. The overload with no parameter returns the flag, and the overload taking a bool
 * stores it. Every flag starts false, and no method here changes one flag when another is set.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class RenderFlags
{
    private bool hasLabels;
    private bool hasLeaderLines;
    private bool showValues;
    private bool showCategories;
    private bool showSeriesNames;

    internal bool HasLabels()
    {
        return this.hasLabels;
    }
    internal void HasLabels(bool value)
    {
        this.hasLabels = value;
    }

    internal bool HasLeaderLines()
    {
        return this.hasLeaderLines;
    }
    internal void HasLeaderLines(bool value)
    {
        this.hasLeaderLines = value;
    }

    internal bool ShowValues()
    {
        return this.showValues;
    }
    internal void ShowValues(bool value)
    {
        this.showValues = value;
    }

    internal bool ShowCategories()
    {
        return this.showCategories;
    }
    internal void ShowCategories(bool value)
    {
        this.showCategories = value;
    }

    internal bool ShowSeriesNames()
    {
        return this.showSeriesNames;
    }
    internal void ShowSeriesNames(bool value)
    {
        this.showSeriesNames = value;
    }
}
