/// <summary>
/// Three consecutive values from 0 to 2, so an unset field reads as Value0.
/// </summary>
internal enum GridKind
{
	Value0,
	Value1,
	Value2
}
