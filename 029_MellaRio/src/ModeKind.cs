/// <summary>
/// Implicit values run from 0 to 5, and a default field is Value0.
/// </summary>
internal enum ModeKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
