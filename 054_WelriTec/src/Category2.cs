/// <summary>
/// Codes fall into three groups: 0x01 to 0x04, 0x10 to 0x12, and 0x40.
/// </summary>
internal enum Category2
{
	Code1 = 0x01,
	Code2 = 0x02,
	Code3 = 0x03,
	Code4 = 0x04,
	Code16 = 0x10,
	Code17 = 0x11,
	Code18 = 0x12,
	Code64 = 0x40
}
