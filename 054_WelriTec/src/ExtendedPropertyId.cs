internal enum ExtendedPropertyId
{
	/// <summary>
	/// Property ids 0x2 through 0x13 with no gaps. Unlike BuiltinPropertyId it names 18, and it
	/// stops at 19.
	/// </summary>
	Property2 = 0x2,
	Property3 = 0x3,
	Property4 = 0x4,
	Property5 = 0x5,
	Property6 = 0x6,
	Property7 = 0x7,
	Property8 = 0x8,
	Property9 = 0x9,
	Property10 = 0xA,
	Property11 = 0xB,
	Property12 = 0xC,
	Property13 = 0xD,
	Property14 = 0xE,
	Property15 = 0xF,
	Property16 = 0x10,
	Property17 = 0x11,
	Property18 = 0x12,
	Property19 = 0x13
}
