/*
 * StreamHeader variant whose header check requires 61463 as the second value, where the base class
 * requires 61460; the other checks and the field layout are inherited.
 */
using System;

internal class ExtendedStreamHeader : StreamHeader
{
    protected override void ValidateHeader()
    {
        if (GetHeader().vru() != 0L
            || GetHeader().vrs() != 61463L
            || GetHeader().vrr() != 0L
            || GetHeader().vrt() != 8L)
        {
            throw new Exception("#6106019D6402600a beta.");
        }
    }

    public ExtendedStreamHeader()
    {
    }
}
