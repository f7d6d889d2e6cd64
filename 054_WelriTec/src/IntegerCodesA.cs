/// <summary>
/// Holds integer constants whose names restate their values, in a sealed class whose private
/// constructor prevents instances, so members are read only as IntegerCodesA.ValueN. Being const,
/// each value is fixed at compile time and copied into every expression that uses it. With no
/// methods or fields, there is no state to share and no call order to keep.
/// </summary>
internal sealed class IntegerCodesA {
	internal const int Value0 = 0;

	internal const int Value1 = 1;

	internal const int Value2 = 2;

	internal const int Value3 = 3;

	internal const int Value5 = 5;

	internal const int Value61 = 61;

	internal const int Value62 = 62;

	/// <summary>
	/// Value63A and Value63B both equal 63, just as Value831A and Value831B both equal 831. A
	/// comparison cannot tell the paired names apart, and one switch cannot use both as case
	/// labels.
	/// </summary>
	internal const int Value63A = 63;

	internal const int Value63B = 63;

	internal const int Value118 = 118;

	internal const int Value127 = 127;

	internal const int Value191 = 191;

	internal const int Value255 = 255;

	internal const int Value260 = 260;

	internal const int Value261 = 261;

	internal const int Value262 = 262;

	internal const int Value271 = 271;

	internal const int Value272 = 272;

	internal const int Value273 = 273;

	internal const int Value274 = 274;

	internal const int Value314 = 314;

	internal const int Value315 = 315;

	internal const int Value319 = 319;

	internal const int Value320 = 320;

	internal const int Value321 = 321;

	internal const int Value322 = 322;

	internal const int Value323 = 323;

	internal const int Value324 = 324;

	internal const int Value345 = 345;

	internal const int Value377 = 377;

	internal const int Value383 = 383;

	internal const int Value390 = 390;

	internal const int Value442 = 442;

	internal const int Value447 = 447;

	internal const int Value453 = 453;

	internal const int Value504 = 504;

	internal const int Value505 = 505;

	internal const int Value511 = 511;

	internal const int Value540 = 540;

	internal const int Value575 = 575;

	internal const int Value639 = 639;

	internal const int Value703 = 703;

	internal const int Value767 = 767;

	internal const int Value769 = 769;

	internal const int Value831A = 831;

	internal const int Value831B = 831;

	internal const int Value895 = 895;

	internal const int Value905 = 905;

	internal const int Value906 = 906;

	internal const int Value907 = 907;

	internal const int Value908 = 908;

	internal const int Value927 = 927;

	internal const int Value928 = 928;

	internal const int Value933 = 933;

	internal const int Value959 = 959;

	internal const int Value1343 = 1343;

	internal const int Value1791 = 1791;

	internal const int Value1855 = 1855;

	internal const int Value1983 = 1983;

	/// <summary>
	/// The empty private constructor only stops instances from being made; with only const members
	/// an instance would hold nothing.
	/// </summary>
	private IntegerCodesA()
	{
	}
}
