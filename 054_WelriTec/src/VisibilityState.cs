/// <summary>
/// Only two values, zero and 0xFE, with nothing named in between.
/// </summary>
internal enum VisibilityState
{
	Value0 = 0,
	Value1 = 0xFE
}
