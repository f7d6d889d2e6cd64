/// <summary>
/// Holds named integer constants, each a multiple of 64 from -64 to 4096, with no instance members
/// or logic.
/// </summary>
internal class OffsetTable
{
    /// <summary>
    /// The only negative entry, one 64-step below Value0.
    /// </summary>
    internal const int ValueMinus64 = -64;

    internal const int Value0 = 0;

    internal const int Value64 = 64;

    internal const int Value128 = 128;

    internal const int Value192 = 192;

    internal const int Value256 = 256;

    internal const int Value320 = 320;

    internal const int Value384 = 384;

    internal const int Value448 = 448;

    internal const int Value512 = 512;

    internal const int Value576 = 576;

    internal const int Value640 = 640;

    internal const int Value704 = 704;

    internal const int Value768 = 768;

    internal const int Value832 = 832;

    internal const int Value896 = 896;

    /// <summary>
    /// The 64-steps skip 960 here, and after 1024 the next entry is 1280.
    /// </summary>
    internal const int Value1024 = 1024;

    internal const int Value1280 = 1280;

    internal const int Value1344 = 1344;

    internal const int Value1408 = 1408;

    internal const int Value1472 = 1472;

    internal const int Value1536 = 1536;

    internal const int Value1600 = 1600;

    internal const int Value1664 = 1664;

    internal const int Value1728 = 1728;

    internal const int Value1792 = 1792;

    internal const int Value1856 = 1856;

    internal const int Value1920 = 1920;

    internal const int Value1984 = 1984;

    /// <summary>
    /// The largest value before this is 1984, so 2048 through 4032 have no entry.
    /// </summary>
    internal const int Value4096 = 4096;
}
