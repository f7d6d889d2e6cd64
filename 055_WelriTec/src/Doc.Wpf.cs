/*
 * Converts between path-command letters and path segment kinds, and turns shape enums into
 * strings: path types, connector types, text anchor, text alignment and text orientation. Every
 * method is static and stateless, so nothing is shared and calls may come in any order. A null
 * result means the input has no string form; which inputs give null differs from method to method.
 * The two text methods take the same three enums but in a different parameter order.
 */
using ConnectorType = WelriTec.Fields.Shape.ConnectorType;
using HorizontalAlignment = WelriTec.Documents.HorizontalAlignment;
using PathType = WelriTec.Fields.Shape.PathType;
using TextOrientation = WelriTec.Fields.Shape.TextOrientation;
using VerticalAlignment = WelriTec.Documents.VerticalAlignment;

internal partial class DocEnumMapper
{
    /// <summary>
    /// Upper-casing the letter first makes lowercase and uppercase commands map alike, so 'l' and
    /// 'L' both give LineTo.
    /// </summary>
    internal static WelriTec.Fields.Shape.PathType ParsePathCommand(char command)
    {
        switch (char.ToUpper(command))
        {
            case 'M': return PathType.MoveTo;
            case 'L':
            // H and V become plain LineTo, so the horizontal or vertical constraint of the command
            // is lost here.
            case 'H':
            case 'V': return PathType.LineTo;
            case 'C':
            // S gives the same CurveTo as C, so a smooth curve cannot be told apart from an
            // ordinary cubic curve afterwards.
            case 'S': return PathType.CurveTo;
            case 'Z': return PathType.Close;
            case 'U': return PathType.Unknown;
            case 'A': return PathType.ArcTo;
            // B, N, O, P and R share the default branch with every unlisted character, so each of
            // them gives Unknown.
            case 'B':
            case 'N':
            case 'O':
            case 'P':
            case 'R':
            default: return PathType.Unknown;
            // C# matches case labels wherever they sit, so 'T' and 'Q' still reach QuadraticBezier
            // even though these labels come after default.
            case 'T':
            case 'Q': return PathType.QuadraticBezier;
        }
    }

    /// <summary>
    /// The kinds up to and including the NoFill/NoLine group return the local name. Every Escape
    /// kind, FillColor, LineColor and any unlisted value breaks out and returns from the final
    /// statement instead.
    /// </summary>
    internal static string FormatPathType(PathType pathType)
    {
        var name = "";
        switch (pathType)
        {
            case PathType.MoveTo: return name;
            // Unknown shares the LineTo branch, so both give the same result.
            case PathType.Unknown:
            case PathType.LineTo: return name;
            case PathType.CurveTo: return name;
            case PathType.ArcTo: return name;
            case PathType.QuadraticBezier: return name;
            case PathType.Close: return name;
            case PathType.End: return name;
            case PathType.ClockwiseArc:
            case PathType.ClockwiseArcTo:
            case PathType.AngleEllipse:
            case PathType.AngleEllipseTo:
            case PathType.EllipticalQuadrantX:
            case PathType.EllipticalQuadrantY:
            case PathType.Arc:
                return name;
            case PathType.NoFill:
            case PathType.NoLine:
                return name;
            case PathType.EscapeBase:
            case PathType.EscapeAutoLine:
            case PathType.EscapeAutoCurve:
            case PathType.EscapeCornerLine:
            case PathType.EscapeCornerCurve:
            case PathType.EscapeSmoothLine:
            case PathType.EscapeSmoothCurve:
            case PathType.EscapeSymmetricLine:
            case PathType.EscapeSymmetricCurve:
            case PathType.EscapeFreeForm:
            case PathType.FillColor:
            case PathType.LineColor:
            default: break;
        }
        return "";
    }

