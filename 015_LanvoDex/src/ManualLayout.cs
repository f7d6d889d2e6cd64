/*
 * Holds one manual layout setting: a numeric value paired with a built-in unit and an associated
 * ChartStyleCache box, with no validation on any field.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes;

internal class ManualLayout
{
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.SimpleTypes.BuiltInUnit unit;

    private double value;

    private ChartStyleCache layoutBox;

    public BuiltInUnit Unit
    {
        get { return this.unit; }
        set { this.unit = value; }
    }

    public double Value
    {
        get { return this.value; }
        set { this.value = value; }
    }

    public ChartStyleCache LayoutBox
    {
        get { return this.layoutBox; }
        set { this.layoutBox = value; }
    }
}
