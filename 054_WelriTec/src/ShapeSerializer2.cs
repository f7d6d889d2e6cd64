/*
 * Gathers a shape's properties, each passed as an integer code with a boxed value, into formatted
 * strings and writes them as one "shapeattributes" element through a BookmarkWriter2.
 * ApplyProperty and the ShapeId and AltText setters must all run before WriteShape, which reads
 * the stored fields once and emits the attributes in a fixed order. Codes with no case, or with a
 * bare break, change nothing. When the shape carries an image and export options exist, WriteShape
 * passes the image bytes to the export context.
 */
using System.Drawing;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

internal class ShapeSerializer2
{
	private readonly BookmarkWriter2 m_writer;
	private readonly ShapeBase m_shapeObj;
	private readonly ShapeExportContext m_context;
    private byte[] m_imageAsBytes;
    private string m_shapeId;
    private string m_imgId;
    private string m_altText;
    private string m_hrefAttr;
    private string m_type;
    private string m_filled;
    private string m_fillType;
    private string m_stroked;
    private string m_imageType; 
    private string m_imgAlignShape; 
    private string m_imgAlignment;
    private string m_colorDarken; 
    private string m_bemId;
    private string m_outLineColorAlpha; 
    private string m_outLineWidth;
    private string m_outLineDashStyle;
    private string m_outLineJoinStyle;
    private string m_fillColor; 
	/// <summary>
	/// Initializes a new instance of the ShapeSerializer2 class.
	/// </summary>
	internal ShapeSerializer2(ShapeBase shape, BookmarkWriter2 writer, ShapeExportContext context)
	{
        this.m_writer = writer;
        this.m_shapeObj = shape;
        this.m_context = context;
	}
    /// <summary>
    /// Each case casts value to the type it needs, so a mismatched value throws
    /// InvalidCastException. Code 263 expects a Color, codes 268 and 282 a boxed int, code 4102 a
    /// byte array, and codes 4103 and 4104 strings. A repeated code overwrites the earlier value.
    /// </summary>
    internal void ApplyProperty(int type, object value)
    {
        int typ1 = type;
        Color c;
        switch(typ1)
        {
            case 256:
                this.m_hrefAttr = CoordinateFormatter.Format(value);
                break;
            case 257:
                this.m_type = CoordinateFormatter.Format(value);
                break;
            case 258:
                this.m_filled = CoordinateFormatter.Format(value);
                break;
            case 259:
                this.m_fillType = CoordinateFormatter.Format(value);
                break;
            case 260:
            case 261:
            case 262:
            case 267:
            case 269:
            case 270:
            case 283:
            case 284:
            case 285:
            case 314:
            case 315:
                break;
            case 263:
                this.m_stroked = ColorConverter.ToHexString((Color)value);
                break;
            case 264:
                this.m_imageType = CoordinateFormatter.Format(value);
                break;
            case 265:
                this.m_imgAlignShape = CoordinateFormatter.Format(value);
                break;
            case 266:
                this.m_imgAlignment = CoordinateFormatter.Format(value);
                break;
            case 282:
                // The int is read as ARGB, and then R and B are swapped, so an integer in BGR
                // order comes out as RGB while keeping its alpha. For example, 0x000000FF gives
                // c.B=255 and c.R=0, which becomes pure red.
                c = Color.FromArgb((int)value);
                this.m_fillColor = ColorConverter.ToHexString(Color.FromArgb(c.A, ((int)c.B), ((int)c.G), ((int)c.R)));
                break;
            case 313:
                this.m_bemId = CoordinateFormatter.FormatBoolean(value);
                break;
            case 316:
                this.m_outLineColorAlpha = CoordinateFormatter.FormatBoolean(value);
                break;
            case 317:
                this.m_outLineWidth = CoordinateFormatter.Format(value, false);
                break;
            case 268:
                // Uses the same R/B swap as code 282, but replaces the alpha with the fixed 239
                // instead of keeping it.
                c = Color.FromArgb((int)value);
                this.m_colorDarken = ColorConverter.ToHexString(Color.FromArgb(239, ((int)c.B), ((int)c.G), ((int)c.R)));
                break;
            case 318:
                this.m_outLineDashStyle = CoordinateFormatter.Format(value, false);
                break;
            case 319:
                this.m_outLineJoinStyle = CoordinateFormatter.FormatBoolean(value);
                break;
            case 4103:
                this.m_imgId = (string)value;
                break;
            case 4104:
                this.m_altText = (string)value;
                break;
            case 4102:
                this.m_imageAsBytes = (byte[])value;
                break;
        }
    }
    /// <summary>
    /// Writes nothing unless image bytes, alt text or the code 268 color was set. The context must
    /// be an EmbeddedObjectExporter and the shape a ShapeObject; otherwise the as casts yield null
    /// and the next member access throws NullReferenceException.
    /// </summary>
    internal void WriteShape()
    {
        if (this.m_imageAsBytes == null && this.m_altText == null && this.m_colorDarken == null)
        {
            return;
        }
        this.m_writer.StartWriteAttribute("shapeattributes");
        ShapeObject shapeObject = this.m_shapeObj as ShapeObject;
        EmbeddedObjectExporter exporter = this.m_context as EmbeddedObjectExporter;
        // With export options and an image-bearing shape, the image attribute takes whatever
        // AddShapeImage returns for the raw bytes, and the shape id is not used.
        if (exporter.Options != null && (shapeObject.ShapeType == ShapeType.Image || shapeObject.HasImage))
        {
            this.m_writer.SetAttribute(this.m_context.GetImageAttributeName(), exporter.AddShapeImage(this.ImageData, shapeObject));
        }
        else
        {
            // Alt text is written only alongside image bytes, and only when it differs from the
            // shape id.
            if (this.m_imageAsBytes != null && this.m_altText != this.m_shapeId)
            {
                this.m_writer.SetAttribute(this.m_context.GetAltTextAttributeName(), this.m_altText);
            }
            // With no bytes and alt text equal to the shape id, including when both are null, the
            // image attribute is empty; in every other case it gets the shape id.
            if (this.m_imageAsBytes == null && this.m_altText == this.m_shapeId)
            {
                this.m_writer.SetAttribute(this.m_context.GetImageAttributeName(), "");
            }
            else
            {
                this.m_writer.SetAttribute(this.m_context.GetImageAttributeName(), this.m_shapeId);
            }
        }

        // Fields that were never set are still null here and are passed to the writer as they are.
        this.m_writer.SetIdAttribute("imgid", this.m_imgId);
        this.m_writer.SetAttribute("href", this.m_hrefAttr);
        this.m_writer.SetAttribute("type", this.m_type);
        this.m_writer.SetAttribute("filled", this.m_filled);
        this.m_writer.SetAttribute("filltype", this.m_fillType);
        this.m_writer.SetAttribute("stroked", this.m_stroked);
        this.m_writer.SetAttribute("imagetype", this.m_imageType);
        this.m_writer.SetAttribute("imgalignshape", this.m_imgAlignShape);
        this.m_writer.SetAttribute("imgalignment", this.m_imgAlignment);
        this.m_writer.SetAttribute("outLineWidth", this.m_outLineWidth);
        this.m_writer.SetAttribute("outLineDashStyle", this.m_outLineDashStyle);
        this.m_writer.SetAttribute("color", this.m_colorDarken);
        this.m_writer.SetAttribute("fillcolor", this.m_fillColor);
        this.m_writer.EndWriteAttribute();
    }
    internal byte[] ImageData
    {
        get
        {
            return this.m_imageAsBytes;
        }
    } 
    internal string ShapeId
    {
        get
        {
            return this.m_shapeId;
        }
        set
        {
            this.m_shapeId = value;
        }
    }
    internal string AltText
    {
        get
        {
            return this.m_altText;
        }
        set
        {
            this.m_altText = value;
        }
    }
}
