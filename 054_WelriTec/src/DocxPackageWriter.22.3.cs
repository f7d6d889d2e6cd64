/*
 * Writes one text box to the shared writer. Every element and attribute name comes from
 * ColumnCollection.b, and namespaces are resolved through namespaceMap. The method first writes
 * either an inline or a floating placement block. It then writes the size, the wrap settings, the
 * shape properties, the fill, the outline, the body content and the optional relative-size blocks.
 * Body items go to WriteBodyRegion, a picture fill goes to ResolvePictureSource, and the one
 * identifier comes from NextId. The output follows call order, so the number and place of the vcq
 * calls must stay aligned with the vcr, vco and vcp calls around them.
 */
using WelriTec.Collections;

internal partial class DocxPackageWriter : System.IDisposable {
    /// <summary>
    /// Reads textBox.Format, textBox.Fill, textBox.Body, Document and Owner, plus one value fetched
    /// from the text box by key. It has no null check, so a null textBox throws a
    /// NullReferenceException at the first Format access in the inline test.
    /// </summary>
    private void WriteTextBox2(WelriTec.Fields.TextBox textBox) {
        // Fixed at 1 and reused by every ColumnCollection.b lookup in the method.
        int stringKey = 1;
        writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        // An inline box gets a fixed group of four constant pairs, with no wrap distances, z-order
        // or position. Every other wrapping style takes the floating branch below.
        if (textBox.Format.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline) {
            writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        } else {
            writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            // Wrap distances are scaled by 12700 and written as float text without rounding,
            // unlike width, height and the offsets, which are rounded to whole numbers. For
            // example, a WrapDistanceTop of 9 gives 114300.
            float distanceTop = textBox.Format.WrapDistanceTop * 12700f;
            writer.vco(ColumnCollection.b("", stringKey), distanceTop.ToString());
            float distanceBottom = textBox.Format.WrapDistanceBottom * 12700f;
            writer.vco(ColumnCollection.b("", stringKey), distanceBottom.ToString());
            float distanceLeft = textBox.Format.WrapDistanceLeft * 12700f;
            writer.vco(ColumnCollection.b("", stringKey), distanceLeft.ToString());
            float distanceRight = textBox.Format.WrapDistanceRight * 12700f;
            writer.vco(ColumnCollection.b("", stringKey), distanceRight.ToString());
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            // OrderIndex goes through ToUnsignedText instead of ToString. Its sign also drives the
            // choice just below.
            writer.vco(ColumnCollection.b("", stringKey), ToUnsignedText(textBox.Format.OrderIndex));

            string behindText;
            // The first branch is taken when IsBelowText is set or OrderIndex is negative. For
            // OrderIndex -1 it is chosen even when IsBelowText is false.
            if (textBox.Format.IsBelowText || textBox.Format.OrderIndex < 0) {
                behindText = ColumnCollection.b("", stringKey);
            } else {
                behindText = ColumnCollection.b("", stringKey);
            }
            writer.vco(ColumnCollection.b("", stringKey), behindText);
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));

            // Each of these two-way choices writes exactly one pair: first picked by
            // IsAllowInCell, then by AllowOverlap.
            if (!textBox.Format.IsAllowInCell) {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            } else {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            }

            if (!textBox.Format.AllowOverlap) {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            } else {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            }

            writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vcq();

            // For horizontal placement, an alignment other than None takes priority and
            // HorizontalPosition is ignored. Only when the alignment is None is the position
            // scaled and rounded.
            writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vco(ColumnCollection.b("", stringKey), HorizontalOriginName(textBox.Format.HorizontalOrigin));
            if (textBox.Format.HorizontalAlignment != WelriTec.ShapeHorizontalAlignment.None) {
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                string horizontalAlign = FormatHorizontalAlignment(textBox.Format.HorizontalAlignment);
                writer.vcp(horizontalAlign);
                writer.vcq();
            } else {
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                // Math.Round on the double product rounds halves to even before the cast. A
                // HorizontalPosition of 1.5 gives 19050, and -2 gives -25400.
                int horizontalOffset = (int)System.Math.Round((double)(textBox.Format.HorizontalPosition * 12700f));
                writer.vcp(horizontalOffset.ToString());
                writer.vcq();
            }
            writer.vcq();

