/// <summary>
/// Computes a double measure from an EvaluationContext.
/// </summary>
internal interface IMeasureProvider
{
    double Measure(EvaluationContext context);
}
