/// <summary>
/// Exposes height, top and bottom as doubles. Measure takes an ITextLayout and an IMetricProvider,
/// and two setters assign the height values.
/// </summary>
internal interface IDimensions
{
	[System.Runtime.CompilerServices.SpecialName]
	double Height();

	[System.Runtime.CompilerServices.SpecialName]
	double Top();

	[System.Runtime.CompilerServices.SpecialName]
	double Bottom();

	void Measure(ITextLayout layout, IMetricProvider metrics);

	void SetHeight(double value);

	void SetCurrentSlotHeight(double value);
}
