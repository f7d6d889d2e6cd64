/*
 * Converts between shape enum values and their string or character forms, covering path segment
 * types, connector types, text anchors and text orientation. Each method is a standalone static
 * lookup with no shared state, so calls may come in any order. Parse methods fall back to Unknown
 * or None on input they do not recognise. Several format methods return null for some inputs, so
 * callers must check for null.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal partial class DocEnumConverter
{
    /// <summary>
    /// 根据command的值返回path的类型.
    /// </summary>
    /// <param name="command">path的值</param>
    internal static PathType ParsePathType(char command)
    {
        // Folding to upper case makes the match case-insensitive, so 'c' and 'C' both give
        // CurveTo. Characters with no case, such as a digit, reach the default and yield Unknown.
        switch (char.ToUpper(command))
        {
            case 'C':
            // 'S' shares the CurveTo result with 'C', so the two letters cannot be told apart
            // after parsing.
            case 'S':
                return PathType.CurveTo;
            case 'M':
                return PathType.MoveTo;
            case 'A':
                return PathType.ArcTo;
            // 'H', 'L' and 'V' all collapse to LineTo, and 'Q' and 'T' below both give
            // QuadraticBezier, so the original letter is lost.
            case 'H':
                return PathType.LineTo;
            case 'L':
                return PathType.LineTo;
            case 'V':
                return PathType.LineTo;
            case 'Z':
                return PathType.Close;
            case 'Q':
                return PathType.QuadraticBezier;
            case 'T':
                return PathType.QuadraticBezier;
            default:
                return PathType.Unknown;
        }
    }

    /// <summary>
    /// 根据PathType的值返回一个命令.
    /// </summary>
    /// <param name="pathType">PathType的值</param>
    internal static string FormatPathType(PathType pathType)
    {
        // The return after the switch serves any value the cases do not list, such as an integer
        // cast to PathType.
        switch (pathType)
        {
            case PathType.Unknown:
                return "";
            case PathType.LineTo:
                return "";
            case PathType.CurveTo:
                return "";
            case PathType.MoveTo:
                return "";
            case PathType.Close:
                return "";
            case PathType.End:
                return "";
            case PathType.EscapeBase:
                return "";
            case PathType.ClockwiseArcTo:
                return "";
            case PathType.ClockwiseArc:
                return "";
            case PathType.ArcTo:
                return "";
            case PathType.Arc:
                return "";
            case PathType.QuadraticBezier:
                return "";
            case PathType.EllipticalQuadrantX:
                return "";
            case PathType.EllipticalQuadrantY:
                return "";
            case PathType.NoFill:
                return "";
            case PathType.NoLine:
                return "";
            case PathType.AngleEllipseTo:
                return "";
            case PathType.AngleEllipse:
                return "";
            // The escape members and the two colour members share a single result.
            case PathType.EscapeAutoLine:
            case PathType.EscapeAutoCurve:
            case PathType.EscapeSmoothLine:
            case PathType.EscapeSmoothCurve:
            case PathType.EscapeSymmetricLine:
            case PathType.EscapeSymmetricCurve:
            case PathType.EscapeCornerLine:
            case PathType.EscapeCornerCurve:
            case PathType.EscapeFreeForm:
            case PathType.LineColor:
            case PathType.FillColor:
                return "";

        }
        return "";
    }

    internal static string FormatConnectorType(ConnectorType connectorType)
    {
        // Only Straight and Curved produce a string. Bent, None and any unlisted value produce
        // null, so a caller writing the result out must check for null first.
        switch (connectorType)
        {
            case ConnectorType.Straight:
                return "";
            case ConnectorType.Bent:
                return null;
            case ConnectorType.Curved:
                return "";
            case ConnectorType.None:
                return null;
        }
        return null;
    }

    internal static WelriTec.Fields.Shape.ConnectorType ParseConnectorType(string type)
    {
        // A null type skips every comparison and yields None.
        if (type != null)
        {
            // The comparisons run in order and the first match wins. A string matching none of
            // them also yields None.
            if (type == "")
            {
                return ConnectorType.Straight;
            }
            if (type == "")
            {
                return ConnectorType.Straight;
            }
            if (type == "")
            {
                return ConnectorType.Curved;
            }
            if (type == "")
            {
                return ConnectorType.Bent;
            }
        }
        return ConnectorType.None;
    }

    internal static string FormatTextAnchor(Boolean flag, HorizontalAlignment horizontalAlignment, TextOrientation textOrientation, VerticalAlignment verticalAlignment)
        {
            // The horizontal alignment is checked first, then the text orientation, then the
            // vertical alignment. The flag is read only in the Left branch.
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Left:
                    // Upward text with Bottom or Middle alignment returns at once, and every other
                    // Left case falls to the flag check. For example, Left with Horizontal
                    // orientation and the flag false skips this block and returns null.
                    if (textOrientation == TextOrientation.Upward)
                    {
                        if (verticalAlignment == VerticalAlignment.Bottom)
                        {
                            return "";
                        }
                        if (verticalAlignment == VerticalAlignment.Middle)
                        {
                            return "";
                        }
                    }
                    if (flag)
                    {
                        return "";
                    }
                    return null;
                case HorizontalAlignment.Center:
                    // Any non-Upward orientation returns here whatever the vertical alignment.
                    // Upward text with Top, or any vertical value other than Bottom or Middle,
                    // reaches the null at the end.
                    if (textOrientation != TextOrientation.Upward)
                    {
                        return "";
                    }
                    if (verticalAlignment == VerticalAlignment.Bottom)
                    {
                        return "";
                    }
                    if (verticalAlignment == VerticalAlignment.Middle)
                    {
                        return "";
                    }
                    return null;
                case HorizontalAlignment.Right:
                    // For Upward text, Top yields null, while Middle and any other vertical
                    // alignment each return a string. For example, Right with Upward and Bottom
                    // passes both checks and reaches the last return.
                    if (textOrientation != TextOrientation.Upward)
                    {
                        return "";
                    }
                    if (verticalAlignment == VerticalAlignment.Top)
                    {
                        return null;
                    }
                    if (verticalAlignment == VerticalAlignment.Middle)
                    {
                        return "";
                    }
                    return "";
                // Justify and Distribute ignore the orientation, the vertical alignment and the
                // flag.
                case HorizontalAlignment.Justify:
                case HorizontalAlignment.Distribute:
                    return "";
            }
            // Reached only for horizontal alignments that no case lists.
            return null;
        }

    /// <summary>
    /// 根据方向的值返回TextDirection的值.
    /// </summary>
    /// <param name="textOrientation">方向的值</param>
    internal static string FormatTextOrientation2(TextOrientation textOrientation)
    {
        // Upward returns null before the switch, as does Horizontal inside it. Downward and the
        // two far-east orientations each return a string, and any other value uses the final
        // return.
        if (textOrientation == TextOrientation.Upward)
        {
            return null;
        }
        switch (textOrientation)
        {
            case TextOrientation.Horizontal:
                return null;

            case TextOrientation.Downward:
                return "";

            case TextOrientation.HorizontalRotatedFarEast:
                return "";

            case TextOrientation.VerticalFarEast:
                return "";
        }
        return "";
    }
}
