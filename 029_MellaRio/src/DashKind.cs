/// <summary>
/// Thirteen values from 0 to 0xC (12) with no gaps.
/// </summary>
internal enum DashKind
{
	Category0 = 0x0,
	Category1 = 0x1,
	Category2 = 0x2,
	Category3 = 0x3,
	Category4 = 0x4,
	Category5 = 0x5,
	Category6 = 0x6,
	Category7 = 0x7,
	Category8 = 0x8,
	Category9 = 0x9,
	Category10 = 0xa,
	Category11 = 0xb,
	Category12 = 0xc,
}
