/*
 * Writes one text box as nested elements through the shared writer, as one piece of the partial
 * DocumentFieldWriter class. The method opens an outer element, then either an inline or an
 * anchored element depending on TextWrappingStyle; the anchored path adds wrap distances, stacking
 * order, positioning and a wrap child chosen by a shape property. Both paths then write size,
 * identity, a graphic section with geometry, fill and outline, the box's body items through
 * WriteBodyRegion, body properties and optional relative sizes. The method then closes the two
 * outer elements. Every name passed to the writer is a BookmarkStart.b call with key 9, and
 * lengths and angles are scaled by fixed factors before they are written.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Opens two elements that stay open for the whole method and are closed by the last two
    /// EndElement calls, so every other Start call in between must be matched by an EndElement for
    /// the nesting to come out right. The width and height written here are computed the same way
    /// again in the graphic section, so both places must change together.
    /// </summary>
    private void WriteTextBox(TextBox textBox)
    {
        // The same key is passed to every BookmarkStart.b call in this method.
        int key = 9;
        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // An inline box gets only fixed attributes on its second element; none of the anchoring
        // data (wrap distances, order, position, wrap child) is written for it.
        if (textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // The wrap distances are multiplied by 12700 and written with float ToString, with no
            // rounding to an integer; for example, a WrapDistanceTop of 2 gives "25400". This
            // differs from the size and position values below, which are rounded first.
            float distanceTop = textBox.Format.WrapDistanceTop * 12700f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), distanceTop.ToString());
            float distanceBottom = textBox.Format.WrapDistanceBottom * 12700f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), distanceBottom.ToString());
            float distanceLeft = textBox.Format.WrapDistanceLeft * 12700f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), distanceLeft.ToString());
            float distanceRight = textBox.Format.WrapDistanceRight * 12700f;
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), distanceRight.ToString());
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // OrderIndex is a long and is formatted by FormatLongValue; the same value also drives
            // the behind-text choice just below.
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), FormatLongValue(textBox.Format.OrderIndex));

            string behindText;
            // Either condition picks the first value. For example, an OrderIndex of -5 selects it
            // even when IsBelowText is false, while an OrderIndex of 3 with IsBelowText false
            // selects the second.
            if (textBox.Format.IsBelowText || textBox.Format.OrderIndex < 0L)
            {
                behindText = BookmarkStart.b("", key);
            }
            else
            {
                behindText = BookmarkStart.b("", key);
            }
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), behindText);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));

            if (textBox.Format.IsAllowInCell)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }

            if (textBox.Format.AllowOverlap)
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            else
            {
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }

            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.EndElement();

            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), FormatHorizontalOrigin(textBox.Format.HorizontalOrigin));
            // When an alignment is set, its name is written as text and the numeric position is
            // ignored; only ShapeHorizontalAlignment.None falls through to the offset.
            if (textBox.Format.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                string alignment = GetHorizontalAlignmentName(textBox.Format.HorizontalAlignment);
                writer.AddText(alignment);
                writer.EndElement();
            }
            else
            {
                writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                // The position is scaled by 12700 in float, widened to double and rounded with
                // Math.Round's default to-even midpoint rule. For example, 10.5 gives 133350.
                int position = (int)Math.Round((double)(textBox.Format.HorizontalPosition * 12700f));
                writer.AddText(position.ToString());
                writer.EndElement();
            }
            writer.EndElement();

            writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // Mirrors the horizontal block above: the origin goes as an attribute, then either the
            // named alignment or the rounded offset as text.
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetVerticalOriginKey(textBox.Format.VerticalOrigin));
            if (textBox.Format.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                string alignment = GetVerticalAlignmentName(textBox.Format.VerticalAlignment);
                writer.AddText(alignment);
                writer.EndElement();
            }
            else
            {
                writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                int position = (int)Math.Round((double)(textBox.Format.VerticalPosition * 12700f));
                writer.AddText(position.ToString());
                writer.EndElement();
            }
            writer.EndElement();
        }

        writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Rounded the same way as the positions; for example, a Width of 72.5 gives 920750.
        int width = (int)Math.Round((double)(textBox.Format.Width * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), width.ToString());
        int height = (int)Math.Round((double)(textBox.Format.Height * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), height.ToString());
        writer.EndElement();

        if (textBox.Format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            // The branch is picked from shape property 4097, cast to TextWrappingStyle, not from
            // the Format.TextWrappingStyle tested just above. That property decides which wrap
            // child is written.
            TextWrappingStyle wrappingStyle = (TextWrappingStyle)textBox.GetShapeProperty(4097);
            switch (wrappingStyle)
            {
                case TextWrappingStyle.TopAndBottom:
                    writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.EndElement();
                    break;
                case TextWrappingStyle.Square:
                    writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetTextWrappingTypeCode(textBox.Format.TextWrappingType));
                    writer.EndElement();
                    break;
                // Tight and Through write identical content and differ only in the element name;
                // the polygon points are written only when WrapPolygon is non-null and has at
                // least one entry.
                case TextWrappingStyle.Tight:
                    writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetTextWrappingTypeCode(textBox.Format.TextWrappingType));
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteGradientStops(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.EndElement();
                    break;
                case TextWrappingStyle.Through:
                    writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetTextWrappingTypeCode(textBox.Format.TextWrappingType));
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteGradientStops(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.EndElement();
                    break;
                // InFrontOfText and any style without its own case (including values not named
                // here) all share this empty element.
                case TextWrappingStyle.InFrontOfText:
                default:
                    writer.StartElementInNamespace(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.EndElement();
                    break;
            }
        }

        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Identity element: the value from NextId() comes first, an empty string follows, and then
        // AlternativeText.
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), NextId());
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), string.Empty);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), textBox.AlternativeText);
        // The extra attribute is written only when ShapePr holds key 4103, and its stored value is
        // cast to string.
        if (textBox.ShapePr.HasKey(4103))
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), (string)textBox.ShapePr.GetValue(4103));
        }
        writer.EndElement();

        // An empty pair of nested elements, closed right away.
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.EndElement();
        writer.EndElement();
        // Opens three nested elements (closed much later, just before the relative-size blocks).
        // Everything up to those closing calls is written inside the innermost of them.
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Only TopToBottomRotated adds this attribute; every other LayoutFlowAlt leaves it off.
        if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.EndElement();
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Rotation is written only when it is nonzero, scaled by 60000 and rounded; for example,
        // 30 gives 1800000.
        if (textBox.Format.Rotation != 0f)
        {
            double rotation = Math.Round((double)(textBox.Format.Rotation * 60000f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), rotation.ToString());
        }

        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Recomputes the same rounded Width and Height values already written in the size element
        // above.
        width = (int)Math.Round((double)(textBox.Format.Width * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), width.ToString());
        height = (int)Math.Round((double)(textBox.Format.Height * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), height.ToString());
        writer.EndElement();
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // DrawingShapeType is written as given, and an empty child element follows it.
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), textBox.Format.DrawingShapeType);
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.EndElement();
        writer.EndElement();

        // Picture fill: a new DocPicture is built for the box's document, loaded only when
        // ImageBytes is non-null and non-empty, and given the box's Owner before GetPictureMarkup
        // is called. The resulting string is written as an attribute value.
        if (textBox.Fill.FillType == LanguageId.Picture)
        {
            DocPicture picture = new DocPicture(textBox.Document);
            if (textBox.Fill.ImageBytes != null && textBox.Fill.ImageBytes.Length > 0)
            {
                picture.LoadImage(textBox.Fill.ImageBytes);
            }
            picture.AttachedOwner = textBox.Owner;
            string pictureMarkup = string.Empty;
            pictureMarkup = GetPictureMarkup(picture, false, null);
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteFullAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], pictureMarkup);
            writer.EndElement();
            writer.EndElement();
        }
        else if (textBox.Fill.FillType == LanguageId.Solid)
        {
            Color fillColor = textBox.Format.FillColor;
            if (!fillColor.IsEmpty)
            {
                writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), ColorToHex(textBox.Format.FillColor));
                writer.EndElement();
                writer.EndElement();
            }
        }

        // The outline element is skipped when NoLine is true. Otherwise the width is always
        // written; for example, a LineWidth of 0.75 gives 9525.
        if (!textBox.Format.NoLine)
        {
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            double lineWidth = Math.Round((double)(textBox.Format.LineWidth * 12700f));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), lineWidth.ToString());
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetTextBoxLineCode(textBox.Format.LineStyle));
            Color lineColor = textBox.Format.LineColor;
            // With an empty LineColor, both the color child and the dashing child are omitted, so
            // LineDashing is written only when a color exists.
            if (!lineColor.IsEmpty)
            {
                writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), ColorToHex(textBox.Format.LineColor));
                writer.EndElement();
                writer.EndElement();
                writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetLineDashingValue(textBox.Format.LineDashing));
                writer.EndElement();
            }
            writer.EndElement();
        }

        // Closes the element opened before the rotation check, which holds geometry, fill and
        // outline.
        writer.EndElement();
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Body items are written in list order, each with the second argument false; an empty body
        // still writes the two enclosing elements.
        for (int index = 0; index < textBox.Body.Items.Count; index++)
        {
            WriteBodyRegion(textBox.Body.Items[index], false);
        }
        writer.EndElement();
        writer.EndElement();

        writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // Three directions have their own value; every other LayoutFlowAlt, including
        // TopToBottomRotated, takes the default.
        switch (textBox.Format.LayoutFlowAlt)
        {
            case TextDirection.RightToLeft:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case TextDirection.LeftToRight:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case TextDirection.RightToLeftRotated:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            default:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }

        // The four internal margins are scaled by 12700 and rounded; for example, a Left margin of
        // 7.2 gives about 91440.
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), FormatWrapMode(textBox.Format.TextBoxWrapMode));
        double marginLeft = Math.Round((double)(textBox.Format.InternalMargin.Left * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), marginLeft.ToString());
        double marginTop = Math.Round((double)(textBox.Format.InternalMargin.Top * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), marginTop.ToString());
        double marginRight = Math.Round((double)(textBox.Format.InternalMargin.Right * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), marginRight.ToString());
        double marginBottom = Math.Round((double)(textBox.Format.InternalMargin.Bottom * 12700f));
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), marginBottom.ToString());

        // Center and Bottom get their own value; Top and any other TextAnchor take the default.
        switch (textBox.Format.TextAnchor)
        {
            case ShapeVerticalAlignment.Center:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case ShapeVerticalAlignment.Bottom:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            default:
                writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }
        writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));

        // This attribute is written only when TextboxRotateText is false.
        if (!textBox.Format.TextboxRotateText)
        {
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        // Exactly one of two empty child elements is written, chosen by IsFitShapeToText.
        if (textBox.Format.IsFitShapeToText)
        {
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.EndElement();
        }
        else
        {
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.EndElement();
        }

        // These four calls close, from inner to outer, the body-properties element and the three
        // nested elements opened before the geometry section.
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();
        writer.EndElement();

        // A relative width is written only when WidthPercent is nonzero, scaled by 1000; for
        // example, 50 gives "50000". The reference frame comes from RelationWidth.
        if (textBox.Format.WidthPercent != 0f)
        {
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), HorizontalOriginName(textBox.Format.RelationWidth));
            float widthPercent = textBox.Format.WidthPercent * 1000f;
            writer.WriteFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), widthPercent.ToString());
            writer.EndElement();
        }

        // The height counterpart: it is written only when HeightPercent is nonzero, with its
        // reference frame from RelationHeight.
        if (textBox.Format.HeightPercent != 0f)
        {
            writer.StartFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteQualifiedAttribute(BookmarkStart.b("", key), GetVerticalOriginName(textBox.Format.RelationHeight));
            float heightPercent = textBox.Format.HeightPercent * 1000f;
            writer.WriteFullElement(BookmarkStart.b("", key), BookmarkStart.b("", key), heightPercent.ToString());
            writer.EndElement();
        }

        // Closes the inline or anchored element and then the outer element opened at the start of
        // the method.
        writer.EndElement();
        writer.EndElement();
    }
}
