/// <summary>
/// Values 0 to 3, with Value0 as default.
/// </summary>
internal enum SizeKind
{
	Value0 = 0,
	Value1,
	Value2,
	Value3,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Absolute = 4,
	Fixed = 5,
	Linked = 6,
	OneCell = 7,
	Relative = 8,
	TwoCell = 9
}
