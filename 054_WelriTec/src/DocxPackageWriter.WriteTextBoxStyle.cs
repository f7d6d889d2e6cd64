using System.Drawing;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : System.IDisposable {

    private void WriteTextBoxStyle(TextBoxFormat format) {
        int key = 2;
        string horizontalOrigin = string.Empty;
        string horizontalAlignment = string.Empty;
        string verticalOrigin = string.Empty;
        string verticalAlignment = string.Empty;
        StringBuilder style = new StringBuilder();

        if (format.HorizontalOrigin != HorizontalOrigin.Column) {
            horizontalOrigin = FormatHorizontalOrigin(format.HorizontalOrigin);
        }
        if (format.VerticalOrigin != VerticalOrigin.Paragraph) {
            verticalOrigin = FormatVerticalOrigin(format.VerticalOrigin);
        }
        if (format.HorizontalAlignment != ShapeHorizontalAlignment.None) {
            horizontalAlignment = EnumStringMaps.NameFromShapeHorizontalAlignment(format.HorizontalAlignment);
        }
        if (format.VerticalAlignment != ShapeVerticalAlignment.None) {
            verticalAlignment = EnumStringMaps.NameFromShapeVerticalAlignment(format.VerticalAlignment);
        }
        if (format.TextWrappingStyle != TextWrappingStyle.Inline) {
            style.Append(WelriTec.BookmarkStart.b("", key));
        }

        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.HorizontalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.VerticalPosition.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.Width.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(format.Height.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)));
        style.Append(WelriTec.BookmarkStart.b("", key));

        if (format.OrderIndex != 0L) {
            style.Append(WelriTec.BookmarkStart.b("", key) + format.OrderIndex.ToString() + WelriTec.BookmarkStart.b("", key));
        } else if (format.IsBelowText) {
            style.Append(WelriTec.BookmarkStart.b("", key));
        }

        if (horizontalOrigin.Length != 0) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(horizontalOrigin);
        }
        if (verticalOrigin.Length != 0) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(verticalOrigin);
        }
        if (horizontalAlignment.Length != 0) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(horizontalAlignment);
        }
        if (verticalAlignment.Length != 0) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(verticalAlignment);
        }

        if (format.ParentTextBox.ShapePr.HasKey(1986)) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.LeftPercent * 10f);
        }
        if (format.ParentTextBox.ShapePr.HasKey(1987)) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.TopPercent * 10f);
        }

        if (format.TextAnchor != ShapeVerticalAlignment.None) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(FormatVerticalAlignment2(format.TextAnchor));
        }
        if (format.Rotation != 0f) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(format.Rotation.ToString(CultureInfo.InvariantCulture));
        }

        style.Append(WelriTec.BookmarkStart.b("", key));
        style.Append(FormatWrapMode(format.TextBoxWrapMode));

        if (format.WidthPercent > 0f) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            float widthPercent = format.WidthPercent * 10f;
            style.Append(widthPercent.ToString().ToLower());
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(FormatHorizontalOrigin(format.RelationWidth).ToLower());
        }
        if (format.HeightPercent > 0f) {
            style.Append(WelriTec.BookmarkStart.b("", key));
            float heightPercent = format.HeightPercent * 10f;
            style.Append(heightPercent.ToString().ToLower());
            style.Append(WelriTec.BookmarkStart.b("", key));
            style.Append(FormatVerticalOrigin(format.RelationHeight).ToLower());
        }

        if (format.HasDocxProps) {
            foreach (string property in format.DocxStyleProps) {
                style.Append(WelriTec.BookmarkStart.b("", key) + property);
            }
        }

        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), style.ToString());

        if (format.WrapPolygon != null && format.WrapPolygon.Length > 0) {
            string polygon = FormatPolygon(format.WrapPolygon);
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), polygon);
        }
        if (format.Adjustment.Count > 0) {
            string adjustments = FormatAdjustments(format.Adjustment);
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), adjustments);
        }

        if (format.FillEfects.Type != BackgroundType.NoBackground) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        } else {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
        }

        if (format.FillEfects.Type == BackgroundType.Color || format.FillEfects.Type == BackgroundType.Gradient) {
            Color fillColor = Color.Empty;
            if (format.FillEfects.Type != BackgroundType.Gradient) {
                fillColor = format.FillColor;
            } else {
                fillColor = format.FillEfects.Gradient.Color1;
            }
            if (!fillColor.IsEmpty) {
                writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key) + ColorToHex(fillColor));
            }
        }

        if (format.LineColor != Color.Empty) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key) + ColorToHex(format.LineColor));
        }
        if (format.LineWidth > 0f) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), format.LineWidth.ToString().Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)) + WelriTec.BookmarkStart.b("", key));
        }
        if (!format.IsAllowInCell) {
            writer.WritePrefixedAttribute(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], WelriTec.BookmarkStart.b("", key));
        }
        if (!format.AllowOverlap) {
            writer.WritePrefixedAttribute(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], WelriTec.BookmarkStart.b("", key));
        }

        if (format.NoLine) {
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key));
            return;
        }
        WriteTextBoxFormat(format);
    }

    private string FormatPolygon(AttributePair[] points) {
        int key = 5;
        StringBuilder result = new StringBuilder();
        int count = points.Length;
        for (int i = 0; i < count; i++) {
            if (i + 1 != count) {
                result.Append(points[i].GetFirst() + WelriTec.BookmarkStart.b("", key) + points[i].GetSecond() + WelriTec.BookmarkStart.b("", key));
            } else {
                result.Append(points[i].GetFirst() + WelriTec.BookmarkStart.b("", key) + points[i].GetSecond());
            }
        }
        return result.ToString();
    }

    private string FormatAdjustments(System.Collections.Generic.List<int> values) {
        int key = 15;
        StringBuilder result = new StringBuilder();
        int count = values.Count;
        for (int i = 0; i < count; i++) {
            if (i + 1 != count) {
                result.Append(values[i] + WelriTec.BookmarkStart.b("", key));
            } else {
                result.Append(values[i]);
            }
        }
        return result.ToString();
    }

    private string FormatWrapMode(TextWrapMode mode) {
        int key = 14;
        if (mode == TextWrapMode.None) {
            return WelriTec.BookmarkStart.b("", key);
        }
        return WelriTec.BookmarkStart.b("", key);
    }

    private string FormatVerticalAlignment2(ShapeVerticalAlignment alignment) {
        int key = 5;
        switch (alignment) {
        case ShapeVerticalAlignment.Center:
            return WelriTec.BookmarkStart.b("", key);
        case ShapeVerticalAlignment.Bottom:
            return WelriTec.BookmarkStart.b("", key);
        case ShapeVerticalAlignment.Top:
        default:
            return WelriTec.BookmarkStart.b("", key);
        }
    }

