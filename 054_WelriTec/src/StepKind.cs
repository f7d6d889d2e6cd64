/// <summary>
/// Six-member enumeration with implicit values 0 through 5.
/// </summary>
internal enum StepKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
