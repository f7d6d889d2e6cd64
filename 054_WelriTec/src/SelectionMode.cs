/// <summary>
/// Two values, 0 and 1, so default(SelectionMode) is Value0.
/// </summary>
internal enum SelectionMode
{
	Value0,
	Value1
}
