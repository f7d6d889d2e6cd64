/// <summary>
/// Two values, Value0 = 0 and Value1 = 1, with Value0 as the default.
/// </summary>
internal enum CompressionKind
{
	Value0,
	Value1
}
