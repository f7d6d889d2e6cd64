/// <summary>
/// A numeric condition; a value of zero matches any positive device value, otherwise the values must be equal.
/// </summary>
/// <seealso cref="NumericCondition" />
internal class NumericWidthCondition : NumericCondition, ICondition
{
	/// <summary>
	/// Initializes a new instance of the <see cref="NumericWidthCondition"/> class.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	/// <param name="right">The right hand token.</param>
	public NumericWidthCondition(CssToken left, CssToken right)
		: base(left, right)
	{
		// Negative numbers are rejected when the condition is built, so evaluation sees only zero
		// or positive values.
		if (GetNumber() < 0)
			throw new CssParseException(right);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="NumericWidthCondition"/> class with a value of zero.
	/// </summary>
	/// <param name="left">The left hand token.</param>
	public NumericWidthCondition(CssToken left)
		: base(left, 0)
	{
	}

	/// <summary>
	/// Evaluates the condition against the given box.
	/// </summary>
	/// <param name="box">The layout box.</param>
	/// <returns>True if the condition holds, otherwise false.</returns>
	public override bool Evaluate(LayoutBox box)
	{
		// Zero, the value from the one-token constructor, matches any device depth above 0. Any
		// other number needs an exact match. Example: 8 matches only depth 8.
		if (GetNumber() == 0)
			return box.GetDevice().GetDepth() > GetNumber();

		return box.GetDevice().GetDepth() == GetNumber();
	}
}
