/// <summary>
/// Gives a width and a height as doubles for a measurement.
/// </summary>
internal interface IMeasurer
{
	double MeasureWidth(Measurement measurement);

	double MeasureHeight(Measurement measurement);
}
