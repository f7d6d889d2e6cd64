/// <summary>
/// Entry2 that tests whether a double lies in its range and maps it to another double.
/// </summary>
internal interface IRangeMapper : Entry2
{
	bool IsInRange(double value);

	double Map(double value);
}
