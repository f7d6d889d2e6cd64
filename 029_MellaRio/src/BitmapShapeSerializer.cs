/*
 * Writes bitmap shapes as XML markup and stores their pictures as related image parts. Serialize
 * opens the shape element and adds the name, an id built from the shape's record instance, and the
 * joined style values, then calls WriteImageData for the nested image element. WriteImageData adds
 * optional picture adjustments and crop values, then gets a relation id from SaveImageRelation,
 * which hands the picture to the workbook context. Deserialize reads no shape: it writes a fixed
 * element tree with one child per entry of the static formulas table, which the static constructor
 * fills before first use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Drawing;
using System.Drawing.Imaging;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using MellaRio.Core.Spreadsheet.Shapes;
using System.Xml;
using MellaRio.Core;


using MellaRio;

class BitmapShapeSerializer : ShapeXmlWriter3
{
    /// <summary>
    /// Holds twelve entries, set once in the static constructor; Deserialize writes them in order,
    /// one child element each.
    /// </summary>
    static string[] formulas;

    public override void Serialize(
        System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        if (shape == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        // The record instance is formatted through the pattern and prefixed with '#', so shapes
        // with the same instance get the same id.
        string relationId =
            '#' + string.Format("记录表格", shape.InnerSpRecord.Instance);
        writer.WriteStartElement("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", shape.Name);
        writer.WriteAttributeString("记录表格", relationId);
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bmpShape = (MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)shape;
        List<string> styles = new List<string>();
        // Style values are gathered into the list and written as one joined attribute; this must
        // happen before WriteImageData opens a child element, because XmlWriter accepts attributes
        // only before child content.
        ShapeSerializer.SerializeInnerShapes(styles, shape);
        ShapeXmlSerializer.WriteJoinedAttribute(writer, styles);
        // Passes no title and keeps the picture's original format; the relations handed on are the
        // part writer's header/footer relations, not the relations argument.
        WriteImageData(writer, shape, partWriter, null, true, partWriter.GetHeaderFooterRelations());
        writer.WriteEndElement();
    }

    public override void Deserialize(
        System.Xml.XmlWriter writer, System.Type shapeType)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        writer.WriteStartElement("记录表格", "记录表格");
        // The same number 75 is used both in this formatted id and in the attribute value written
        // two lines below.
        string metafileRelationId = string.Format("记录表格", 75);
        writer.WriteAttributeString("记录表格", metafileRelationId);
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格", 75.ToString());
        writer.WriteAttributeString("记录表格", "记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteStartElement("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteEndElement();
        writer.WriteStartElement("记录表格", "记录表格");
        int i = 0;
        // An empty table would still write the wrapper element, just with no children.
        while (i < formulas.Length)
        {
            writer.WriteStartElement("记录表格", "记录表格");
            writer.WriteAttributeString("记录表格", formulas[i]);
            writer.WriteEndElement();
            i++;
        }
        writer.WriteEndElement();
        writer.WriteStartElement("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格", "记录表格");
        writer.WriteEndElement();
        writer.WriteStartElement("记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格", "记录表格");
        writer.WriteAttributeString("记录表格", "记录表格");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// The adjustment and crop attributes are written only for bitmap shapes, but the relation
    /// attribute is always written, so every shape reaches SaveImageRelation.
    /// </summary>
    internal void WriteImageData(
        System.Xml.XmlWriter writer, MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter,
        string title, bool keepRawFormat,
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (writer == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        if (shape == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        writer.WriteStartElement("记录表格", "记录表格");
        if (shape is MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape)
        {
            MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bmpShape =
                shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
            // Each adjustment is written only when set, so a null value leaves its attribute out.
            if (bmpShape.Gain != null)
            {
                writer.WriteAttributeString("记录表格", bmpShape.Gain);
            }
            if (bmpShape.Blacklevel != null)
            {
                writer.WriteAttributeString("记录表格", bmpShape.Blacklevel);
            }
            // Integer math scales the stored offset by two thirds and truncates: 300 gives 600 / 3
            // = 200, while 1 gives 0 and is skipped, as are negative results. Multiplying first
            // keeps precision but overflows for offsets above half of int.MaxValue.
            int cropTop = bmpShape.CropTopOffset * 2 / 3;
            if (cropTop > 0)
            {
                // The invariant culture keeps locale-specific digits and signs out of the
                // attribute value.
                writer.WriteAttributeString("记录表格", cropTop.ToString(CultureInfo.InvariantCulture) + "记录表格");
            }
            int cropBottom = bmpShape.CropBottomOffset * 2 / 3;
            if (cropBottom > 0)
            {
                writer.WriteAttributeString("记录表格", cropBottom.ToString(CultureInfo.InvariantCulture) + "记录表格");
            }
            int cropLeft = bmpShape.CropLeftOffset * 2 / 3;
            if (cropLeft > 0)
            {
                writer.WriteAttributeString("记录表格", cropLeft.ToString(CultureInfo.InvariantCulture) + "记录表格");
            }
            int cropRight = bmpShape.CropRightOffset * 2 / 3;
            if (cropRight > 0)
            {
                writer.WriteAttributeString("记录表格", cropRight.ToString(CultureInfo.InvariantCulture) + "记录表格");
            }
        }
        // This runs while the image element is still open, so the returned id can be added to it
        // as an attribute.
        string relationId = SaveImageRelation(shape, partWriter, keepRawFormat, relations);
        writer.WriteAttributeString("记录表格", "记录表格", relationId);
        // A null title leaves the attribute out; Serialize always passes null.
        if (title != null)
        {
            writer.WriteAttributeString("记录表格", "记录表格", title);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Expects a bitmap shape: for any other shape the as cast yields null and reading Picture
    /// throws.
    /// </summary>
    protected virtual string SaveImageRelation(
        MellaRio.Core.Spreadsheet.Shapes.XlsShape shape, WorksheetPartWriter partWriter,
        bool keepRawFormat,
        MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations)
    {
        if (shape == null)
        {
            throw new ArgumentNullException("记录表格");
        }
        MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape bmpShape = shape as MellaRio.Core.Spreadsheet.Shapes.XlsBitmapShape;
        Image pictureObject = bmpShape.Picture;
        ImageFormat format;
        // True keeps the picture's own encoding; false re-encodes it as PNG.
        if (keepRawFormat)
        {
            format = pictureObject.RawFormat;
        }
        else
        {
            format = ImageFormat.Png;
        }
        ImageFormat imageFormat = format;
        WorkbookDataHolder dataHolder = partWriter.GetContext();
        // The format is registered with the context before the image is added under that same
        // format.
        partWriter.GetContext().AddImageFormat(imageFormat);
        string imgFileName = dataHolder.AddImage(pictureObject, imageFormat, null);
        string relationId = relations.GenerateRelationId();
        // The relation target is the stored image file name with a leading slash, kept under a
        // freshly generated id that the caller writes into the markup.
        relations[relationId] = new NamedFlag("/" + imgFileName, "记录表格");
        return relationId;
    }

    static BitmapShapeSerializer()
    {
        formulas = new string[]
        {
            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格",

            "记录表格"
        };
    }
}
