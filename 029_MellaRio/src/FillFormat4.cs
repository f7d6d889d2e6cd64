/*
 * Extends IShapeFill with a tiling switch, a kept GradientStops value and a gradient-support
 * switch, all settable.
 */
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;

internal interface FillFormat4 : IShapeFill
{
    bool Tile { get; set; }
    GradientStops PreservedGradient { get; set; }
    bool IsGradientSupported { get; set; }
}
