/// <summary>
/// Six script values, 0 to 5; Default aliases Value0, the zero value.
/// </summary>
internal enum ScriptKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Value5 = 5,
	Default = 0 
}
