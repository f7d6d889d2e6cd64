/// <summary>
/// Evaluates a ColorContext into a Pen2, and Clone returns another IEvaluator.
/// </summary>
internal interface IEvaluator
{
    Pen2 Evaluate(ColorContext context);

	IEvaluator Clone();
}