    /// <summary>
    /// Straight and Curved return the local name. Bent, None and any other value give null.
    /// </summary>
    internal static string FormatConnectorType(ConnectorType connectorType)
    {
        var name = "";
        switch (connectorType)
        {
            case ConnectorType.Straight:
            case ConnectorType.Curved:
                return name;
            case ConnectorType.Bent:
            case ConnectorType.None:
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// A null input gives None. The checks then run in order and the first match wins. Any string
    /// that no check accepts also falls through to None.
    /// </summary>
    internal static ConnectorType ParseConnectorType(string value)
    {
        if (value == null)
            return ConnectorType.None;
        if (value == "" || value == "")
            return ConnectorType.Straight;
        if (value == "")
            return ConnectorType.Bent;
        if (value == "")
            return ConnectorType.Curved;
        return ConnectorType.None;
    }

    /// <summary>
    /// The switches nest by vertical alignment, then orientation. Only Upward text goes on to look
    /// at the horizontal alignment. Vertical values other than Top, Middle and Bottom give null.
    /// </summary>
    internal static string FormatTextAnchor(VerticalAlignment verticalAlignment, TextOrientation orientation, HorizontalAlignment horizontalAlignment, bool allowDefault)
    {
        var anchor = "";
        switch (verticalAlignment)
        {
            case VerticalAlignment.Top:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        switch (horizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                return anchor;
                            case HorizontalAlignment.Center:
                                return anchor;
                            default:
                                return anchor;
                        }
                    default:
                        return anchor;
                }
            case VerticalAlignment.Middle:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        switch (horizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                return anchor;
                            case HorizontalAlignment.Right:
                                return anchor;
                            default:
                                return anchor;
                        }
                    default:
                        return anchor;
                }
            case VerticalAlignment.Bottom:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        switch (horizontalAlignment)
                        {
                            case HorizontalAlignment.Right:
                                return anchor;
                            case HorizontalAlignment.Center:
                                return anchor;
                            default:
                                return anchor;
                        }
                    // Bottom with any orientation other than Upward depends on allowDefault. For
                    // example, Bottom, Horizontal and allowDefault false give null, while the same
                    // inputs with allowDefault true give the anchor.
                    default:
                        if (allowDefault)
                            return anchor;
                        else
                            return null;
                }
            default:
                return null;
        }
    }

    /// <summary>
    /// The switches nest by horizontal alignment first, the reverse of FormatTextAnchor. The
    /// parameter order also differs, with allowDefault first.
    /// </summary>
    internal static string FormatTextAlignment(bool allowDefault, HorizontalAlignment horizontalAlignment, TextOrientation orientation, VerticalAlignment verticalAlignment)
    {
        string alignment = "";
        switch (horizontalAlignment)
        {
            case HorizontalAlignment.Left:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        // This inner switch has no default, so Upward with Top leaves it and
                        // reaches the break below.
                        switch (verticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                return alignment;
                            case VerticalAlignment.Middle:
                                return alignment;
                        }
                        // The break leaves the orientation switch. Left with any orientation other
                        // than Upward, or Upward with Top, then ends at the allowDefault check.
                        break;
                }
                if (allowDefault)
                    return alignment;
                else
                    return null;
            case HorizontalAlignment.Center:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        switch (verticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                return alignment;
                            case VerticalAlignment.Middle:
                                return alignment;
                            // Center with Upward and Top gives null. Center with any other
                            // orientation returns alignment without looking at the vertical value.
                            default:
                                return null;
                        }
                    default:
                        return alignment;
                }
            case HorizontalAlignment.Right:
                switch (orientation)
                {
                    case TextOrientation.Upward:
                        switch (verticalAlignment)
                        {
                            // Right returns null only for Upward with Top. Every other combination
                            // under Right returns alignment.
                            case VerticalAlignment.Top:
                                return null;
                            case VerticalAlignment.Middle:
                                return alignment;
                            default:
                                return alignment;
                        }
                    default:
                        return alignment;
                }
            // Justify and Distribute ignore orientation, vertical alignment and allowDefault.
            case HorizontalAlignment.Justify:
            case HorizontalAlignment.Distribute:
                return alignment;
            default:
                return null;
        }
    }

    /// <summary>
    /// Horizontal and Upward give null. Downward, the two far-east orientations and any unlisted
    /// value return the local name.
    /// </summary>
    internal static string FormatTextOrientation(TextOrientation orientation)
    {
        var name = "";
        switch (orientation)
        {
            case TextOrientation.Horizontal:
            case TextOrientation.Upward:
                return null;
            case TextOrientation.Downward:
            case TextOrientation.VerticalFarEast:
                return name;
            case TextOrientation.HorizontalRotatedFarEast:
                return name;
            default:
                return name;
        }
    }
}
