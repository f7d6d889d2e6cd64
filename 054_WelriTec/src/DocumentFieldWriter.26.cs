/*
 * Turns a TextBoxFormat into attribute values on the current element of this.writer. WriteStyles
 * drives the work: it looks up origin and alignment names through the private switch helpers and
 * joins position, size, z-order, percentages, rotation and wrap mode into one style attribute. It
 * then writes the wrap polygon, adjustments, fill, line and placement flags as separate
 * attributes, in a fixed sequence. The helpers only map enum values to strings, and each one
 * returns a fixed fallback for members it does not list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

#region DocumentFieldWriter


internal partial class DocumentFieldWriter : IDisposable
{
    #region Methods

    /// <summary>
    /// Builds the style text in a StringBuilder, writes it once as a single attribute, and then
    /// writes the other attributes one after another, so moving steps around changes the order of
    /// the output.
    /// </summary>
    private void WriteStyles(TextBoxFormat format)
    {
        string horizontalOrigin;
        string horizontalAlignment;
        string verticalOrigin;
        string verticalAlignment;
        string polygon;
        string adjustments;
        StringBuilder style;
        Color color;

        // These start empty so the Length checks further down can leave out any part that was
        // never set.
        horizontalOrigin = String.Empty;
        horizontalAlignment = string.Empty;
        verticalOrigin = string.Empty;
        verticalAlignment = string.Empty;
        style = new StringBuilder();

        // Column (horizontal) and Paragraph (vertical) are treated as defaults, so those origins
        // stay empty and are left out of the style.
        if (format.HorizontalOrigin != HorizontalOrigin.Column)
        {
            horizontalOrigin = HorizontalOriginName(format.HorizontalOrigin);
        }
        if (format.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            verticalOrigin = GetVerticalOriginName(format.VerticalOrigin);
        }
        if (format.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            horizontalAlignment = AlignmentConverter.abil(format.HorizontalAlignment);
        }
        if (format.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            verticalAlignment = AlignmentConverter.abil(format.VerticalAlignment);
        }

        if (format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            style.Append(BookmarkStart.b("", 13));
        }
        // Each value is preceded by the same separator fragment, and horizontal position, vertical
        // position, width and height always appear in that order.
        style.Append(spr7158.c(belsarel834.pfd));
        // The Replace runs on the current culture's ToString output, unlike Rotation, which is
        // formatted with the invariant culture.
        style.Append(format.HorizontalPosition.ToString().Replace(spr21596.pfv, spr21596.pfw));
        style.Append(spr7158.c(belsarel834.pfd));
        style.Append(format.VerticalPosition.ToString().Replace(spr21596.pfv, spr21596.pfw));
        style.Append(spr7158.c(belsarel834.pfd));
        style.Append(format.Width.ToString().Replace(spr21596.pfv, spr21596.pfw));
        style.Append(spr7158.c(belsarel834.pfd));
        style.Append(format.Height.ToString().Replace(spr21596.pfv, spr21596.pfw));
        style.Append(spr7158.c(belsarel834.pfd));
        // A nonzero OrderIndex takes precedence, and IsBelowText is checked only when it is zero.
        // For example, OrderIndex 3 with IsBelowText true writes only the index.
        if (format.OrderIndex != 0)
        {
            style.Append(BookmarkStart.b("", 13) + format.OrderIndex.ToString() + BookmarkStart.b("", 13));
        }
        else if (format.IsBelowText == true)
        {
            style.Append(spr21596.lvv);
        }

        if (horizontalOrigin.Length != 0)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(horizontalOrigin);
        }
        if (verticalOrigin.Length != 0)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(verticalOrigin);
        }
        if (horizontalAlignment.Length != 0)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(horizontalAlignment);
        }
        if (verticalAlignment.Length != 0)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(verticalAlignment);
        }
        // Only the presence of the key in the shape's property set is checked, so an explicitly
        // stored zero is still written. For example, LeftPercent 12.5 becomes 125.
        if (format.ParentTextBox.ShapePr.HasKey(1986))
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(format.LeftPercent * 10f);
        }
        if (format.ParentTextBox.ShapePr.HasKey(1987))
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(format.TopPercent * 10f);
        }
        if (format.TextAnchor != ShapeVerticalAlignment.None)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(VerticalAlignmentName(format.TextAnchor));
        }
        if (format.Rotation != 0f)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(format.Rotation.ToString(CultureInfo.InvariantCulture));
        }
        // The wrap mode is appended for every format, whether or not it was set.
        style.Append(spr7158.c(belsarel834.pfd));
        style.Append(FormatWrapMode(format.TextBoxWrapMode));
        // A zero or negative WidthPercent leaves out both the scaled value and its relation name.
        // For example, 40 becomes "400" followed by the lowercased origin name.
        if (format.WidthPercent > 0f)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append((format.WidthPercent * 10f).ToString().ToLower());
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append(HorizontalOriginName(format.RelationWidth).ToLower());
        }
        if (format.HeightPercent > 0f)
        {
            style.Append(spr7158.c(belsarel834.pfd));
            style.Append((format.HeightPercent * 10f).ToString().ToLower());
            style.Append(spr7158.c(belsarel834.pfd));
            // The relation height uses the same vertical-origin names as VerticalOrigin above.
            style.Append(GetVerticalOriginName(format.RelationHeight).ToLower());
        }
        // Extra stored properties are appended unchanged after all computed parts, each behind a
        // separator, in the order the collection enumerates them.
        if (format.HasDocxProps)
        {
            foreach (string property in format.DocxStyleProps)
            {
                style.Append(spr7158.c(belsarel834.pfd) + property);
            }
        }

        this.writer.WriteQualifiedAttribute(spr7158.c(belsarel834.pwt), style.ToString());

        // A null or empty polygon writes no attribute at all.
        if (format.WrapPolygon != null && format.WrapPolygon.Length > 0)
        {
            polygon = FormatPolygon(format.WrapPolygon);
            this.writer.WriteQualifiedAttribute(spr7158.c(belsarel834.pwt), polygon);
        }
        // The Count guard also covers the case where FormatAdjustments would return an empty
        // string for an empty list.
        if (format.Adjustment.Count > 0)
        {
            adjustments = FormatAdjustments(format.Adjustment);
            this.writer.WriteQualifiedAttribute(spr7158.c(belsarel834.pwt), adjustments);
        }

        if (format.FillEfects.Type != BackgroundType.NoBackground)
        {
            this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        }
        else
        {
            this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        }

        // Only solid colour and gradient fills write a colour. Other background types write only
        // the fill attribute above.
        if (format.FillEfects.Type == BackgroundType.Color || format.FillEfects.Type == BackgroundType.Gradient)
        {
            color = Color.Empty;
            // A gradient contributes its first colour, Color1, and a solid fill uses FillColor.
            if (format.FillEfects.Type != BackgroundType.Gradient)
            {
                color = format.FillColor;
            }
            else
            {
                color = format.FillEfects.Gradient.Color1;
            }

            // An empty colour writes nothing, so a fill with no colour set emits no colour
            // attribute.
            if (!color.IsEmpty)
            {
                this.writer.WriteQualifiedAttribute(spr7158.c(belsarel834.pko), spr7158.c(belsarel834.pfd) + ColorToHex(color));
            }
        }

        if (format.LineColor != System.Drawing.Color.Empty)
        {
            this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13) + ColorToHex(format.LineColor));
        }
        // Zero or negative widths are skipped. The width gets the same Replace as the position
        // values, plus a trailing fragment.
        if (format.LineWidth > 0)
        {
            this.writer.WriteQualifiedAttribute(spr7158.c(belsarel834.pja), format.LineWidth.ToString().Replace(spr21596.pfv, spr21596.pfw) + spr7158.c(belsarel834.pfd));
        }

        // Both flags are negated, so these attributes are written only when the behaviour is not
        // allowed.
        if (!format.IsAllowInCell)
        {
            this.writer.WriteEncodedAttribute(spr7158.c(belsarel834.HNe), this.namespaceMap[spr9856.pwc(spr21596.gvy)], BookmarkStart.b("", 13));
        }
        if (!format.AllowOverlap)
        {
            this.writer.WriteEncodedAttribute(BookmarkStart.b("", 13), this.namespaceMap[BookmarkStart.b("", 13)], BookmarkStart.b("", 13));
        }

        // When a line is present, writing its details is handed to WriteTextBoxFormat. When NoLine
        // is set, a single attribute is written instead.
        if (!format.NoLine)
        {
            WriteTextBoxFormat(format);
        }
        else
        {
            this.writer.WriteQualifiedAttribute(BookmarkStart.b("", 13), BookmarkStart.b("", 13));
        }
    }

    /// <summary>
    /// Joins the two values of every point, from yrq and yrr, into one flat list with the same
    /// separator between coordinates and between points. For example, two points give x1, sep, y1,
    /// sep, x2, sep, y2.
    /// </summary>
    private string FormatPolygon(AttributePair[] points)
    {
        StringBuilder builder;

        builder = new StringBuilder();

        for (int i = 0; i < points.Length; i++)
        {
            // The last point gets no trailing separator. This is the only difference between the
            // two branches.
            if (i + 1 == points.Length)
            {
                builder.Append(points[i].yrq() + spr21596.pwx + points[i].yrr());
            }
            else
            {
                builder.Append(points[i].yrq() + spr21596.pwx + points[i].yrr() + spr21596.pwx);
            }
        }
        return builder.ToString();
    }

    /// <summary>
    /// Joins the integers with the same separator as FormatPolygon. An empty list returns an empty
    /// string.
    /// </summary>
    private string FormatAdjustments(List<int> values)
    {
        StringBuilder builder;

        builder = new StringBuilder();
        for (int i = 0; i < values.Count; i++)
        {
            if (i + 1 == values.Count)
            {
                builder.Append(values[i]);
            }
            else
            {
                // Adding the string separator to the int turns the whole expression into a string
                // before it is appended.
                builder.Append(values[i] + spr21596.pwx);
            }
        }
        return builder.ToString();
    }
    /// <summary>
    /// Only ContentPosition.paw maps to its own name. Every other mode, including unlisted ones,
    /// produces the same default string.
    /// </summary>
    private string FormatWrapMode(ContentPosition mode)
    {
        switch (mode)
        {
            case ContentPosition.paw:
                return spr21596.pww;
            default:
                return spr21596.pwv;
        }
    }
    /// <summary>
    /// Any alignment other than Center or Bottom falls back to the Top name. WriteStyles calls this
    /// only after excluding None.
    /// </summary>
    private string VerticalAlignmentName(ShapeVerticalAlignment alignment)
    {
        switch (alignment)
        {
            case ShapeVerticalAlignment.Top:
                {
                    return spr21596.pwu;
                }
            case ShapeVerticalAlignment.Center:
                {
                    return spr21596.pwt;
                }
            case ShapeVerticalAlignment.Bottom:
                {
                    return spr21596.pws;
                }
            default:
                {
                    return spr21596.pwu;
                }
        }
    }
    /// <summary>
    /// The four listed ScanState values each have their own string, and any other state reuses the
    /// string for lkj.
    /// </summary>
    private string FormatTextAnchor(ScanState state)
    {
        switch (state)
        {
            case ScanState.lkj:
                return spr21596.pwr;
            case ScanState.lkk:
                return spr21596.pwq;
            case ScanState.lkl:
                return spr21596.pwp;
            case ScanState.lkm:
                return spr21596.pwo;
            default:
                return spr21596.pwr;
        }
    }
    /// <summary>
    /// WriteStyles uses this for both HorizontalOrigin and RelationWidth. Unlisted values fall back
    /// to the Page name.
    /// </summary>
    private string HorizontalOriginName(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Page:
                {
                    return spr21596.pwk;
                }
            case HorizontalOrigin.Column:
                {
                    return spr21596.pwj;
                }
            case HorizontalOrigin.Character:
                {
                    return spr21596.pwi;
                }
            case HorizontalOrigin.LeftMarginArea:
                {
                    return spr21596.pwh;
                }
            case HorizontalOrigin.RightMarginArea:
                {
                    return spr21596.pwg;
                }
            case HorizontalOrigin.InnerMarginArea:
                {
                    return spr21596.pwf;
                }
            case HorizontalOrigin.OuterMarginArea:
                {
                    return spr21596.pwe;
                }
            default:
                {
                    return spr21596.pwk;
                }
        }
    }
    /// <summary>
    /// Covers the same seven origins as HorizontalOriginName but returns a separate set of strings,
    /// with the same Page fallback.
    /// </summary>
    private string FormatHorizontalOrigin(HorizontalOrigin origin)
    {
        switch (origin)
        {
            case HorizontalOrigin.Page:
                {
                    return spr21596.pwd;
                }
            case HorizontalOrigin.Column:
                {
                    return spr21596.pwc;
                }
            case HorizontalOrigin.Character:
                {
                    return spr21596.pwb;
                }
            case HorizontalOrigin.LeftMarginArea:
                {
                    return spr21596.pwa;
                }
            case HorizontalOrigin.RightMarginArea:
                {
                    return spr21596.pvz;
                }
            case HorizontalOrigin.InnerMarginArea:
                {
                    return spr21596.pvy;
                }
            case HorizontalOrigin.OuterMarginArea:
                {
                    return spr21596.pvx;
                }
            default:
                {
                    return spr21596.pwd;
                }
        }
    }

    #endregion
}
#endregion //DocumentFieldWriter
