/// <summary>
/// Two values, 0 and 1, so default(EditMode) is Value0.
/// </summary>
internal enum EditMode
{
	Value0, Value1
}
