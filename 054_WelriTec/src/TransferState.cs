/// <summary>
/// Three values from 0 to 2 on one line, with Value0 first.
/// </summary>
internal enum TransferState
{
	Value0, Value1, Value2
}
