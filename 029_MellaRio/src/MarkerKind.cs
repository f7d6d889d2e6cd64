/// <summary>
/// The names do not match the values. Value3 is 4, Value4 is 3, Value5 is 7, Value6 is 5 and Value7
/// is 6, so convert by value, never by name suffix.
/// </summary>
internal enum MarkerKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 4,
	Value4 = 3,
	Value5 = 7,
	Value6 = 5,
	Value7 = 6,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	First = 8,
	Long = 9,
	Medium = 10,
	Number = 11,
	Second = 12,
	Short = 13,
	Third = 14
}
