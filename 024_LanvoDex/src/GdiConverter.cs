/*
 * Maps GdiFillMode Alternate and Winding to the matching System.Drawing FillMode; any other value
 * throws InvalidOperationException with the value formatted into its message.
 */
using System;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class GdiConverter
{
	internal static FillMode ToFillMode(GdiFillMode fillMode)
	{
		switch (fillMode)
		{
		case GdiFillMode.Alternate:
			return FillMode.Alternate;
		case GdiFillMode.Winding:
			return FillMode.Winding;
		default:
			throw new InvalidOperationException(string.Format(LanvoDex.Actions.PdfNamedAction.b(string.Empty, 0), fillMode));
		}
	}
}
