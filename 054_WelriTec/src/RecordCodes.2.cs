/// <summary>
/// Holds integer constants named after their own values: two small ones, a run stepping by ten from
/// 3010 to 3220, and 3900. Unlike AttributeCodes it declares no private constructor, so the
/// language supplies a default one and the class can be instantiated, though it has no instance
/// state.
/// </summary>
internal class RecordCodes
{
    internal const int Code1 = 1;
    internal const int Code3 = 3;
    internal const int Code3010 = 3010;
    internal const int Code3020 = 3020;
    internal const int Code3030 = 3030;
    internal const int Code3040 = 3040;
    internal const int Code3050 = 3050;
    internal const int Code3060 = 3060;
    internal const int Code3070 = 3070;
    internal const int Code3080 = 3080;
    internal const int Code3090 = 3090;
    internal const int Code3100 = 3100;
    internal const int Code3110 = 3110;
    internal const int Code3120 = 3120;
    internal const int Code3130 = 3130;
    internal const int Code3140 = 3140;
    internal const int Code3150 = 3150;
    internal const int Code3160 = 3160;
    internal const int Code3170 = 3170;
    internal const int Code3180 = 3180;
    internal const int Code3190 = 3190;
    internal const int Code3200 = 3200;
    internal const int Code3210 = 3210;
    internal const int Code3220 = 3220;
    internal const int Code3900 = 3900;
}
