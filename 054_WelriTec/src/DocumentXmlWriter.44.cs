/*
 * Writes a picture into DOCX XML through the shared xmlWriter in one of two forms.
 * WritePictureExtent emits an element holding the scaled size, an optional margin element and the
 * picture. WritePictureLayout emits a positioned element carrying wrap distances, stacking order,
 * flags, horizontal and vertical placement, size and a text-wrapping element. Both methods call
 * WriteCustomProperties and then WritePicture while their outer element is still open, so stored
 * property nodes come before the picture content. Every element and attribute name comes from
 * ClipboardData.b with one key per method, and lengths are multiplied by 12700, the EMU count per
 * point.
 */
using System;
using WelriTec.Fields.Shapes;
using WelriTec.Collections;
using WelriTec.Documents;
using Spire.CompoundFile.Doc;
using WelriTec.Fields;

internal partial class DocumentXmlWriter : IDisposable
{
    //write pic
    private void WritePictureExtent(DocPicture docPicture)
    {
        // The same key is passed to every ClipboardData.b call in this method.
        int key = 16;
        // This outer element stays open until the final WriteEndElement, so everything written in
        // between becomes its children.
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));

        //image width&height
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        // The width is scaled by its percentage and then converted to EMUs. For example, Width 100
        // at WidthScale 50 gives 100 * 50 / 100 * 12700 = 635000.
        int width = (int)Math.Round((double)(docPicture.Width * docPicture.WidthScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), width.ToString());
        int height = (int)Math.Round((double)(docPicture.Height * docPicture.HeightScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), height.ToString());
        xmlWriter.WriteEndElement();

        // The value from the PictureShape chain is divided by 8, and the margin element below is
        // written only when the result is positive.
        var margin = docPicture.PictureShape.vnl().qag().nnv() / 8d;
        // The margin element is skipped whenever stored property nodes exist, because
        // WriteCustomProperties writes those nodes right after this block.
        if (margin > 0d && docPicture.DocxProps.Count == 0)
        {
            long dx = 0, dy = 0;
            // vnm fills dx and dy through ref arguments, which is why both start at zero.
            docPicture.PictureShape.vnm(margin, ref dx, ref dy);
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // dx is written to two attributes in a row, and dy to the next two.
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), dx.ToString());
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), dx.ToString());
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), dy.ToString());
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), dy.ToString());
            xmlWriter.WriteEndElement();
        }

        // Stored nodes are written before the picture body, so the picture content comes last
        // inside the outer element.
        WriteCustomProperties(docPicture);
        WritePicture(docPicture);
        xmlWriter.WriteEndElement();
    }

    //write anchor
    private void WritePictureLayout(DocPicture docPicture)
    {
        // One key serves every ClipboardData.b call in this layout method.
        int key = 7;
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        // Each wrap distance is multiplied by 12700 and written as the float's default string,
        // without the rounding used for width and height.
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), (docPicture.WrapDistanceTop * 12700f).ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), (docPicture.WrapDistanceBottom * 12700f).ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), (docPicture.WrapDistanceLeft * 12700f).ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), (docPicture.WrapDistanceRight * 12700f).ToString());
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        // OrderIndex gives the picture's stacking position as a plain integer.
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), docPicture.OrderIndex.ToString());

        string underText;
        // IsUnderText only chooses which of two fixed strings becomes the value of the attribute
        // written after this branch.
        if (docPicture.IsUnderText)
        {
            underText = ClipboardData.b("", key);
        }
        else
        {
            underText = ClipboardData.b("", key);
        }
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), underText);
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));

        // LayoutInCell and AllowOverlap each pick one of two fixed attribute values, so both
        // attributes are always present.
        if (docPicture.LayoutInCell)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        }
        else
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        }

        if (docPicture.AllowOverlap)
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        }
        else
        {
            xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        }

        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), ClipboardData.b("", key));
        xmlWriter.WriteEndElement();

        //position
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        // The origin enum name is lowercased and used directly as the attribute value.
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), docPicture.HorizontalOrigin.ToString().ToLower());
        // A named alignment takes priority, and only ShapeHorizontalAlignment.None falls back to a
        // numeric offset.
        if (docPicture.HorizontalAlignment != ShapeHorizontalAlignment.None)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteString(docPicture.HorizontalAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            // The offset is rounded to whole EMUs. For example, HorizontalPosition 72 gives
            // 914400.
            int horizontalOffset = (int)Math.Round((double)(docPicture.HorizontalPosition * 12700f));
            xmlWriter.WriteString(horizontalOffset.ToString());
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();

        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), docPicture.VerticalOrigin.ToString().ToLower());
        // The vertical placement follows the same rule as the horizontal one: a lowercased
        // alignment name, or a rounded EMU offset when the alignment is None.
        if (docPicture.VerticalAlignment != ShapeVerticalAlignment.None)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            xmlWriter.WriteString(docPicture.VerticalAlignment.ToString().ToLower());
            xmlWriter.WriteEndElement();
        }
        else
        {
            xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
            int verticalOffset = (int)Math.Round((double)(docPicture.VerticalPosition * 12700f));
            xmlWriter.WriteString(verticalOffset.ToString());
            xmlWriter.WriteEndElement();
        }
        xmlWriter.WriteEndElement();

        //size
        xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
        // This uses the same formula as WritePictureExtent, so both forms report identical sizes
        // for the same picture.
        int width = (int)Math.Round((double)(docPicture.Width * docPicture.WidthScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), width.ToString());
        int height = (int)Math.Round((double)(docPicture.Height * docPicture.HeightScale / 100f * 12700f));
        xmlWriter.WriteAttributeString(ClipboardData.b("", key), height.ToString());
        xmlWriter.WriteEndElement();

        // Stored property nodes are placed after the size element and before the wrapping element.
        WriteCustomProperties(docPicture);

        var A26 = docPicture.TextWrappingStyle;
        // TopAndBottom and any unlisted style write an empty element. Square, Tight and Through
        // also write the wrapping side returned by ConvertWrappingSide.
        switch (A26)
        {
            case TextWrappingStyle.TopAndBottom:
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Square:
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ConvertWrappingSide(docPicture.TextWrappingType));
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Tight:
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ConvertWrappingSide(docPicture.TextWrappingType));
                // A null or empty WrapPolygon leaves the Tight element with only its side
                // attribute.
                if (docPicture.WrapPolygon != null && docPicture.WrapPolygon.Count > 0)
                {
                    WritePoints(docPicture.WrapPolygon, docPicture.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            case TextWrappingStyle.Through:
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteAttributeString(ClipboardData.b("", key), ConvertWrappingSide(docPicture.TextWrappingType));
                // Through handles its polygon the same way as Tight, writing points only when at
                // least one exists.
                if (docPicture.WrapPolygon != null && docPicture.WrapPolygon.Count > 0)
                {
                    WritePoints(docPicture.WrapPolygon, docPicture.IsEditWrapPolygonPoint);
                }
                xmlWriter.WriteEndElement();
                break;
            default:
                xmlWriter.WriteStartElement(ClipboardData.b("", key), ClipboardData.b("", key));
                xmlWriter.WriteEndElement();
                break;
        }

        // The picture body is written last, just before the outer element is closed.
        WritePicture(docPicture);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Write the stored DOCX property nodes of the picture
    /// </summary>
    /// <param name="docPicture"></param>
    void WriteCustomProperties(DocPicture docPicture)
    {
        if (docPicture.DocxProps.Count > 0)
        {
            foreach (var item in docPicture.DocxProps)
            {
                // Each stored item is turned into a reader by CreateXmlReader. XmlWriter.WriteNode
                // then copies the reader's current node and its subtree, and the false argument
                // leaves out default attributes.
                var reader = CreateXmlReader(item);
                xmlWriter.WriteNode(reader, false);
            }
        }
    }
}
