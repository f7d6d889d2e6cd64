/// <summary>
/// Implicit values 0 to 7.
/// </summary>
internal enum FormatKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7
}
