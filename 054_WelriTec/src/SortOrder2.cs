/// <summary>
/// Two values, zero and one, with Value0 as the default.
/// </summary>
internal enum SortOrder2
{
	Value0 = 0,
	Value1 = 1
}
