/*
 * Converts between letters, numeric enum codes and text names for character codes, break states,
 * connector shape types and text alignment and orientation combinations. Each method is a single
 * switch or if chain that maps its input to a fixed result, and most names come from
 * BookmarkStart.b with a numeric argument that differs per method. The Parse methods turn text
 * back into enum values and fall back to a default when the text is null or unmatched. The ToName
 * methods go the other way and may return null or an empty string for inputs that have no name.
 * The methods are static and share no state, so they can be called in any order.
 */
using WelriTec;

internal partial class CharacterCodes
{
    /// <summary>
    /// Matching ignores case because the letter is upper-cased first, using the current culture.
    /// For example, 'q' and 'T' both yield 169, while any unlisted letter such as 'B' yields -1.
    /// </summary>
    internal static CharacterCode2 CodeFromChar(char letter)
    {
        switch (char.ToUpper(letter))
        {
            case 'A':
                return (CharacterCode2)163;
            case 'C':
            case 'S':
                return (CharacterCode2)1;
            case 'H':
            case 'L':
            case 'V':
                // H, L and V all map to code 0, the enum's zero value.
                return 0;
            case 'M':
                return (CharacterCode2)2;
            case 'Q':
            case 'T':
                return (CharacterCode2)169;
            case 'Z':
                return (CharacterCode2)3;
            default:
                return (CharacterCode2)(-1);
        }
    }

