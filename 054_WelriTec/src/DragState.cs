/// <summary>
/// Three consecutive values from 0 to 2, with Value0 as the default.
/// </summary>
internal enum DragState
{
	Value0,
	Value1,
	Value2
}
