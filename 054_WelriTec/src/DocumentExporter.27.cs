internal partial class DocumentExporter
{
    /// <summary>
    /// Builds one style string from the text box format in a StringBuilder and writes it as a
    /// single attribute, then writes separate attributes for the wrap polygon, adjustments, fill,
    /// line colour and width, and the cell and overlap flags, and ends either with the no-line
    /// attribute or with a call to WriteTextBoxFormat.
    /// </summary>
    private void WriteStyle(WelriTec.Formatting.TextBoxFormat format)
    {
        int key = 11;
        string horizontalOrigin = string.Empty;
        string verticalOrigin = string.Empty;
        string horizontalAlignment = string.Empty;
        string verticalAlignment = string.Empty;
        System.Text.StringBuilder style = new System.Text.StringBuilder();

        // The four names stay empty for the default values (Column horizontal origin, Paragraph
        // vertical origin, None alignments), and the Length checks further down use that emptiness
        // to leave their fragments out; for example HorizontalOrigin.Page fills horizontalOrigin,
        // which is then appended after the position and size values.
        if (format.HorizontalOrigin != WelriTec.Documents.HorizontalOrigin.Column)
        {
            horizontalOrigin = this.HorizontalOriginName(format.HorizontalOrigin);
        }
        if (format.VerticalOrigin != WelriTec.Documents.VerticalOrigin.Paragraph)
        {
            verticalOrigin = this.VerticalOriginValue(format.VerticalOrigin);
        }
        if (format.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None)
        {
            horizontalAlignment = EnumStringMaps.NameFromShapeHorizontalAlignment(format.HorizontalAlignment);
        }
        if (format.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None)
        {
            verticalAlignment = EnumStringMaps.NameFromShapeVerticalAlignment(format.VerticalAlignment);
        }
        // Only non-inline wrapping adds this leading fragment; inline text boxes start directly
        // with the position values.
        if (format.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
        }

        // Position and size are always written, in the fixed order horizontal position, vertical
        // position, width, height, each through its default ToString followed by a Replace.
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.HorizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.VerticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.Width.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.Height.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));

        // A non-zero OrderIndex takes priority, and IsBelowText is only looked at when OrderIndex
        // is 0, so at most one of the two fragments is emitted.
        if (format.OrderIndex != 0L)
        {
            style.Append(WelriTec.BookmarkStart.b("", key) + format.OrderIndex.ToString() + WelriTec.BookmarkStart.b("", key));
        }
        else if (format.IsBelowText)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
        }

        if (horizontalOrigin.Length != 0)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(horizontalOrigin);
        }
        if (verticalOrigin.Length != 0)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(verticalOrigin);
        }
        if (horizontalAlignment.Length != 0)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(horizontalAlignment);
        }
        if (verticalAlignment.Length != 0)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(verticalAlignment);
        }

        // The percent offsets are emitted only when the parent's shape properties contain these
        // keys, and the value is scaled by 10, so a LeftPercent of 25 is appended as 250.
        if (format.ParentTextBox.ShapePr.HasKey(1986))
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.LeftPercent * 10f);
        }
        if (format.ParentTextBox.ShapePr.HasKey(1987))
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.TopPercent * 10f);
        }

        // Appended only when an anchor is set; VerticalAlignmentName maps Top and any value it
        // does not list to the same result.
        if (format.TextAnchor != WelriTec.ShapeVerticalAlignment.None)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(this.VerticalAlignmentName(format.TextAnchor));
        }

        // Unlike the position and size values, rotation is formatted with the invariant culture,
        // so its decimal mark does not depend on the current culture.
        if (format.Rotation != 0f)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.Rotation.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        // The wrap mode fragment is appended on every call, whatever the mode.
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(this.WrapModeName(format.TextBoxWrapMode));

        // Relative width is written only for positive percentages, scaled by 10 (50 becomes 500),
        // followed by the lowercased name of the origin it is measured from; ToLower affects only
        // letters such as an exponent marker in the number text.
        if (format.WidthPercent > 0f)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append((format.WidthPercent * 10f).ToString().ToLower());
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(this.HorizontalOriginName(format.RelationWidth).ToLower());
        }
        // Relative height works the same way as relative width but takes its origin name from
        // VerticalOriginValue.
        if (format.HeightPercent > 0f)
        {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append((format.HeightPercent * 10f).ToString().ToLower());
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(this.VerticalOriginValue(format.RelationHeight).ToLower());
        }

        // Extra properties are appended in list order, each behind the same prefix, after all
        // computed fragments.
        if (format.HasDocxProps)
        {
            foreach (string property in format.DocxStyleProps)
            {
                style.Append(WelriTec.BookmarkStart.b("", key) + property);
            }
        }

        // Everything appended above ends up in this one attribute value.
        this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), style.ToString());

        // The wrap polygon attribute is written only for a non-null, non-empty point array.
        if (format.WrapPolygon != null && format.WrapPolygon.Length > 0)
        {
            string s = this.JoinStyleProperties(format.WrapPolygon);
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), s);
        }

        // Adjustments are written only when the list has entries.
        if (format.Adjustment.Count > 0)
        {
            string adjustments = this.JoinIntegers(format.Adjustment);
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), adjustments);
        }

        // NoBackground is checked on its own; every other background type takes the else branch.
        if (format.FillEfects.Type == WelriTec.Documents.BackgroundType.NoBackground)
        {
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }
        else
        {
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }

        // A fill colour is written only for solid-colour and gradient fills: a gradient supplies
        // its first colour, a solid fill uses FillColor, and an empty colour writes nothing.
        if (format.FillEfects.Type == WelriTec.Documents.BackgroundType.Color || format.FillEfects.Type == WelriTec.Documents.BackgroundType.Gradient)
        {
            System.Drawing.Color fillColor = format.FillEfects.Type == WelriTec.Documents.BackgroundType.Gradient
                ? format.FillEfects.Gradient.Color1
                : format.FillColor;
            if (!fillColor.IsEmpty)
            {
                this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key) + this.ColorToRgbString(fillColor));
            }
        }

        if (format.LineColor != System.Drawing.Color.Empty)
        {
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key) + this.ColorToRgbString(format.LineColor));
        }

        // Line width is written only when positive, with a Replace on its text and a suffix
        // appended.
        if (format.LineWidth > 0f)
        {
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), format.LineWidth.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)) + WelriTec.BookmarkStart.b("", key));
        }

        // These two namespaced attributes are written only when the flag is false, so the true
        // case adds nothing.
        if (!format.IsAllowInCell)
        {
            this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), this.namespaceMap[WelriTec.BookmarkStart.b("", key)], WelriTec.BookmarkStart.b("", key));
        }

        if (!format.AllowOverlap)
        {
            this.writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), this.namespaceMap[WelriTec.BookmarkStart.b("", key)], WelriTec.BookmarkStart.b("", key));
        }

        // With NoLine set, this attribute is written and the method returns, so WriteTextBoxFormat
        // is not called.
        if (format.NoLine)
        {
            this.writer.WriteAttribute(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            return;
        }

        this.WriteTextBoxFormat(format);
    }

    /// <summary>
    /// Writes each point as X, then the key-18 value, then Y, and adds the key-18 value once more
    /// after every point except the last; an empty array gives an empty string and a single point
    /// gives only X, value, Y.
    /// </summary>
    private string JoinStyleProperties(CoordinatePair[] points)
    {
        int key = 18;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int count = points.Length;
        for (int i = 0; i < count; i++)
        {
            // This check keeps the trailing fragment off the last point: with three points it
            // follows the first two pairs only.
            if (i + 1 != count)
            {
                builder.Append(string.Concat(new object[]
                {
                    points[i].GetX(),
                    WelriTec.BookmarkStart.b("", key),
                    points[i].GetY(),
                    WelriTec.BookmarkStart.b("", key)
                }));
            }
            else
            {
                builder.Append(string.Concat((object)points[i].GetX(), (object)WelriTec.BookmarkStart.b("", key), (object)points[i].GetY()));
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Joins the integers in list order with the key-14 value after each one except the last, so
    /// [3, 7, 9] gives 3, value, 7, value, 9 and an empty list gives an empty string.
    /// </summary>
    private string JoinIntegers(System.Collections.Generic.List<int> values)
    {
        int key = 14;
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int count = values.Count;
        for (int i = 0; i < count; i++)
        {
            if (i + 1 != count)
            {
                builder.Append(string.Concat((object)values[i], (object)WelriTec.BookmarkStart.b("", key)));
            }
            else
            {
                builder.Append(values[i]);
            }
        }
        return builder.ToString();
    }

    private string WrapModeName(WelriTec.TextBoxWrapMode mode)
    {
        int key = 3;
        // None is tested first, and every other mode reaches the final return.
        if (mode == WelriTec.TextBoxWrapMode.None)
        {
            return WelriTec.BookmarkStart.b("", key);
        }
        return WelriTec.BookmarkStart.b("", key);
    }

    /// <summary>
    /// Bottom and Center have their own branches, while Top shares the default branch with any
    /// value not listed.
    /// </summary>
    private string VerticalAlignmentName(WelriTec.ShapeVerticalAlignment alignment)
    {
        int key = 5;
        switch (alignment)
        {
            case WelriTec.ShapeVerticalAlignment.Bottom:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.ShapeVerticalAlignment.Center:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.ShapeVerticalAlignment.Top:
            default:
                return WelriTec.BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Right, Left and All have their own branches, while None shares the default branch with any
    /// value not listed.
    /// </summary>
    private string LineBreakClearName(WelriTec.Documents.LineBreakClear clear)
    {
        int key = 8;
        switch (clear)
        {
            case WelriTec.Documents.LineBreakClear.Right:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.LineBreakClear.Left:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.LineBreakClear.All:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.LineBreakClear.None:
            default:
                return WelriTec.BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// All seven listed origins have their own branch, and any other value reaches the default;
    /// WriteStyle calls this for both the horizontal origin and the relative-width origin.
    /// </summary>
    private string HorizontalOriginName(WelriTec.Documents.HorizontalOrigin origin)
    {
        int key = 4;
        switch (origin)
        {
            case WelriTec.Documents.HorizontalOrigin.RightMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.LeftMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Page:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.OuterMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.InnerMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Character:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Column:
                return WelriTec.BookmarkStart.b("", key);
            default:
                return WelriTec.BookmarkStart.b("", key);
        }
    }

    /// <summary>
    /// Lists the same cases in the same order as HorizontalOriginName but passes key 11 instead of
    /// 4 to every b call.
    /// </summary>
    private string HorizontalRelationName(WelriTec.Documents.HorizontalOrigin origin)
    {
        int key = 11;
        switch (origin)
        {
            case WelriTec.Documents.HorizontalOrigin.RightMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.LeftMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Page:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.OuterMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.InnerMarginArea:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Character:
                return WelriTec.BookmarkStart.b("", key);
            case WelriTec.Documents.HorizontalOrigin.Column:
                return WelriTec.BookmarkStart.b("", key);
            default:
                return WelriTec.BookmarkStart.b("", key);
        }
    }
}
