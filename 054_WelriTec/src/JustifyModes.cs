/// <summary>
/// Three justify values, 0 to 2; Default aliases Value0, the zero value.
/// </summary>
internal enum JustifyModes : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Default = 0 
}
