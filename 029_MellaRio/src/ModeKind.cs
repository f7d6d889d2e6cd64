/// <summary>
/// Implicit values run from 0 to 5, and a default field is Value0.
/// </summary>
internal enum ModeKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	// the callers' other names: no number of theirs reaches a file; fresh values after the placeholders
	Auto = 6,
	Bottom = 7,
	Center = 8,
	Comma = 9,
	Distributed = 10,
	Fill = 11,
	Justify = 12,
	NewLine = 13,
	None = 14,
	Normal = 15,
	Period = 16,
	Round = 17,
	Semicolon = 18,
	Space = 19,
	Top = 20
}
