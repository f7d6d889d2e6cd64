/// <summary>
/// Seven named values, not in numeric order, and a zero default matches none of them.
/// </summary>
internal enum ListLevelKind
{
	Wmf = 0x216,
	Emf = 0x3D4,
	Pict = 0x542,
	Png = 0x6E0,
	Jpeg = 0x46A,
	Value5 = 0x602,
	Bmp = 0x7A8
}
