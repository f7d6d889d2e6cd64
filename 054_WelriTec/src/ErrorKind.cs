/// <summary>
/// Values run 0 to 5 and then 7 to 9, so no member has the value 6.
/// </summary>
internal enum ErrorKind
{
	Value0,
	Value1,
	Value2,
	Value3,
	Value4,
	Value5,
	Value6 = 7,
	Value7,
	Value8
}
