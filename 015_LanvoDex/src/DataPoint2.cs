using System;
using System.Drawing.Text;
using System.Drawing;

abstract partial class DataPoint2 : IComparable
{
    private readonly int pointIndex;

    private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType valueType;

    /// <summary>
    /// Gets the label.
    /// </summary>
    internal abstract string GetLabel();

    /// <summary>
    /// Gets the value.
    /// </summary>
    internal abstract float Value
    {
        get;
    }

    internal abstract bool IsEmpty();

    internal DataPoint2(int pointIndex, LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType valueType)
    {
        this.pointIndex = pointIndex;
        this.valueType = valueType;
    }

    /// <summary>
    /// Gets the index of the point.
    /// </summary>
    /// <value>
    /// The index of the point.
    /// </value>
    internal int Rank
    {
        get
        {
            return this.pointIndex;
        }
    }

    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes.DmlChartValueType ValueType
    {
        get
        {
            return this.valueType;
        }
    }

    /// <summary>
    /// Compares the current instance with another object of the same type and returns an integer that indicates whether the current instance precedes, follows, or occurs in the same position in the sort order as the other object.
    /// </summary>
    /// <param name="other">An object to compare with this instance.</param>
    /// <returns>
    /// A 32-bit signed integer that indicates the relative order of the objects being compared. The return value has these meanings:Value Meaning Less than zero This instance precedes <paramref name="other" /> in the sort order. Zero This instance occurs in the same position in the sort order as <paramref name="other" />. Greater than zero This instance follows <paramref name="other" /> in the sort order.
    /// </returns>
    public int CompareTo(object other)
    {
        return this.Value.CompareTo(((DataPoint2)other).Value);
    }

    internal ChartLabel CreateLabel(float size, ChartDocument2 document, ElementConfig config, ChartRenderContext context)
    {
        SeriesTextSource text = TextLayoutHelper.CreateFromLines(this.GetLabelLines());
        return ChartLabel.Create(text, document, config, context.StyleResolver().TextProperties().Font(), size, context, context.StyleResolver().ShapeProperties(), false);
    }

    protected virtual string[] GetLabelLines()
    {
        int spaceIndex = this.GetLabel().IndexOf(' ');
        if (spaceIndex >= 22)
        {
            return new string[]
            {
                TextLayoutHelper.FormatValue(this)
            };
        }
        if (spaceIndex < 0 && this.GetLabel().Length > 22)
        {
            return new string[]
            {
                TextLayoutHelper.FormatValue(this)
            };
        }
        return new string[]
        {
            this.GetLabel()
        };
    }

    internal DataPoint2 Clone()
    {
        return (DataPoint2)base.MemberwiseClone();
    }
}
