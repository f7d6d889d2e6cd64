/*
 * Text data point whose Text returns the stored string, whose Rank is its index plus one and which
 * is never hidden.
 */
using System;



using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class DmlTextData : DataValue
{
    private readonly string _value;

    public DmlTextData(int index, string value)
        : base(index, DmlChartValueType.String)
    {
        _value = value;
    }

    internal override string Text
    {
        get { return _value; }
    }

    internal override float Rank
    {
        // Index 0 gives rank 1.
        get { return Index + 1; }
    }

    internal override bool IsHidden
    {
        get { return false; }
    }
}
