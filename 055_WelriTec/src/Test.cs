/*
 * Writes the anchor layout of a floating picture as XML through the shared xmlWriter, which the
 * caller must already have open. WritePictureLayout opens one container element and writes its
 * attributes first. It then writes, in order, the origin, the horizontal and vertical position,
 * the scaled extent, the stored fragments copied by WriteDocxProperties, one text-wrapping element
 * and the picture content, and closes the container. All nested elements are opened and closed
 * inside the method, so the writer's depth is the same on return as on entry.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class Test : IDisposable
{
    // <summary>
    // Write the anchor layout of a floating picture
    // </summary>
    // <param name="docPicture"></param>
    void WritePictureLayout(DocPicture docPicture)
    {
        // Every attribute must be written before the first child element, because XmlWriter cannot
        // add attributes to an element once its content has started; the final WriteEndElement
        // closes this element.
        xmlWriter.WriteStartElement("bodyPr", XmlNamespaces.XmlnsWPS);
        //Write shape's Wrap distance values
        xmlWriter.WriteAttributeString("lIns", (docPicture.WrapDistanceTop * 12700f).ToString());
        xmlWriter.WriteAttributeString("bIns", (docPicture.WrapDistanceBottom * 12700f).ToString());
        xmlWriter.WriteAttributeString("rIns", (docPicture.WrapDistanceLeft * 12700f).ToString());
        xmlWriter.WriteAttributeString("tIns", (docPicture.WrapDistanceRight * 12700f).ToString());
        // These two flags are always written as "0", whatever the picture's state.
        xmlWriter.WriteAttributeString("fixedPosition", "0");
        xmlWriter.WriteAttributeString("orderIndex", docPicture.OrderIndex.ToString());
        xmlWriter.WriteAttributeString("behindText", docPicture.IsUnderText ? "1" : "0");
        xmlWriter.WriteAttributeString("lockedPosition", "0");
        xmlWriter.WriteAttributeString("layoutInCell", docPicture.LayoutInCell ? "1" : "0");
        xmlWriter.WriteAttributeString("allowOverlap", docPicture.AllowOverlap ? "1" : "0");

        // The origin is always written as 0,0; only the position elements below carry real
        // placement.
        xmlWriter.WriteStartElement("origin", XmlNamespaces.XmlnsWPS);
        xmlWriter.WriteAttributeString("x", "0");
        xmlWriter.WriteAttributeString("y", "0");
        xmlWriter.WriteEndElement();

        //Write horizontal position
        xmlWriter.WriteStartElement("horizontalPosition", XmlNamespaces.XmlnsWPS);
        // The enum member name is lowercased, so the XML value is correct only if the member names
        // match the schema tokens apart from case.
        xmlWriter.WriteAttributeString("relativeFrom", docPicture.HorizontalOrigin.ToString().ToLower());
        // A set alignment takes precedence, and no offset is written with it; None falls back to a
        // numeric offset, rounded after scaling, so a position of 10.5 becomes 10.5 × 12700 =
        // 133350.
        if (docPicture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            xmlWriter.WriteStartElement("align", XmlNamespaces.XmlnsWPS);
            xmlWriter.WriteString(docPicture.HorizontalAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement("offset", XmlNamespaces.XmlnsWPS);
            int horizontalOffset = (int)Math.Round((double)(docPicture.HorizontalPosition * 12700f));
            xmlWriter.WriteString(horizontalOffset.ToString());
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();

        //Write vertical position
        xmlWriter.WriteStartElement("verticalPosition", XmlNamespaces.XmlnsWPS);
        xmlWriter.WriteAttributeString("relativeFrom", docPicture.VerticalOrigin.ToString().ToLower());
        // This mirrors the horizontal case, but the alignment is written in an element named
        // "anchor" instead of "align".
        if (docPicture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            xmlWriter.WriteStartElement("anchor", XmlNamespaces.XmlnsWPS);
            xmlWriter.WriteString(docPicture.VerticalAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement("offset", XmlNamespaces.XmlnsWPS);
            int verticalOffset = (int)Math.Round((double)(docPicture.VerticalPosition * 12700f));
            xmlWriter.WriteString(verticalOffset.ToString());
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();

        //Write the size of the picture
        xmlWriter.WriteStartElement("extent", XmlNamespaces.XmlnsWPS);
        // The scale is a percentage applied before the 12700 factor, so Width 100 with WidthScale
        // 50 gives 100 × 50 / 100 × 12700 = 635000.
        int width = (int)Math.Round((double)(docPicture.Width * docPicture.WidthScale / 100f * 12700f));
        xmlWriter.WriteAttributeString("width", width.ToString());
        int height = (int)Math.Round((double)(docPicture.Height * docPicture.HeightScale / 100f * 12700f));
        xmlWriter.WriteAttributeString("height", height.ToString());
        xmlWriter.WriteEndElement();

        // The stored fragments are copied at this point, after the extent and before the wrap
        // element, so they keep that position in the output.
        WriteDocxProperties(docPicture);

        //Write the text wrapping of the picture
        switch (docPicture.TextWrappingStyle)
        {
            case TextWrappingStyle.TopAndBottom:
                xmlWriter.WriteStartElement("topAndBottom", XmlNamespaces.XmlnsWPS);
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Square:
                xmlWriter.WriteStartElement("square", XmlNamespaces.XmlnsWPS);
                xmlWriter.WriteAttributeString("wrapText", ToWrappingSideName(docPicture.TextWrappingType));
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Tight:
                xmlWriter.WriteStartElement("tight", XmlNamespaces.XmlnsWPS);
                xmlWriter.WriteAttributeString("wrapText", ToWrappingSideName(docPicture.TextWrappingType));
                // A null or empty polygon still writes the wrap element, only without points.
                if (docPicture.WrapPolygon != null && docPicture.WrapPolygon.Count > 0)
                {
                    WritePoints(docPicture.WrapPolygon, docPicture.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Through:
                xmlWriter.WriteStartElement("through", XmlNamespaces.XmlnsWPS);
                xmlWriter.WriteAttributeString("wrapText", ToWrappingSideName(docPicture.TextWrappingType));
                if (docPicture.WrapPolygon != null && docPicture.WrapPolygon.Count > 0)
                {
                    WritePoints(docPicture.WrapPolygon, docPicture.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            default:
                xmlWriter.WriteStartElement("none", XmlNamespaces.XmlnsWPS);
                xmlWriter.WriteEndElement();
                break;
        }

        // The picture's own content goes inside the container, after the wrap element and before
        // the container is closed.
        WritePicture2(docPicture);
        xmlWriter.WriteEndElement();
    }

    // <summary>
    // Write the stored docx properties of the picture
    // </summary>
    // <param name="docPicture"></param>
    void WriteDocxProperties(DocPicture docPicture)
    {
        // An empty list writes nothing and leaves the writer untouched.
        if (docPicture.DocxProps.Count <= 0)
            return;

        foreach (Stream stream in docPicture.DocxProps)
        {
            // Each stream is read as XML and its nodes are copied whole into the current position;
            // passing false to WriteNode keeps attributes that come only from schema or DTD
            // defaults out of the copy.
            XmlReader reader = CreateXmlReader(stream);
            xmlWriter.WriteNode(reader, false);
        }
    }
}
