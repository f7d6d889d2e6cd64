/*
 * Writes a TextBox as nested XML through the class's shared xmlWriter field, converting its Format
 * settings into attributes and child elements. Element and attribute names come from
 * ClipboardData.b calls, and sizes and offsets are scaled by 12700 before they are written. Unless
 * the wrapping style is inline, the output carries wrap distances, stacking and overlap flags, a
 * horizontal and a vertical position, and a wrap element. After that come the shape's id,
 * geometry, fill, line and body. The body text is written by WriteRegion, and the class's other
 * helpers are used for ids, colours, wrap sides, wrap polygons and wrap modes.
 */
using System;
using System.Drawing;
using System.Globalization;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Every WriteStartElement here has a matching WriteEndElement, and several elements stay open
    /// across many steps before the closing run at the end. When editing, count the opens and
    /// closes, because an unbalanced pair moves every later element to the wrong parent. XmlWriter
    /// throws if an attribute is written after a child of the same element has started, so
    /// attribute writes must stay directly after their element's start.
    /// </summary>
    private void WriteTextBox(TextBox A_0)
    {
        // num is the index into the body items. The other locals are declared up front and
        // assigned where needed. num4 and num5 are assigned twice, both times with the same width
        // and height formulas.
        int num = 0;
        int count;
        string str;
        int num2;
        string str2;
        int num3;
        string str3;
        int num4;
        int num5;
        float num6;
        float num7;
        float num8;
        float num9;
        long num10;
        double num11;
        double num12;
        double num13;
        double num14;
        double num15;
        double num16;
        // The same value, 5, is passed to every ClipboardData.b call in this method.
        int pad200 = 5;
        // This outermost element is closed by the very last WriteEndElement of the method.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // Each arm of this branch opens one element and leaves it open. The second-to-last
        // WriteEndElement at the end of the method closes it, so the size, wrap, id and shape
        // elements written later all nest inside it.
        if (A_0.Format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            // Each wrap distance is multiplied by 12700 and written unrounded, as a float. For
            // example, a top distance of 9 becomes 114300.
            num6 = A_0.Format.WrapDistanceTop * 12700f;
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num6.ToString());
            num7 = A_0.Format.WrapDistanceBottom * 12700f;
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num7.ToString());
            num8 = A_0.Format.WrapDistanceLeft * 12700f;
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num8.ToString());
            num9 = A_0.Format.WrapDistanceRight * 12700f;
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num9.ToString());
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            // OrderIndex is a long and is formatted with the invariant culture, so no group
            // separators or culture-specific digits appear.
            num10 = A_0.Format.OrderIndex;
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num10.ToString(CultureInfo.InvariantCulture));
            // IsBelowText only chooses between two values for the same attribute. Both cases write
            // the attribute.
            str3 = A_0.Format.IsBelowText ? ClipboardData.b("", pad200) : ClipboardData.b("", pad200);
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), str3);
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            // One of two values is always written for this attribute, depending on IsAllowInCell.
            if (!A_0.Format.IsAllowInCell)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            }
            else
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            }

            // AllowOverlap chooses between two values in the same way, so the attribute is always
            // present.
            if (!A_0.Format.AllowOverlap)
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            }
            else
            {
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            }

            // This child is opened, given two fixed attributes and closed at once. The writes in
            // between belong to the child, not to the element that encloses it.
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteEndElement();
            // Position element for the horizontal axis. Its origin attribute is the
            // HorizontalOrigin enum member name, lowercased.
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), A_0.Format.HorizontalOrigin.ToString().ToLower());
            // Exactly one child is written. It is the lowercased alignment name when an alignment
            // is set; otherwise it is an absolute offset.
            if (A_0.Format.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                str2 = A_0.Format.HorizontalAlignment.ToString().ToLower();
                xmlWriter.WriteString(str2);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                // The offset is scaled by 12700 and rounded to an int with Math.Round, which
                // rounds midpoints to even. A position of 1.5 gives 19050. A value whose scaled
                // result is exactly 2.5 gives 2.
                num3 = (int)Math.Round((double)(A_0.Format.HorizontalPosition * 12700f));
                xmlWriter.WriteString(num3.ToString());
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), A_0.Format.VerticalOrigin.ToString().ToLower());
            // The vertical axis mirrors the horizontal one. For example,
            // ShapeVerticalAlignment.Center is written as "center", and None falls through to the
            // rounded VerticalPosition offset.
            if (A_0.Format.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                str = A_0.Format.VerticalAlignment.ToString().ToLower();
                xmlWriter.WriteString(str);
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                num2 = (int)Math.Round((double)(A_0.Format.VerticalPosition * 12700f));
                xmlWriter.WriteString(num2.ToString());
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }
        else
        {
            // For inline text boxes, only fixed attribute values are written. No position or wrap
            // data is produced.
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        }

        // Size element. A width of 72 becomes 914400 after scaling and rounding to an int.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        num4 = (int)Math.Round((double)(A_0.Format.Width * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num4.ToString());
        num5 = (int)Math.Round((double)(A_0.Format.Height * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num5.ToString());
        xmlWriter.WriteEndElement();
        // Inline boxes write no wrap element at all. Every other style writes exactly one.
        if (A_0.Format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            switch (A_0.Format.TextWrappingStyle)
            {
                case TextWrappingStyle.TopAndBottom:
                    xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                    xmlWriter.WriteEndElement();
                    break;
                case TextWrappingStyle.Square:
                    xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                    xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ConvertWrappingSide(A_0.Format.TextWrappingType));
                    xmlWriter.WriteEndElement();
                    break;
                case TextWrappingStyle.Tight:
                    xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                    xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ConvertWrappingSide(A_0.Format.TextWrappingType));
                    // The polygon is written only when it exists and has at least one point.
                    // Otherwise the wrap element keeps only its side attribute.
                    if (A_0.Format.WrapPolygon != null && A_0.Format.WrapPolygon.Count > 0)
                    {
                        WritePoints(A_0.Format.WrapPolygon, A_0.Format.IsEditWrapPolygonPoint);
                    }

                    xmlWriter.WriteEndElement();
                    break;
                case TextWrappingStyle.Through:
                    xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                    xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ConvertWrappingSide(A_0.Format.TextWrappingType));
                    if (A_0.Format.WrapPolygon != null && A_0.Format.WrapPolygon.Count > 0)
                    {
                        WritePoints(A_0.Format.WrapPolygon, A_0.Format.IsEditWrapPolygonPoint);
                    }

                    xmlWriter.WriteEndElement();
                    break;
                // Wrapping styles not listed above get a bare empty element.
                default:
                    xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                    xmlWriter.WriteEndElement();
                    break;
            }
        }

        // This overload takes a prefix, a local name and a namespace, so XmlWriter can declare the
        // prefix binding if it is not already in scope.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // The id attribute takes the value NextId returns. The next attribute is written with an
        // empty value.
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), NextId());
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), "");
        xmlWriter.WriteEndElement();
        // A pair of nested elements with no attributes, closed straight away.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // The three elements opened next stay open until the closing run at the end of the method.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // This conditional attribute must come before the child that starts just below, or the
        // writer throws.
        if (A_0.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // Rotation is written only when it is non-zero, so negative angles are kept. It is scaled
        // by 60000 and rounded, so 45 becomes 2700000.
        if (A_0.Format.Rotation != 0f)
        {
            num15 = Math.Round((double)(A_0.Format.Rotation * 60000f));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num15.ToString());
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteEndElement();
        // This element repeats the size computed earlier with the same formulas. Change both
        // places together, or the two sizes in the output will differ.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        num4 = (int)Math.Round((double)(A_0.Format.Width * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num4.ToString());
        num5 = (int)Math.Round((double)(A_0.Format.Height * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num5.ToString());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // Color.IsEmpty is true only for an unset colour, so a fully transparent colour still
        // writes a fill element.
        Color fillColor = A_0.Format.FillColor;
        if (!fillColor.IsEmpty)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ColorToHex(A_0.Format.FillColor));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // When NoLine is false, a line element is always written with its width. The colour child
        // is added only for a non-empty colour.
        if (!A_0.Format.NoLine)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            // Line width uses the same 12700 scale. A width of 0.75 becomes 9525.
            num16 = Math.Round((double)(A_0.Format.LineWidth * 12700f));
            xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num16.ToString());
            Color lineColor = A_0.Format.LineColor;
            if (!lineColor.IsEmpty)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ColorToHex(A_0.Format.LineColor));
                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }

            xmlWriter.WriteEndElement();
        }

        // Closes the element that holds the geometry, fill and line settings.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // The item count is read once before the loop. With zero items, the two container elements
        // are still written, but empty.
        count = A_0.Body.Items.Count;
        while (num < count)
        {
            // Each body item is passed to WriteRegion in order, always with false as the second
            // argument.
            WriteRegion(A_0.Body.Items[num], false);
            num++;
        }

        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        // All of this element's attributes are written before its single child element.
        xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        TextDirection layoutFlowAlt = A_0.Format.LayoutFlowAlt;
        // Three directions get their own value. Every other direction, including
        // TopToBottomRotated, which was handled separately above, gets the default value.
        switch (layoutFlowAlt)
        {
            case TextDirection.TopToBottom:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
            case TextDirection.LeftToRightRotated:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
            case TextDirection.RightToLeftRotated:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
            default:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
        }

        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), FormatWrapMode(A_0.Format.TextBoxWrapMode));
        // Internal margins are written in the order left, top, right, bottom, each scaled by 12700
        // and rounded.
        num11 = Math.Round((double)(A_0.Format.InternalMargin.Left * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num11.ToString());
        num12 = Math.Round((double)(A_0.Format.InternalMargin.Top * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num12.ToString());
        num13 = Math.Round((double)(A_0.Format.InternalMargin.Right * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num13.ToString());
        num14 = Math.Round((double)(A_0.Format.InternalMargin.Bottom * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), num14.ToString());
        ShapeVerticalAlignment textAnchor = A_0.Format.TextAnchor;
        // Center and Bottom each have their own value. Any other anchor uses the default value.
        switch (textAnchor)
        {
            case ShapeVerticalAlignment.Center:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
            case ShapeVerticalAlignment.Bottom:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
            default:
                xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
                break;
        }

        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        xmlWriter.WriteAttributeString(ClipboardData.b("", pad200), ClipboardData.b("", pad200));
        // Exactly one of two empty child elements is written, depending on IsFitShapeToText.
        if (A_0.Format.IsFitShapeToText)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", pad200), ClipboardData.b("", pad200), ClipboardData.b("", pad200));
            xmlWriter.WriteEndElement();
        }

        // The closing run shuts, in order, the body-properties element, the three elements opened
        // before the geometry, the element left open by the wrapping-style branch, and finally the
        // outermost element.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
