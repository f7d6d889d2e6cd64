/*
 * Holds constants only: three integer margins, a float factor and a flags enum; the abstract class
 * has no members to instantiate.
 */
using System;

internal abstract class EmfToWmfBits
{
    internal const Int32 SmallMargin = 2;

    internal const Int32 MediumMargin = 20;

    internal const Int32 LargeMargin = 50;

    internal const float HimetricPerPoint = 35.3f;

    /// <summary>
    /// Each non-default value is a distinct single bit, so values combine with OR; Default, zero,
    /// sets none.
    /// </summary>
    internal enum EmfToWmfBitsFlags : int

    {
        EmfToWmfBitsFlagsDefault = 0x00000000,

        EmfToWmfBitsFlagsEmbedEmf = 0x00000001,

        EmfToWmfBitsFlagsIncludePlaceable = 0x00000002,

        EmfToWmfBitsFlagsNoXORClip = 0x00000004
    }
}
