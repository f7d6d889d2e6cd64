/// <summary>
/// Three members with values zero, one and four; two and three have no name.
/// </summary>
internal enum LevelKind
{
	Value0 = 0,
	Value1,
	Value4 = 4
}
