/// <summary>
/// Holds compile-time integer codes: 21000 through 21150, mostly ten apart, with 21112 and 21132
/// just after 21110 and 21130, then CodeLimit at 21160 and CodeMax at 21170. The class declares
/// nothing but these constants.
/// </summary>
internal class ArrowPresetCodes
{
    internal const int Code21000 = 21000;

    internal const int Code21010 = 21010;

    internal const int Code21020 = 21020;

    internal const int Code21030 = 21030;

    internal const int Code21040 = 21040;

    internal const int Code21050 = 21050;

    internal const int Code21060 = 21060;

    internal const int Code21070 = 21070;

    internal const int Code21080 = 21080;

    internal const int Code21090 = 21090;

    internal const int Code21100 = 21100;

    internal const int Code21110 = 21110;

    internal const int Code21112 = 21112;

    internal const int Code21120 = 21120;

    internal const int Code21130 = 21130;

    internal const int Code21132 = 21132;

    internal const int Code21140 = 21140;

    internal const int Code21150 = 21150;

    internal const int CodeLimit = 21160;

    internal const int CodeMax = 21170;
}
