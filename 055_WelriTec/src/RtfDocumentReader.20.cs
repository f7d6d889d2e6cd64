/*
 * Turns shape property name/value text pairs into settings on the reader's current shape, and
 * parses semicolon-separated array values into vertex and connection-site arrays. ApplyAttribute
 * switches on the property name. Most cases parse the value text and store it through
 * SetShapeAttribute under a numeric key, others assign typed shape properties, and a few keep the
 * parsed value in reader fields (ratioX, ratioY, offsetX, offsetY) instead of on the shape. It
 * relies on the shape field already holding the shape being built and on frameOffset for position
 * scaling. ParseVertices and ParseConnectionSites read the same layout, with the item count in
 * element 1 and the items from element 2 on.
 */
using System;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Documents;
using WelriTec.Collections;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// 属性应用在ShapeBase的形状属性
    /// </summary>
    void ApplyAttribute(string A_0, string A_1)//property name property value
    {
        // A property name that matches no case is ignored. Boolean cases treat only the exact
        // FalseValue text as false, so any other text, including an empty string, gives true.
        // Numeric cases throw FormatException or OverflowException on bad text, and the exception
        // leaves this method uncaught.
        switch (A_0)
        {
            case "34":
                shape.SetShapeAttribute(248, (A_1 == FalseValue ? false : true));
                break;
            case "35":
                shape.SetShapeAttribute(381, (A_1 == FalseValue ? false : true));
                break;
            case "s_layoutInCell":
                shape.SetShapeAttribute(954, (A_1 == FalseValue ? false : true));
                break;
            case "29":
                shape.SetShapeAttribute(1343, (A_1 == FalseValue ? false : true));
                break;
            case "17":
                shape.SetShapeAttribute(240, (A_1 == FalseValue ? false : true));
                break;
            case "s_fLayoutInCell":
                shape.SetShapeAttribute(507, (A_1 == FalseValue ? false : true));
                break;
            //三维
            case "suppressExtrusion":
                shape.ExtrusionOn = (A_1 == FalseValue ? false : true);
                break;
            //填充
            case "9":
                shape.Filled = (A_1 == FalseValue ? false : true);
                break;
            case "s_fPreferRelativeSize":
                shape.SetShapeAttribute(442, (A_1 == FalseValue ? false : true));
                break;
            case "s_pseudoInline":
                shape.SetShapeAttribute(503, (A_1 == FalseValue ? false : true));
                break;
            case "s_pctHoriz":
                shape.SetShapeAttribute(508, (A_1 == FalseValue ? false : true));
                break;
            //z坐标
            case "zIndex":
                // The sign of the z-order depends on the wrap type already set, so wrap type must
                // be applied before zIndex. For example, "5" gives ZOrder -5 for a Behind shape
                // and 5 otherwise. Setting WrapType later does not revisit the sign.
                if (shape.WrapType == TextWrappingStyle.Behind)
                {
                    shape.ZOrder = -long.Parse(A_1);
                }
                else
                {
                    shape.ZOrder = long.Parse(A_1);
                }
                break;
            //允许对象出现在表中的单元格
            case "ᐃᐓᐋᐋ":
                shape.AllowInCell = (A_1 == FalseValue ? false : true);
                break;
            //允许大众重叠
            case "36":
                shape.AllowOverlap = (A_1 == FalseValue ? false : true);
                break;
            case "s_fPageRange":
            case "fShadowObscured":
                // These cases parse the value as an integer rather than comparing with FalseValue:
                // "0" gives false, any other number gives true, and non-numeric text throws.
                shape.SetShapeAttribute(824, (int.Parse(A_1) == 0 ? false : true));
                break;
            case "s_pageRange":
            case "shadowOpacity":
                shape.SetShapeAttribute(825, (int.Parse(A_1) == 0 ? false : true));
                break;
            case "s_dyHeight":
                shape.SetShapeAttribute(945, (int.Parse(A_1) == 0 ? false : true));
                break;
            case "s_wzEdit":
                shape.SetShapeAttribute(896, A_1);
                break;
            case "s_lidRegistryRelationship":
                // The value is parsed with ParseVertices, so it must follow the count-then-"x,y"
                // layout described there.
                shape.SetShapeAttribute(899, ParseVertices(A_1));
                break;
            case "relationTable":
            case "rotation":
                // Both property names write the same attribute key.
                shape.SetShapeAttribute(4, int.Parse(A_1));
                break;
            case "a":
                // Cases "a" to "d" write the same keys 129 to 132 as dxTextLeft to dyTextBottom
                // below, so whichever pair arrives later overwrites the earlier value.
                shape.SetShapeAttribute(129, int.Parse(A_1));
                break;
            case "b":
                shape.SetShapeAttribute(130, int.Parse(A_1));
                break;
            case "c":
                shape.SetShapeAttribute(131, int.Parse(A_1));
                break;
            case "d":
                shape.SetShapeAttribute(132, int.Parse(A_1));
                break;
            //水平绝对定位
            case "4":
                // Enum.Parse accepts a member name or numeric text and is case-sensitive. An
                // unknown name throws ArgumentException, while numeric text is accepted even if no
                // member has that value.
                shape.HorizontalAlignment = (ShapeHorizontalAlignment)Enum.Parse(typeof(ShapeHorizontalAlignment), A_1);
                break;
            //水平定位基于
            case "5":
                shape.RelativeHorizontalPosition = (RelativeHorizontalPosition)Enum.Parse(typeof(RelativeHorizontalPosition), A_1);
                break;
            //垂直绝对定位
            case "6":
                shape.VerticalAlignment = (ShapeVerticalAlignment)Enum.Parse(typeof(ShapeVerticalAlignment), A_1);
                break;
            //垂直定位基于
            case "7":
                shape.RelativeVerticalPosition = (RelativeVerticalPosition)Enum.Parse(typeof(RelativeVerticalPosition), A_1);
                break;
            case "dxTextLeft":
                shape.SetShapeAttribute(129, int.Parse(A_1));
                break;
            case "dyTextTop":
                shape.SetShapeAttribute(130, int.Parse(A_1));
                break;
            case "dxTextRight":
                shape.SetShapeAttribute(131, int.Parse(A_1));
                break;
            case "dyTextBottom":
                shape.SetShapeAttribute(132, int.Parse(A_1));
                break;
            case "pib":
                // Unlike the neighbouring pib cases, this value is read as a list of
                // connection-site indices.
                shape.SetShapeAttribute(326, ParseConnectionSites(A_1));
                break;
            case "pibName":
                shape.SetShapeAttribute(325, ParseVertices(A_1));
                break;
            case "pibPageTop":
                shape.SetShapeAttribute(327, int.Parse(A_1));
                break;
            case "pibPageBottom":
                shape.SetShapeAttribute(328, int.Parse(A_1));
                break;
            case "pibPageLeft":
                shape.SetShapeAttribute(329, int.Parse(A_1));
                break;
            case "pibPageRight":
                shape.SetShapeAttribute(330, int.Parse(A_1));
                break;
            case "pibColumnTop":
                shape.SetShapeAttribute(331, int.Parse(A_1));
                break;
            case "pibColumnBottom":
                shape.SetShapeAttribute(332, int.Parse(A_1));
                break;
            case "pibColumnLeft":
                shape.SetShapeAttribute(333, int.Parse(A_1));
                break;
            case "pibColumnRight":
                shape.SetShapeAttribute(334, int.Parse(A_1));
                break;
            case "14":
                shape.SetShapeAttribute(335, int.Parse(A_1));
                break;
            case "15":
                shape.SetShapeAttribute(336, int.Parse(A_1));
                break;
            case "16":
                ((ShapeBase)shape).CoordOriginX = int.Parse(A_1);
                break;
            //起始点样式连接
            case "StartArrow":
                // The parsed enum is stored boxed as an object under the attribute key, not cast
                // to ArrowType first.
                shape.SetShapeAttribute(464, Enum.Parse(typeof(ArrowType), A_1));
                break;
            //终点样式连接
            case "EndArrow":
                shape.SetShapeAttribute(465, Enum.Parse(typeof(ArrowType), A_1));
                break;
            case "18":
                shape.SetShapeAttribute(771, Enum.Parse(typeof(ConnectorType), A_1));
                break;
            case "connectstyle":
                shape.SetShapeAttribute(344, Enum.Parse(typeof(ConnectionSiteType), A_1));
                break;
            case "19":
                shape.SetShapeAttribute(466, short.Parse(A_1));
                break;
            case "20":
                shape.SetShapeAttribute(467, short.Parse(A_1));
                break;
            case "21":
                shape.SetShapeAttribute(468, short.Parse(A_1));
                break;
            case "22":
                shape.SetShapeAttribute(469, short.Parse(A_1));
                break;
            case "wrapPolygonVertices":
                shape.SetShapeAttribute(459, int.Parse(A_1));
                break;
            case "indentXPolygon":
                ((ShapeBase)shape).CoordOriginX = int.Parse(A_1);
                break;
            case "indentYPolygon":
                // CoordOriginY is also set by case "16777477". Any of these origin cases must come
                // before CoordHeight or CoordWidth to affect them.
                shape.CoordOriginY = int.Parse(A_1);
                break;
            //宽度
            case "CoordWidth":
                // The stored width is the value minus the current X origin. For example,
                // CoordWidth 21600 with origin 600 stores 21000, and with no origin set yet it
                // stores the full value.
                shape.SetShapeAttribute(4127, int.Parse(A_1) - shape.CoordOriginX);
                break;
            //高度
            case "CoordHeight":
                // Height is derived the same way from CoordOriginY, e.g. 21600 with origin 100
                // stores 21500.
                shape.SetShapeAttribute(4128, int.Parse(A_1) - shape.CoordOriginY);
                break;
            case "LeftBearing":
                // The parsed value is scaled by dividing it by frameOffset.NumLevel before it
                // becomes the shape position.
                shape.Left = int.Parse(A_1) / frameOffset.NumLevel;
                break;
            case "TopBearing":
                shape.Top = int.Parse(A_1) / frameOffset.NumLevel;
                break;
            //比例X坐标
            case "ScaleX":
                // The scale ratios are only kept on the reader here and are not applied to the
                // shape in this method. double.Parse follows the current culture's decimal
                // separator.
                ratioX = double.Parse(A_1);
                break;
            //比例Y坐标
            case "ScaleY":
                ratioY = double.Parse(A_1);
                break;
            case "txid":
                shape.SetShapeAttribute(135, Enum.Parse(typeof(TextBoxAnchor), A_1));
                break;
            case "ScaleXNumerator":
                // The numerator and denominator are stored as raw integers with no division done
                // here.
                shape.LimoX = int.Parse(A_1);
                break;
            case "ScaleYDenominator":
                shape.LimoY = int.Parse(A_1);
                break;
            case "bwMode":
                shape.BWMode = (BWMode)Enum.Parse(typeof(BWMode), A_1);
                break;
            case "bwNormal":
                shape.BWNormal = (BWMode)Enum.Parse(typeof(BWMode), A_1);
                break;
            case "bwPure":
                shape.BWPure = (BWMode)Enum.Parse(typeof(BWMode), A_1);
                break;
            case "sxLimit":
                shape.SetShapeAttribute(644, int.Parse(A_1));
                break;
            case "sy":
                shape.SetShapeAttribute(645, int.Parse(A_1));
                break;
            case "fFlipHNew":
                shape.SetShapeAttribute(720, int.Parse(A_1));
                break;
            case "fFlipVNew":
                shape.SetShapeAttribute(386, int.Parse(A_1));
                break;
            case "fillShadeType":
                // Fill cases go through the shape's Fill object rather than SetShapeAttribute.
                shape.Fill.SetFillType((FillType)Enum.Parse(typeof(FillType), A_1));
                break;
            //填充颜色
            case "fillColor":
                // Colors arrive as unsigned integers, so a negative number throws
                // OverflowException before ColorConverter runs.
                shape.FillColor = ColorConverter.ToColor(uint.Parse(A_1));
                break;
            case "fillBackColor":
                shape.Fill.SetBackColor(ColorConverter.ToColor(uint.Parse(A_1)));
                break;
            case "opacity2":
                // Opacity is fixed-point with 65536 meaning fully opaque. For example, 32768
                // becomes 0.5 and 65536 becomes 1.0.
                shape.Fill.SetOpacity((double)((double.Parse(A_1)) / 65536d));
                break;
            case "fillAngle":
                shape.Fill.SetAngle(int.Parse(A_1));
                break;
            case "16777477":
                shape.CoordOriginY = int.Parse(A_1);
                break;
            case "lineWidth":
                shape.SetShapeAttribute(195, int.Parse(A_1));
                break;
            //一套线的颜色
            case "lineColor":
                shape.SetShapeAttribute(448, ColorConverter.ToColor(uint.Parse(A_1)));
                break;
            case "shadowStyle":
                // Shadow style and type are stored as the raw text without parsing.
                shape.SetShapeAttribute(192, A_1);
                break;
            case "shadowType":
                shape.SetShapeAttribute(197, A_1);
                break;
            case "fShadow":
                shape.SetShapeAttribute(4155, int.Parse(A_1));
                break;
            case "dxShadow":
                // The shadow offsets are kept in reader fields rather than on the shape.
                offsetX = int.Parse(A_1);
                break;
            case "dyShadow":
                offsetY = int.Parse(A_1);
                break;
        }

    }

    /// <summary>
    /// Reads text shaped like "h;count;x1,y1;x2,y2;…", where element 0 is ignored. The count is
    /// clamped between zero and the number of items actually present. For example,
    /// "8;3;0,0;10,0;10,10" yields three vertices, and a declared count of 5 with three items still
    /// yields three. Text with no semicolon throws IndexOutOfRangeException when element 1 is read.
    /// </summary>
    Vertex[] ParseVertices(string A_0)
    {
        string[] coords = A_0.Trim().Split(';');
        int count = Math.Max(0, Math.Min(int.Parse(coords[1]), coords.Length - 2));
        Vertex[] vertices = new Vertex[count];
        // The loop stops at whichever comes first, the clamped count or the end of the array, so
        // each slot from 0 to count-1 is filled once.
        for (int i = 2; i < coords.Length && i - 2 < count; i++)
        {
            string item = coords[i].Replace(";", string.Empty).Replace("“”", string.Empty);
            string[] value = item.Split(',');
            // Each item must be "x,y" with integer parts. An item without a comma throws
            // IndexOutOfRangeException, and a non-integer part throws FormatException.
            vertices[i - 2] = new Vertex((int.Parse(value[0])), (int.Parse(value[1])));
        }
        return vertices;
    }

    /// <summary>
    /// Uses the same header layout as ParseVertices, but each item is a single integer index that
    /// ConnectionSiteConverter.FromIndex maps to a connection site.
    /// </summary>
    ConnectionSite[] ParseConnectionSites(string A_0)
    {
        string[] coords = A_0.Trim().Split(';');
        // Clamping to coords.Length - 2 keeps every later read of coords[2 + i] inside the array.
        // For example, "0;4;1;2" declares four items but yields two.
        int number = Math.Max(0, Math.Min(NumberParser.Parse(coords[1]), coords.Length - 2));
        ConnectionSite[] f = new ConnectionSite[number];
        for (int i = 0; i < number; i++)
        {
            int index = NumberParser.Parse(coords[2 + i]);
            f[i] = ConnectionSiteConverter.FromIndex(index);
        }
        return f;
    }
}
