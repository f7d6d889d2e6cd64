/// <summary>
/// An IRange that tests whether a double lies within it and adjusts a value against it.
/// </summary>
internal interface IRangeCheck : IRange
{
	bool Contains(double value);

	double Adjust(double value);
}
