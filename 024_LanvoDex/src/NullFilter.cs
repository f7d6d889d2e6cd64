/// <summary>
/// Processing does nothing, evaluation always yields Color.Empty, and Clone returns a new instance.
/// </summary>
internal class NullFilter : ColorExpression, INode
{
	public override void Process(IContentNode A_0)
	{
	}

	public override ColorExpression Clone()
	{
		return new NullFilter();
	}

	public override Color Evaluate(EvaluationContext A_0)
	{
		return Color.Empty;
	}
}
