/*
 * Writes one text box from the WelriTec document model as nested drawing XML through the shared
 * xmlWriter, as part of the Ppt2010ToDocx converter. WritePositionTableItem picks an inline or a
 * floating layout. It then writes size, wrap mode, shape transform, fill and outline, the text
 * body through WriteBodyRegion, and finally the body properties. Lengths held in points become
 * EMUs through a factor of 12700 per point, and rotation degrees become sixty-thousandths of a
 * degree. Every element the method opens it also closes, so the writer ends at the depth where it
 * started.
 */
using System;
using System.Globalization;
using System.Windows.Media.Imaging;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class Ppt2010ToDocx : IDisposable
{
    /// <summary>
    /// The element opened by either layout branch stays open until the closing run at the end, so
    /// later content nests inside it.
    /// </summary>
    private void WritePositionTableItem(WelriTec.Fields.TextBox tap)
    {
        xmlWriter.WriteStartElement("", "");
        // Inline text boxes get a fixed set of attributes and no position children; every other
        // wrapping style takes the floating branch.
        if (tap.Format.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
        }
        else
        {
            xmlWriter.WriteStartElement("", "");
            // Wrap distances are points times 12700, so 0.5 pt becomes 6350, written as a float
            // string and not rounded.
            xmlWriter.WriteAttributeString("", (tap.Format.WrapDistanceTop * 12700f).ToString());
            xmlWriter.WriteAttributeString("", (tap.Format.WrapDistanceBottom * 12700f).ToString());
            xmlWriter.WriteAttributeString("", (tap.Format.WrapDistanceLeft * 12700f).ToString());
            xmlWriter.WriteAttributeString("", (tap.Format.WrapDistanceRight * 12700f).ToString());
            xmlWriter.WriteAttributeString("", "");
            // OrderIndex is formatted with the invariant culture, so stacking order is written the
            // same on any machine locale.
            xmlWriter.WriteAttributeString("", tap.Format.OrderIndex.ToString(CultureInfo.InvariantCulture));

            string belowText;
            // The attribute value depends only on IsBelowText; the branches differ just in the
            // constant they choose.
            if (tap.Format.IsBelowText)
            {
                belowText = "";
            }
            else
            {
                belowText = "";
            }
            xmlWriter.WriteAttributeString("", belowText);
            xmlWriter.WriteAttributeString("", "");

            if (tap.Format.IsAllowInCell)
            {
                xmlWriter.WriteAttributeString("", "");
            }
            else
            {
                xmlWriter.WriteAttributeString("", "");
            }

            if (tap.Format.AllowOverlap)
            {
                xmlWriter.WriteAttributeString("", "");
            }
            else
            {
                xmlWriter.WriteAttributeString("", "");
            }

            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteAttributeString("", "");
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("", "");
            // The origin is written as the enum member's name in lower case, so the output depends
            // on those member names.
            xmlWriter.WriteAttributeString("", tap.Format.HorizontalOrigin.ToString().ToLower());
            // A named alignment wins over a numeric offset; the offset is written only when
            // alignment is None, e.g. 36 pt gives 457200.
            if (tap.Format.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteString(tap.Format.HorizontalAlignment.ToString().ToLower());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteString(((int)Math.Round(tap.Format.HorizontalPosition * 12700f)).ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();

            xmlWriter.WriteStartElement("", "");
            xmlWriter.WriteAttributeString("", tap.Format.VerticalOrigin.ToString().ToLower());
            // The vertical position uses the same rule as the horizontal one: alignment when set,
            // otherwise the rounded EMU offset.
            if (tap.Format.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteString(tap.Format.VerticalAlignment.ToString().ToLower());
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement("", "");
                xmlWriter.WriteString(((int)Math.Round(tap.Format.VerticalPosition * 12700f)).ToString());
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteStartElement("", "");
        // Width and height are rounded to whole EMUs; 72 pt by 36 pt gives 914400 by 457200.
        xmlWriter.WriteAttributeString("", ((int)Math.Round(tap.Format.Width * 12700f)).ToString());
        xmlWriter.WriteAttributeString("", ((int)Math.Round(tap.Format.Height * 12700f)).ToString());
        xmlWriter.WriteEndElement();

        // This switch repeats the inline check so inline boxes get no wrap element at all.
        if (tap.Format.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            switch (tap.Format.TextWrappingStyle)
            {
                case TextWrappingStyle.TopAndBottom:
                    xmlWriter.WriteStartElement("", "");
                    xmlWriter.WriteEndElement();
                    break;
                // Square, Tight and Through all write the wrapping side through
                // ToWrappingSideName; only Tight and Through can add polygon points.
                case TextWrappingStyle.Square:
                    xmlWriter.WriteStartElement("", "");
                    xmlWriter.WriteAttributeString("", ToWrappingSideName(tap.Format.TextWrappingType));
                    xmlWriter.WriteEndElement();
                    break;
                case TextWrappingStyle.Tight:
                    xmlWriter.WriteStartElement("", "");
                    xmlWriter.WriteAttributeString("", ToWrappingSideName(tap.Format.TextWrappingType));
                    // Polygon points are written only for a non-null, non-empty polygon; otherwise
                    // the wrap element stays without children.
                    if (tap.Format.WrapPolygon != null && tap.Format.WrapPolygon.Count > 0)
                    {
                        WritePoints(tap.Format.WrapPolygon, tap.Format.IsEditWrapPolygonPoint);
                    }
                    xmlWriter.WriteEndElement();
                    break;
                case TextWrappingStyle.Through:
                    xmlWriter.WriteStartElement("", "");
                    xmlWriter.WriteAttributeString("", ToWrappingSideName(tap.Format.TextWrappingType));
                    if (tap.Format.WrapPolygon != null && tap.Format.WrapPolygon.Count > 0)
                    {
                        WritePoints(tap.Format.WrapPolygon, tap.Format.IsEditWrapPolygonPoint);
                    }
                    xmlWriter.WriteEndElement();
                    break;
                // InFrontOfText and any style not listed share this branch, so an unknown style
                // still gets a wrap element.
                case TextWrappingStyle.InFrontOfText:
                default:
                    xmlWriter.WriteStartElement("", "");
                    xmlWriter.WriteEndElement();
                    break;
            }
        }

        xmlWriter.WriteStartElement("", "", "");
        // The identifier comes from GenerateId on each call rather than from the text box.
        xmlWriter.WriteAttributeString("", GenerateId());
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteStartElement("", "", "");
        // This optional attribute must be written before the first child element at the next step,
        // because XmlWriter rejects attributes once element content has started.
        if (tap.Format.LayoutFlowAlt == TextDirection.TopToBottomRotated)
        {
            xmlWriter.WriteAttributeString("", "");
        }

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteStartElement("", "", "");
        // A rotation of zero writes no attribute; 45 degrees becomes 2700000.
        if (tap.Format.Rotation != 0f)
        {
            xmlWriter.WriteAttributeString("", Math.Round(tap.Format.Rotation * 60000f).ToString());
        }
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("", "", "");
        // The transform repeats the same rounded width and height written for the extent above.
        xmlWriter.WriteAttributeString("", ((int)Math.Round(tap.Format.Width * 12700f)).ToString());
        xmlWriter.WriteAttributeString("", ((int)Math.Round(tap.Format.Height * 12700f)).ToString());
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        // Fill is written only when FillColor is not empty, with ToRgbString producing the colour
        // value.
        if (!tap.Format.FillColor.IsEmpty)
        {
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteAttributeString("", ToRgbString(tap.Format.FillColor));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
        }

        // The outline element appears only when NoLine is false; its width is LineWidth in EMUs,
        // e.g. 0.75 pt gives 9525.
        if (!tap.Format.NoLine)
        {
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteAttributeString("", Math.Round(tap.Format.LineWidth * 12700f).ToString());
            // A colour child is nested only when LineColor is set; an empty colour leaves just the
            // width.
            if (!tap.Format.LineColor.IsEmpty)
            {
                xmlWriter.WriteStartElement("a","outerShdw","http://schemas.openxmlformats.org/drawingml/2006/main");
                xmlWriter.WriteStartElement("a", "srgbClr", "http://schemas.openxmlformats.org/drawingml/2006/main");
                xmlWriter.WriteAttributeString("val", ToRgbString(tap.Format.LineColor));

                xmlWriter.WriteEndElement();
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
        }

        // This closes the shape-properties element opened before the transform, ending geometry,
        // fill and outline before the text content starts.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteStartElement("", "", "");
        // Each body item is passed to WriteBodyRegion in order with the flag false, so paragraphs
        // keep their source order inside the text container.
        int count = tap.Body.Items.Count;
        for (int i = 0; i < count; i++)
        {
            WriteBodyRegion(tap.Body.Items[i], false);
        }
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement("", "", "");
        xmlWriter.WriteAttributeString("", "");
        // The text direction maps to one attribute value per case; TopToBottomRotated and anything
        // unlisted fall to the default.
        switch (tap.Format.LayoutFlowAlt)
        {
            case TextDirection.TopToBottom:
                xmlWriter.WriteAttributeString("", "");
                break;
            case TextDirection.LeftToRightRotated:
                xmlWriter.WriteAttributeString("", "");
                break;
            case TextDirection.RightToLeftRotated:
                xmlWriter.WriteAttributeString("", "");
                break;
            default:
                xmlWriter.WriteAttributeString("", "");
                break;
        }
        // Internal margins follow the same point-to-EMU rule, so a 7.2 pt left margin writes
        // 91440.
        xmlWriter.WriteAttributeString("wrap", WrapModeToString(tap.Format.TextBoxWrapMode));
        xmlWriter.WriteAttributeString("lIns", Math.Round(tap.Format.InternalMargin.Left * 12700).ToString());          
        xmlWriter.WriteAttributeString("tIns", Math.Round(tap.Format.InternalMargin.Top * 12700).ToString());
        xmlWriter.WriteAttributeString("rIns", Math.Round(tap.Format.InternalMargin.Right * 12700).ToString());
        xmlWriter.WriteAttributeString("bIns", Math.Round(tap.Format.InternalMargin.Bottom * 12700).ToString());
        var anchorState = tap.Format.TextAnchor;

        // Only Center maps to ctr here; Bottom and every other anchor value write their own fixed
        // values.
        switch (anchorState)
        {
            case WelriTec.ShapeVerticalAlignment.Center:
                xmlWriter.WriteAttributeString("anchor", "ctr");
                break;
            case WelriTec.ShapeVerticalAlignment.Bottom:
                xmlWriter.WriteAttributeString("", "");
                break;
            default:
                xmlWriter.WriteAttributeString("", "");
                break;
        }
        xmlWriter.WriteAttributeString("", "");
        xmlWriter.WriteAttributeString("", "");

        // The choice between the two child elements follows IsFitShapeToText alone, and exactly
        // one of them is always written.
        if (tap.Format.IsFitShapeToText)
        {
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement("", "", "");
            xmlWriter.WriteEndElement();
        }

        // These six closings unwind, in order, the body properties, the three wrappers opened from
        // the graphic element onward, the inline or floating element, and the outermost element.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
        xmlWriter.WriteEndElement();
    }
}
