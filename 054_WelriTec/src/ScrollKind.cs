/// <summary>
/// Three consecutive values from 0 to 2, with Value0 first.
/// </summary>
internal enum ScrollKind
{
	Value0,
	Value1,
	Value2
}
