/// <summary>
/// Three values from 0 to 2 on one line, with Value0 as the default.
/// </summary>
internal enum LayoutMode
{
	Value0, Value1, Value2
}
