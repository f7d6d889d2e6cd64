/// <summary>
/// Keeps the second constructor argument as its expression and throws ArgumentOutOfRangeException
/// for arrays shorter than two. Evaluation computes the expression against the EvalContext through
/// MathHelper2.qxu, then passes that number through the supplied evaluator.
/// </summary>
internal class ExpressionFunction : FunctionBase
{
	private readonly Evaluator evaluator;
	private readonly string expression;

	public ExpressionFunction(string[] arguments, Evaluator evaluator)
	{
		int num = 12;
		if (arguments.Length < 2)
		{
			throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b(string.Empty, num), LanvoDex.Actions.PdfNamedAction.b(string.Empty, num));
		}
		expression = arguments[1];
		this.evaluator = evaluator;
	}

	public string Expression
	{
		get
		{
			return expression;
		}
	}

	public double __n5feceb66ffc86f38d952786c(EvalContext context)
	{
		double value = MathHelper2.qxu(Expression, context);
		return evaluator.__n5feceb66ffc86f38d952786c(value);
	}
}
