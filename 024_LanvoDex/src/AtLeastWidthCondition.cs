/// <summary>
/// A condition that compares the given value with the width of the box using "greater than or equal".
/// </summary>
/// <seealso cref="WidthEqualsCondition" />
internal class AtLeastWidthCondition : WidthEqualsCondition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AtLeastWidthCondition"/> class.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	/// <param name="right">The right hand token.</param>
	public AtLeastWidthCondition(CssToken left, CssToken right)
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
		// This holds when the viewport is no wider than the given length. Example: 600 >= 800 is
		// false.
		return GetLength().GetValue() >= box.GetViewportSize().Width;
	}
}
