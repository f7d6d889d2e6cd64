/*
 * Corner side choice; Both is the zero default, followed by four edges.
 */
namespace Spire.Spreadsheet.Scroll
{
    public enum CornerSide
    {
        Both,
        Left,
        Right,
        Top,
        Bottom
    }
}
