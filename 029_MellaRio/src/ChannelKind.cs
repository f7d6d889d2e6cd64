/// <summary>
/// Twenty-five members numbered without gaps from 0x0 to 0x18, which is 0 to 24.
/// </summary>
internal enum ChannelKind
{
	Field0 = 0x0,
	Field1 = 0x1,
	Field2 = 0x2,
	Field3 = 0x3,
	Field4 = 0x4,
	Field5 = 0x5,
	Field6 = 0x6,
	Field7 = 0x7,
	Field8 = 0x8,
	Field9 = 0x9,
	Field10 = 0xa,
	Field11 = 0xb,
	Field12 = 0xc,
	Field13 = 0xd,
	Field14 = 0xe,
	Field15 = 0xf,
	Field16 = 0x10,
	Field17 = 0x11,
	Field18 = 0x12,
	Field19 = 0x13,
	Field20 = 0x14,
	Field21 = 0x15,
	Field22 = 0x16,
	Field23 = 0x17,
	Field24 = 0x18,
}
