/*
 * A data point holding one fixed float value with value type None. Its label is always empty, it
 * never reports itself as empty, and the value cannot change after construction.
 */
using System.Drawing.Text;

class CategoryRange : DataPoint2
{
    private readonly float value;

    internal override string GetLabel()
    {
        return "";
    }

    internal override float Value
    {
        get
        {
            return this.value;
        }
    }

    internal override bool IsEmpty()
    {
        return false;
    }

    public CategoryRange(int pointIndex, float value) : base(pointIndex, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType.None)
    {
        this.value = value;
    }
}
