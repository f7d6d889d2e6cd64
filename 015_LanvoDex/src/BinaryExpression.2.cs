/// <summary>
/// Base for expression nodes with two operands: the constructor stores both, and Left and Right
/// hand them back unchanged.
/// </summary>
internal abstract class BinaryExpression : Expression
{
	private Expression subject;
	private Expression value;

	protected BinaryExpression(Expression subject, Expression value)
	{
		this.subject = subject;
		this.value = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression Left()
	{
		return this.subject;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Expression Right()
	{
		return this.value;
	}
}
