/*
 * Defines Int32 constants, each equal to the number in its name and mostly spaced 64 apart from
 * -64 to 1984, plus 4096; since they are const, their values are copied into each use at compile
 * time.
 */
using System;

/// <summary>
/// Constants.
/// </summary>
internal class BlipLayoutConstants
{
    /// <summary>
    /// The only negative value, one 64 step below Offset0.
    /// </summary>
    internal const Int32 OffsetMinus64 = -64;
    internal const Int32 Offset0 = 0;
    internal const Int32 Offset64 = 64;
    internal const Int32 Offset128 = 128;
    internal const Int32 Offset192 = 192;
    internal const Int32 Offset256 = 256;
    internal const Int32 Offset320 = 320;
    internal const Int32 Offset384 = 384;
    internal const Int32 Offset448 = 448;
    internal const Int32 Offset512 = 512;
    internal const Int32 Offset576 = 576;
    internal const Int32 Offset640 = 640;
    internal const Int32 Offset704 = 704;
    internal const Int32 Offset768 = 768;
    internal const Int32 Offset832 = 832;
    internal const Int32 Offset896 = 896;
    /// <summary>
    /// The step from Offset896 is 128 rather than 64.
    /// </summary>
    internal const Int32 Offset1024 = 1024;
    /// <summary>
    /// The step from Offset1024 is 256; from here up to Offset1984 the step is 64 again.
    /// </summary>
    internal const Int32 Offset1280 = 1280;
    internal const Int32 Offset1344 = 1344;
    internal const Int32 Offset1408 = 1408;
    internal const Int32 Offset1472 = 1472;
    internal const Int32 Offset1536 = 1536;
    internal const Int32 Offset1600 = 1600;
    internal const Int32 Offset1664 = 1664;
    internal const Int32 Offset1728 = 1728;
    internal const Int32 Offset1792 = 1792;
    internal const Int32 Offset1856 = 1856;
    internal const Int32 Offset1920 = 1920;
    internal const Int32 Offset1984 = 1984;
    /// <summary>
    /// The largest value here, equal to 64 × 64.
    /// </summary>
    internal const Int32 Offset4096 = 4096;
}
