/// <summary>
/// Values 0 to 5, with Value0 as default.
/// </summary>
internal enum ReasonKind
{
	Value0 = 0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	BottomLeft = 6,
	BottomRight = 7,
	Center = 8,
	None = 9,
	TopLeft = 10,
	TopRight = 11
}
