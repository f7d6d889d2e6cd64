/// <summary>
/// Five-member enumeration with implicit values 0 to 4.
/// </summary>
internal enum SourceKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
