/*
 * Builds text for borders, pictures, shapes and margins, and drives the writer field for picture
 * borders and bookmark ends. The Format methods each gather pieces in a StringBuilder and return
 * the text. WriteCellBorders combines GetPictureKey, FormatCellMargins and FormatBorderStyle into
 * a fixed sequence of writer calls whose prefixes come from namespaceMap. ProcessBookmarkEnd finds
 * a bookmark's id in bookmarkIds and either adds it to BookmarkIds or hands it to
 * WriteBookmarkClose, so an end whose name was never given an id produces no output.
 */
using System;
using System.Drawing;
using System.Text;

internal partial class DocumentExporter
{
    /// <summary>
    /// Switches on the border style. Single and Hairline share one branch, and None, the raw value
    /// 4 and any unlisted value share the last branch. The shadow flag is read only for
    /// ThickThinSmallGap, ThinThickMediumGap, ThickThinMediumGap and ThinThickThinMediumGap, where
    /// it picks between two branches.
    /// </summary>
    private string FormatBorderStyle(WelriTec.Documents.BorderStyle borderStyle, bool shadow)
    {
        // The second argument to every BookmarkStart.b call in this method; the value is fixed for
        // the whole method.
        int result = 10;
        switch (borderStyle)
        {
            case WelriTec.Documents.BorderStyle.Single:
            case WelriTec.Documents.BorderStyle.Hairline:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Thick:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Double:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Dot:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DashLargeGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DotDash:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DotDotDash:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Triple:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                // The shadow flag matters only in this case and the three medium-gap cases below;
                // the call in WriteCellBorders passes true.
                if (!shadow)
                {
                    return WelriTec.BookmarkStart.b("", result);
                }
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                if (!shadow)
                {
                    return WelriTec.BookmarkStart.b("", result);
                }
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                if (!shadow)
                {
                    return WelriTec.BookmarkStart.b("", result);
                }
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                if (!shadow)
                {
                    return WelriTec.BookmarkStart.b("", result);
                }
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Wave:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DoubleWave:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DashSmallGap:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.DashDotStroker:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Emboss3D:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Engrave3D:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Outset:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Inset:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.TwistedLines1:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.Cleared:
                return WelriTec.BookmarkStart.b("", result);
            case WelriTec.Documents.BorderStyle.None:
            // The raw value 4 is listed explicitly but takes the same branch as None and default.
            case (WelriTec.Documents.BorderStyle)4:
            default:
                return WelriTec.BookmarkStart.b("", result);
        }
    }

