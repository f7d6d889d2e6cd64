/*
 * Applies one named shape attribute, given as text, to the reader's current shape, and parses the
 * point and segment lists that some of those attributes carry. ApplyAttribute converts the value
 * to int, short, long, uint, double, bool or an enum member, then stores it either as a numbered
 * property through SetProperty or through a dedicated setter. Several cases subtract a value
 * already on the shape, so left and top values must be applied before the matching right and
 * bottom values. Vertex and wrap-polygon text goes through ParsePoints and segment text through
 * ParseEntries. Nothing here catches parse or cast failures, so they reach the caller.
 */
using System;
using WelriTec.Fields.Shape;

internal partial class RtfDocumentReader : IDisposable
{
    #region Methods

    // Applies a shape property given by name and value to the current shape
    private void ApplyAttribute(string strAttributeName, string strAttributeValue)
    {
        // The switch has no default, so an unrecognised attribute name leaves the shape unchanged
        // and raises no error.
        switch (strAttributeName)
        {
            // Numeric cases use int.Parse with the current culture, so non-numeric text throws
            // FormatException and values outside the Int32 range throw OverflowException.
            case HTMLTags.TextLeft:
                currentShape.SetProperty(129, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextTop:
                currentShape.SetProperty(130, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextRight:
                currentShape.SetProperty(131, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextBottom:
                currentShape.SetProperty(132, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Flag248:
                // A flag is true for any value other than FALSE_VALUE, compared as an exact,
                // case-sensitive ordinal match, so differently cased text also counts as true.
                currentShape.SetProperty(248, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Flag381:
                currentShape.SetProperty(381, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Flag954:
                currentShape.SetProperty(954, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Flag1343:
                currentShape.SetProperty(1343, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.FillOpacity:
                currentShape.SetProperty(386, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Flag240:
                currentShape.SetProperty(240, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.TextFont:
                // The font value is stored as the raw string, untrimmed and unvalidated.
                currentShape.SetProperty(197, strAttributeValue);
                break;
            case HTMLTags.TextSize:
                currentShape.SetProperty(195, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextUnicode:
                currentShape.SetProperty(192, strAttributeValue);
                break;
            case HTMLTags.HorizontalAlignment:
                ((ShapeCore)currentShape).SetHorizontalAlignment((HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), strAttributeValue));
                break;
            case HTMLTags.HorizontalRelative:
                ((ShapeCore)currentShape).SetHorizontalOrigin((RelativeHorizontalPosition)Enum.Parse(typeof(RelativeHorizontalPosition), strAttributeValue));
                break;
            case HTMLTags.VerticalAlignment:
                ((ShapeCore)currentShape).SetVerticalAlignment((VerticalAlignment)Enum.Parse(typeof(VerticalAlignment), strAttributeValue));
                break;
            case HTMLTags.VerticalRelative:
                ((ShapeCore)currentShape).SetVerticalOrigin((RelativeVerticalPosition)Enum.Parse(typeof(RelativeVerticalPosition), strAttributeValue));
                break;
            case HTMLTags.TextLeftAlt:
                // The Alt cases for text insets write the same property numbers as their plain
                // counterparts, so whichever of the pair arrives last wins.
                currentShape.SetProperty(129, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextTopAlt:
                currentShape.SetProperty(130, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextRightAlt:
                currentShape.SetProperty(131, int.Parse(strAttributeValue));
                break;
            case HTMLTags.TextBottomAlt:
                currentShape.SetProperty(132, int.Parse(strAttributeValue));
                break;
            case HTMLTags.ShapeIndex:
                ((ShapeCore)currentShape).SetShapeIndex(int.Parse(strAttributeValue));
                break;
            case HTMLTags.AnchorIndex:
                currentShape.SetAnchorIndex(int.Parse(strAttributeValue));
                break;
            case HTMLTags.CoordRight:
                // The stored value is a width, not an edge: with coord left 100 and a right value
                // of 600, property 4127 becomes 500. If the coord left has not been applied yet,
                // the difference uses whatever GetCoordLeft currently returns.
                currentShape.SetProperty(4127, int.Parse(strAttributeValue) - currentShape.GetCoordLeft());
                break;
            case HTMLTags.CoordBottom:
                // Same rule vertically: the bottom value minus the current coord top, for example
                // 800 - 200 = 600.
                currentShape.SetProperty(4128, int.Parse(strAttributeValue) - currentShape.GetCoordTop());
                break;
            case HTMLTags.Vertices:
                // Vertex text is turned into an array of points; a count larger than the listed
                // items throws FormatException.
                currentShape.SetProperty(325, ParsePoints(strAttributeValue));
                break;
            case HTMLTags.SegmentInfo:
                currentShape.SetProperty(326, ParseEntries(strAttributeValue));
                break;
            case HTMLTags.Flag507:
                currentShape.SetProperty(507, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Adjust1:
                currentShape.SetProperty(327, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust2:
                currentShape.SetProperty(328, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust3:
                currentShape.SetProperty(329, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust4:
                currentShape.SetProperty(330, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust5:
                currentShape.SetProperty(331, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust6:
                currentShape.SetProperty(332, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust7:
                currentShape.SetProperty(333, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust8:
                currentShape.SetProperty(334, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust9:
                currentShape.SetProperty(335, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Adjust10:
                currentShape.SetProperty(336, int.Parse(strAttributeValue));
                break;
            case HTMLTags.LineStartArrow:
                // The arrow, connector and connection-site cases store the boxed enum value
                // itself, not an int.
                currentShape.SetProperty(464, Enum.Parse(typeof(ArrowType), strAttributeValue));
                break;
            case HTMLTags.LineEndArrow:
                currentShape.SetProperty(465, Enum.Parse(typeof(ArrowType), strAttributeValue));
                break;
            case HTMLTags.ConnectorStyle:
                currentShape.SetProperty(771, Enum.Parse(typeof(ConnectorType), strAttributeValue));
                break;
            case HTMLTags.ConnectionSiteType:
                currentShape.SetProperty(344, Enum.Parse(typeof(ConnectionSiteType), strAttributeValue));
                break;
            case HTMLTags.LineStartArrowWidth:
                // short.Parse throws OverflowException for values outside -32768 to 32767.
                currentShape.SetProperty(466, short.Parse(strAttributeValue));
                break;
            case HTMLTags.LineStartArrowLength:
                currentShape.SetProperty(467, short.Parse(strAttributeValue));
                break;
            case HTMLTags.LineEndArrowWidth:
                currentShape.SetProperty(468, short.Parse(strAttributeValue));
                break;
            case HTMLTags.LineEndArrowLength:
                currentShape.SetProperty(469, short.Parse(strAttributeValue));
                break;
            case HTMLTags.LineWidth:
                currentShape.SetProperty(459, int.Parse(strAttributeValue));
                break;
            case HTMLTags.ShapeIndexAlt:
                ((ShapeCore)currentShape).SetShapeIndex(int.Parse(strAttributeValue));
                break;
            case HTMLTags.AnchorIndexAlt:
                currentShape.SetAnchorIndex(int.Parse(strAttributeValue));
                break;
            case HTMLTags.CoordRightAlt:
                // Besides storing the coord width, this Alt form derives a coordinate scale from
                // the shape's width.
                currentShape.SetProperty(4127, int.Parse(strAttributeValue) - currentShape.GetCoordLeft());
                // The zero check prevents dividing by a zero width.
                if (currentShape.GetWidthValue() != 0d)
                {
                    // With a coord extent of 21600 and a width of 108, the scale is 21600 / 2160 =
                    // 10. Math.Round rounds midpoints to even by default, so 2.5 gives 2.
                    int scale = (int)Math.Round(currentShape.GetCoordExtent() / (currentShape.GetWidthValue() * 20d));
                    // Any result below 1, such as a rounded 0, is replaced by 1, so the scale
                    // stays positive.
                    currentShape.SetCoordScale(scale > 0 ? scale : 1);
                }
                break;
            case HTMLTags.CoordBottomAlt:
                currentShape.SetProperty(4128, int.Parse(strAttributeValue) - currentShape.GetCoordTop());
                break;
            case HTMLTags.Left:
                // The raw position is divided by units per point. With 20 units per point, 1440
                // gives 72.
                currentShape.SetLeftPosition(int.Parse(strAttributeValue) / unitConverter.GetUnitsPerPoint());
                break;
            case HTMLTags.Top:
                ((ShapeCore)currentShape).SetTopPosition(int.Parse(strAttributeValue) / unitConverter.GetUnitsPerPoint());
                break;
            case HTMLTags.Right:
                ((ShapeCore)currentShape).SetWidthValue(int.Parse(strAttributeValue) / unitConverter.GetUnitsPerPoint() - currentShape.GetLeftPosition());
                break;
            case HTMLTags.Bottom:
                ((ShapeCore)currentShape).SetHeightValue(int.Parse(strAttributeValue) / unitConverter.GetUnitsPerPoint() - currentShape.GetTopPosition());
                break;
            case HTMLTags.TextAnchor:
                currentShape.SetProperty(135, Enum.Parse(typeof(TextBoxAnchor), strAttributeValue));
                break;
            case HTMLTags.ZOrder:
                ((ShapeObject2)currentShape).SetZOrder(int.Parse(strAttributeValue));
                break;
            case HTMLTags.RelativeIndex:
                ((ShapeObject2)currentShape).SetRelativeIndex(int.Parse(strAttributeValue));
                break;
            case HTMLTags.BlackWhiteMode:
                ((ShapeObject2)currentShape).SetBlackWhiteMode((BWMode)Enum.Parse(typeof(BWMode), strAttributeValue));
                break;
            case HTMLTags.BlackWhiteModeSelected:
                ((ShapeObject2)currentShape).SetBlackWhiteModeSelected((BWMode)Enum.Parse(typeof(BWMode), strAttributeValue));
                break;
            case HTMLTags.BlackAndWhiteSetting:
                ((ShapeObject2)currentShape).SetBlackAndWhiteSetting((BWMode)Enum.Parse(typeof(BWMode), strAttributeValue));
                break;
            case HTMLTags.Value644:
                currentShape.SetProperty(644, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Value645:
                currentShape.SetProperty(645, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Filled:
                currentShape.SetIsFilled(strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Value720:
                currentShape.SetProperty(720, int.Parse(strAttributeValue));
                break;
            case HTMLTags.FillType:
                currentShape.GetFillFormat().SetFillType((FillType)Enum.Parse(typeof(FillType), strAttributeValue));
                break;
            case HTMLTags.FillColor:
                ((ShapeObject2)currentShape).SetFillColor(ColorConverter2.FromUInt(uint.Parse(strAttributeValue)));
                break;
            case HTMLTags.FillFormatColor:
                currentShape.GetFillFormat().SetColor(ColorConverter2.FromUInt(uint.Parse(strAttributeValue)));
                break;
            case HTMLTags.FillFormatOpacity:
                // The value is a fraction of 65536, so 32768 gives 0.5 and 65536 gives 1.0.
                // double.Parse follows the current culture's decimal separator.
                currentShape.GetFillFormat().SetOpacity(double.Parse(strAttributeValue) / 65536d);
                break;
            case HTMLTags.FillFormatShadeType:
                currentShape.GetFillFormat().SetShadeType(int.Parse(strAttributeValue));
                break;
            case HTMLTags.Stroked:
                currentShape.SetIsStroked(strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Flag442:
                currentShape.SetProperty(442, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Flag503:
                currentShape.SetProperty(503, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.LineColor:
                currentShape.SetProperty(448, ColorConverter2.FromUInt(uint.Parse(strAttributeValue)));
                break;
            case HTMLTags.Flag508:
                currentShape.SetProperty(508, strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.ShapeId:
                ((ShapeCore)currentShape).SetShapeId(long.Parse(strAttributeValue));
                break;
            case HTMLTags.BehindDocument:
                currentShape.SetIsBehindDocument(strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.LayoutInCell:
                currentShape.SetIsLayoutInCell(strAttributeValue != FALSE_VALUE);
                break;
            case HTMLTags.Value4155:
                currentShape.SetProperty(4155, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Flag824:
            case HTMLTags.Flag824Alt:
                // These flags are numeric: "0" gives false and any other integer, such as "5",
                // gives true, while non-numeric text throws instead of counting as true.
                currentShape.SetProperty(824, int.Parse(strAttributeValue) != 0);
                break;
            case HTMLTags.Flag825:
            case HTMLTags.Flag825Alt:
                currentShape.SetProperty(825, int.Parse(strAttributeValue) != 0);
                break;
            case HTMLTags.Flag945:
                currentShape.SetProperty(945, int.Parse(strAttributeValue) != 0);
                break;
            case HTMLTags.Rotation:
            case HTMLTags.RotationAlt:
                currentShape.SetProperty(4, int.Parse(strAttributeValue));
                break;
            case HTMLTags.Name:
                currentShape.SetProperty(896, strAttributeValue);
                break;
            case HTMLTags.WrapPolygon:
                // The wrap polygon uses the same point-list format and parser as the vertices.
                currentShape.SetProperty(899, ParsePoints(strAttributeValue));
                break;
        }
    }

    #endregion

    #region Method

    /// <summary>
    /// Reads a semicolon-separated list in which the first field is not read, the second field is
    /// the item count, and each later field holds one x,y pair.
    /// </summary>
    private PathSegment[] ParsePoints(string i_return)
    {
        // The value is trimmed before splitting, so surrounding whitespace does not become part of
        // the first or last field.
        string[] v_list = i_return.Trim().Split(';');
        // Input with no semicolon yields a single field, so reading the count here throws
        // IndexOutOfRangeException.
        int v_Length = int.Parse(v_list[1]);
        // The count may not exceed the number of fields after the first two. For "a;2;p;q" that is
        // 4 - 2 = 2, so 2 passes and 3 throws. Extra fields beyond the count are ignored.
        if (v_Length < 0 || v_Length > v_list.Length - 2)
        {
            throw new FormatException();
        }
        PathSegment[] v_para = new PathSegment[v_Length];
        // The loop runs over fields 2 to count + 1, so the array is filled from index 0.
        for (int i = 2; i < 2 + v_Length; i++)
        {
            // The two parenthesis markers are removed before splitting on commas, so an item that
            // reads "100,200" after removal yields x 100 and y 200.
            string[] v_tabstop = v_list[i].Replace(HTMLTags.LeftParenthesis, string.Empty).Replace(HTMLTags.RightParenthesis, string.Empty).Split(',');
            // An item without a comma has no second part and throws IndexOutOfRangeException. Only
            // the first two parts are read.
            v_para[i - 2] = new PathSegment(int.Parse(v_tabstop[0]), int.Parse(v_tabstop[1]));
        }
        // A count of 0 returns an empty array rather than null.
        return v_para;
    }

    /// <summary>
    /// Uses the same layout as ParsePoints, but each item after the count is a single number that
    /// is mapped to a path command.
    /// </summary>
    private PathCommand[] ParseEntries(string i_return)
    {
        string[] v_list = i_return.Trim().Split(';');
        // Unlike ParsePoints, the count and the items are read through NumberParser.Convert
        // instead of int.Parse.
        int v_Length = NumberParser.Convert(v_list[1]);
        // Applies the same bound as ParsePoints: a negative count, or one larger than the fields
        // after the first two, throws FormatException.
        if (v_Length < 0 || v_Length > v_list.Length - 2)
        {
            throw new FormatException();
        }
        PathCommand[] v_para = new PathCommand[v_Length];
        for (int i = 0; i < v_Length; i++)
        {
            // The zero-based index is offset by 2 so that the first item read is the field right
            // after the count.
            int v_commandValue = NumberParser.Convert(v_list[2 + i]);
            // PathCommandTable.FromValue turns each number into the stored command, in the order
            // the items appear.
            v_para[i] = PathCommandTable.FromValue(v_commandValue);
        }
        return v_para;
    }

    #endregion
}
