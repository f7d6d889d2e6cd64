/// <summary>
/// Five consecutive values from 0 to 4, where an unset field holds Value0.
/// </summary>
internal enum RetryPolicy2
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4
}
