/*
 * Base for a single chart value that knows its position and value type, while subclasses supply
 * the number, its text and whether it is empty. Values sort by number through CompareTo. A value's
 * text is turned into label lines, which are then laid out as a shape using the chart's plot-area
 * font and series.
 */
#region Using directives

using System;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Charts.ComplexTypes;

#endregion

internal abstract class ChartValueBase : IComparable
{
	#region Fields
	private readonly int position;
	private readonly DmlChartValueType valueType;

	#endregion

	#region Constructors

	internal ChartValueBase(int position, DmlChartValueType valueType)
	{
		this.position = position;
		this.valueType = valueType;
	}
	#endregion

	#region Properties
	#region Abstracts

	internal abstract string GetText();
	internal abstract float Value { get; }
	internal abstract bool IsEmpty { get; }

	#endregion

	internal int Position
	{
		get
		{
			return this.position;
		}
	}

    internal DmlChartValueType ValueType
    {
        get
        {
            return this.valueType;
        }
    }

	#endregion

    #region Methods

    #region Override

    /// <summary>
    /// Orders by Value only, so a sort puts values in ascending order. obj must be a
    /// ChartValueBase; anything else makes the cast throw InvalidCastException.
    /// </summary>
    public int CompareTo(Object obj)
    {
        return this.Value.CompareTo(((ChartValueBase)obj).Value);
    }

	#endregion

	#region Public
	internal TransformedShape CreateLabel(float y, TextProperties textProperties, GdiObjectPair pens, ChartRenderContext context)
    {
        SeriesNameSource nameSource = AxisMath.CreateNameSource(this.GetTextLines());
        return TransformedShape.Build(nameSource, textProperties, pens, context.GetChart().GetPlotArea().GetFont(), y, context, (ChartSeriesBase)context.GetChart().GetSeries(), false);
    }

	/// <summary>
	/// Keeps the raw text as one line when it has a space before index 22, or when it has no space
	/// and is at most 22 characters long. For example, a 30-character text without spaces, or one
	/// whose first space is at index 25, falls back to AxisMath.FormatValue.
	/// </summary>
	protected virtual string[] GetTextLines()
    {
        int spaceIndex = this.GetText().IndexOf(' ');

        if (spaceIndex < 22 && (spaceIndex >= 0 || this.GetText().Length <= 22))
        {
            return new string[] { this.GetText() };
        }

        return new string[] { AxisMath.FormatValue(this) };
    }

    /// <summary>
    /// MemberwiseClone copies the runtime type, so the clone is the same subclass and carries that
    /// subclass's fields too.
    /// </summary>
    internal ChartValueBase Clone()
    {
        // shallow copy
        return (ChartValueBase)this.MemberwiseClone();
    }
	#endregion
	#endregion
}
