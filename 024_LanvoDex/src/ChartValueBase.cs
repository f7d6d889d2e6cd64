/*
 * Base for chart values. It holds a fixed index and value type, and subclasses supply the label,
 * sort value and visibility. Values order by sort value, and their labels become data labels
 * through GetLabelLines.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal abstract class ChartValueBase : IComparable
{
    private readonly int index;
    private readonly DmlChartValueType valueType;

    internal abstract string Label();

    internal abstract float SortValue();

    internal abstract bool IsVisible();

    internal ChartValueBase(int index, DmlChartValueType valueType)
    {
        this.index = index;
        this.valueType = valueType;
    }

    internal int Index()
    {
        return index;
    }


    internal DmlChartValueType ValueType()
    {
        return valueType;
    }

    public int CompareTo(object other)
    {
        // The cast means comparing against a non-chart object throws InvalidCastException.
        return SortValue().CompareTo(((ChartValueBase) other).SortValue());
    }

    internal DataLabel CreateDataLabel(float value, ChartContext context, ChartAxis axis, ChartModel model)
    {
        ChartFont chartFont = BarStyler.vzf(GetLabelLines());

        return DataLabel.eui(chartFont, context, axis, model.vzy().mdk().ici(), value, model, (ChartStyle)model.vzy().mdp(), false);
    }

    protected virtual string[] GetLabelLines()
    {
        // A label whose first space comes before position 22 is kept whole. A spaceless label
        // (IndexOf gives -1) longer than 22 characters, or one whose first space is at 22 or
        // later, goes to BarStyler.vzf instead.
        if (Label().IndexOf(' ') < 22)
        {
            if (Label().IndexOf(' ') < 0 && Label().Length > 22)
            {
                return new string[] { BarStyler.vzf(this) };
            }
            return new string[] { Label() };
        }
        return new string[] { BarStyler.vzf(this) };
    }

    internal ChartValueBase Clone()
    {
        return  MemberwiseClone() as ChartValueBase;

    }
}