#if WELRITEC_DOCXPACKAGEWRITER_24_ANCHORKIND_COPY // text anchor name again (as FormatVerticalAlignment2 above, plus Distribute) over an anchor type no file declares (AnchorKind is spacing widths/angles); called by no file
    private string FormatAnchorKind(AnchorKind kind) {
        int key = 14;
        switch (kind) {
        case AnchorKind.Center:
            return WelriTec.BookmarkStart.b("", key);
        case AnchorKind.Bottom:
            return WelriTec.BookmarkStart.b("", key);
        case AnchorKind.Distribute:
            return WelriTec.BookmarkStart.b("", key);
        case AnchorKind.Top:
        default:
            return WelriTec.BookmarkStart.b("", key);
        }
    }
#endif

    private string FormatHorizontalOrigin(HorizontalOrigin origin) {
        int key = 0;
        switch (origin) {
        case HorizontalOrigin.Page:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.Column:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.Character:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.LeftMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.RightMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.InnerMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.OuterMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        default:
            return WelriTec.BookmarkStart.b("", key);
        }
    }

    private string FormatHorizontalOriginCode(HorizontalOrigin origin) {
        int key = 17;
        switch (origin) {
        case HorizontalOrigin.Page:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.Column:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.Character:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.LeftMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.RightMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.InnerMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        case HorizontalOrigin.OuterMarginArea:
            return WelriTec.BookmarkStart.b("", key);
        default:
            return WelriTec.BookmarkStart.b("", key);
        }
    }
}
