/// <summary>
/// Four consecutive values from 0 to 3, with Value0 as the default.
/// </summary>
internal enum JobState
{
	Value0,
	Value1,
	Value2,
	Value3
}
