/*
 * Describes a fill through its foreground and background colour, its pattern, an automatic-format
 * flag, an underlying shape fill and its visibility. Each colour can be read as a colour object, a
 * Color or a known colour.
 */
using System.Drawing;
using MellaRio.Core;
using MellaRio;

internal interface IFillFormat
{
    OColor ForeGroundColorObject { get; }

    Color ForeGroundColor { get; set; }

    ExcelColors ForeGroundKnownColor { get; set; }

    Color BackGroundColor { get; set; }

    ExcelColors BackGroundKnownColor { get; set; }

    OColor BackGroundColorObject { get; }

    ExcelPatternType Pattern { get; set; }

    bool IsAutomaticFormat { get; set; }

    IShapeFill Fill { get; }

    bool Visible { get; set; }
}
