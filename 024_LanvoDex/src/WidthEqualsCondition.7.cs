/// <summary>
/// A condition that holds when the given value equals the width of the box.
/// </summary>
/// <seealso cref="DimensionRule" />
internal class WidthEqualsCondition : DimensionRule, ICondition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="WidthEqualsCondition"/> class.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	/// <param name="right">The right hand token.</param>
	public WidthEqualsCondition(CssToken left, CssToken right)
		: base(left, right)
	{
	}

	/// <summary>
	/// Evaluates the condition against the given box.
	/// </summary>
	/// <param name="box">The layout box.</param>
	/// <returns>True if the condition holds, otherwise false.</returns>
	public override bool Evaluate(LayoutBox box)
	{
		// This is an exact floating-point comparison with the viewport width, so a fractional
		// difference makes it false.
		return GetLength().GetValue() == box.GetViewportSize().Width;
	}
}
