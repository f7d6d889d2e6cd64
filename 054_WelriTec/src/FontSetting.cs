/// <summary>
/// Each value packs a high part and a low part, for example Value1 = 65536 + 1 = Value10 | Value13.
/// </summary>
internal enum FontSetting
{
	Value0 = 0,
	Value1 = 65537,
	Value2 = 65538,
	Value3 = 65539,
	Value4 = 65540,
	Value5 = 131073,
	Value6 = 131074,
	Value7 = 131075,
	Value8 = 131076,
	Value9 = 16711680,
	Value10 = 65536,
	Value11 = 131072,
	Value12 = 65535,
	Value13 = 1,
	Value14 = 2,
	Value15 = 3,
	Value16 = 4
}
