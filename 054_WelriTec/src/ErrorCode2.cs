/// <summary>
/// Three codes in a row from 0x79E, and a zero default matches no member.
/// </summary>
internal enum ErrorCode2
{
	Value0 = 0x79E,
	Value1 = 0x79F,
	Value2 = 0x7A0
}
