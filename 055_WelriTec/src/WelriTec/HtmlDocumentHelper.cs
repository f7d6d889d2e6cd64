/*
 * Builds the style text for pictures, shapes and borders in the HTML output. Small switch methods
 * map text-wrapping, wrapping-side and border-style enum values to strings. The two AddBorder
 * overloads send each border side that is not None to a style writer held in nzz.
 * AddPictureParameter and AddShapeParameter put together one position-and-size string from an
 * object's wrapping, coordinates, origins, alignments and stacking order. Every literal piece
 * comes from a ColumnCollection.b call, using a key chosen once per method.
 */
using System;
using System.Text;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Collections;
namespace WelriTec
{
    partial class HtmlDocumentHelper : IDisposable
    {
        /// <summary>
        /// add text wrapping style to css style
        /// </summary>
        private string AddTextWrappingStyleToCssStyle(TextWrappingStyle textWrappingStyle)
        {
            int key = 5;
            // Tight and Through share one branch. Inline, InFrontOfText and any value not listed
            // fall to default, so a new TextWrappingStyle member needs its own case to get a
            // separate result.
            switch (textWrappingStyle)
            {
                case TextWrappingStyle.TopAndBottom:
                    return ColumnCollection.b("", key);
                case TextWrappingStyle.Square:
                    return ColumnCollection.b("", key);
                case TextWrappingStyle.Tight:
                case TextWrappingStyle.Through:
                    return ColumnCollection.b("", key);
                case TextWrappingStyle.Inline:
                case TextWrappingStyle.InFrontOfText:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// add text wrapping type to css style
        /// </summary>
        private string AddTextWrappingTypeToCssStyle(TextWrappingType textWrappingType)
        {
            int key = 5;
            // Largest and Both share the default branch with any unlisted value; only Right and
            // Left have cases of their own.
            switch (textWrappingType)
            {
                case TextWrappingType.Right:
                    return ColumnCollection.b("", key);
                case TextWrappingType.Left:
                    return ColumnCollection.b("", key);
                case TextWrappingType.Largest:
                case TextWrappingType.Both:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// add the side of the text wrapping to css style
        /// </summary>
        private string AddTextWrappingSideToCssStyle(TextWrappingType textWrappingType)
        {
            int key = 10;
            // Unlike AddTextWrappingTypeToCssStyle, Largest has its own branch here and the key is
            // 10 rather than 5. Only Both and unlisted values reach default.
            switch (textWrappingType)
            {
                case TextWrappingType.Right:
                    return ColumnCollection.b("", key);
                case TextWrappingType.Left:
                    return ColumnCollection.b("", key);
                case TextWrappingType.Largest:
                    return ColumnCollection.b("", key);
                case TextWrappingType.Both:
                default:
                    return ColumnCollection.b("", key);
            }
        }

        /// <summary>
        /// Adds the borders that are set.
        /// </summary>
        /// <param name="borders">The borders.</param>
        private void AddBorder(Borders borders)
        {
            int key = 9;
            // Sides are checked in the order Top, Bottom, Right, Left, and a side whose BorderType
            // is None writes nothing. A Borders object with all four sides None therefore adds no
            // style entry at all.
            if (borders.Top.BorderType != BorderStyle.None)
            {
                AddBorder(borders.Top, ColumnCollection.b("", key));
            }
            if (borders.Bottom.BorderType != BorderStyle.None)
            {
                AddBorder(borders.Bottom, ColumnCollection.b("", key));
            }
            if (borders.Right.BorderType != BorderStyle.None)
            {
                AddBorder(borders.Right, ColumnCollection.b("", key));
            }
            if (borders.Left.BorderType != BorderStyle.None)
            {
                AddBorder(borders.Left, ColumnCollection.b("", key));
            }
        }
        /// <summary>
        /// Add border to csstype
        /// </summary>
        private void AddBorder(Border border, string cssStyle)
        {
            int duffic = 14;
            // The attributes below are added between this AddStyle call and AddStyleEnd. A new
            // attribute must be added before AddStyleEnd to land in this border's entry.
            nzz.AddStyle(cssStyle, odc[ColumnCollection.b("", duffic)]);
            // isShadow is passed as false, so the shadow-dependent branches of AddBorderType are
            // never taken from here, even when border.Shadow is set.
            nzz.AddStyleAttribute(ColumnCollection.b("", duffic), AddBorderType(border.BorderType, false));
            float attr = border.LineWidth;
            // float.ToString uses the current culture, so a LineWidth of 0.5 is written as 0,5
            // where the decimal separator is a comma.
            nzz.AddStyleAttribute(ColumnCollection.b("", duffic), attr.ToString());
            if (border.Shadow)
            {
                // This attribute is written only when Shadow is true, so buffn.ToString() here
                // always yields True. A false Shadow adds no attribute.
                bool buffn = border.Shadow;
                nzz.AddStyleAttribute(ColumnCollection.b("", duffic), buffn.ToString());
            }
            nzz.AddStyleEnd();
        }
        private string AddBorderType(BorderStyle clearBordersStyle, bool isShadow)
        {
            int duffic = 18;
            // Four gap styles (ThickThinSmallGap, ThinThickMediumGap, ThickThinMediumGap,
            // ThinThickThinMediumGap) choose between two returns on isShadow. Single and Hairline
            // share a branch, and None or any unlisted value reaches default.
            switch (clearBordersStyle)
            {
                case BorderStyle.Single:
                case BorderStyle.Hairline:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Thick:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Double:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Dot:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DashLargeGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DotDash:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DotDotDash:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Triple:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickSmallGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThickThinSmallGap:
                    if (isShadow)
                    {
                        return ColumnCollection.b("", duffic);
                    }
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickThinSmallGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickMediumGap:
                    if (isShadow)
                    {
                        return ColumnCollection.b("", duffic);
                    }
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThickThinMediumGap:
                    if (isShadow)
                    {
                        return ColumnCollection.b("", duffic);
                    }
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickThinMediumGap:
                    if (isShadow)
                    {
                        return ColumnCollection.b("", duffic);
                    }
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickLargeGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThickThinLargeGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.ThinThickThinLargeGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Wave:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DoubleWave:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DashSmallGap:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.DashDotStroker:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Emboss3D:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Engrave3D:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Outset:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Inset:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.TwistedLines1:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.Cleared:
                    return ColumnCollection.b("", duffic);
                case BorderStyle.None:
                default:
                    return ColumnCollection.b("", duffic);
            }
        }

        private string AddPictureParameter(DocPicture picture)
        {
            int buffh = 11;
            System.Text.StringBuilder sre_util = new System.Text.StringBuilder();
            // Only pictures that are not Inline get this leading segment; inline pictures start
            // straight with the position segments.
            if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                sre_util.Append(ColumnCollection.b("", buffh));
            }
            sre_util.Append(ColumnCollection.b("", buffh));
            float px = picture.HorizontalPosition;
            // The position is turned to text with the current culture before Replace runs on it,
            // so the result depends on the machine's number format.
            sre_util.Append(px.ToString().Replace(ColumnCollection.b("", buffh), ColumnCollection.b("", buffh)));
            sre_util.Append(ColumnCollection.b("", buffh));
            float kaiser = picture.VerticalPosition;
            sre_util.Append(kaiser.ToString().Replace(ColumnCollection.b("", buffh), ColumnCollection.b("", buffh)));
            sre_util.Append(ColumnCollection.b("", buffh));
            // Width and Height are scaled by their percentage factors and rounded to whole
            // numbers. For example, Width 200 with WidthScale 50 gives 200 * 50 / 100 = 100.
            int traps = (int)Math.Round((picture.Width * picture.WidthScale / 100));
            sre_util.Append(traps);
            sre_util.Append(ColumnCollection.b("", buffh));
            int tabloid = (int)Math.Round((picture.Height * picture.HeightScale / 100));
            sre_util.Append(tabloid);
            sre_util.Append(ColumnCollection.b("", buffh));
            // A Column horizontal origin and a Paragraph vertical origin are left out. Any other
            // origin appends a separator followed by the text from the matching origin helper.
            if (picture.HorizontalOrigin != HorizontalOrigin.Column)
            {
                sre_util.Append(ColumnCollection.b("", buffh));
                sre_util.Append(this.AddHorizontalOriginToCssStyle(picture.HorizontalOrigin));
            }
            if (picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
            {
                sre_util.Append(ColumnCollection.b("", buffh));
                sre_util.Append(this.AddVerticalOriginToCssStyle(picture.VerticalOrigin));
            }
            // Alignments other than None are written as their enum member name lowercased with
            // ToLower, which uses the current culture.
            if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                sre_util.Append(ColumnCollection.b("", buffh));
                sre_util.Append(picture.HorizontalAlignment.ToString().ToLower());
            }
            if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                sre_util.Append(ColumnCollection.b("", buffh));
                sre_util.Append(picture.VerticalAlignment.ToString().ToLower());
            }
            // int.MaxValue marks an order index that is left out. Otherwise the sign comes from
            // TextWrappingStyleEx, not from the TextWrappingStyle tested at the start. OrderIndex
            // 3 becomes -3 when Behind and 3 otherwise, and -3 becomes 3 when not Behind.
            if (picture.OrderIndex != int.MaxValue)
            {
                long ordertog;
                if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
                {
                    ordertog = -Math.Abs(picture.OrderIndex);
                }
                else
                {
                    ordertog = Math.Abs(picture.OrderIndex);
                }
                sre_util.Append(ColumnCollection.b("", buffh) + ordertog);
            }
            // The closing segment is appended on every path, whichever optional segments came
            // before it.
            sre_util.Append(ColumnCollection.b("", buffh));
            return sre_util.ToString();
        }
        /// <summary>
        /// Adds the location-related styles.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private void AddShapeLocation(ShapeObject shape)
        {
            // A null shape returns before any style is built, so AddShapeParameter never receives
            // null through this path.
            if (shape == null)
            {
                return;
            }
            AddShapeParameter(shape);
        }
        /// <summary>
        /// Adds the responsive styles to CSS style.
        /// </summary>
        /// <param name="shape">The shape.</param>
        private string AddShapeResponsiveSize(IDocumentObject shape)
        {
            StringBuilder cssStyle = new StringBuilder();
            return cssStyle.ToString();
        }

        private string AddShapeParameter(ShapeObject shape)
        {
            int buffh = 7;
            StringBuilder cssStyle = new StringBuilder();
            // The appends follow the same sequence as AddPictureParameter. Here, though, the two
            // position slots hold the alignment enum names after Replace, not numeric coordinates.
            if (shape.TextWrappingStyle != TextWrappingStyle.Inline)
            {
                cssStyle.Append(ColumnCollection.b("", buffh));
            }
            cssStyle.Append(ColumnCollection.b("", buffh));
            cssStyle.Append(((object)shape.HorizontalAlignment).ToString().Replace(ColumnCollection.b("", buffh), ColumnCollection.b("", buffh)));
            cssStyle.Append(ColumnCollection.b("", buffh));
            cssStyle.Append(((object)shape.VerticalAlignment).ToString().Replace(ColumnCollection.b("", buffh), ColumnCollection.b("", buffh)));
            cssStyle.Append(ColumnCollection.b("", buffh));
            double width = shape.Width;
            // Width and Height are written as doubles without scaling or rounding, so 12.5 stays
            // 12.5, in the current culture's format.
            cssStyle.Append(width.ToString());
            cssStyle.Append(ColumnCollection.b("", buffh));
            double height = shape.Height;
            cssStyle.Append(height.ToString());
            cssStyle.Append(ColumnCollection.b("", buffh));
            if (shape.HorizontalOrigin != HorizontalOrigin.Column)
            {
                cssStyle.Append(ColumnCollection.b("", buffh));
                cssStyle.Append(AddHorizontalOriginToCssStyle(shape.HorizontalOrigin));
            }
            if (shape.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
            {
                cssStyle.Append(ColumnCollection.b("", buffh));
                cssStyle.Append(AddVerticalOriginToCssStyle(shape.VerticalOrigin));
            }
            // Each alignment that is not None appears twice in the result: once in the position
            // slot above and again here, lowercased.
            if (shape.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                cssStyle.Append(ColumnCollection.b("", buffh));
                cssStyle.Append(((object)shape.HorizontalAlignment).ToString().ToLower());
            }
            if (shape.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                cssStyle.Append(ColumnCollection.b("", buffh));
                cssStyle.Append(((object)shape.VerticalAlignment).ToString().ToLower());
            }
            // ZOrder is written with its stored sign; unlike OrderIndex in AddPictureParameter, it
            // gets no Behind adjustment. int.MaxValue again means no stacking segment is written.
            if (shape.ZOrder != int.MaxValue)
            {
                cssStyle.Append(ColumnCollection.b("", buffh) + shape.ZOrder);
            }
            cssStyle.Append(ColumnCollection.b("", buffh));
            return cssStyle.ToString();
        }
    }
}
