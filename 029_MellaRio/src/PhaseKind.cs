/// <summary>
/// Implicit values 0 to 8, with Value0 as default.
/// </summary>
internal enum PhaseKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8
}
