/// <summary>
/// Values zero to two come in a row, then Value3 sits at 0xFF (255).
/// </summary>
internal enum OpacityKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 0xFF
}
