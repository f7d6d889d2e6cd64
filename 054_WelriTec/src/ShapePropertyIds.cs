/// <summary>
/// Holds integer property identifiers as constants, each named after its decimal value and written
/// in hexadecimal, for example PropertyId4100 is 0x1004, which is 4100. The values span 1 to 5105
/// and include a consecutive block from 5100 through 5105. Declaration order is not numeric, since
/// PropertyId1 sits between 4100 and 4110. Being const, each value is substituted at its point of
/// use at compile time, and callers reach the constants through the type name without creating an
/// instance.
/// </summary>
internal class ShapePropertyIds
{
	internal const int PropertyId3 = 0x3;
	internal const int PropertyId120 = 0x78;
	internal const int PropertyId119 = 0x77;
	internal const int PropertyId4005 = 0xFA5;
	internal const int PropertyId4010 = 0xFAA;
	internal const int PropertyId4020 = 0xFB4;
	internal const int PropertyId4040 = 0xFC8;
	internal const int PropertyId4050 = 0xFD2;
	internal const int PropertyId4060 = 0xFDC;
	internal const int PropertyId4070 = 0xFE6;
	internal const int PropertyId4080 = 0xFF0;
	internal const int PropertyId4090 = 0xFFA;
	internal const int PropertyId4100 = 0x1004;
	internal const int PropertyId1 = 0x1;
	internal const int PropertyId4110 = 0x100E;
	internal const int PropertyId4120 = 0x1018;
	internal const int PropertyId4140 = 0x102C;
	internal const int PropertyId4150 = 0x1036;
	internal const int PropertyId4160 = 0x1040;
	internal const int PropertyId4170 = 0x104A;
	internal const int PropertyId4180 = 0x1054;
	internal const int PropertyId4190 = 0x105E;
	internal const int PropertyId4200 = 0x1068;
	internal const int PropertyId4210 = 0x1072;
	internal const int PropertyId4220 = 0x107C;
	internal const int PropertyId4230 = 0x1086;
	internal const int PropertyId4240 = 0x1090;
	internal const int PropertyId4250 = 0x109A;
	internal const int PropertyId4260 = 0x10A4;
	internal const int PropertyId4270 = 0x10AE;
	internal const int PropertyId4280 = 0x10B8;
	internal const int PropertyId4290 = 0x10C2;
	internal const int PropertyId4300 = 0x10CC;
	internal const int PropertyId4310 = 0x10D6;
	internal const int PropertyId4320 = 0x10E0;
	internal const int PropertyId4330 = 0x10EA;
	internal const int PropertyId4340 = 0x10F4;
	internal const int PropertyId4350 = 0x10FE;
	internal const int PropertyId4360 = 0x1108;
	internal const int PropertyId4380 = 0x111C;
	internal const int PropertyId4400 = 0x1130;
	internal const int PropertyId4500 = 0x1194;
	internal const int PropertyId4510 = 0x119E;
	internal const int PropertyId4520 = 0x11A8;
	internal const int PropertyId5000 = 0x1388;
	internal const int PropertyId5010 = 0x1392;
	internal const int PropertyId5100 = 0x13EC;
	internal const int PropertyId5101 = 0x13ED;
	internal const int PropertyId5102 = 0x13EE;
	internal const int PropertyId5103 = 0x13EF;
	internal const int PropertyId5104 = 0x13F0;
	internal const int PropertyId5105 = 0x13F1;

	public ShapePropertyIds()
	{
	}
}
