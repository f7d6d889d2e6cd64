/// <summary>
/// Four explicit ids; Value0 is the largest, and Value1 to Value3 are consecutive.
/// </summary>
internal enum RecordTypeId
{
	Value0 = 26625,
	Value1 = 26126,
	Value2 = 26127,
	Value3 = 26128
}
