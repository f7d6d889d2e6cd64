/// <summary>
/// Divides one sub-expression's value by another's, and prints the two around a slash.
/// </summary>
internal class DivisionExpression : sprḹ
{
	public DivisionExpression(sprẶ A_0, sprẶ A_1) : base(A_0, A_1)
	{
	}

	protected internal override double Evaluate(sprẐ A_0)
	{
		// A zero divisor yields infinity or NaN, not an exception.
		return ᜁ().Evaluate(A_0) / ᜂ().Evaluate(A_0);
	}

	public override string ToString()
	{
		return ᜁ() + " / " + ᜂ();
	}
}
