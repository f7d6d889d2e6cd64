/*
 * Writes a bitmap picture shape of a spreadsheet drawing as XML through a forward-only XmlWriter.
 * Serialize first resolves the picture's image relation id, then opens an anchor element, writes
 * the two anchor corners, and hands off to SerializePicture, which writes the non-visual
 * properties, the image fill and the shape properties in that fixed order. Image relations live in
 * the drawing relations held by the PackageContext, so one image used by several pictures shares a
 * single relation id. Stored XML streams on the shape, when present, are copied in place of
 * generated markup.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// Picture writer that reuses ShapeWriterBase2's anchor, transform and non-visual helpers.
/// </summary>
internal class BitmapShapeXmlWriter : ShapeWriterBase2
{
    /// <summary>
    /// Throws when writer is null or the shape is not an XlsBitmapShape. The relation id is
    /// resolved before any element is opened, so a failing lookup leaves the writer untouched.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape shape, PackageContext context, RelationsCollection relations)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        
        var pic = shape as XlsBitmapShape;
        if (pic == null)
            throw new ArgumentOutOfRangeException("pic");
        
        context.GetDataHolder();
        string relId = GetImageRelationId(context, pic, relations);
        // True when the shape's worksheet is not an XlsWorksheet; in that case the anchor element
        // gets no anchor-type attribute.
        bool flag = shape.Worksheet as XlsWorksheet == null;
        
        string localName;
        string ns;
        if (flag)
        {
            localName = "";
            ns = "";
        }
        else
        {
            localName = "";
            ns = "";
        }
        
        writer.WriteStartElement(localName, ns);
        if (!flag)
            writer.WriteAttributeString("", GetAnchorType(pic));
        // The first corner is the top-left cell (LeftColumn and TopRow with their offsets), and
        // the second is the bottom-right cell; they must be written in this order.
        SerializeAnchorPoint(writer, "", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, shape.Worksheet, ns);
        SerializeAnchorPoint(writer, "", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, shape.Worksheet, ns);
        SerializePicture(writer, pic, relId, context, ns);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Requires a non-empty relation id, because the image fill must point at a relation. The Macro
    /// attribute is written only when Macro is not null.
    /// </summary>
    private void SerializePicture(XmlWriter writer, XlsBitmapShape pic, string relId, PackageContext context, string ns)
    {
        if (writer == null)
            throw new ArgumentNullException("writer");
        if (pic == null)
            throw new ArgumentNullException("pic");
        if (relId == null || relId.Length == 0)
            throw new ArgumentOutOfRangeException("");
        
        writer.WriteStartElement("", ns);
        string macro = pic.Macro;
        if (macro != null)
            writer.WriteAttributeString("", macro);
        // The children are written in this order because XmlWriter is forward-only and cannot
        // reorder elements afterwards.
        SerializeNonVisualProperties(writer, pic, context, ns);
        SerializeBlipFill(writer, pic, relId, ns);
        SerializeShapeProperties(writer, pic, ns);
        writer.WriteEndElement();
        
        if (ns == "")
        {
            writer.WriteStartElement("", "");
            writer.WriteEndElement();
        }
    }

    private void SerializeShapeProperties(XmlWriter writer, XlsBitmapShape pic, string ns)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (pic == null)
            throw new ArgumentNullException("");
        
        // A stored shape-properties stream is copied as is and replaces the whole generated
        // element, including the transform.
        if (pic.ShapePropertiesStream != null)
        {
            AttributeWriter.WriteFromStream(writer, pic.ShapePropertiesStream, null);
            return;
        }
        
        writer.WriteStartElement("", ns);
        // Without a stored stream, a transform with fixed offset and extent values is written,
        // followed by the geometry.
        ShapeWriterBase2.SerializeTransform(writer, "", "", 0, 1, 2076450, 1557338, pic);
        SerializeGeometry(writer);
        writer.WriteEndElement();
    }

    private void SerializeNonVisualProperties(XmlWriter writer, XlsBitmapShape pic, PackageContext context, string ns)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (pic == null)
            throw new ArgumentNullException("");
        
        writer.WriteStartElement("nvPicPr", ns);
        base.SerializeNonVisualDrawingProperties(writer, pic, context, ns);
        SerializeNonVisualPictureProperties(writer, pic, ns);
        writer.WriteEndElement();
    }

    private void SerializeNonVisualPictureProperties(XmlWriter writer, XlsBitmapShape pic, string ns)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (pic == null)
            throw new ArgumentNullException("");
        
        writer.WriteStartElement("cNvPicPr", ns);
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void SerializeBlipFill(XmlWriter writer, XlsBitmapShape pic, string relId, string ns)
    {
        if (writer == null)
            throw new ArgumentNullException("");
        if (pic == null)
            throw new ArgumentNullException("");
        if (relId == null || relId.Length == 0)
            throw new ArgumentOutOfRangeException("");
        
        writer.WriteStartElement("blipFill", ns);
        writer.WriteStartElement("", "");
        writer.WriteAttributeString("", "", relId);
        
        // A stored stream of blip children takes precedence. Otherwise a two-color block is
        // written only when both ColorFrom and ColorTo are set. If either color is empty, the blip
        // element stays without children.
        if (pic.BlipSubNodesStream != null)
        {
            AttributeWriter.WriteFromStream(writer, pic.BlipSubNodesStream, "");
        }
        else if (pic.ColorFrom != Color.Empty && pic.ColorTo != Color.Empty)
        {
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            Color colorFrom = pic.ColorFrom;
            // The ARGB integer is formatted with the invariant culture, and its first two
            // characters are dropped before it is written.
            string value = colorFrom.ToArgb().ToString("", CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString("", value);
            writer.WriteEndElement();
            writer.WriteEndElement();
            
            writer.WriteStartElement("", "");
            writer.WriteStartElement("", "");
            Color colorTo = pic.ColorTo;
            value = colorTo.ToArgb().ToString("", CultureInfo.InvariantCulture).Substring(2);
            writer.WriteAttributeString("", value);
            writer.WriteStartElement("", "");
            // ColorTo's alpha channel is written separately as a nested attribute, holding a byte
            // value from 0 to 255.
            writer.WriteAttributeString("", pic.ColorTo.A.ToString());
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        
        // Closes the blip element so that the optional source-rectangle stream and the following
        // element land directly inside blipFill.
        writer.WriteEndElement();
        
        if (pic.SourceRectStream != null)
            AttributeWriter.WriteFromStream(writer, pic.SourceRectStream, "");
        
        writer.WriteStartElement("", "");
        writer.WriteElementString("", "", string.Empty);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    public override void Serialize(XmlWriter writer, Type type)
    {
        throw new Exception("");
    }

    /// <summary>
    /// Finds or creates the relation from the drawing to the picture's image. BlipId is one-based
    /// while the data holder's image list is zero-based, so BlipId 3 looks up image 2, and the
    /// target becomes "/" followed by that image's name. An existing relation with the same target
    /// is reused. Otherwise a fresh id is generated and registered, so later pictures with the same
    /// BlipId receive the same id.
    /// </summary>
    public string GetImageRelationId(PackageContext context, XlsBitmapShape pic, RelationsCollection relations)
    {
        if (context == null)
            throw new ArgumentNullException("");
        if (pic == null)
            throw new ArgumentNullException("");
        
        RelationsCollection drawingRelations = context.GetDrawingRelations();
        string target = "/" + context.GetDataHolder().GetImageName((int)pic.BlipId - 1);
        string relId = drawingRelations.FindRelationByTarget(target);
        if (relId == null)
        {
            relId = drawingRelations.GenerateRelationId();
            drawingRelations[relId] = new NameValuePair(target, "");
        }
        return relId;
    }
}
