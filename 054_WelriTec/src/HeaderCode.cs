/// <summary>
/// Three explicit codes, 8, 0x64 and 0x66; the default value 0 matches no member.
/// </summary>
internal enum HeaderCode
{
	Value0 = 8,
	Value1 = 0x64,
	Value2 = 0x66
}
