/// <summary>
/// Five operator values, 0 to 4; Default aliases Value0, the zero value.
/// </summary>
internal enum OperatorSymbol : int
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2,
	Value3 = 3,
	Value4 = 4,
	Default = 0 
}
