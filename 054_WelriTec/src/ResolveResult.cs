/// <summary>
/// Three explicit results, 0, 1 and 2, returned by IStringResolver.ResolveString.
/// </summary>
internal enum ResolveResult
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
