/// <summary>
/// Four values from 0 to 3 on one line, with Value0 as the default.
/// </summary>
internal enum NotifyKind
{
	Value0, Value1, Value2, Value3
}
