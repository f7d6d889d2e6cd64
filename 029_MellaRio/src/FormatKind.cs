/// <summary>
/// Implicit values 0 to 7.
/// </summary>
internal enum FormatKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Column = 8,
	Data = 9,
	Page = 10,
	Row = 11
}
