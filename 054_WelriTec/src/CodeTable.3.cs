/// <summary>
/// Holds named integer constants, each equal to the number in its own name. The values run upward
/// from 15010 to 15550, mostly in steps of 10. Between 15010 and 15030 there is no 15020, and 15045
/// sits between 15040 and 15050. No constants appear between 15340 and 15450. Because they are
/// compile-time constants, any change to a value reaches callers only when those callers are
/// recompiled.
/// </summary>
internal class CodeTable
{
    internal const int Code15010 = 15010;

    internal const int Code15030 = 15030;

    internal const int Code15040 = 15040;

    internal const int Code15045 = 15045;

    internal const int Code15050 = 15050;

    internal const int Code15060 = 15060;

    internal const int Code15070 = 15070;

    internal const int Code15080 = 15080;

    internal const int Code15090 = 15090;

    internal const int Code15100 = 15100;

    internal const int Code15110 = 15110;

    internal const int Code15120 = 15120;

    internal const int Code15130 = 15130;

    internal const int Code15140 = 15140;

    internal const int Code15150 = 15150;

    internal const int Code15160 = 15160;

    internal const int Code15170 = 15170;

    internal const int Code15180 = 15180;

    internal const int Code15190 = 15190;

    internal const int Code15200 = 15200;

    internal const int Code15210 = 15210;

    internal const int Code15220 = 15220;

    internal const int Code15230 = 15230;

    internal const int Code15240 = 15240;

    internal const int Code15250 = 15250;

    internal const int Code15260 = 15260;

    internal const int Code15270 = 15270;

    internal const int Code15280 = 15280;

    internal const int Code15290 = 15290;

    internal const int Code15300 = 15300;

    internal const int Code15310 = 15310;

    internal const int Code15320 = 15320;

    internal const int Code15330 = 15330;

    internal const int Code15340 = 15340;

    internal const int Code15450 = 15450;

    internal const int Code15460 = 15460;

    internal const int Code15470 = 15470;

    internal const int Code15480 = 15480;

    internal const int Code15490 = 15490;

    internal const int Code15500 = 15500;

    internal const int Code15510 = 15510;

    internal const int Code15520 = 15520;

    internal const int Code15530 = 15530;

    internal const int Code15540 = 15540;

    internal const int Code15550 = 15550;
}
