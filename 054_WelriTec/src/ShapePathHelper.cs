/*
 * Derives path segments for a shape from its vertices, and packs segments into integer codes and
 * back. ApplyShapePath reads the path kind and the vertex list from the shape's attributes. When
 * no segment list is present, it stores one built for that kind, or for arc shapes the list from
 * the arc template. DecodeSegment and EncodeSegment convert between a ConnectionSite and its code.
 */
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class ShapePathHelper
{
    private const int k_cFillShadePathChar = 5;
    private const int k_cClientEscapePathChar = 6;

    private ShapePathHelper()
    {
    }

    internal static void ApplyShapePath(ShapeAttributes shape)
    {
        EsShapePath esShapePath = EsShapePath.LinesClosed;
        // The path kind defaults to closed lines and is removed from the shape once read, even
        // when the method then returns early.
        object obj = shape.GetAttr(324);
        if (obj != null)
        {
            esShapePath = (EsShapePath)obj;
            shape.Remove(324);
        }
        CoordinatePair[] array = (CoordinatePair[])shape.GetAttr(325);
        if (array == null || array.Length == 0)
            return;
        ConnectionSite[] array2 = (ConnectionSite[])shape.GetAttr(326);
        // An existing segment list is left as it is.
        if (array2 != null && array2.Length > 0)
            return;
        ShapeType shapeType = (ShapeType)shape.GetAttr(4155);
        if (shapeType == ShapeType.Arc)
        {
            array2 = GetArcSegments();
        }
        else
        {
            switch (esShapePath)
            {
                case EsShapePath.Lines:
                    array2 = CreateLineSegments(array);
                    break;
                case EsShapePath.LinesClosed:
                    array2 = new ConnectionSite[4];
                    array2[0] = new ConnectionSite(PathType.MoveTo, 0);
                    // One LineTo covers every vertex after the first, so 5 vertices give a count
                    // of 4.
                    array2[1] = new ConnectionSite(PathType.LineTo, array.Length - 1);
                    array2[2] = new ConnectionSite(PathType.Close, 1);
                    array2[3] = new ConnectionSite(PathType.End, 0);
                    break;
                case EsShapePath.Curves:
                    array2 = new ConnectionSite[3];
                    array2[0] = new ConnectionSite(PathType.MoveTo, 0);
                    // A curve path is a start point plus three points per cubic, so 7 vertices
                    // give (7 - 1) / 3 = 2 curves, and the integer division leaves any leftover
                    // vertices uncounted.
                    int num2 = (array.Length - 1) / 3;
                    array2[1] = new ConnectionSite(PathType.CurveTo, num2);
                    array2[2] = new ConnectionSite(PathType.End, 0);
                    break;
                case EsShapePath.CurvesClosed:
                    array2 = new ConnectionSite[4];
                    array2[0] = new ConnectionSite(PathType.MoveTo, 0);
                    int num = (array.Length - 1) / 3;
                    array2[1] = new ConnectionSite(PathType.CurveTo, num);
                    array2[2] = new ConnectionSite(PathType.Close, 1);
                    array2[3] = new ConnectionSite(PathType.End, 0);
                    break;
                default:
                    array2 = CreateLineSegments(array);
                    break;
            }
        }
        shape.SetAttr(326, array2);
    }

    private static ConnectionSite[] GetArcSegments()
    {
        ShapeAttributes shape;
        shape = ShapeTemplates.GetShapeInfo(ShapeType.Arc);
        return (ConnectionSite[])shape.GetAttr(326);
    }

    private static ConnectionSite[] CreateLineSegments(CoordinatePair[] vertices)
    {
        ConnectionSite[] array;
        array = new ConnectionSite[3];
        array[0] = new ConnectionSite(PathType.MoveTo, 0);
        array[1] = new ConnectionSite(PathType.LineTo, vertices.Length - 1);
        array[2] = new ConnectionSite(PathType.End, 0);
        return array;
    }

    internal static ConnectionSite DecodeSegment(int code)
    {
        // Normally the top three bits hold the type and the low thirteen bits hold the count. For
        // types 5 and 6, the whole high byte is the type and the low byte is the count. For
        // example, 0x4003 decodes to type 2 with count 3, and 0xA001 decodes to type 160 with
        // count 1.
        int type = (code & 0xe000) >> 13;
        if (type == 5 || type == 6)
        {
            type = (code & 0xff00) >> 8;
            return new ConnectionSite((PathType)type, code & 0xff);
        }
        return new ConnectionSite((PathType)type, code & 0x1fff);
    }

    internal static int EncodeSegment(ConnectionSite segment)
    {
        int result;
        // Types below 160 (0xA0, which is 5 in the top three bits) use the 13-bit layout and all
        // others the byte layout, mirroring DecodeSegment. The count must fit its field, or it
        // overlaps the type bits.
        if ((int)segment.SegmentType() < 160)
        {
            result = segment.SegmentCount();
            result |= (int)segment.SegmentType() << 13;
        }
        else
        {
            result = segment.SegmentCount();
            result |= (int)segment.SegmentType() << 8;
        }
        return result;
    }
}
