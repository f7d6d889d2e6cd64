/// <summary>
/// Eight placeholder members with consecutive values from zero through seven.
/// </summary>
internal enum CategoryKind
{
	Value0 = 0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6,
	Value7
}
