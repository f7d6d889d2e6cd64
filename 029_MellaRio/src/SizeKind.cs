/// <summary>
/// Values 0 to 3, with Value0 as default.
/// </summary>
internal enum SizeKind
{
	Value0 = 0,
	Value1,
	Value2,
	Value3
}
