/// <summary>
/// Five-member enumeration with implicit values 0 through 4.
/// </summary>
internal enum ListKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
