/// <summary>
/// Values 0 to 3; Default aliases Value2, so default(LimitKind), which is 0, is not Default.
/// </summary>
internal enum LimitKind : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Default = 2 
}
