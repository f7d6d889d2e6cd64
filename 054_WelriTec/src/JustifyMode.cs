/// <summary>
/// Seven names over six values, where Value6 is zero and so equals Value0.
/// </summary>
internal enum JustifyMode
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Value6 = 0
}
