/*
 * Turns border styles, pictures, shapes and bordered elements into control-word text, either
 * returned as strings or written through the shared `writer` with prefixes looked up in
 * `namespaceMap`. `WriteElementAttributes` is the one place that combines the others: it writes an
 * outer element, adds margin text from `FormatMargins`, left-border attributes that use
 * `ConvertBorderStyle`, and picture markup, then closes everything it opened. `WriteBookmarkEnd`
 * reads the shared `bookmarkIds` and `cellGroupIds` and either defers an id into `collectedIds` or
 * writes list content at once.
 */
using System;
using System.Text;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class DocumentFieldWriter : IDisposable 
{
    /// <summary>
    /// Maps each border style to one control word. `None`, `Cleared` and any unlisted value give an
    /// empty string, so the caller appends nothing. When `isWord12` is true, four of the gap styles
    /// return a value from `BookmarkStart.b` instead of their own word.
    /// </summary>
    private string ConvertBorderStyle(BorderStyle lineStyle, bool isWord12)
    {
        switch (lineStyle)
        {
            case BorderStyle.None: return string.Empty;
            case BorderStyle.Single: return @"\brdrs";
            case BorderStyle.Thick: return @"\brdrth";
            case BorderStyle.Double: return @"\brdrdb";
            case BorderStyle.Hairline: return @"\brdrs";
            case BorderStyle.Dot: return @"\brdrdot";
            case BorderStyle.DashLargeGap: return @"\brdrdash";
            case BorderStyle.DotDash: return @"\brdrdashd";
            case BorderStyle.DotDotDash: return @"\brdrdashdd";
            case BorderStyle.Triple: return @"\brdrtriple";
            case BorderStyle.ThinThickSmallGap: return @"\brdrtnthsg";
            case BorderStyle.ThickThinSmallGap: return isWord12 ? BookmarkStart.b("", 5) : @"\brdrthtnsg";
            case BorderStyle.ThinThickThinSmallGap: return @"\brdrtnthtnsg";
            case BorderStyle.ThinThickMediumGap: return isWord12 ? BookmarkStart.b("", 5) : @"\brdrtnthmg";
            case BorderStyle.ThickThinMediumGap: return isWord12 ? BookmarkStart.b("", 5) : @"\brdrthtnmg";
            case BorderStyle.ThinThickThinMediumGap: return isWord12 ? BookmarkStart.b("", 5) : @"\brdrtnthtnmg";
            case BorderStyle.ThinThickLargeGap: return @"\brdrtnthlg";
            case BorderStyle.ThickThinLargeGap: return @"\brdrthtnlg";
            case BorderStyle.ThinThickThinLargeGap: return @"\brdrtnthtnlg";
            case BorderStyle.Wave: return @"\brdrwavy";
            case BorderStyle.DoubleWave: return @"\brdrwavydb";
            case BorderStyle.DashSmallGap: return @"\brdrdashsm";
            case BorderStyle.DashDotStroker: return @"\brdrdashdotstr";
            case BorderStyle.Emboss3D: return @"\brdremboss";
            case BorderStyle.Engrave3D: return @"\brdrengrave";
            case BorderStyle.Outset: return @"\brdroutset";
            case BorderStyle.Inset: return @"\brdrinset";
            case BorderStyle.Cleared: return "";
            case BorderStyle.TwistedLines1: return @"\brdrtwistedlines1";
            default:
                return "";
        }
    }

    private string FormatPicture(DocPicture picture)
    {
        StringBuilder sb = new StringBuilder();

        // Only non-inline pictures get the header and behind-text flags. Inline pictures start
        // directly with the position words.
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline) 
            sb.Append(@"\shpfhdr0\shpbehindtxt1");
        sb.Append(@"\shpleft");
        sb.Append(picture.HorizontalPosition.ToString().Replace(BookmarkStart.b("__87aictEEmNncwlmx32uvcwKE_0v3ZIpHnS9gR5pYxMyI6CB8Nbsg9Dt92lwFrae0k_b", 10), BookmarkStart.b("__87aictEEmNncwlmx32uvcwKE_0v3ZIpHnS9gR5pYxMyI6CB8Nbsg9Dt92lwFrae0k_d", 10)));

        sb.Append(@"\shptop");
        sb.Append(picture.VerticalPosition.ToString().Replace(BookmarkStart.b("__87aictEEmNncwlmx32uvcwKE_0v3ZIpHnS9gR5pYxMyI6CB8Nbsg9Dt92lwFrae0k_b", 10), BookmarkStart.b("__87aictEEmNncwlmx32uvcwKE_0v3ZIpHnS9gR5pYxMyI6CB8Nbsg9Dt92lwFrae0k_d", 10)));

        // Size is scaled by a percentage and then rounded. For example, Width 200 at WidthScale 50
        // gives 100. `Math.Round` rounds halves to even, so 101 at 50 gives 50.5, which becomes
        // 50.
        int width = (int)System.Math.Round((double)(picture.Width * picture.WidthScale / 100.0f));
        sb.Append(@"\shpwrk");
        sb.Append(width);

        int height = (int)System.Math.Round((double)(picture.Height * picture.HeightScale / 100.0f));
        sb.Append(@"\shpwrk");
        sb.Append(height);

        sb.Append(@"\shpz");

        // Column and Paragraph are the default origins and add no text. Any other origin adds a
        // page control word followed by its name.
        if (picture.HorizontalOrigin != HorizontalOrigin.Column)
        {
            sb.Append(@"\shp\shpbxpage");
            sb.Append(HorizontalOriginName(picture.HorizontalOrigin));
        }

        if (picture.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            sb.Append(@"\shpbypage");
            sb.Append(GetVerticalOriginName(picture.VerticalOrigin));
        }

        if (picture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            sb.Append(@"\shprslt");
            sb.Append(AlignmentConverter.abil(picture.HorizontalAlignment).ToLower());
        }

        if (picture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            sb.Append(@"\shpvert");
            sb.Append(AlignmentConverter.abil(picture.VerticalAlignment).ToLower());
        }

        // `int.MaxValue` marks "no order index" and suppresses this `\shpz` word. Otherwise the
        // index is made positive, and made negative for pictures wrapped Behind. For example, an
        // index of -3 gives 3, or -3 when the picture is Behind.
        if (picture.OrderIndex != int.MaxValue)
        {
            long zorder = System.Math.Abs(picture.OrderIndex);
            if (picture.TextWrappingStyleEx == TextWrappingStyle.Behind)
                zorder = -System.Math.Abs(picture.OrderIndex);
            sb.Append(@"\shpz" + zorder.ToString());
        }

        sb.Append(BookmarkStart.b("", 10));
        return sb.ToString();
    }

    private void WriteShapeGroup(ShapeGroup group)
    {
        // A null group produces no output. Any other group is handed to `ExportShape` as a whole.
        if (group == null)
            return;

        ExportShape(group);
    }

    /// <summary>
    /// Returns an empty string whatever object is passed, because the builder never receives
    /// content.
    /// </summary>
    private string BuildEmptyMarkup(IDocumentObject shapeGroup)
    {
        StringBuilder sb = new StringBuilder();

        return sb.ToString();
    }

    private string FormatShape(ShapeObject shape)
    {
        StringBuilder sb = new StringBuilder();
        // Unlike `FormatPicture`, a non-inline shape adds only the below-text flag.
        if (shape.TextWrappingStyle != TextWrappingStyle.Inline)
            sb.Append(@"\shpfblwtxt1");
        sb.Append(@"\shp");
        sb.Append(shape.HorizontalAlignment.ToString().Replace(BookmarkStart.b("Q_0n9I2aZHhHpsxyEd7yCOiOqYNX2Eqw_F2XF3Eo6_z6qQ", 12), BookmarkStart.b("Q_0n9I2aZHhHpsxyEd7yCOiOqYNX2Eqw_F2XF3Eo6_b6", 12)));
        sb.Append(@"\shpbxpage");
        sb.Append(shape.VerticalAlignment.ToString().Replace(BookmarkStart.b("Q_0n9I2aZHhHpsxyEd7yCOiOqYNX2Eqw_F2XF3Eo6_z6qQ", 12), BookmarkStart.b("Q_0n9I2aZHhHpsxyEd7yCOiOqYNX2Eqw_F2XF3Eo6_b6", 12)));
        sb.Append(BookmarkStart.b("", 12));
        sb.Append(shape.Width.ToString());
        sb.Append(BookmarkStart.b("", 12));
        sb.Append(shape.Height.ToString());
        sb.Append(BookmarkStart.b("", 12));
        if (shape.HorizontalOrigin != HorizontalOrigin.Column)
        {
            sb.Append(BookmarkStart.b("", 12));
            sb.Append(HorizontalOriginName(shape.HorizontalOrigin));
        }
        if (shape.VerticalOrigin != VerticalOrigin.Paragraph)
        {
            sb.Append(@"\shpbypage");
            sb.Append(GetVerticalOriginName(shape.VerticalOrigin));
        }
        // Alignment names come from the enum's own `ToString`, lowercased. They do not pass
        // through `AlignmentConverter` as they do for pictures.
        if (shape.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            sb.Append(@"\shprslt");
            sb.Append(shape.HorizontalAlignment.ToString().ToLower());
        }
        if (shape.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            sb.Append(@"\shpvert");
            sb.Append(shape.VerticalAlignment.ToString().ToLower());
        }
        // The z-order is written unchanged whenever it is not the `int.MaxValue` marker. There is
        // no sign change for wrapping style.
        if (shape.ZOrder != int.MaxValue)
            sb.Append(@"\shpz" + shape.ZOrder.ToString());
        sb.Append(BookmarkStart.b("", 12));
        return sb.ToString();
    }

    private void WriteElementAttributes(BorderedElement element)
    {
        Color borderColor = Color.Empty;
        string borderStr, widthStr, colorStr;

        borderStr = string.Empty;
        // The cast requires the element to be a `DocPicture` at run time, otherwise it throws
        // `InvalidCastException`.
        borderStr = GetPictureMarkup((DocPicture)element, false, null);
        // This outer element stays open through all the border writes below and is closed by the
        // second `EndElement` at the end of the method.
        writer.StartElementInNamespace(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("lpf_8QO7Uxquk85Csmg2pZ_vfAtUwkLdmpGA6lbACuEN8o4", 16)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
        widthStr = FormatMargins(element);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", 16), widthStr);

        // Border attributes are written only when the element has a border at all. Only the left
        // border is examined.
        if (!element.Borders.NoBorder)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));

            if (element.Borders.Left.BorderType != BorderStyle.None)
            {
                borderColor = element.Borders.Left.Color;
                // `Color` equality also compares the name. A black built with
                // `FromArgb(255,0,0,0)` does not equal `Color.Black`, so it is still written as a
                // colour.
                if (!borderColor.IsEmpty && element.Borders.Left.Color != Color.Black)
                {
                    colorStr = ColorTranslator.ToHtml(element.Borders.Left.Color);
                    writer.WriteQualifiedAttribute(BookmarkStart.b("", 16), colorStr);
                }
            }

            // A width is written only for a visible left border whose width is greater than zero.
            if (element.Borders.Left.BorderType != BorderStyle.None && element.Borders.Left.LineWidth > 0f)
                writer.WriteQualifiedAttribute(@"\brdrw", element.Borders.Left.LineWidth.ToString() + @"\brdrw");

            // Single is treated as the default and needs no style element. Every other visible
            // style gets a nested element that is opened, filled and closed straight away, so
            // nesting stays balanced.
            if (element.Borders.Left.BorderType != BorderStyle.None && element.Borders.Left.BorderType != BorderStyle.Single)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
                writer.WriteQualifiedAttribute(BookmarkStart.b("", 16), ConvertBorderStyle(element.Borders.Left.BorderType, true));
                writer.EndElement();
            }
        }

        // The inner element receives the picture markup and the title. Each is skipped when null.
        writer.StartElementInNamespace(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)]);
        if (borderStr != null)
            writer.WriteEncodedAttribute(BookmarkStart.b("", 16), namespaceMap[BookmarkStart.b("", 16)], borderStr);
        if (element.Title != null)
            writer.WriteEncodedAttribute(@"\shptitle", namespaceMap[BookmarkStart.b("", 16)], element.Title);
        writer.EndElement();
        writer.EndElement();
    }

    private string FormatMargins(BorderedElement element)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append(BookmarkStart.b("", 12));

        // Offsets are written only when non-zero, so a zero offset omits both its marker and its
        // value. For example, a value of 12.5 rounds to 12.
        if (element.rua() != 0f)
        {
            sb.Append(BookmarkStart.b("", 12));
            int horizontalOffset = (int)System.Math.Round((double)element.rua());
            sb.Append(horizontalOffset.ToString() + BookmarkStart.b("", 12));
        }

        if (element.rud() != 0f)
        {
            sb.Append(BookmarkStart.b("", 12));
            int verticalOffset = (int)System.Math.Round((double)element.rud());
            sb.Append(verticalOffset.ToString() + BookmarkStart.b("", 12));
        }

        sb.Append(BookmarkStart.b("", 12));
        // Width and height are always written, rounded to whole numbers, and come after any
        // offsets.
        int widthByteCount = (int)System.Math.Round((double)element.ruh());
        sb.Append(widthByteCount);
        sb.Append(BookmarkStart.b("", 12));

        int heightByteCount = (int)System.Math.Round((double)element.rui());
        sb.Append(heightByteCount);
        sb.Append(BookmarkStart.b("", 12));
        return sb.ToString();
    }

    internal void WriteBookmarkEnd(BookmarkEnd bookmarkEnd)
    {
        int ilsID;

        if (!bookmarkIds.ContainsKey(bookmarkEnd.Name))
            return;
        ilsID = bookmarkIds[bookmarkEnd.Name];
        // A cell-group bookmark whose id is listed in `cellGroupIds` is queued in `collectedIds`
        // for later instead of being written now.
        if (bookmarkEnd.IsCellGroupBkmk && cellGroupIds.Contains(ilsID))
        {
            collectedIds.Add(ilsID);
            return;
        }
        WriteListContent(ilsID);            
    }

}
