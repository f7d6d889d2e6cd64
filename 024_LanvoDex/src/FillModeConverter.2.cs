/*
 * Maps the metafile player's GDI fill mode onto the System.Drawing.Drawing2D FillMode used when
 * filling paths, one value to one value.
 */
using System;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.Helpers;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects.MfPenStyles;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfRecords;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfRecords.Escapes;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfRecords.ObjectDefines;

internal class FillModeConverter
{
    // Methods
    internal static FillMode ToFillMode(GdiFillMode A_0)
    {
        // Only Alternate and Winding have counterparts. Any other value, such as an undefined
        // integer cast to the enum, falls through to the exception below rather than getting a
        // default mode.
        switch (A_0)
        {
            case GdiFillMode.Alternate:
                return FillMode.Alternate;

            case GdiFillMode.Winding:
                return FillMode.Winding;
        }
        throw new InvalidOperationException(string.Format("Unsupported fill mode {0}.", A_0));
    }
}
