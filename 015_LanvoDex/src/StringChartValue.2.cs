/*
 * Represents a text chart point: its text is the stored string, its numeric value is its Position
 * plus one, so Position 2 gives 3, and it never reports itself empty.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class StringChartValue : ChartValueBase
{
    private readonly string _value;

    public StringChartValue(int poolIndex, string value)
        : base(poolIndex, DmlChartValueType.String) {
        _value = value;
    }

    internal override string GetText()
    {
        return _value;
    }

    internal override float GetValueInternal()
    {
        return Position + 1;
    }

    internal override bool IsEmpty()
    {
        return false;
    }
}
