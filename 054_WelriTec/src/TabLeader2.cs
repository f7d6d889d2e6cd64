/// <summary>
/// Seven names over six values, where Value0 and Value1 are both zero and the rest run from 1 to 5.
/// </summary>
internal enum TabLeader2
{
	Value0 = 0,
	Value1 = 0,
	Value2 = 1,
	Value3 = 2,
	Value4 = 3,
	Value5 = 4,
	Value6 = 5
}
