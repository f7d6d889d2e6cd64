/// <summary>
/// A condition that holds when the given value is at least the inner width of the box.
/// </summary>
/// <seealso cref="InnerWidthRule" />
internal class AtLeastMinWidthCondition : InnerWidthRule
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AtLeastMinWidthCondition"/> class.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	/// <param name="right">The right hand token.</param>
	public AtLeastMinWidthCondition(CssToken left, CssToken right)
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
		// This condition holds when the given length is greater than or equal to the box's inner
		// width. It compares against the inner size, not the viewport like the sibling conditions.
		return GetLength().GetValue() >= box.GetInnerSize().Width;
	}
}
