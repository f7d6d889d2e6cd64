internal sealed class CodeLimits
{
	internal const int Limit0 = 0;

	internal const int Limit1 = 1;

	internal const int Limit2 = 2;

	internal const int Limit3 = 3;

	internal const int Limit5 = 5;

	internal const int Limit61 = 61;

	internal const int Limit62 = 62;

	internal const int Limit63A = 63;

	internal const int Limit63B = 63;

	internal const int Limit118 = 118;

	internal const int Limit127 = 127;

	internal const int Limit191 = 191;

	internal const int Limit255 = 255;

	internal const int Limit260 = 260;

	internal const int Limit261 = 261;

	internal const int Limit262 = 262;

	internal const int Limit271 = 271;

	internal const int Limit272 = 272;

	internal const int Limit273 = 273;

	internal const int Limit274 = 274;

	internal const int Limit314 = 314;

	internal const int Limit315 = 315;

	internal const int Limit319 = 319;

	internal const int Limit320 = 320;

	internal const int Limit321 = 321;

	internal const int Limit322 = 322;

	internal const int Limit323 = 323;

	internal const int Limit324 = 324;

	internal const int Limit345 = 345;

	internal const int Limit377 = 377;

	internal const int Limit383 = 383;

	internal const int Limit390 = 390;

	internal const int Limit442 = 442;

	internal const int Limit447 = 447;

	internal const int Limit453 = 453;

	internal const int Limit504 = 504;

	internal const int Limit505 = 505;

	internal const int Limit511 = 511;

	internal const int Limit540 = 540;

	internal const int Limit575 = 575;

	internal const int Limit639 = 639;

	internal const int Limit703 = 703;

	internal const int Limit767 = 767;

	internal const int Limit769 = 769;

	internal const int Limit831A = 831;

	internal const int Limit831B = 831;

	internal const int Limit895 = 895;

	internal const int Limit905 = 905;

	internal const int Limit906 = 906;

	internal const int Limit907 = 907;

	internal const int Limit908 = 908;

	internal const int Limit927 = 927;

	internal const int Limit928 = 928;

	internal const int Limit933 = 933;

	internal const int Limit959 = 959;

	internal const int Limit1343 = 1343;

	internal const int Limit1791 = 1791;

	internal const int Limit1855 = 1855;

	internal const int Limit1983 = 1983;

	private CodeLimits()
	{
	}
}
