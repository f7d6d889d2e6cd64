/*
 * Builds a shape's path segment list (attribute 326) from its vertices (attribute 325) and path
 * kind (attribute 324), and converts single path elements to and from packed integer codes.
 * ApplyShapePath removes the path kind and leaves the shape alone when it has no vertices or
 * already has segments. Otherwise it uses an arc template or builds a generic line or curve
 * sequence from the vertex count.
 */
using WelriTec.Documents;
using WelriTec.Fields.Shape;

internal class ShapePathConverter
{
    private const int EscapeCodeTag = 5;

    private const int ExtendedCodeTag = 6;

    private ShapePathConverter()
    {
    }

    internal static void ApplyShapePath(ShapePropertyBag shape)
    {
        // When attribute 324 is absent, a closed line path is assumed.
        EsShapePath esShapePath = EsShapePath.LinesClosed;
        object rentryGeomPathSegs = shape.GetAttr(324);
        if (rentryGeomPathSegs != null)
        {
            esShapePath = (EsShapePath)rentryGeomPathSegs;
            // The attribute is removed before the vertex checks, so it is consumed even when no
            // path is built.
            shape.Remove(324);
        }
        ColumnBounds[] vertices = (ColumnBounds[])shape.GetAttr(325);
        if (vertices == null || vertices.Length == 0)
        {
            return;
        }
        PathElement[] segments = (PathElement[])shape.GetAttr(326);
        // Segments that are already present are kept unchanged.
        if (segments != null && segments.Length != 0)
        {
            return;
        }
        ShapeType shapeType = (ShapeType)shape.GetAttr(4155);
        if (shapeType == ShapeType.Arc)
        {
            // Arcs take their segments from a freshly created arc template, so the vertex count is
            // ignored.
            segments = CreateArcPath();
        }
        else
        {
            switch (esShapePath)
            {
                case EsShapePath.Lines:
                    segments = CreateLinePath(vertices);
                    break;
                case EsShapePath.LinesClosed:
                    // After MoveTo takes vertex 0, one LineTo element covers the remaining
                    // vertices.Length - 1 points before the path is closed.
                    segments = new PathElement[4]
                    {
                        new PathElement(PathType.MoveTo, 0),
                        new PathElement(PathType.LineTo, vertices.Length - 1),
                        new PathElement(PathType.Close, 1),
                        new PathElement(PathType.End, 0)
                    };
                    break;
                case EsShapePath.Curves:
                    {
                        // Each cubic curve uses three vertices after the start point. For example,
                        // 7 vertices give (7 - 1) / 3 = 2 curves, and integer division drops any
                        // leftover vertices.
                        int commandOffset2 = (vertices.Length - 1) / 3;
                        segments = new PathElement[3]
                        {
                            new PathElement(PathType.MoveTo, 0),
                            new PathElement(PathType.CurveTo, commandOffset2),
                            new PathElement(PathType.End, 0)
                        };
                        break;
                    }
                case EsShapePath.CurvesClosed:
                    {
                        int commandOffset = (vertices.Length - 1) / 3;
                        segments = new PathElement[4]
                        {
                            new PathElement(PathType.MoveTo, 0),
                            new PathElement(PathType.CurveTo, commandOffset),
                            new PathElement(PathType.Close, 1),
                            new PathElement(PathType.End, 0)
                        };
                        break;
                    }
                default:
                    segments = CreateLinePath(vertices);
                    break;
            }
        }
        shape.SetAttr(326, segments);
    }

    private static PathElement[] CreateArcPath()
    {
        ShapePropertyBag arcShape = ShapeTemplateFactory.Create(ShapeType.Arc);
        return (PathElement[])arcShape.GetAttr(326);
    }

    private static PathElement[] CreateLinePath(ColumnBounds[] vertices)
    {
        return new PathElement[3]
        {
            new PathElement(PathType.MoveTo, 0),
            new PathElement(PathType.LineTo, vertices.Length - 1),
            new PathElement(PathType.End, 0)
        };
    }

    internal static PathElement DecodePathElement(int code)
    {
        // The top 3 bits of the 16-bit code select the element type. Values 5 and 6 are escape
        // forms: the whole high byte becomes the type and the low byte the count. For example,
        // 0xA001 gives type 160 with count 1, while 0x6003 gives type 3 with count 3.
        int kind = (code & 0xE000) >> 13;
        switch (kind)
        {
            case 5:
            case 6:
                kind = (code & 0xFF00) >> 8;
                return new PathElement((PathType)kind, code & 0xFF);
            default:
                return new PathElement((PathType)kind, code & 0x1FFF);
        }
    }

    internal static int EncodePathElement(PathElement element)
    {
        int code;
        // This is the inverse of DecodePathElement. Types from 160 up go in the high byte;
        // 0xA0–0xBF and 0xC0–0xDF have top bits 101 and 110, so they decode through the escape
        // cases. Smaller types go in the top 3 bits beside a 13-bit count.
        if ((int)element.GetPathType() >= 160)
        {
            code = element.GetCount();
            code |= (int)element.GetPathType() << 8;
            return code;
        }
        code = element.GetCount();
        code |= (int)element.GetPathType() << 13;
        return code;
    }
}
