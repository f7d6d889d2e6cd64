/// <summary>
/// Reports a numeric range as a minimum and maximum, along with step and tolerance values.
/// </summary>
interface INumericMeasure
{
	double Minimum();

	double Maximum();

	double Step();

	double Tolerance();
}
