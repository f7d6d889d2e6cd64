/// <summary>
/// Four values numbered zero to three, with Value0 as the default.
/// </summary>
internal enum CompatKind
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3
}
