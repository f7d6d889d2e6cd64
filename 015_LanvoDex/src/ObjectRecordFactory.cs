/*
 * Maps the two GDI fill modes onto their System.Drawing.Drawing2D FillMode equivalents.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

/// <summary>
/// Fill mode.
/// </summary>
internal class ObjectRecordFactory
{
    internal static FillMode ToFillMode(GdiFillMode mode)
    {
        switch (mode)
        {
            case GdiFillMode.Winding:
                return FillMode.Winding;
            case GdiFillMode.Alternate:
                return FillMode.Alternate;
            // Any other value, such as an integer cast to the enum, throws
            // InvalidOperationException with the value in the message.
            default:
                throw new InvalidOperationException(string.Format (
                    @"Invalid fill mode {0}.", mode));
        }
    }
}
