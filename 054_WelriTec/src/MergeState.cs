/// <summary>
/// Three values numbered zero to two, with the zero default as Value0.
/// </summary>
internal enum MergeState
{
	Value0 = 0,
	Value1 = 1,
	Value2 = 2
}
