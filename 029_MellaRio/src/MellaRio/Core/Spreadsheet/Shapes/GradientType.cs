/*
 * Gradient kinds Liniar, Circle, Rect and Shape, numbered 0 to 3.
 */
namespace MellaRio.Core.Spreadsheet.Shapes
{
    public enum GradientType
    {
        Liniar,
        Circle,
        Rect,
        Shape,
    }
}
