/// <summary>
/// Four-member enumeration numbered 0 through 3.
/// </summary>
internal enum ModeKind
{
	Value0,
	Value1,
	Value2,
	Value3
}
