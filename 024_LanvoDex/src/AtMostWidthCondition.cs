/// <summary>
/// A condition that compares the given value with the width of the box using "less than or equal".
/// </summary>
/// <seealso cref="WidthEqualsCondition" />
internal class AtMostWidthCondition : WidthEqualsCondition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="AtMostWidthCondition"/> class.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	/// <param name="right">The right hand token.</param>
	public AtMostWidthCondition(CssToken left, CssToken right)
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
		// The given length is on the left, so this holds when the viewport is at least as wide as
		// the length. Example: 600 <= 800 is true.
		return GetLength().GetValue() <= box.GetViewportSize().Width;
	}
}
