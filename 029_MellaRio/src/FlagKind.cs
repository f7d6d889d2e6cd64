/// <summary>
/// Value0 and Value1 are 0 and 1; the callers' names after them take fresh values from 5 up.
/// Default is Value0.
/// </summary>
internal enum FlagKind
{
	Value0,
	Value1,
	// the callers' other names: no number of theirs reaches a file; fresh values after 4 (CellTokenMapper.ParseTokenKind3 parses texts to 0-4)
	Absolute = 5,
	Category = 6,
	Double = 7,
	Enabled = 8,
	External = 9,
	Landscape = 10,
	Logarithmic = 11,
	Normal = 12,
	Portrait = 13,
	Relative = 14,
	Single = 15,
	Text = 16,
	ThickThin = 17,
	ThinThick = 18,
	Time = 19,
	Triple = 20
}
