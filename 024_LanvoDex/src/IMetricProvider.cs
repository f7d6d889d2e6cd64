/// <summary>
/// Returns a metric and a default metric for a paint context.
/// </summary>
internal interface IMetricProvider
{
	double GetMetric(PaintContext context);

	double GetDefaultMetric(PaintContext context);
}