    /// <summary>
    /// Appends fixed pieces around the horizontal and vertical position and the scaled width and
    /// height. It then adds optional pieces only for values that differ from a default: a wrapping
    /// style other than Inline, an origin other than Column or Paragraph, an alignment other than
    /// None, and an order index other than int.MaxValue. A closing piece always comes last.
    /// </summary>
    private string FormatPictureAttributes(WelriTec.Fields.DocPicture picture)
    {
        int result = 16;
        StringBuilder stringBuilder = new StringBuilder();
        // Inline pictures skip this leading piece, and every other wrapping style adds it.
        if (picture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        }
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        // The position's default ToString text has one substring replaced by another before it is
        // appended.
        stringBuilder.Append(picture.HorizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result)));
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        stringBuilder.Append(picture.VerticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result)));
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        // The width is scaled by a percentage and rounded to a whole number. For example, 200 at
        // WidthScale 150 gives 200 * 150 / 100 = 300, and 101 at 50 gives 50.5, which Math.Round
        // takes to 50 because it rounds midpoints to even.
        int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f));
        stringBuilder.Append(width);
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        // The height is scaled by HeightScale in the same way, so 80 at 125 gives 100.
        int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f));
        stringBuilder.Append(height);
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        // A Column origin writes nothing. Any other origin adds a piece followed by the text from
        // HorizontalOriginName.
        if (picture.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(this.HorizontalOriginName(picture.HorizontalOrigin));
        }
        // A Paragraph origin writes nothing. Any other origin adds a piece followed by
        // VerticalOriginValue's text.
        if (picture.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(this.VerticalOriginValue(picture.VerticalOrigin));
        }
        if (picture.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            // The alignment name comes from EnumStringMaps and is lowercased before it is
            // appended.
            stringBuilder.Append(EnumStringMaps.NameFromShapeHorizontalAlignment(picture.HorizontalAlignment).ToLower());
        }
        if (picture.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(EnumStringMaps.NameFromShapeVerticalAlignment(picture.VerticalAlignment).ToLower());
        }
        // int.MaxValue means no order index is set, and nothing is appended for it.
        if (picture.OrderIndex != int.MaxValue)
        {
            long orderIndex;
            // The sign of the order depends only on TextWrappingStyleEx, not on the
            // TextWrappingStyle tested above. Behind gives a negative value and anything else a
            // positive one, whatever the stored sign, so an OrderIndex of 3 or -3 becomes -3 for
            // Behind and 3 otherwise.
            if (picture.TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind)
            {
                orderIndex = -Math.Abs(picture.OrderIndex);
            }
            else
            {
                orderIndex = Math.Abs(picture.OrderIndex);
            }
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result) + orderIndex.ToString());
        }
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        return stringBuilder.ToString();
    }

    private void WriteShapeGroup(WelriTec.Fields.ShapeGroup group)
    {
        if (group == null)
        {
            return;
        }
        // The group is cast to ShapeObject and written through the general shape path.
        this.WriteShape((WelriTec.Fields.ShapeObject)group);
    }

    private string FormatDocumentObject(WelriTec.Interface.IDocumentObject documentObject)
    {
        StringBuilder stringBuilder = new StringBuilder();
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Follows the same sequence of appends as FormatPictureAttributes, with differences. The two
    /// replaced texts come from the alignment enums, not from positions. The width and height are
    /// written unscaled as doubles. The alignment names come from the enum's own ToString in
    /// lowercase, and ZOrder keeps its stored sign.
    /// </summary>
    private string FormatShapeAttributes(WelriTec.Fields.ShapeObject shape)
    {
        int result = 4;
        StringBuilder stringBuilder = new StringBuilder();
        if (shape.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        }
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        stringBuilder.Append(shape.HorizontalAlignment.ToString().Replace(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result)));
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        stringBuilder.Append(shape.VerticalAlignment.ToString().Replace(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result)));
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        double width = shape.Width;
        // double.ToString uses the current culture, so the decimal separator in this text follows
        // the machine's culture settings.
        stringBuilder.Append(width.ToString());
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        double height = shape.Height;
        stringBuilder.Append(height.ToString());
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        if (shape.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(this.HorizontalOriginName(shape.HorizontalOrigin));
        }
        if (shape.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(this.VerticalOriginValue(shape.VerticalOrigin));
        }
        if (shape.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(shape.HorizontalAlignment.ToString().ToLower());
        }
        if (shape.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            stringBuilder.Append(shape.VerticalAlignment.ToString().ToLower());
        }
        // int.MaxValue means no z-order is set. Any other value, including a negative one, is
        // appended unchanged.
        if (shape.ZOrder != int.MaxValue)
        {
            long zOrder = shape.ZOrder;
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result) + zOrder.ToString());
        }
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Makes a fixed sequence of writer calls for a PictureShape2. The margin text from
    /// FormatCellMargins always comes first. Left-border color, width and style follow only when
    /// Borders.NoBorder is false, and the picture key and title come last, each only when not null.
    /// Only the left border is read.
    /// </summary>
    private void WriteCellBorders(PictureShape2 shape)
    {
        int result = 17;
        string pictureKey = string.Empty;
        // The shape is cast to DocPicture to get its key. The key may be null, and it is checked
        // before use below.
        pictureKey = this.GetPictureKey((WelriTec.Fields.DocPicture)shape, false, null);
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)]);
        this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result));
        string margins = this.FormatCellMargins(shape);
        this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), margins);
        if (!shape.Borders.NoBorder)
        {
            this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result));
            if (shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None)
            {
                Color color = shape.Borders.Left.Color;
                // The color is passed only when the border has a style, the color is not empty and
                // it differs from Color.Black. ColorTranslator.ToHtml gives "Red" for Color.Red
                // and "#FF8000" for FromArgb(255, 128, 0). Color equality also compares
                // known-color state, so FromArgb(0, 0, 0) is not equal to Color.Black and is still
                // passed.
                if (!color.IsEmpty && shape.Borders.Left.Color != Color.Black)
                {
                    string colorValue = ColorTranslator.ToHtml(shape.Borders.Left.Color);
                    this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), colorValue);
                }
            }
            // The width is passed only for a styled border with a positive LineWidth, as the
            // float's ToString text followed by a fixed suffix.
            if (shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None && shape.Borders.Left.LineWidth > 0f)
            {
                this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), shape.Borders.Left.LineWidth.ToString() + WelriTec.BookmarkStart.b("", result));
            }
            // None and Single get no nested style calls. Every other style goes through
            // FormatBorderStyle with shadow set to true, inside its own nested call sequence.
            if (shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None && shape.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.Single)
            {
                this.writer.ᜃ(WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)]);
                this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), this.FormatBorderStyle(shape.Borders.Left.BorderType, true));
                this.writer.ᜁ();
            }
        }
        this.writer.ᜃ(WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)]);
        // A null key or title skips its call, but an empty string still makes the call.
        if (pictureKey != null)
        {
            this.writer.ᜁ(WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)], pictureKey);
        }
        if (shape.Title != null)
        {
            this.writer.ᜁ(WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)], shape.Title);
        }
        this.writer.ᜁ();
        this.writer.ᜁ();
    }

    /// <summary>
    /// Builds text from four float values of the shape, each rounded to a whole number with
    /// midpoints going to even, so 2.5 becomes 2 and 3.5 becomes 4. The first two values, each
    /// followed by a suffix, are included only when nonzero. The last two are always appended, and
    /// a fixed piece closes the text.
    /// </summary>
    private string FormatCellMargins(PictureShape2 shape)
    {
        int result = 10;
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        // A value of exactly 0 leaves out both the prefix and the number. A small nonzero value
        // such as 0.3 still adds both and is written as 0.
        if (shape.ᜇ() != 0f)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            int top = (int)Math.Round((double)shape.ᜇ());
            stringBuilder.Append(top.ToString() + WelriTec.BookmarkStart.b("", result));
        }
        if (shape.ᜊ() != 0f)
        {
            stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
            int bottom = (int)Math.Round((double)shape.ᜊ());
            stringBuilder.Append(bottom.ToString() + WelriTec.BookmarkStart.b("", result));
        }
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        int left = (int)Math.Round((double)shape.ᜅ());
        stringBuilder.Append(left);
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        int right = (int)Math.Round((double)shape.ᜆ());
        stringBuilder.Append(right);
        stringBuilder.Append(WelriTec.BookmarkStart.b("", result));
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Ends whose name has no id in bookmarkIds are ignored. A cell-group end whose id is also in
    /// ShapeIds is not closed here; its id is only added to BookmarkIds. Every other known end is
    /// closed at once.
    /// </summary>
    internal void ProcessBookmarkEnd(WelriTec.BookmarkEnd bookmarkEnd)
    {
        if (!this.bookmarkIds.ContainsKey(bookmarkEnd.Name))
        {
            return;
        }
        int id = this.bookmarkIds[bookmarkEnd.Name];
        if (bookmarkEnd.IsCellGroupBkmk && this.ShapeIds.Contains(id))
        {
            this.BookmarkIds.Add(id);
            return;
        }
        this.WriteBookmarkClose(id);
    }

    /// <summary>
    /// Makes three writer calls. The bookmark id is passed in the second call as its decimal text,
    /// so id 7 becomes "7".
    /// </summary>
    private void WriteBookmarkClose(int id)
    {
        int result = 1;
        this.writer.ᜂ(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)]);
        this.writer.ᜀ(WelriTec.BookmarkStart.b("", result), WelriTec.BookmarkStart.b("", result), this.namespaceMap[WelriTec.BookmarkStart.b("", result)], id.ToString());
        this.writer.ᜁ();
    }
}
