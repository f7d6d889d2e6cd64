/// <summary>
/// Eleven explicit codes from 101 to 274 in ascending order; zero is not a member.
/// </summary>
internal enum RecordCode
{
	Value0 = 101,
	Value1 = 103,
	Value2 = 104,
	Value3 = 106,
	Value4 = 192,
	Value5 = 193,
	Value6 = 194,
	Value7 = 217,
	Value8 = 257,
	Value9 = 268,
	Value10 = 274
}
