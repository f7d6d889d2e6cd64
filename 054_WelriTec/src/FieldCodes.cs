/// <summary>
/// Holds named integer constants from 0 to 1983 and cannot be instantiated, because its only
/// constructor is private. Each name ends in its own value, with a letter suffix where two
/// constants share one: Code63A and Code63B are both 63, and Code831A and Code831B are both 831.
/// Code that compares against either member of a pair therefore matches the same value and cannot
/// tell the two apart. Because these are const fields, C# copies their values into the code that
/// uses them at compile time, so changing a value means rebuilding every user.
/// </summary>
internal sealed class FieldCodes
{
    internal const int Code0 = 0;
    internal const int Code1 = 1;
    internal const int Code2 = 2;
    internal const int Code3 = 3;
    internal const int Code5 = 5;
    internal const int Code61 = 61;
    internal const int Code62 = 62;
    internal const int Code63A = 63;
    internal const int Code63B = 63;
    internal const int Code118 = 118;
    internal const int Code127 = 127;
    internal const int Code191 = 191;
    internal const int Code255 = 255;
    internal const int Code260 = 260;
    internal const int Code261 = 261;
    internal const int Code262 = 262;
    internal const int Code271 = 271;
    internal const int Code272 = 272;
    internal const int Code273 = 273;
    internal const int Code274 = 274;
    internal const int Code314 = 314;
    internal const int Code315 = 315;
    internal const int Code319 = 319;
    internal const int Code320 = 320;
    internal const int Code321 = 321;
    internal const int Code322 = 322;
    internal const int Code323 = 323;
    internal const int Code324 = 324;
    internal const int Code345 = 345;
    internal const int Code377 = 377;
    internal const int Code383 = 383;
    internal const int Code390 = 390;
    internal const int Code442 = 442;
    internal const int Code447 = 447;
    internal const int Code453 = 453;
    internal const int Code504 = 504;
    internal const int Code505 = 505;
    internal const int Code511 = 511;
    internal const int Code540 = 540;
    internal const int Code575 = 575;
    internal const int Code639 = 639;
    internal const int Code703 = 703;
    internal const int Code767 = 767;
    internal const int Code769 = 769;
    internal const int Code831A = 831;
    internal const int Code831B = 831;
    internal const int Code895 = 895;
    internal const int Code905 = 905;
    internal const int Code906 = 906;
    internal const int Code907 = 907;
    internal const int Code908 = 908;
    internal const int Code927 = 927;
    internal const int Code928 = 928;
    internal const int Code933 = 933;
    internal const int Code959 = 959;
    internal const int Code1343 = 1343;
    internal const int Code1791 = 1791;
    internal const int Code1855 = 1855;
    internal const int Code1983 = 1983;
    private FieldCodes()
    {
    }
}
