/// <summary>
/// Seven-member enumeration with implicit values 0 to 6.
/// </summary>
internal enum PartKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6
}
