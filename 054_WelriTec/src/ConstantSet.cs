/// <summary>
/// Groups integer constants whose names repeat their values. Most run from 1970 to 2450 in steps of
/// ten, with 2312 as the one value off that step. Further runs go from 2500 to 2530 and from 2600
/// to 2650, with 100 placed just before 2650. Because the members are const, each use takes the
/// value fixed when that code is built, so changing a value only reaches code that is rebuilt. The
/// class holds no state, and the empty public constructor only allows empty instances.
/// </summary>
internal class ConstantSet
{
    internal const int Value1970 = 1970;
    internal const int Value1980 = 1980;
    internal const int Value1990 = 1990;
    internal const int Value2000 = 2000;
    internal const int Value2010 = 2010;
    internal const int Value2020 = 2020;
    internal const int Value2030 = 2030;
    internal const int Value2040 = 2040;
    internal const int Value2050 = 2050;
    internal const int Value2060 = 2060;
    internal const int Value2070 = 2070;
    internal const int Value2080 = 2080;
    internal const int Value2090 = 2090;
    internal const int Value2100 = 2100;
    internal const int Value2110 = 2110;
    internal const int Value2120 = 2120;
    internal const int Value2130 = 2130;
    internal const int Value2140 = 2140;
    internal const int Value2150 = 2150;
    internal const int Value2160 = 2160;
    internal const int Value2170 = 2170;
    internal const int Value2180 = 2180;
    internal const int Value2190 = 2190;
    internal const int Value2200 = 2200;
    internal const int Value2210 = 2210;
    internal const int Value2220 = 2220;
    internal const int Value2230 = 2230;
    internal const int Value2240 = 2240;
    internal const int Value2250 = 2250;
    internal const int Value2260 = 2260;
    internal const int Value2270 = 2270;
    internal const int Value2280 = 2280;
    internal const int Value2290 = 2290;
    internal const int Value2300 = 2300;
    internal const int Value2310 = 2310;
    internal const int Value2312 = 2312;
    internal const int Value2320 = 2320;
    internal const int Value2330 = 2330;
    internal const int Value2340 = 2340;
    internal const int Value2350 = 2350;
    internal const int Value2360 = 2360;
    internal const int Value2370 = 2370;
    internal const int Value2380 = 2380;
    internal const int Value2390 = 2390;
    internal const int Value2400 = 2400;
    internal const int Value2410 = 2410;
    internal const int Value2420 = 2420;
    internal const int Value2430 = 2430;
    internal const int Value2440 = 2440;
    internal const int Value2450 = 2450;
    internal const int Value2500 = 2500;
    internal const int Value2510 = 2510;
    internal const int Value2520 = 2520;
    internal const int Value2530 = 2530;
    internal const int Value2600 = 2600;
    internal const int Value2610 = 2610;
    internal const int Value2620 = 2620;
    internal const int Value2630 = 2630;
    internal const int Value2640 = 2640;
    internal const int Value100 = 100;
    internal const int Value2650 = 2650;
    public ConstantSet()
    {
    }
}
