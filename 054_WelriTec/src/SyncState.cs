/// <summary>
/// Four consecutive values from 0 to 3, so an unset field reads as Value0.
/// </summary>
internal enum SyncState
{
	Value0,
	Value1,
	Value2,
	Value3
}
