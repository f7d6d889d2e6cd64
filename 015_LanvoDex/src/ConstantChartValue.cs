/*
 * A chart value holding a fixed number, with no text and value type None; it never reports itself
 * as empty.
 */
#region Using directives


using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

#endregion

internal class ConstantChartValue : ChartValueBase
{
	private readonly float value;

    public ConstantChartValue(int position, float value)
        : base(position, DmlChartValueType.None)
	{
		this.value = value;
	}

	#region Override

    /// <summary>
    /// Returning empty text means the base GetTextLines gives one empty line, since a length of 0
    /// is within the 22-character limit.
    /// </summary>
    internal override string GetText()
    {
        return string.Empty;
    }

	internal override float Value
	{
		get
		{
            return this.value;
		}
	}

	internal override bool IsEmpty
	{
		get
		{
			return false;
		}
	}
    #endregion
}
