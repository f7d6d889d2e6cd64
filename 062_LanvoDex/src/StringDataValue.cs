/*
 * Chart value for a text label. It reports no numeric value and uses its position plus one as
 * Value.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

internal class StringDataValue : ChartValue
{
	public StringDataValue(int index, string text) : base(index, DmlChartValueType.String)
	{
		this.text = text;
	}

	internal override string Text()
	{
		return this.text;
	}

	internal override float Value()
	{
		// Index 0 yields 1, index 2 yields 3.
		return base.Index + 1;
	}

	internal override bool HasValue()
	{
		return false;
	}

	private readonly string text;
}
