/// <summary>
/// Three values, zero, one and two, so that default yields Value0.
/// </summary>
internal enum EmbedKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
