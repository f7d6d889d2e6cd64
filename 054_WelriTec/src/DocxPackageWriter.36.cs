internal partial class DocxPackageWriter : System.IDisposable {

    /// <summary>
    /// Maps a border style to the string this writer emits for it. A_1 matters only for the four
    /// gap styles that test it: true returns "triple", false returns that case's own string.
    /// WriteBorders always passes true.
    /// </summary>
    private string BorderStyleToCss(WelriTec.Documents.BorderStyle A_0, bool A_1) {
        switch (A_0) {
            case WelriTec.Documents.BorderStyle.None:
            case WelriTec.Documents.BorderStyle.Cleared: return "none";
            case WelriTec.Documents.BorderStyle.Single:
            case WelriTec.Documents.BorderStyle.Hairline: return "solid";
            case WelriTec.Documents.BorderStyle.Thick: return "200";
            case WelriTec.Documents.BorderStyle.Double: return "double";
            case WelriTec.Documents.BorderStyle.Dot: return "dotted";
            case WelriTec.Documents.BorderStyle.DashLargeGap: return "400";
            case WelriTec.Documents.BorderStyle.DotDash: return "dot";
            case WelriTec.Documents.BorderStyle.DotDotDash: return "dot";
            case WelriTec.Documents.BorderStyle.Triple: return "triple";
            case WelriTec.Documents.BorderStyle.ThinThickSmallGap: return "double";
            case WelriTec.Documents.BorderStyle.ThickThinSmallGap:
                // With A_1 true, ThickThinSmallGap gives "triple"; with false it gives "300".
                if (A_1 == false) return "300";
                return "triple";
            case WelriTec.Documents.BorderStyle.ThinThickThinSmallGap: return "fut-thinThick-thin-smallGap";
            case WelriTec.Documents.BorderStyle.ThinThickMediumGap:
                if (A_1 == false) return "thickThinMediumGap";
                return "triple";
            case WelriTec.Documents.BorderStyle.ThickThinMediumGap:
                if (A_1 == false) return "900";
                return "triple";
            case WelriTec.Documents.BorderStyle.ThinThickThinMediumGap:
                if (A_1 == false) return "threeDEmboss";
                return "triple";
            case WelriTec.Documents.BorderStyle.ThinThickLargeGap: return "wave";
            case WelriTec.Documents.BorderStyle.ThickThinLargeGap: return "doubleWave";
            case WelriTec.Documents.BorderStyle.ThinThickThinLargeGap: return "three-d-engrave";
            case WelriTec.Documents.BorderStyle.Wave: return "outset";
            case WelriTec.Documents.BorderStyle.DoubleWave: return "inset";
            case WelriTec.Documents.BorderStyle.DashSmallGap: return "dotDash";
            case WelriTec.Documents.BorderStyle.DashDotStroker: return "dotDotDash";
            case WelriTec.Documents.BorderStyle.Emboss3D: return "triangle";
            case WelriTec.Documents.BorderStyle.Engrave3D: return "triangles";
            case WelriTec.Documents.BorderStyle.Outset: return "wavyLine";
            case WelriTec.Documents.BorderStyle.Inset: return "wavyDoubleLine";
            case WelriTec.Documents.BorderStyle.TwistedLines1: return "twistedLines2";
        }
        // Any value that matches no case, including values outside the listed members, ends here
        // and gives "none", the same as None and Cleared.
        return "none";
    }
    /// <summary>
    /// Builds a brace-wrapped, comma-separated position and size list for a picture. An "X" prefix
    /// is added for any wrapping style other than Inline. Optional tagged parts are added only when
    /// a setting differs from its default.
    /// </summary>
    private string PictureToCss(WelriTec.Fields.DocPicture A_0) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        if (A_0.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            stringBuilder.Append("X");
        }
        stringBuilder.Append("{");
        float num = A_0.HorizontalPosition;
        // The float is formatted with the current culture, then any comma becomes a dot. A culture
        // that prints 1,5 still yields "1.5".
        stringBuilder.Append(num.ToString().Replace(',', '.'));
        stringBuilder.Append(",");
        num = A_0.VerticalPosition;
        stringBuilder.Append(num.ToString().Replace(',', '.'));
        stringBuilder.Append(",");
        // The size is scaled by a percentage and rounded to a whole number. Width 200 with
        // WidthScale 50 gives 200*50/100 = 100. Math.Round's default rounds halves to even, so 2.5
        // becomes 2.
        long num2 = (long)System.Math.Round( (double)(A_0.Width * A_0.WidthScale / 100f));
        stringBuilder.Append(num2);
        stringBuilder.Append(",");
        num2 = (long)System.Math.Round( (double)(A_0.Height * A_0.HeightScale / 100f));
        stringBuilder.Append(num2);
        stringBuilder.Append(",");
        // A picture with default origins, no alignment and OrderIndex int.MaxValue gives only the
        // base list, for example "{1.5,2,100,50,}". Each tagged part added below follows the
        // trailing comma already written.
        if (A_0.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column) {
            stringBuilder.Append(",C,");
            stringBuilder.Append(this.FormatHorizontalOrigin(A_0.HorizontalOrigin));
        }
        if (A_0.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph) {
            stringBuilder.Append(",P,");
            stringBuilder.Append(this.FormatVerticalOrigin(A_0.VerticalOrigin));
        }
        if (A_0.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None) {
            stringBuilder.Append(",R,");
            stringBuilder.Append(AlignmentFormatter.abji(A_0.HorizontalAlignment).ToLower());
        }
        if (A_0.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None) {
            stringBuilder.Append(",L,");
            stringBuilder.Append(AlignmentFormatter.abji(A_0.VerticalAlignment).ToLower());
        }
        // int.MaxValue marks "no order" and adds nothing. Otherwise the sign comes from
        // TextWrappingStyleEx, not TextWrappingStyle: Behind forces the value negative, and
        // anything else forces it positive. OrderIndex -3 gives "XP-3" when Behind and "XP3"
        // otherwise. Math.Abs throws OverflowException for int.MinValue.
        if (A_0.OrderIndex != int.MaxValue) {
            if (A_0.TextWrappingStyleEx == WelriTec.Documents.TextWrappingStyle.Behind) {
                stringBuilder.Append("XP" + -System.Math.Abs(A_0.OrderIndex));
            } else {
                stringBuilder.Append("XP" + System.Math.Abs(A_0.OrderIndex));
            }
        }
        stringBuilder.Append("}");
        return stringBuilder.ToString();
    }
    /// <summary>
    /// A null group is ignored. Any other group is passed on to WriteShape as a ShapeObject.
    /// </summary>
    private void WriteShapeGroup(WelriTec.Fields.ShapeGroup A_0) {
        if (A_0 == null) {
            return;
        }
        this.WriteShape((WelriTec.Fields.ShapeObject)A_0);
    }
    private string DocumentObjectToCss(WelriTec.Interface.IDocumentObject A_0) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Same framing as PictureToCss, but the first two slots hold the alignment enum names instead
    /// of positions. The tag letters also differ: ",P," for horizontal origin, ",L," for vertical
    /// origin, ",C," for horizontal alignment, and "XP" for vertical alignment and z-order.
    /// </summary>
    private string ShapeToCss(WelriTec.Fields.ShapeObject A_0) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        if (A_0.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            stringBuilder.Append("X");
        }
        stringBuilder.Append("{");
        stringBuilder.Append(A_0.HorizontalAlignment.ToString().Replace('.', '.'));
        stringBuilder.Append(",");
        stringBuilder.Append(A_0.VerticalAlignment.ToString().Replace('.', '.'));
        stringBuilder.Append(",");
        // Width and Height are written unrounded with the current culture's formatting. Unlike
        // PictureToCss, no comma-to-dot replacement is done here.
        double num = A_0.Width;
        stringBuilder.Append(num.ToString());
        stringBuilder.Append(",");
        num = A_0.Height;
        stringBuilder.Append(num.ToString());
        stringBuilder.Append(",");
        if (A_0.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column) {
            stringBuilder.Append(",P,");
            stringBuilder.Append(this.FormatHorizontalOrigin(A_0.HorizontalOrigin));
        }
        if (A_0.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph) {
            stringBuilder.Append(",L,");
            stringBuilder.Append(this.FormatVerticalOrigin(A_0.VerticalOrigin));
        }
        if (A_0.HorizontalAlignment != WelriTec.Documents.ShapeHorizontalAlignment.None) {
            stringBuilder.Append(",C,");
            stringBuilder.Append(A_0.HorizontalAlignment.ToString().ToLower());
        }
        if (A_0.VerticalAlignment != WelriTec.Documents.ShapeVerticalAlignment.None) {
            stringBuilder.Append("XP");
            stringBuilder.Append(A_0.VerticalAlignment.ToString().ToLower());
        }
        if (A_0.ZOrder != int.MaxValue) {
            // ZOrder is written with its own sign. There is no Abs step and no check of the
            // wrapping style.
            stringBuilder.Append("XP" + A_0.ZOrder);
        }
        stringBuilder.Append("}");
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Writes a bordered element and its image data. The explicit cast means A_0 must be a
    /// DocPicture. On every path, each aezt call is matched by a later aezq call, so the nesting
    /// stays balanced.
    /// </summary>
    private void WriteBorders(BorderedElement A_0) {
        string empty = string.Empty;
        empty = this.ResolvePictureSource((WelriTec.Fields.DocPicture)A_0, false, (WelriTec.Fields.DocOleObject)null);
        this.writer.aezt("{", this.tagNames["bilevel"]);
        this.writer.aezr("{", "salt");
        string val = this.SpacingToCss(A_0);
        this.writer.aezr("{", val);
        // Only the left border is examined, and only when the element has borders at all.
        if (!A_0.Borders.NoBorder) {
            this.writer.aezr("{", "true");
            if (A_0.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None) {
                System.Drawing.Color color = A_0.Borders.Left.Color;
                // Black and empty colours are left out. Other colours are written as HTML colour
                // text through ColorTranslator.ToHtml.
                if (!color.IsEmpty && A_0.Borders.Left.Color != System.Drawing.Color.Black) {
                    string val2 = System.Drawing.ColorTranslator.ToHtml(A_0.Borders.Left.Color);
                    this.writer.aezr("{", val2);
                }
            }
            // Zero or negative widths are skipped. Other widths are written in the current
            // culture's number format with "pt" appended, for example "0.75pt".
            if (A_0.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None && A_0.Borders.Left.LineWidth > 0f) {
                float num = A_0.Borders.Left.LineWidth;
                this.writer.aezr("{", num.ToString() + "pt");
            }
            // None and Single get no style entry. Any other style is written through
            // BorderStyleToCss with A_1 set to true.
            if (A_0.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.None && A_0.Borders.Left.BorderType != WelriTec.Documents.BorderStyle.Single) {
                this.writer.aezt("{", this.tagNames["break"]);
                this.writer.aezr("{", this.BorderStyleToCss(A_0.Borders.Left.BorderType, true));
                this.writer.aezq();
            }
        }
        this.writer.aezt("{", this.tagNames["imagedata"]);
        // The picture source and the title are each written only when they are not null.
        if (empty != null) {
            this.writer.aezp("{", this.tagNames["type"], empty);
        }
        if (A_0.Title != null) {
            this.writer.aezp("{", this.tagNames["title"], A_0.Title);
        }
        this.writer.aezq();
        this.writer.aezq();
    }
    /// <summary>
    /// Builds the spacing text placed into the element. The X and Y parts are added only when their
    /// values are nonzero. The W part with two rounded values is always present. Example: ruv 0,
    /// ruy 12.6, rvc 100.4 and rvd 50.5 give "{Y13,W100,50,". Note that 50.5 rounds to even. The
    /// result has no closing brace.
    /// </summary>
    private string SpacingToCss(BorderedElement A_0) {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        stringBuilder.Append("{");
        if (A_0.ruv() != 0f) {
            stringBuilder.Append("X");
            int num = (int)System.Math.Round((double)A_0.ruv());
            stringBuilder.Append(num.ToString() + ",");
        }
        if (A_0.ruy() != 0f) {
            stringBuilder.Append("Y");
            int num = (int)System.Math.Round((double)A_0.ruy());
            stringBuilder.Append(num.ToString() + ",");
        }
        stringBuilder.Append("W");
        int num2 = (int)System.Math.Round((double)A_0.rvc());
        stringBuilder.Append(num2);
        stringBuilder.Append(",");
        num2 = (int)System.Math.Round((double)A_0.rvd());
        stringBuilder.Append(num2);
        stringBuilder.Append(",");
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Handles the end of a bookmark by name. Names not in bookmarkIndexes are ignored.
    /// </summary>
    internal void TrackBookmark(WelriTec.BookmarkEnd A_0) {
        if (this.bookmarkIndexes.ContainsKey(A_0.Name)) {
            int num = this.bookmarkIndexes[A_0.Name];
            // A cell-group bookmark whose index is already in cellBookmarkIds is only appended to
            // orderedIds and skips koo. All other known bookmarks go to koo.
            if (A_0.IsCellGroupBkmk && this.cellBookmarkIds.Contains(num)) {
                this.orderedIds.Add(num);
                return;
            }
            this.koo(num);
        }
    }
}
