/// <summary>
/// Members 0 to 2, then a jump to 16 that counts up to Value10 = 23.
/// </summary>
internal enum EntryKind
{
	Value0,
	Value1,
	Value2,
	Value3 = 16,
	Value4,
	Value5,
	Value6,
	Value7,
	Value8,
	Value9,
	Value10
}
