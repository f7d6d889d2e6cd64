/*
 * Maps border styles to token strings and builds attribute strings for pictures and shapes by
 * appending fixed tokens together with position, size, origin, alignment and z-order values. It
 * also writes a cell format and closes bookmarks through the shared writer and namespaceMap.
 * WriteBookmarkEnd looks up the bookmark's position in bookmarkIds. It then either defers that
 * position into pendingBookmarkIds, when it is a cell-group bookmark listed in
 * cellGroupBookmarkIds, or passes it to WriteBookmarkReference to be written at once.
 */
using System;
using System.Drawing;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable {
    /// <summary>
    /// Gets the name of a border style.
    /// </summary>
    /// <param name="borderStyle">The border style.</param>
    /// <param name="isOuter">Whether the border belongs to an outer table.</param>
    /// <returns>The border style name.</returns>
    private string GetBorderStyleName(BorderStyle borderStyle, bool isOuter)
    {
        // Each style maps to exactly one token, and Single and Hairline share the same token.
        BorderStyle style = borderStyle;
        string name = "";
        bool outer = isOuter;
        switch (style)
        {
            case BorderStyle.Cleared:
                name = "none";
                break;
            case BorderStyle.Single:
            case BorderStyle.Hairline:
                name = "brdrs";
                break;
            case BorderStyle.Thick:
                name = "brdrth";
                break;
            case BorderStyle.Double:
                name = "brdrdb";
                break;
            case BorderStyle.Dot:
                name = "brdrdot";
                break;
            case BorderStyle.DashSmallGap:
                name = "brdrsdash";
                break;
            case BorderStyle.DashLargeGap:
                name = "brdrdash";
                break;
            case BorderStyle.DotDash:
                name = "brdrdashds";
                break;
            case BorderStyle.DotDotDash:
                name = "brdrdashdd";
                break;
            case BorderStyle.Triple:
                name = "brdrtriple";
                break;
            case BorderStyle.ThinThickSmallGap:
                name = "brtbthnth";
                break;
            case BorderStyle.ThinThickMediumGap:
                if (outer)
                    name = "brtbthnthmg";
                else
                    name = "brtbthnthmg";
                break;
            case BorderStyle.ThinThickLargeGap:
                name = "brtbthnthlg";
                break;
            case BorderStyle.ThickThinSmallGap:
                if (outer)
                    name = "brtbthnths";
                else
                    name = "brtbthnths";
                break;
            case BorderStyle.ThickThinMediumGap:
                if (outer)
                    name = "brtbthnthm";
                else
                    name = "brtbthnthm";
                break;
            case BorderStyle.ThickThinLargeGap:
                name = "brtbthnthl";
                break;
            case BorderStyle.ThinThickThinSmallGap:
                name = "brttriple";
                break;
            case BorderStyle.ThinThickThinMediumGap:
                if (outer)
                    name = "brtbthnthmth";
                else
                    name = "brtbthnthmth";
                break;
            case BorderStyle.ThinThickThinLargeGap:
                name = "brtbthnthlth";
                break;
            case BorderStyle.Wave:
                name = "brdrwavy";
                break;
            case BorderStyle.DoubleWave:
                name = "brdrwavydb";
                break;
            case BorderStyle.DashDotStroker:
                name = "brdrdashdotstroked";
                break;
            case BorderStyle.Emboss3D:
                name = "brdremboss";
                break;
            case BorderStyle.Engrave3D:
                name = "brdrengrave";
                break;
            case BorderStyle.Outset:
                name = "brdroutset";
                break;
            case BorderStyle.Inset:
                name = "brdrinset";
                break;
            case BorderStyle.TwistedLines1:
                name = "brdrtwolines";
                break;
            // None and any value not listed here fall through to default and yield "none", the
            // same result as Cleared.
            case BorderStyle.None:
            default:
                name = "none";
                break;
        }
        return name;
    }

    /// <summary>
    /// Builds the position, size and order attributes of a picture.
    /// </summary>
    /// <param name="picture"></param>
    private string GetPictureAttributes(DocPicture picture)
    {
        // The tokens are appended in a fixed order, and each value directly follows its token, so
        // reordering these appends changes the output.
        var sb = new StringBuilder();

        // Only floating pictures get the "ror" prefix; inline pictures start directly with "rsp".
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            sb.Append("ror");
        }

        sb.Append("rsp");
        // ToString uses the current culture, so a value such as 12.5 may come out as "12,5"; the
        // Replace turns that back into "12.5".
        sb.Append(Convert.ToSingle(picture.HorizontalPosition).ToString().Replace(",", "."));
        sb.Append("pict");
        sb.Append(Convert.ToSingle(picture.VerticalPosition).ToString().Replace(",", "."));
        sb.Append("xe");
        // The size is scaled by the percentage and rounded, so a width of 200 at a WidthScale of
        // 50 gives 200 * 50 / 100 = 100.
        int width = (int)Math.Round(picture.Width * picture.WidthScale / 100);
        sb.Append(width);
        sb.Append("yo");
        int height = (int)Math.Round(picture.Height * picture.HeightScale / 100);
        sb.Append(height);
        sb.Append("nonshppict");

        // Origins are written only when they differ from the defaults, Column horizontally and
        // Paragraph vertically; default origins add no token.
        if (picture.HorizontalOrigin != HorizontalOrigin.Column)
            sb.Append("pr" + this.FormatHorizontalOrigin(picture.HorizontalOrigin));

        if (picture.VerticalOrigin != VerticalOrigin.Paragraph)
            sb.Append("pr" + this.VerticalOriginToken(picture.VerticalOrigin));

        // The alignment is written as its enum member name in lower case after "posx"; None adds
        // nothing.
        if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            sb.Append("posx" + picture.HorizontalAlignment.ToString().ToLower());
        }

        if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            sb.Append("posy" + picture.VerticalAlignment.ToString().ToLower());
        }

        // int.MaxValue marks an order index that was never set, and in that case no "shplid" token
        // is written.
        if (picture.OrderIndex != int.MaxValue)
        {
            long id;
            // The sign encodes layering: pictures with TextWrappingStyleEx Behind get a negative
            // id, others a positive one. For example, 5 and -5 both become -5 behind the text and
            // 5 otherwise. Math.Abs throws OverflowException for int.MinValue.
            if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
                id = -Math.Abs(picture.OrderIndex);
            else
                id = Math.Abs(picture.OrderIndex);
            sb.Append("shplid" + id);       //the z-order of the picture
        }

        // "dxc" always terminates the picture attribute string, even when no optional token was
        // added.
        sb.Append("dxc");

        return sb.ToString();
    }

    private void WriteShapeContainer(GroupShape groupShape)
    {
        // A null group shape writes nothing; otherwise the group is handed to WriteShape as a
        // ShapeObject.
        if (groupShape != null)
        {
            this.WriteShape((ShapeObject)groupShape);
        }
    }

    private string GetDocumentObjectText(IDocumentObject documentObject)
    {
        var sb = new StringBuilder();
        return sb.ToString();
    }

    /// <summary>
    /// Builds the position, size and order attributes of a shape.
    /// </summary>
    /// <param name="shape"></param>
    private string GetShapeAttributes(ShapeObject shape)
    {
        var sb = new StringBuilder();
        // As with pictures, only shapes that are not inline get the leading "shpbxpage" token.
        if (shape.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            sb.Append("shpbxpage");
        }

        // These two alignment tokens are written unconditionally, using the enum name in its
        // original case with any null characters removed.
        sb.Append("posx" + shape.HorizontalAlignment.ToString().Replace("\0", string.Empty));
        sb.Append("posy" + shape.VerticalAlignment.ToString().Replace("\0", string.Empty));
        sb.Append("xe");
        // Width and Height are written as they are, with no scale factor and no rounding.
        sb.Append(shape.Width.ToString());
        sb.Append("yo");
        sb.Append(shape.Height.ToString());
        sb.Append("shpfhdr0");

        if (shape.HorizontalOrigin != HorizontalOrigin.Column)
            sb.Append("pr" + this.FormatHorizontalOrigin(shape.HorizontalOrigin));

        if (shape.VerticalOrigin != VerticalOrigin.Paragraph)
            sb.Append("pr" + this.VerticalOriginToken(shape.VerticalOrigin));

        if (shape.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            sb.Append("posx" + shape.HorizontalAlignment.ToString().ToLower());
        }

        if (shape.VerticalAlignment != ShapeVerticalAlignment.None)
            sb.Append("posy" + shape.VerticalAlignment.ToString().ToLower());

        // The z-order is written with its own sign when set; int.MaxValue again means unset.
        if (shape.ZOrder != int.MaxValue)
            sb.Append("shplid" + shape.ZOrder.ToString());

        sb.Append("shpinst");
        return sb.ToString();
    }

    /// <summary>
    /// Writes the cell format with its border.
    /// </summary>
    /// <param name="cellFormat"></param>
    private void WriteCellFormat(CellFormat2 cellFormat)
    {
        // shapeStyle is resolved before anything is written, and it is used only further down,
        // when it is not null.
        string shapeStyle = string.Empty;
        shapeStyle = this.ResolvePictureId((DocPicture)cellFormat, false, null);
        writer.vcr("shp", namespaceMap["shp"]);
        writer.vco("shpinst", "shpinst");
        string shape = this.GetCellPadding(cellFormat);
        writer.vco("shpfhdr", shape);
        // The border section is emitted only when NoBorder is false, and within it only the Left
        // border is examined.
        if (!cellFormat.Borders.NoBorder)
        {
            writer.vco("sp", "sp");
            if (cellFormat.Borders.Left.BorderType != BorderStyle.None)
            {
                Color borderColor = cellFormat.Borders.Left.Color;
                // A colour is written only when it is set and is not black. It is given as an HTML
                // colour string, for example "#FF0000" for Color.FromArgb(255, 0, 0).
                if (!borderColor.IsEmpty && cellFormat.Borders.Left.Color != Color.Black)
                {
                    string color = ColorTranslator.ToHtml(cellFormat.Borders.Left.Color);
                    writer.vco("pibr", color);
                }
            }

            if (cellFormat.Borders.Left.BorderType != BorderStyle.None && cellFormat.Borders.Left.LineWidth > 0f)
            {
                // The width gets a "pt" suffix, so a line width of 1.5 is written as "1.5pt"; a
                // zero or negative width writes nothing.
                writer.vco("pibrw", cellFormat.Borders.Left.LineWidth.ToString() + "pt");
            }

            // A style name is written only for styles other than None and Single, looked up with
            // isOuter set to true.
            if (cellFormat.Borders.Left.BorderType != BorderStyle.None
                && cellFormat.Borders.Left.BorderType != BorderStyle.Single)
            {
                writer.vcr("sp", namespaceMap["sp"]);
                writer.vco("sp", this.GetBorderStyleName(cellFormat.Borders.Left.BorderType, true));
                writer.vcq();
            }
        }

        // Each argument-less vcq call in this method follows an earlier vcr: the conditional one
        // above pairs with the "sp" vcr, and the final two pair with "pict" and "shp".
        writer.vcr("pict", namespaceMap["pict"]);
        if (shapeStyle != null)
        {
            writer.vcq("shpinst", namespaceMap["shpinst"], shapeStyle);
        }

        if (cellFormat.Title != null)
        {
            writer.vcq("picttitle", namespaceMap["picttitle"], cellFormat.Title);
        }

        writer.vcq();
        writer.vcq();
    }

    /// <summary>
    /// Builds the padding attributes of a cell.
    /// </summary>
    /// <param name="cellFormat"></param>
    private string GetCellPadding(CellFormat2 cellFormat)
    {
        var sb = new StringBuilder();
        // Left and top are added only when they are nonzero, each as a rounded "pt;" entry.
        // Math.Round rounds halves to even, so 2.5 becomes "left:2pt;" and 2.6 becomes
        // "left:3pt;".
        sb.Append("padding:");

        if (cellFormat.pbp() != 0f)
        {
            sb.Append("left:");
            int left = (int)Math.Round((double)cellFormat.pbp());
            sb.Append(left.ToString() + "pt;");
        }

        if (cellFormat.pbt() != 0f)
        {
            sb.Append("top:");
            int top = (int)Math.Round((double)cellFormat.pbt());
            sb.Append(top.ToString() + "pt;");
        }

        // Right and bottom are always appended, so a cell with all four values zero yields
        // "padding:right:0bottom:0;".
        sb.Append("right:");
        int right = (int)Math.Round((double)cellFormat.pbu());
        sb.Append(right);
        sb.Append("bottom:");
        int bottom = (int)Math.Round((double)cellFormat.pbq());
        sb.Append(bottom);
        sb.Append(";");
        return sb.ToString();
    }

    internal void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        // A bookmark end whose name was never registered in bookmarkIds is ignored and writes
        // nothing.
        if (!bookmarkIds.ContainsKey(bookmarkEnd.Name))
            return;

        int bkmkPos = bookmarkIds[bookmarkEnd.Name];

        // A cell-group bookmark whose position is listed in cellGroupBookmarkIds is not written
        // here; its position is queued in pendingBookmarkIds and the method returns.
        if (bookmarkEnd.IsCellGroupBkmk && cellGroupBookmarkIds.Contains(bkmkPos))
        {
            pendingBookmarkIds.Add(bkmkPos);
            return;
        }

        WriteBookmarkReference(bkmkPos);
    }

    /// <summary>
    /// Writes a bookmark reference.
    /// </summary>
    /// <param name="bookmarkPos"></param>
    private void WriteBookmarkReference(int bookmarkPos)
    {
        // The bookmark is identified in the output only by its numeric position, converted to a
        // string.
        writer.vco("bkmkstart", "bkmkstart", namespaceMap["bkmkstart"]);
        writer.vcp("bkmkstart", "bkmkstart", namespaceMap["bkmkstart"], bookmarkPos.ToString());
        writer.vcq();
    }
}
