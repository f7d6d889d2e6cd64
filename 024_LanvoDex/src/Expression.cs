/// <summary>
/// Arithmetic expression
/// </summary>
internal abstract class Expression
{
	protected Expression()
	{
	}

	/// <summary>
	/// Subclasses compute their value against the given context, and the two public helpers differ
	/// only in how that context is built.
	/// </summary>
	protected internal abstract double Evaluate(EvaluationContext context);

	public double EvaluateEmpty()
	{
		return this.Evaluate(new EvaluationContext());
	}

	/// <summary>
	/// The named numbers go into the context handed to the root's Evaluate.
	/// </summary>
	public double EvaluateTerms(params NamedNumber[] terms)
	{
		return this.Evaluate(new EvaluationContext(terms));
	}

	/// <summary>
	/// Each static factory returns a new concrete node built from its arguments, so callers build
	/// trees through the abstract type alone.
	/// </summary>
	public static Expression FromNumber(int value)
	{
		return new NumberLiteral(value);
	}

	public static Expression FromText(string text)
	{
		return new StringLiteral(text);
	}

	public static Expression Add(Expression left, Expression right)
	{
		return new AddExpression(left, right);
	}

	public static Expression Multiply(Expression left, Expression right)
	{
		return new MultiplyExpression(left, right);
	}

	public static Expression Subtract(Expression left, Expression right)
	{
		return new SubtractExpression(left, right);
	}

	public static Expression Divide(Expression left, Expression right)
	{
		return new DivideExpression(left, right);
	}
}
