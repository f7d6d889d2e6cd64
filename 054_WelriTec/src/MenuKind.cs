/// <summary>
/// Six consecutive values from 0 to 5, with Value0 as the default.
/// </summary>
internal enum MenuKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5
}
