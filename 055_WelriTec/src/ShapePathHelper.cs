/*
 * Fills in a shape property set's path segments when only its points are stored, and packs or
 * unpacks single segments as integers. LoadPaths reads the stored path kind and the point array,
 * builds segments either for an arc or by path kind, and writes them back under the segment key.
 * DecodePathSegment and EncodePathSegment share two bit layouts: a narrow one with a 3-bit type
 * and a wide one with a byte-sized type.
 */
using WelriTec.Fields.Shape;

internal class ShapePathHelper
{
    private const int ExtendedTypeLow = 5;
    private const int ExtendedTypeHigh = 6;

    private ShapePathHelper()
    {
    }

    /// <summary>
    /// The path kind defaults to LinesClosed when none is stored, and once read it is removed from
    /// the set. Nothing is built when there are no points or when a non-empty segment array is
    /// already present.
    /// </summary>
    internal static void LoadPaths(sprᾞ A_0)
    {
        EsShapePath esShapePath = EsShapePath.LinesClosed;
        object storedPath = A_0.GetValue(324);
        if (storedPath != null)
        {
            esShapePath = (EsShapePath)storedPath;
            A_0.Remove(324);
        }
        PointWrapper[] array = (PointWrapper[])A_0.GetValue(325);
        if (array == null || array.Length == 0)
        {
            return;
        }
        PathSegment[] array2 = (PathSegment[])A_0.GetValue(326);
        if (array2 != null && array2.Length > 0)
        {
            return;
        }
        ShapeType shapeType = (ShapeType)A_0.GetValue(4155);
        // Arc shapes reuse the segment array from GetArcSegments instead of deriving segments from
        // the points.
        if (shapeType == ShapeType.Arc)
        {
            array2 = GetArcSegments();
        }
        else
        {
            switch (esShapePath)
            {
                case EsShapePath.Lines:
                    array2 = CreateOpenLineSegments(array);
                    break;
                case EsShapePath.LinesClosed:
                    array2 = new PathSegment[4];
                    array2[0] = new PathSegment(PathType.MoveTo, 0);
                    // A closed line uses one LineTo covering the remaining n − 1 points, so 5
                    // points give LineTo 4, followed by Close and End.
                    array2[1] = new PathSegment(PathType.LineTo, array.Length - 1);
                    array2[2] = new PathSegment(PathType.Close, 1);
                    array2[3] = new PathSegment(PathType.End, 0);
                    break;
                case EsShapePath.Curves:
                {
                    array2 = new PathSegment[3];
                    array2[0] = new PathSegment(PathType.MoveTo, 0);
                    // The curve count is (points − 1) / 3 with integer division, so 7 points give
                    // 2 and 8 points also give 2.
                    int num = (array.Length - 1) / 3;
                    array2[1] = new PathSegment(PathType.CurveTo, num);
                    array2[2] = new PathSegment(PathType.End, 0);
                    break;
                }
                case EsShapePath.CurvesClosed:
                {
                    array2 = new PathSegment[4];
                    array2[0] = new PathSegment(PathType.MoveTo, 0);
                    int num = (array.Length - 1) / 3;
                    array2[1] = new PathSegment(PathType.CurveTo, num);
                    array2[2] = new PathSegment(PathType.Close, 1);
                    array2[3] = new PathSegment(PathType.End, 0);
                    break;
                }
                // Open lines and any unrecognised path kind share the three-segment layout MoveTo,
                // LineTo n − 1, End.
                default:
                    array2 = CreateOpenLineSegments(array);
                    break;
            }
        }
        A_0.SetValue(326, array2);
    }

    private static PathSegment[] GetArcSegments()
    {
        sprᾞ arcProperties = sprᤴ.ᜀ(ShapeType.Arc);
        return (PathSegment[])arcProperties.GetValue(326);
    }

    private static PathSegment[] CreateOpenLineSegments(PointWrapper[] A_0)
    {
        PathSegment[] segments = new PathSegment[3];
        segments[0] = new PathSegment(PathType.MoveTo, 0);
        segments[1] = new PathSegment(PathType.LineTo, A_0.Length - 1);
        segments[2] = new PathSegment(PathType.End, 0);
        return segments;
    }

    /// <summary>
    /// The top three bits (mask 0xE000) choose the layout. Values 5 and 6 mean the type fills the
    /// high byte and the count the low byte; otherwise the type is those three bits and the count
    /// the low 13 bits. Example: 0x4003 gives type 2, count 3, and 0xA001 has top bits 5, so it
    /// gives type 0xA0 (160), count 1.
    /// </summary>
    internal static PathSegment DecodePathSegment(int A_0)
    {
        int num = (A_0 & 57344) >> 13;
        if (num == ExtendedTypeLow || num == ExtendedTypeHigh)
        {
            num = (A_0 & 65280) >> 8;
            return new PathSegment((PathType)num, A_0 & 255);
        }
        return new PathSegment((PathType)num, A_0 & 8191);
    }

    /// <summary>
    /// Types of 160 or more go into the high byte and smaller ones into bits 13 and up. The count
    /// is ORed in unmasked, so it must fit in 8 or 13 bits to stay out of the type bits. Type 160
    /// with count 1 packs to 0xA001.
    /// </summary>
    internal static int EncodePathSegment(PathSegment A_0)
    {
        int result;
        if ((int)A_0.ᜀ() >= 160)
        {
            result = A_0.ᜅ();
            result |= (int)A_0.ᜀ() << 8;
        }
        else
        {
            result = A_0.ᜅ();
            result |= (int)A_0.ᜀ() << 13;
        }
        return result;
    }
}