            // Vertical placement follows the same alignment-before-offset rule. Its origin text
            // comes from FormatVerticalOriginOffset, while the relative height near the end uses
            // FormatVerticalOrigin.
            writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vco(ColumnCollection.b("", stringKey), FormatVerticalOriginOffset(textBox.Format.VerticalOrigin));
            if (textBox.Format.VerticalAlignment != WelriTec.ShapeVerticalAlignment.None) {
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                string verticalAlign = FormatVerticalAlignment(textBox.Format.VerticalAlignment);
                writer.vcp(verticalAlign);
                writer.vcq();
            } else {
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                // The vertical offset is computed the same way as the horizontal one: a
                // VerticalPosition of 10 gives 127000.
                int verticalOffset = (int)System.Math.Round((double)(textBox.Format.VerticalPosition * 12700f));
                writer.vcp(verticalOffset.ToString());
                writer.vcq();
            }
            writer.vcq();
        }

        // This size group is written for both inline and floating boxes. A width of 72 is scaled
        // by 12700 and rounded to 914400.
        writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        int width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), width.ToString());
        int height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), height.ToString());
        writer.vcq();

        // Only floating boxes get a wrap group; inline boxes skip the whole switch.
        if (textBox.Format.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline) {
            // This switch reads the wrap kind from the text box by key 4097 and casts it. It does
            // not use Format.TextWrappingStyle, which the test above checked, so the two can
            // select different paths.
            WelriTec.Documents.TextWrappingStyle wrappingStyle = (WelriTec.Documents.TextWrappingStyle)textBox.__nd4735e3a265e16eee03f5971(4097);
            switch (wrappingStyle) {
            case WelriTec.Documents.TextWrappingStyle.TopAndBottom:
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vcq();
                break;
            case WelriTec.Documents.TextWrappingStyle.Square:
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                // The wrap side text comes from FormatTextWrappingSideWithBoth, the same helper
                // the Tight and Through cases use.
                writer.vco(ColumnCollection.b("", stringKey), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                writer.vcq();
                break;
            // Tight and Through write the same content. The polygon is written through WriteItems,
            // together with IsEditWrapPolygonPoint, only when WrapPolygon is non-null and holds at
            // least one point.
            case WelriTec.Documents.TextWrappingStyle.Tight:
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0) {
                    WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                }
                writer.vcq();
                break;
            case WelriTec.Documents.TextWrappingStyle.Through:
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), FormatTextWrappingSideWithBoth(textBox.Format.TextWrappingType));
                if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0) {
                    WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                }
                writer.vcq();
                break;
            // InFrontOfText and any unlisted value, including Inline if the keyed value holds it,
            // share this branch and write no extra pairs.
            case WelriTec.Documents.TextWrappingStyle.InFrontOfText:
            default:
                writer.vcr(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vcq();
                break;
            }
        }

        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        // This is the only NextId call, so each call of this method takes exactly one identifier.
        writer.vco(ColumnCollection.b("", stringKey), NextId());
        writer.vco(ColumnCollection.b("", stringKey), "");
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vcq();
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);

        // The extra pair is written only for TopToBottomRotated. The text-direction switch further
        // down sends that same value to its default branch.
        if (textBox.Format.LayoutFlowAlt == WelriTec.Documents.TextDirection.TopToBottomRotated) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        }

        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        writer.vcq();
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);

        // Rotation is left out when it is exactly 0. Otherwise it is scaled by 60000 and rounded,
        // so 45 becomes 2700000 and -90 becomes -5400000.
        if (textBox.Format.Rotation != 0f) {
            double rotation = System.Math.Round((double)(textBox.Format.Rotation * 60000f));
            writer.vco(ColumnCollection.b("", stringKey), rotation.ToString());
        }

        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        // Uses the same formula as the earlier size group, so both places carry identical width
        // and height numbers.
        width = (int)System.Math.Round((double)(textBox.Format.Width * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), width.ToString());
        height = (int)System.Math.Round((double)(textBox.Format.Height * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), height.ToString());
        writer.vcq();
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        // DrawingShapeType is written as it stands, without a formatting helper.
        writer.vco(ColumnCollection.b("", stringKey), textBox.Format.DrawingShapeType);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vcq();
        writer.vcq();

        // Only picture and solid fills produce output. Any other FillType writes no fill group.
        if (textBox.Fill.FillType == WelriTec.Fields.Shape.FillType.Picture) {
            // A temporary DocPicture is built on the text box's document, and image bytes are
            // loaded only when they are present and non-empty. Its aei is set to the text box's
            // Owner before ResolvePictureSource, called with false and null, returns the
            // identifier that the vcp call writes.
            WelriTec.Fields.DocPicture picture = new WelriTec.Fields.DocPicture(textBox.Document);
            if (textBox.Fill.ImageBytes != null && textBox.Fill.ImageBytes.Length > 0) {
                picture.LoadImage(textBox.Fill.ImageBytes);
            }
            picture.aei = textBox.Owner;
            string pictureId = ResolvePictureSource(picture, false, null);
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)], pictureId);
            writer.vcq();
            writer.vcq();
        } else if (textBox.Fill.FillType == WelriTec.Fields.Shape.FillType.Solid) {
            System.Drawing.Color fillColor = textBox.Format.FillColor;
            // A solid fill whose FillColor is Color.Empty writes nothing at all.
            if (!fillColor.IsEmpty) {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), ColorToHex(textBox.Format.FillColor));
                writer.vcq();
                writer.vcq();
            }
        }

        // The outline group is skipped when NoLine is set. Otherwise the width is scaled and
        // rounded (0.75 gives 9525), and the style code comes from FormatTextBoxLineStyleCode.
        if (!textBox.Format.NoLine) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            double lineWidth = System.Math.Round((double)(textBox.Format.LineWidth * 12700f));
            writer.vco(ColumnCollection.b("", stringKey), lineWidth.ToString());
            writer.vco(ColumnCollection.b("", stringKey), FormatTextBoxLineStyleCode(textBox.Format.LineStyle));
            System.Drawing.Color lineColor = textBox.Format.LineColor;
            // Both color and dashing sit under the non-empty LineColor check, so an empty
            // LineColor also drops LineDashing.
            if (!lineColor.IsEmpty) {
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), ColorToHex(textBox.Format.LineColor));
                writer.vcq();
                writer.vcq();
                writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
                writer.vco(ColumnCollection.b("", stringKey), FormatLineDashing(textBox.Format.LineDashing));
                writer.vcq();
            }
            writer.vcq();
        }

        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        // Body items are written in index order by WriteBodyRegion with false. An empty body
        // writes only the surrounding pairs.
        for (int index = 0; index < textBox.Body.Items.Count; index++) {
            WriteBodyRegion(textBox.Body.Items[index], false);
        }
        writer.vcq();
        writer.vcq();
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));

        // Three directions get their own value. LeftToRightRotated, TopToBottomRotated and any
        // unlisted direction share the default.
        switch (textBox.Format.LayoutFlowAlt) {
        case WelriTec.Documents.TextDirection.RightToLeft:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        case WelriTec.Documents.TextDirection.LeftToRight:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        case WelriTec.Documents.TextDirection.RightToLeftRotated:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        case WelriTec.Documents.TextDirection.LeftToRightRotated:
        case WelriTec.Documents.TextDirection.TopToBottomRotated:
        default:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        }

        // The wrap mode comes from FormatWrapMode. The internal margins follow in left, top,
        // right, bottom order, each scaled and rounded; a left margin of 7.2 gives 91440 and a top
        // margin of 3.6 gives 45720.
        writer.vco(ColumnCollection.b("", stringKey), FormatWrapMode(textBox.Format.TextBoxWrapMode));
        double leftInset = System.Math.Round((double)(textBox.Format.InternalMargin.Left * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), leftInset.ToString());
        double topInset = System.Math.Round((double)(textBox.Format.InternalMargin.Top * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), topInset.ToString());
        double rightInset = System.Math.Round((double)(textBox.Format.InternalMargin.Right * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), rightInset.ToString());
        double bottomInset = System.Math.Round((double)(textBox.Format.InternalMargin.Bottom * 12700f));
        writer.vco(ColumnCollection.b("", stringKey), bottomInset.ToString());

        // Center and Bottom have their own values; None and every other anchor fall to the
        // default.
        switch (textBox.Format.TextAnchor) {
        case WelriTec.ShapeVerticalAlignment.Center:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        case WelriTec.ShapeVerticalAlignment.Bottom:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        default:
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            break;
        }

        writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        // The extra pair appears only when TextUpRight is false. When it is true, nothing is
        // added.
        if (!textBox.Format.TextUpRight) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
        }

        // Exactly one of two empty groups is written, chosen by IsFitShapeToText.
        if (!textBox.Format.IsFitShapeToText) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vcq();
        } else {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), namespaceMap[ColumnCollection.b("", stringKey)]);
            writer.vcq();
        }

        // These four calls follow the body and text settings. Their count must match the groups
        // opened earlier, or every later pair lands at a different depth.
        writer.vcq();
        writer.vcq();
        writer.vcq();
        writer.vcq();

        // Relative width is written only when WidthPercent is non-zero. The reference comes from
        // RelationWidth through FormatHorizontalOrigin, and the value is multiplied by 1000 and
        // written as float text, so 50 becomes 50000 and 12.5 becomes 12500.
        if (textBox.Format.WidthPercent != 0f) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), FormatHorizontalOrigin(textBox.Format.RelationWidth));
            float widthPercent = textBox.Format.WidthPercent * 1000f;
            writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), widthPercent.ToString());
            writer.vcq();
        }

        // The height counterpart uses RelationHeight through FormatVerticalOrigin and the same
        // factor, so 100 becomes 100000.
        if (textBox.Format.HeightPercent != 0f) {
            writer.vco(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey));
            writer.vco(ColumnCollection.b("", stringKey), FormatVerticalOrigin(textBox.Format.RelationHeight));
            float heightPercent = textBox.Format.HeightPercent * 1000f;
            writer.vcp(ColumnCollection.b("", stringKey), ColumnCollection.b("", stringKey), heightPercent.ToString());
            writer.vcq();
        }

        // These last two calls come after both optional relative-size groups, whichever of them
        // were written.
        writer.vcq();
        writer.vcq();
    }
}
