/*
 * Serializes one text box as nested XML through the shared writer, choosing an inline or a
 * floating layout from its wrapping style. The floating path adds wrap distances, stacking and
 * overlap flags, horizontal and vertical position, and a wrap element. Both paths then write the
 * extent, an element carrying a new id and the alternative text, the shape geometry with fill and
 * outline, the text body (each body item goes to WriteBodyRegion), the body properties and, when
 * set, relative size elements. Lengths are scaled by 12700 and mostly rounded, rotation is scaled
 * by 60000 and percentages by 1000. Each element is opened and closed on the same writer in strict
 * nesting order, so the order of calls fixes the output structure, and the outermost two elements
 * stay open until the last two WriteEndElement calls.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

internal partial class DocumentExporter : IDisposable
{
    /// <summary>
    /// Writes a shape textbox
    /// </summary>
    /// <param name="textBox">The textBox to be writed.</param>
    private void WriteTextBox(TextBox textBox)
    {
        // Every element name, attribute name and fixed value below comes from a BookmarkStart.b
        // call that passes this same key.
        int key = 5;
        // Outermost element of the text box; it is closed by the very last WriteEndElement of the
        // method.
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // An inline box gets one element with four fixed attributes and no position or wrap data.
        // Every other wrapping style takes the floating branch. Whichever element is opened here
        // stays open until the second-to-last WriteEndElement.
        if (textBox.Format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            // Wrap distances are scaled by 12700 but not rounded, so a distance of 2 is written as
            // 25400 and any fractional product keeps its fraction.
            writer.WriteAttributeString(BookmarkStart.b("", key), (textBox.Format.WrapDistanceTop * 12700f).ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), (textBox.Format.WrapDistanceBottom * 12700f).ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), (textBox.Format.WrapDistanceLeft * 12700f).ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), (textBox.Format.WrapDistanceRight * 12700f).ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The order index goes through FormatUnsignedLong. A negative index also forces the
            // behind-text choice made just below.
            writer.WriteAttributeString(BookmarkStart.b("", key), FormatUnsignedLong(textBox.Format.OrderIndex));
            string behindText;
            // Takes the first of the two values when the box lies below text or its order index is
            // negative, and the second otherwise.
            if (textBox.Format.IsBelowText || textBox.Format.OrderIndex < 0L)
                behindText = BookmarkStart.b("", key);
            else
                behindText = BookmarkStart.b("", key);
            writer.WriteAttributeString(BookmarkStart.b("", key), behindText);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // The in-cell and overlap flags each map to one of two fixed attribute values.
            if (textBox.Format.IsAllowInCell)
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            else
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            if (textBox.Format.AllowOverlap)
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            else
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // A child with two fixed attributes, opened and closed before the position elements.
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteEndElement();
            // Horizontal position: the relation comes from HorizontalOrigin, then either an
            // alignment child or a numeric offset child is written, never both.
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), HorizontalRelationName(textBox.Format.HorizontalOrigin));
            // Any alignment other than None wins; the numeric offset is written only when the
            // alignment is None.
            if (textBox.Format.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                string horizontalAlignment = HorizontalAlignmentValue(textBox.Format.HorizontalAlignment);
                writer.WriteString(horizontalAlignment);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                // The offset is rounded to a whole number, e.g. a position of 1.25 gives 1.25 ×
                // 12700 = 15875.
                int horizontalPosition = (int)Math.Round((double)(textBox.Format.HorizontalPosition * 12700f));
                writer.WriteString(horizontalPosition.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            // Mirrors the horizontal element, using VerticalOrigin, VerticalAlignment and
            // VerticalPosition.
            writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), VerticalRelativeValue(textBox.Format.VerticalOrigin));
            if (textBox.Format.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                string verticalAlignment = VerticalAlignmentValue(textBox.Format.VerticalAlignment);
                writer.WriteString(verticalAlignment);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                int verticalPosition = (int)Math.Round((double)(textBox.Format.VerticalPosition * 12700f));
                writer.WriteString(verticalPosition.ToString());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // The extent is written in both layouts. Width and height are kept in locals because the
        // same rounded values are written again in the transform's size element further down.
        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Worked example: a width of 100.4 gives 100.4 × 12700 = 1275080 after rounding.
        int width = (int)Math.Round((double)(textBox.Format.Width * 12700f));
        writer.WriteAttributeString(BookmarkStart.b("", key), width.ToString());
        int height = (int)Math.Round((double)(textBox.Format.Height * 12700f));
        writer.WriteAttributeString(BookmarkStart.b("", key), height.ToString());
        writer.WriteEndElement();

        // The wrap element exists only in the floating layout, matching the branch chosen above.
        if (textBox.Format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            // The switch reads the value stored under shape attribute 4097 and casts it directly
            // to TextWrappingStyle, instead of using the Format.TextWrappingStyle tested above.
            TextWrappingStyle textWrappingStyle = (TextWrappingStyle)textBox.GetShapeAttribute(4097);
            switch (textWrappingStyle)
            {
                case TextWrappingStyle.TopAndBottom:
                    writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteEndElement();
                    break;
                case TextWrappingStyle.Square:
                    writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    // Square writes only the wrap side derived from TextWrappingType, with no
                    // polygon.
                    writer.WriteAttributeString(BookmarkStart.b("", key), ConvertTextWrappingSide(textBox.Format.TextWrappingType));
                    writer.WriteEndElement();
                    break;
                case TextWrappingStyle.Tight:
                    // Tight and Through write the same content under different element names: the
                    // wrap side, plus the polygon points through WriteItems only when the polygon
                    // is non-null and non-empty. IsEditWrapPolygonPoint is passed along to
                    // WriteItems.
                    writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteAttributeString(BookmarkStart.b("", key), ConvertTextWrappingSide(textBox.Format.TextWrappingType));
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.WriteEndElement();
                    break;
                case TextWrappingStyle.Through:
                    writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteAttributeString(BookmarkStart.b("", key), ConvertTextWrappingSide(textBox.Format.TextWrappingType));
                    if (textBox.Format.WrapPolygon != null && textBox.Format.WrapPolygon.Length > 0)
                    {
                        WriteItems(textBox.Format.WrapPolygon, textBox.Format.IsEditWrapPolygonPoint);
                    }
                    writer.WriteEndElement();
                    break;
                // InFrontOfText and any value not matched above write a single empty element.
                case TextWrappingStyle.InFrontOfText:
                default:
                    writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                    writer.WriteEndElement();
                    break;
            }
        }

        // From here on, the three-argument overload (prefix, local name, namespace) is used.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Each text box written consumes one id from TakeNextId.
        writer.WriteAttributeString(BookmarkStart.b("", key), TakeNextId());
        writer.WriteAttributeString(BookmarkStart.b("", key), "");
        writer.WriteAttributeString(BookmarkStart.b("", key), textBox.AlternativeText);
        // This extra attribute is written only when ShapePr holds key 4103, and the stored value
        // is cast to string.
        if (textBox.ShapePr.HasKey(4103))
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), (string)textBox.ShapePr.GetValue(4103));
        }
        writer.WriteEndElement();
        // Two nested empty elements.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Opens three levels that remain open until the run of four WriteEndElement calls after
        // the body properties. The namespace attribute below belongs to the second of these
        // levels.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // This attribute must be written right after its element is opened, because XmlWriter
        // accepts attributes only before any child content.
        if (textBox.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        // Two nested elements with one fixed attribute each, both closed before the shape
        // properties open.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Shape properties element; it stays open through the transform, geometry, fill and
        // outline.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Rotation is omitted when it is exactly zero. For example, 45 gives 45 × 60000 = 2700000.
        // It is written before the child elements because XmlWriter rejects attributes after
        // content.
        if (textBox.Format.Rotation != 0f)
        {
            double rotation = Math.Round((double)(textBox.Format.Rotation * 60000f));
            writer.WriteAttributeString(BookmarkStart.b("", key), rotation.ToString());
        }
        // Offset child with two fixed attributes.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // Reuses the rounded width and height from the extent, so both sizes always agree.
        writer.WriteAttributeString(BookmarkStart.b("", key), width.ToString());
        writer.WriteAttributeString(BookmarkStart.b("", key), height.ToString());
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // The geometry preset comes from DrawingShapeType and is followed by an empty child
        // element.
        writer.WriteAttributeString(BookmarkStart.b("", key), textBox.Format.DrawingShapeType);
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteEndElement();
        writer.WriteEndElement();

        // For a picture fill, a DocPicture is built for this document and the fill bytes are
        // loaded only when present; otherwise no image is loaded. The picture's owner is set to
        // the text box's owner, and the key from GetPictureKey is written as a namespaced
        // attribute. Only picture fills and solid fills with a non-empty color write any fill;
        // every other case leaves it out.
        if (textBox.Fill.FillType == FillType.Picture)
        {
            DocPicture docPicture = new DocPicture((IDocument)textBox.Document);
            if (textBox.Fill.ImageBytes != null && textBox.Fill.ImageBytes.Length > 0)
            {
                docPicture.LoadImage(textBox.Fill.ImageBytes);
            }
            docPicture.ownerObject = textBox.Owner;
            string pictureKey = GetPictureKey(docPicture, false, (DocOleObject)null);
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], pictureKey);
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        else if (textBox.Fill.FillType == FillType.Solid && !textBox.Format.FillColor.IsEmpty)
        {
            // Reached only for a solid fill with a non-empty FillColor, which is written through
            // ColorToRgbString.
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteAttributeString(BookmarkStart.b("", key), ColorToRgbString(textBox.Format.FillColor));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // The outline is skipped entirely when NoLine is set. The line width is rounded, e.g. 0.75
        // gives 9525.
        if (!textBox.Format.NoLine)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            double lineWidth = Math.Round((double)(textBox.Format.LineWidth * 12700f));
            writer.WriteAttributeString(BookmarkStart.b("", key), lineWidth.ToString());
            writer.WriteAttributeString(BookmarkStart.b("", key), ConvertTextBoxLineStyleValue(textBox.Format.LineStyle));
            // The color and dashing children are both written only when LineColor is not empty, so
            // an empty color also drops the dashing.
            if (!textBox.Format.LineColor.IsEmpty)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteAttributeString(BookmarkStart.b("", key), ColorToRgbString(textBox.Format.LineColor));
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteAttributeString(BookmarkStart.b("", key), ConvertLineDashing(textBox.Format.LineDashing));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        // Closes the shape properties element.
        writer.WriteEndElement();
        // Text content: two nested elements, with each body item written in order through
        // WriteBodyRegion with false. An empty body leaves both elements empty.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        for (int i = 0; i < textBox.Body.Items.Count; i++)
            WriteBodyRegion(textBox.Body.Items[i], false);
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Body properties: a fixed attribute, text direction, wrap mode, the four margins, anchor
        // and flags, then one autofit child.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // TopToBottomRotated, LeftToRightRotated and any unlisted direction share the default
        // value.
        switch (textBox.Format.LayoutFlowAlt)
        {
            case TextDirection.LeftToRight:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case TextDirection.RightToLeft:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case TextDirection.RightToLeftRotated:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case TextDirection.TopToBottomRotated:
            case TextDirection.LeftToRightRotated:
            default:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("", key), WrapModeName(textBox.Format.TextBoxWrapMode));
        // Margins are scaled and rounded in the order left, top, right, bottom. For example, a
        // left margin of 7.2 gives 91440.
        writer.WriteAttributeString(BookmarkStart.b("", key), Math.Round((double)(textBox.Format.InternalMargin.Left * 12700f)).ToString());
        writer.WriteAttributeString(BookmarkStart.b("", key), Math.Round((double)(textBox.Format.InternalMargin.Top * 12700f)).ToString());
        writer.WriteAttributeString(BookmarkStart.b("", key), Math.Round((double)(textBox.Format.InternalMargin.Right * 12700f)).ToString());
        writer.WriteAttributeString(BookmarkStart.b("", key), Math.Round((double)(textBox.Format.InternalMargin.Bottom * 12700f)).ToString());
        // Center and Bottom each have their own value; Top, None and anything else fall to the
        // default.
        switch (textBox.Format.TextAnchor)
        {
            case ShapeVerticalAlignment.Center:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            case ShapeVerticalAlignment.Bottom:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
            default:
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
                break;
        }
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        // This attribute is written only when rotating the text with the box is off.
        if (!textBox.Format.TextboxRotateText)
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        // Fit-to-text chooses between two different empty child elements, so exactly one of them
        // is always written.
        if (textBox.Format.IsFitShapeToText)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteEndElement();
        }
        else
        {
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
            writer.WriteEndElement();
        }
        // Closes the body properties, then the element opened for the shape content and the two
        // levels above it.
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();

        // Relative width is written only when it is non-zero, scaled by 1000 without rounding, so
        // 50 becomes 50000. This overload takes its namespace from a BookmarkStart.b call instead
        // of namespaceMap.
        if (textBox.Format.WidthPercent != 0f)
        {
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), HorizontalOriginName(textBox.Format.RelationWidth));
            float widthPercent = textBox.Format.WidthPercent * 1000f;
            writer.WriteElementString(BookmarkStart.b("", key), BookmarkStart.b("", key), widthPercent.ToString());
            writer.WriteEndElement();
        }
        if (textBox.Format.HeightPercent != 0f)
        {
            // Mirrors relative width, with the relation taken from VerticalOriginValue of
            // RelationHeight.
            writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.WriteAttributeString(BookmarkStart.b("", key), VerticalOriginValue(textBox.Format.RelationHeight));
            float heightPercent = textBox.Format.HeightPercent * 1000f;
            writer.WriteElementString(BookmarkStart.b("", key), BookmarkStart.b("", key), heightPercent.ToString());
            writer.WriteEndElement();
        }
        // Closes the inline or floating element from either branch; the next call closes the
        // outermost element.
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
