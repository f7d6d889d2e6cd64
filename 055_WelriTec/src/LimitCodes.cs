/// <summary>
/// Holds named integer limits as constants in a class that cannot be instantiated, so they are read
/// only through the type name. The values never decrease from Code1 to Code59. Two pairs share a
/// value, so a switch cannot list both members of a pair as separate cases.
/// </summary>
internal sealed class LimitCodes
{
	internal const int Code1 = 0;
	internal const int Code2 = 1;
	internal const int Code3 = 2;
	internal const int Code4 = 3;
	internal const int Code5 = 5;
	internal const int Code6 = 61;
	internal const int Code7 = 62;
	internal const int Code8 = 63;
	/// <summary>
	/// Equal to Code8, so a comparison against either one matches the same input.
	/// </summary>
	internal const int Code9 = 63;
	internal const int Code10 = 118;
	internal const int Code11 = 127;
	internal const int Code12 = 191;
	internal const int Code13 = 255;
	internal const int Code14 = 260;
	internal const int Code15 = 261;
	internal const int Code16 = 262;
	internal const int Code17 = 271;
	internal const int Code18 = 272;
	internal const int Code19 = 273;
	internal const int Code20 = 274;
	internal const int Code21 = 314;
	internal const int Code22 = 315;
	internal const int Code23 = 319;
	internal const int Code24 = 320;
	internal const int Code25 = 321;
	internal const int Code26 = 322;
	internal const int Code27 = 323;
	internal const int Code28 = 324;
	internal const int Code29 = 345;
	internal const int Code30 = 377;
	internal const int Code31 = 383;
	internal const int Code32 = 390;
	internal const int Code33 = 442;
	internal const int Code34 = 447;
	internal const int Code35 = 453;
	internal const int Code36 = 504;
	internal const int Code37 = 505;
	internal const int Code38 = 511;
	internal const int Code39 = 540;
	internal const int Code40 = 575;
	internal const int Code41 = 639;
	internal const int Code42 = 703;
	internal const int Code43 = 767;
	internal const int Code44 = 769;
	internal const int Code45 = 831;
	/// <summary>
	/// Equal to Code45, so the two names are interchangeable in comparisons.
	/// </summary>
	internal const int Code46 = 831;
	internal const int Code47 = 895;
	internal const int Code48 = 905;
	internal const int Code49 = 906;
	internal const int Code50 = 907;
	internal const int Code51 = 908;
	internal const int Code52 = 927;
	internal const int Code53 = 928;
	internal const int Code54 = 933;
	internal const int Code55 = 959;
	internal const int Code56 = 1343;
	internal const int Code57 = 1791;
	internal const int Code58 = 1855;
	internal const int Code59 = 1983;


	/// <summary>
	/// The private constructor leaves the constants as the class's only use.
	/// </summary>
	private LimitCodes() {}
} // class LimitCodes