    /// <summary>
    /// Code -1, which CodeFromChar returns for unknown letters, shares a branch with 0. Codes 5
    /// through 160 and anything above 171 fall to the default and return an empty string rather
    /// than null.
    /// </summary>
    internal static string CodeToName(CharacterCode2 code)
    {
        switch (code)
        {
            case (CharacterCode2)(-1):
            case 0:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)1:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)2:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)3:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)4:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)161:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)162:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)163:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)164:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)165:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)166:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)167:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)168:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)169:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)170:
                return BookmarkStart.b("", 7);
            case (CharacterCode2)171:
                return BookmarkStart.b("", 7);
            default:
                return "";
        }
    }

    /// <summary>
    /// Only states 0 and 2 have names. State 1, state 3 and any other value return null, so callers
    /// must handle a null result.
    /// </summary>
    internal static string StateToName(BreakType2 state)
    {
        switch (state)
        {
            case 0:
                return BookmarkStart.b("", 3);
            case (BreakType2)2:
                return BookmarkStart.b("", 3);
            default:
                return null;
        }
    }

    /// <summary>
    /// Null text maps to state 3, the same value returned when no comparison matches, so the method
    /// never throws on odd input. The checks run top to bottom and the first equal string decides
    /// the result.
    /// </summary>
    internal static BreakType2 ParseState(string text)
    {
        if (text == null)
        {
            return (BreakType2)3;
        }

        // String == compares ordinally and is case-sensitive, so text that differs only in letter
        // case falls through to the final return of state 3.
        if (text == BookmarkStart.b("", 1))
        {
            return 0;
        }

        if (text == BookmarkStart.b("", 1))
        {
            return 0;
        }

        if (text == BookmarkStart.b("", 1))
        {
            return (BreakType2)1;
        }

        if (text == BookmarkStart.b("", 1))
        {
            return (BreakType2)2;
        }

        return (BreakType2)3;
    }

    /// <summary>
    /// Null and unrecognised text both yield StraightConnector1, and so do the first two
    /// comparisons. Only a match on the third or fourth comparison produces BentConnector3 or
    /// CurvedConnector3, and because the first match wins, those later checks are reached only when
    /// the earlier ones fail.
    /// </summary>
    internal static WelriTec.Fields.Shape.ShapeType ParseShapeType(string text)
    {
        if (text == null)
        {
            return WelriTec.Fields.Shape.ShapeType.StraightConnector1;
        }

        if (text == BookmarkStart.b("", 11))
        {
            return WelriTec.Fields.Shape.ShapeType.StraightConnector1;
        }

        if (text == BookmarkStart.b("", 11))
        {
            return WelriTec.Fields.Shape.ShapeType.StraightConnector1;
        }

        if (text == BookmarkStart.b("", 11))
        {
            return WelriTec.Fields.Shape.ShapeType.BentConnector3;
        }

        if (text == BookmarkStart.b("", 11))
        {
            return WelriTec.Fields.Shape.ShapeType.CurvedConnector3;
        }

        return WelriTec.Fields.Shape.ShapeType.StraightConnector1;
    }

    /// <summary>
    /// Every input gets a non-null string. The default branch gives a name even to shape types
    /// other than the three connectors.
    /// </summary>
    internal static string ShapeTypeToName(WelriTec.Fields.Shape.ShapeType shapeType)
    {
        switch (shapeType)
        {
            case WelriTec.Fields.Shape.ShapeType.StraightConnector1:
                return BookmarkStart.b("", 8);
            case WelriTec.Fields.Shape.ShapeType.BentConnector3:
                return BookmarkStart.b("", 8);
            case WelriTec.Fields.Shape.ShapeType.CurvedConnector3:
                return BookmarkStart.b("", 8);
            default:
                return BookmarkStart.b("", 8);
        }
    }

    /// <summary>
    /// The vertical alignment selects the branch, and within it the orientation and horizontal
    /// alignment select the name. When the orientation is not Upward, horizontal alignment is
    /// ignored. For example, Bottom with Horizontal orientation returns a name only if useDefault
    /// is true and otherwise returns null. Vertical values outside Top, Middle and Bottom always
    /// return null.
    /// </summary>
    internal static string AlignmentToName(WelriTec.Documents.VerticalAlignment verticalAlignment, WelriTec.Fields.Shape.TextOrientation orientation, WelriTec.Documents.HorizontalAlignment horizontalAlignment, bool useDefault)
    {
        bool upward = orientation == WelriTec.Fields.Shape.TextOrientation.Upward;
        switch (verticalAlignment)
        {
            case WelriTec.Documents.VerticalAlignment.Top:
                if (!upward)
                {
                    return BookmarkStart.b("", 16);
                }

                // The zero value of the horizontal alignment enum is tested before Center. The
                // final return in this branch covers every other horizontal value.
                if (horizontalAlignment == 0)
                {
                    return BookmarkStart.b("", 16);
                }

                if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
                {
                    return BookmarkStart.b("", 16);
                }

                return BookmarkStart.b("", 16);
            case WelriTec.Documents.VerticalAlignment.Middle:
                if (!upward)
                {
                    return BookmarkStart.b("", 16);
                }

                if (horizontalAlignment == 0)
                {
                    return BookmarkStart.b("", 16);
                }

                if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
                {
                    return BookmarkStart.b("", 16);
                }

                return BookmarkStart.b("", 16);
            case WelriTec.Documents.VerticalAlignment.Bottom:
                if (!upward)
                {
                    return useDefault ? BookmarkStart.b("", 16) : null;
                }

                // Unlike the Top and Middle branches, this branch does not test the zero value.
                // The zero value therefore reaches the final return together with any other
                // unlisted alignment.
                if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
                {
                    return BookmarkStart.b("", 16);
                }

                if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
                {
                    return BookmarkStart.b("", 16);
                }

                return BookmarkStart.b("", 16);
            default:
                return null;
        }
    }

    /// <summary>
    /// This method has the same structure as AlignmentToName, but the horizontal alignment selects
    /// the branch and the vertical alignment refines it. For example, Left with Upward and Bottom
    /// returns a specific name, while Left with Horizontal orientation depends on useDefault.
    /// </summary>
    internal static string TextLayoutToName(bool useDefault, WelriTec.Documents.HorizontalAlignment horizontalAlignment, WelriTec.Fields.Shape.TextOrientation orientation, WelriTec.Documents.VerticalAlignment verticalAlignment)
    {
        bool upward = orientation == WelriTec.Fields.Shape.TextOrientation.Upward;
        switch (horizontalAlignment)
        {
            case WelriTec.Documents.HorizontalAlignment.Left:
                if (upward)
                {
                    if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
                    {
                        return BookmarkStart.b("", 14);
                    }

                    if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Middle)
                    {
                        return BookmarkStart.b("", 14);
                    }
                }

                return useDefault ? BookmarkStart.b("", 14) : null;
            case WelriTec.Documents.HorizontalAlignment.Center:
                if (!upward)
                {
                    return BookmarkStart.b("", 14);
                }

                if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
                {
                    return BookmarkStart.b("", 14);
                }

                if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Middle)
                {
                    return BookmarkStart.b("", 14);
                }

                // Center with Upward orientation and a vertical value other than Bottom or Middle
                // has no name and returns null.
                return null;
            case WelriTec.Documents.HorizontalAlignment.Right:
                if (!upward)
                {
                    return BookmarkStart.b("", 14);
                }

                // Right with Upward orientation returns null for the vertical enum's zero value.
                // Middle and every other vertical value return a name.
                if (verticalAlignment == 0)
                {
                    return null;
                }

                if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Middle)
                {
                    return BookmarkStart.b("", 14);
                }

                return BookmarkStart.b("", 14);
            // Justify and Distribute share one name whatever the orientation or vertical
            // alignment.
            case WelriTec.Documents.HorizontalAlignment.Justify:
            case WelriTec.Documents.HorizontalAlignment.Distribute:
                return BookmarkStart.b("", 14);
            default:
                return null;
        }
    }

    /// <summary>
    /// Horizontal and Upward return null, so they produce no name. Every other value, including
    /// ones not listed here, returns a string from the default branch.
    /// </summary>
    internal static string TextOrientationToName(WelriTec.Fields.Shape.TextOrientation orientation)
    {
        switch (orientation)
        {
            case WelriTec.Fields.Shape.TextOrientation.Horizontal:
            case WelriTec.Fields.Shape.TextOrientation.Upward:
                return null;
            case WelriTec.Fields.Shape.TextOrientation.Downward:
                return BookmarkStart.b("", 6);
            case WelriTec.Fields.Shape.TextOrientation.HorizontalRotatedFarEast:
                return BookmarkStart.b("", 6);
            case WelriTec.Fields.Shape.TextOrientation.VerticalFarEast:
                return BookmarkStart.b("", 6);
            default:
                return BookmarkStart.b("", 6);
        }
    }
}
