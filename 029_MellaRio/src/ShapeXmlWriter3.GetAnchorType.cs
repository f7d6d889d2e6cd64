// Written from its callers (TextBoxShapeWriter, LineShapeWriter, the out twins LineShapeWriter.2 and
// BitmapShapeXmlWriter.2): the editAs attribute of a shape's twoCellAnchor, from how the shape follows the
// cells it stands on (ECMA-376 Part 1, 20.5.3.2 ST_EditAs: twoCell moves and sizes with the cells, oneCell moves
// only, absolute does neither).
using MellaRio;
using MellaRio.Core.Spreadsheet.Shapes;

internal partial class ShapeXmlWriter3
{
    internal static string GetAnchorType(XlsShape shape)
    {
        switch (shape.ResizeBehave)
        {
            case ResizeBehaveType.MoveAndResize:
                return "twoCell";
            case ResizeBehaveType.MoveNotResize:
                return "oneCell";
            default:
                return "absolute";
        }
    }
}
