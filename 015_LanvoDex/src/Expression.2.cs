/// <summary>
/// Base for expression trees whose subclasses implement Evaluate over an ItemList3, which
/// EvaluateDefault builds with no arguments and EvaluateAll builds from the given NamedValue2
/// values. The static factories only wrap an int, a text id or two subexpressions in concrete node
/// types and evaluate nothing themselves.
/// </summary>
internal abstract class Expression
{
	protected internal abstract double Evaluate(ItemList3 coefficents);

	public double EvaluateDefault()
	{
		return this.Evaluate(new ItemList3());
	}

	public double EvaluateAll(params NamedValue2 [] coefficents )
	{
		return this.Evaluate(new ItemList3(coefficents));
	}

	public static Expression FromNumber(int i)
	{
		return new spr6947(i);
	}

	public static Expression FromText(string stringId )
	{
		return new IdentifierLookup(stringId);
	}

	public static Expression Sum( Expression left , Expression right )
	{
		return new SumExpression(left, right);
	}
	public static Expression Difference( Expression left , Expression right )
	{
		return new RangeDifference(left, right);
	}
	public static Expression Product(Expression left, Expression right)
	{
		return new spr6617(left, right);
	}
	public static Expression Quotient( Expression left , Expression right )
	{
		return new spr7268(left, right);
	}
}
