/// <summary>
/// Two members with values 0 and 1. Default is Value0.
/// </summary>
internal enum FlagKind
{
	Value0,
	Value1
}
