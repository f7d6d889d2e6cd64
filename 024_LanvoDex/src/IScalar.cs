/// <summary>
/// Supplies a single double value on demand.
/// </summary>
internal interface IScalar
{
	double GetValue();
}
