/*
 * Translates a metafile GDI polygon fill mode into the System.Drawing FillMode used for filling
 * paths.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows;
using System.Windows.Forms;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class FillModeConverter
{
    internal static FillMode ToFillMode(GdiFillMode fillMode)
    {
        // Alternate and Winding map by name; any other enum value throws InvalidOperationException
        // with that value formatted into the message.
        switch (fillMode)
        {
            case GdiFillMode.Alternate:
                return FillMode.Alternate;
            case GdiFillMode.Winding:
                return FillMode.Winding;
            default:
                throw new InvalidOperationException(string.Format(PdfNamedAction.DecodeString("", 13), fillMode));
        }
    }
}
