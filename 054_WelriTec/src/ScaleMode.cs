/// <summary>
/// Two values on one line, 0 and 1, with Value0 as the default.
/// </summary>
internal enum ScaleMode
{
	Value0, Value1
}
