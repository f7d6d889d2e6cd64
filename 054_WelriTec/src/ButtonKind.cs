/// <summary>
/// Three names over two values, because Value2 is 0 and so equals Value0.
/// </summary>
internal enum ButtonKind
{
	Value0,
	Value1,
	Value2 = 0
}
