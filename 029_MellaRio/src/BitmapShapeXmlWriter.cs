/*
 * Writes a bitmap shape as XML. The public WriteXML opens an outer element that carries the
 * shape's name, a '#'-prefixed reference built from its inner record instance, and its styles. It
 * then calls the internal WriteXML overload to nest a second element inside it. That overload adds
 * optional gain, black-level and scaled crop attributes, then calls SaveImage, which stores the
 * picture in the package and registers a relationship whose id becomes an attribute. WriteCrop
 * stands apart and emits a fixed element tree whose repeated children come from the static
 * formulas array.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal class BitmapShapeXmlWriter : ShapeXmlWriter {
    /// <summary>
    /// Filled once by the static constructor; WriteCrop writes one child element per entry in array
    /// order, so its twelve entries give twelve elements.
    /// </summary>
    private static string[] formulas;
    
    public override void WriteXML(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, RelationsCollection relations) {
        
        // Both null checks run before anything is written, so a null argument leaves the writer
        // untouched.
        if ((writer == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(11343)), 7));
        }
        if ((shape == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(10327)), 7));
        }
        // The reference is '#' followed by the inner record's instance value, formatted with a
        // looked-up format string; it becomes the outer element's second attribute.
        string typeReference = ("#" 
                    + (string.Format(RecordTableEnumerator.b(((short)(10289)), 7), shape.InnerSpRecord.GetInstance()) + ""));
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(11314)), 7), RecordTableEnumerator.b(((short)(11231)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(10276)), 7), shape.Name);
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(9711)), 7), typeReference);
        // A direct cast, so a shape that is not an XlsBitmapShape throws InvalidCastException
        // here, after the start element and two attributes have already been written.
        XlsBitmapShape bitmapShape = ((XlsBitmapShape)(shape));
        Image picture = bitmapShape.Picture;
        // Styles are gathered from the shape into a list and then handed to WriteStyle for the
        // outer element.
        List<string> styles = new List<string>();
        ShapeListBuilder.AddStyles(styles, shape);
        ShapeXmlWriter2.WriteStyle(writer, styles);
        // The call passes no client data and sets useRawFormat to true, so the picture keeps its
        // own format instead of being re-encoded as PNG. The relationship is recorded in
        // partWriter.HeaderFooterRelations, so partWriter must not be null here.
        this.WriteXML(
                    writer, shape, partWriter, null, true, partWriter.HeaderFooterRelations);
        // Closes the outer element only after the nested call has closed its own, which keeps the
        // inner element as a child.
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Writes the same element tree on every call; only the writer is checked for null.
    /// </summary>
    public override void WriteCrop(XmlWriter writer, Type type) {
        
        if ((writer == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(6891)), 7));
        }
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(3449)), 7), RecordTableEnumerator.b(((short)(3254)), 7));
        // The value 75 appears both in this formatted attribute and in the shapeType attribute
        // below, so the two stay in step only if both are edited.
        string valStr = string.Format(RecordTableEnumerator.b(((short)(3550)), 7), 75);
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3244)), 7), valStr);
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3231)), 7), RecordTableEnumerator.b(((short)(1931)), 7));
        int shapeType = 75;
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1911)), 7), RecordTableEnumerator.b(((short)(1902)), 7), shapeType.ToString());
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1890)), 7), RecordTableEnumerator.b(((short)(1902)), 7), RecordTableEnumerator.b(((short)(1877)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3597)), 7), RecordTableEnumerator.b(((short)(3282)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1864)), 7), RecordTableEnumerator.b(((short)(1851)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1824)), 7), RecordTableEnumerator.b(((short)(1851)), 7));
        // The first child element gets a single attribute and is closed at once.
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(1801)), 7), RecordTableEnumerator.b(((short)(3254)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1788)), 7), RecordTableEnumerator.b(((short)(1838)), 7));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(1861)), 7), RecordTableEnumerator.b(((short)(3254)), 7));
        // The container child opened just above stays open while the loop writes one element per
        // formula, and is closed after the loop.
        for (int i = 0; (i 
                    < formulas.Length); i = (i + 1)) {
            writer.WriteStartElement(RecordTableEnumerator.b(((short)(7711)), 7), RecordTableEnumerator.b(((short)(3266)), 7));
            writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3226)), 7), formulas[i]);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(3597)), 7), RecordTableEnumerator.b(((short)(3254)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3215)), 7), RecordTableEnumerator.b(((short)(1902)), 7), RecordTableEnumerator.b(((short)(1851)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3198)), 7), RecordTableEnumerator.b(((short)(1877)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3181)), 7), RecordTableEnumerator.b(((short)(1902)), 7), RecordTableEnumerator.b(((short)(3164)), 7));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(3147)), 7), RecordTableEnumerator.b(((short)(1902)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3130)), 7), RecordTableEnumerator.b(((short)(3254)), 7), RecordTableEnumerator.b(((short)(3113)), 7));
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3096)), 7), RecordTableEnumerator.b(((short)(1877)), 7));
        writer.WriteEndElement();
        // Closes the root element opened at the start of the method, after its last child has been
        // closed.
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Opens one element, adds attributes taken from the shape, saves the picture, writes the
    /// relationship id, then closes the element. SaveImage writes nothing to writer, so the id
    /// still lands on the open element.
    /// </summary>
    internal void WriteXML(XmlWriter writer, XlsShape shape, SpreadsheetPartWriter partWriter, string clientData, bool useRawFormat, RelationsCollection relations) {
        XlsBitmapShape xlsBitmapShape = default(XlsBitmapShape);
        
        if ((writer == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(5273)), 13));
        }
        if ((shape == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(5229)), 13));
        }
        writer.WriteStartElement(RecordTableEnumerator.b(((short)(5043)), 13), RecordTableEnumerator.b(((short)(5107)), 13));
        // Gain, black-level and crop attributes are written only for bitmap shapes; other shapes
        // go straight to SaveImage.
        if ((shape is XlsBitmapShape)) {
            xlsBitmapShape = ((XlsBitmapShape)(shape));
            // A null gain or black level means that attribute is left out.
            if ((xlsBitmapShape.Gain != null)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(597)), 13), xlsBitmapShape.Gain);
            }
            if ((xlsBitmapShape.Blacklevel != null)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(509)), 13), xlsBitmapShape.Blacklevel);
            }
            // Each crop offset is scaled by two thirds using integer division, which truncates
            // toward zero: 100 gives 200/3 = 66, while 1 gives 0 and is skipped. Only positive
            // results are written, as invariant-culture numbers with a fixed suffix appended.
            int cropt = ((xlsBitmapShape.CropTopOffset * 2) 
                        / 3);
            if ((cropt > 0)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(231)), 13), (cropt.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b(((short)(4419)), 13)));
            }
            int cropb = ((xlsBitmapShape.CropBottomOffset * 2) 
                        / 3);
            if ((cropb > 0)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(1818)), 13), (cropb.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b(((short)(4419)), 13)));
            }
            int cropl = ((xlsBitmapShape.CropLeftOffset * 2) 
                        / 3);
            if ((cropl > 0)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(3153)), 13), (cropl.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b(((short)(4419)), 13)));
            }
            int cropr = ((xlsBitmapShape.CropRightOffset * 2) 
                        / 3);
            if ((cropr > 0)) {
                writer.WriteAttributeString(RecordTableEnumerator.b(((short)(4396)), 13), (cropr.ToString(CultureInfo.InvariantCulture) + RecordTableEnumerator.b(((short)(4419)), 13)));
            }
        }
        // The returned relation id is written as a namespaced attribute on the element that is
        // still open.
        string relationId = this.SaveImage(shape, partWriter, useRawFormat, relations);
        writer.WriteAttributeString(RecordTableEnumerator.b(((short)(6860)), 13), RecordTableEnumerator.b(((short)(6183)), 13), relationId);
        // A null clientData leaves out this attribute; the public WriteXML always passes null.
        if ((clientData != null)) {
            writer.WriteAttributeString(RecordTableEnumerator.b(((short)(4535)), 13), RecordTableEnumerator.b(((short)(4478)), 13), clientData);
        }
        writer.WriteEndElement();
    }
    
    /// <summary>
    /// Chooses the image format, registers it with the package, and saves the picture to get its
    /// file name. It then maps a relation id from GenerateRelationId to a root-relative path, '/'
    /// plus that file name, and returns the id for the caller to write.
    /// </summary>
    protected virtual string SaveImage(XlsShape shape, SpreadsheetPartWriter partWriter, bool useRawFormat, RelationsCollection relations) {
        if ((shape == null)) {
            throw new ArgumentNullException(RecordTableEnumerator.b(((short)(10579)), 5));
        }
        XlsBitmapShape xlsBitmapShape = shape as XlsBitmapShape;
        Image image = xlsBitmapShape.Picture;
        ImageFormat imageFormat;
        // When useRawFormat is true the image keeps its own format; otherwise it is saved as PNG.
        if (useRawFormat) {
            imageFormat = image.RawFormat;
        }
        else {
            imageFormat = ImageFormat.Png;
        }
        AnchorInfo xls3Package = partWriter.Package;
        // The format is registered before the image is saved, through the same package object held
        // in xls3Package.
        partWriter.Package.AddImageFormat(imageFormat);
        string imageFileName = xls3Package.SaveImage(image, imageFormat, null);
        string id = relations.GenerateRelationId();
        // Assigning through the indexer stores the path and a fixed type string under the id.
        relations[id] = new NamedFlag(("/" + imageFileName), RecordTableEnumerator.b(((short)(1710)), 5));
        return id;
    }
    
    /// <summary>
    /// Runs once before the class is first used, so formulas is already set when WriteCrop reads
    /// it.
    /// </summary>
    static BitmapShapeXmlWriter() {
        formulas = new string[] {
                RecordTableEnumerator.b(((short)(8868)), 9), 
                RecordTableEnumerator.b(((short)(8704)), 9), 
                RecordTableEnumerator.b(((short)(12789)), 9), 
                RecordTableEnumerator.b(((short)(8843)), 9), 
                RecordTableEnumerator.b(((short)(12755)), 9), 
                RecordTableEnumerator.b(((short)(8679)), 9), 
                RecordTableEnumerator.b(((short)(8862)), 9), 
                RecordTableEnumerator.b(((short)(8698)), 9), 
                RecordTableEnumerator.b(((short)(12809)), 9), 
                RecordTableEnumerator.b(((short)(8828)), 9), 
                RecordTableEnumerator.b(((short)(8671)), 9), 
                RecordTableEnumerator.b(((short)(12835)), 9)};
    }
}
