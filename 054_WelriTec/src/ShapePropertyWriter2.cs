/*
 * Collects image-related shape properties by numeric id and then writes the collected values as
 * attributes through an AttributeWriter. Callers feed values one at a time through SetProperty,
 * which formats most of them into strings, or set Name and Description directly; WriteShape is
 * then called once to emit everything. WriteShape writes nothing unless image data, a description
 * or an emboss colour has been collected. The image source comes either from the context's image
 * info or from the stored name, and the remaining attributes always follow in a fixed order.
 */
using System;
using System.Drawing;

using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;

/// <summary>
/// Collects image properties of a shape and writes them as attributes
/// </summary>
internal class ShapePropertyWriter2
{
    #region Fields

    /// <summary>
    /// Attribute writer
    /// </summary>
    private readonly AttributeWriter writer;
    /// <summary>
    /// Owner shape
    /// </summary>
    private readonly ShapeBase shape;
    /// <summary>
    /// Shape context
    /// </summary>
    private readonly IIndexedCollection context;
    /// <summary>
    /// Image data
    /// </summary>
    private byte[] imageData;
    /// <summary>
    /// Set only through the Name property and written as the label value when the context
    /// image-info branch in WriteShape is not taken.
    /// </summary>
    private string name;
    private string title;
    private string description;
    /// <summary>
    /// These string fields hold values already formatted by SetProperty and stay null until their
    /// id is received.
    /// </summary>
    private string cropTop;
    private string cropBottom;
    private string cropLeft;
    private string cropRight;
    private string chromaKey;
    private string gain;
    private string blackLevel;
    private string gamma;
    private string embossColor;
    private string grayscale;
    private string biLevel;
    private string adjustment1;
    private string adjustment2;
    private string pictureFlags;
    private string recolorTarget;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the ShapePropertyWriter2 class.
    /// </summary>
    /// <param name="shape">The shape to export.</param>
    internal ShapePropertyWriter2(ShapeBase shape, AttributeWriter writer, IIndexedCollection context)
    {
        // The constructor only stores the three references; all collection happens later through
        // SetProperty.
        this.writer = writer;
        this.shape = shape;
        this.context = context;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Sets property
    /// </summary>
    internal void SetProperty(int i, object o)
    {
        // Ids not listed are ignored, and a repeated id overwrites the earlier value. The object
        // must match each case's cast (Color for 263, boxed int for 268 and 282, byte[] for 4102,
        // string for 4103 and 4104), otherwise the cast throws InvalidCastException.
        switch (i)
        {
            case 256:
                cropTop = TextConverter.advj(o);
                return;
            case 257:
                cropBottom = TextConverter.advj(o);
                return;
            case 258:
                cropLeft = TextConverter.advj(o);
                return;
            case 259:
                cropRight = TextConverter.advj(o);
                return;
            case 263:
                chromaKey = ColorParser2.FormatColor((Color)o);
                return;
            case 264:
                gain = TextConverter.advj(o);
                return;
            case 265:
                blackLevel = TextConverter.advj(o);
                return;
            case 266:
                gamma = TextConverter.advj(o);
                return;
            case 268:
                {
                    Color color = Color.FromArgb((int)o);
                    // Swaps the red and blue channels and fixes alpha at 239; for example,
                    // 0x00112233 gives R=0x11, G=0x22, B=0x33, which becomes A=239, R=0x33,
                    // G=0x22, B=0x11.
                    embossColor = ColorParser2.FormatColor(Color.FromArgb(239, color.B, color.G, color.R));
                    return;
                }
            case 282:
                {
                    Color color = Color.FromArgb((int)o);
                    // Same red/blue swap as case 268 but keeps the original alpha.
                    recolorTarget = ColorParser2.FormatColor(Color.FromArgb(color.A, color.B, color.G, color.R));
                    return;
                }
            case 313:
                grayscale = TextConverter.advi(o);
                return;
            case 316:
                biLevel = TextConverter.advi(o);
                return;
            case 317:
                // Uses the two-argument advj overload, unlike the other numeric cases.
                adjustment1 = TextConverter.advj(o, false);
                return;
            case 318:
                adjustment2 = TextConverter.advj(o, false);
                return;
            case 319:
                pictureFlags = TextConverter.advi(o);
                return;
            case 4102:
                imageData = (byte[])o;
                return;
            case 4103:
                title = (string)o;
                return;
            case 4104:
                description = (string)o;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Writes the image properties of the shape
    /// </summary>
    internal void WriteShape()
    {
        // Without image data, a description or an emboss colour there is nothing to write, so no
        // output is started at all.
        if (imageData == null && description == null && embossColor == null)
            return;

        // omd is called before any attribute and ome after the last one, so both stay paired on
        // every path past the early return.
        writer.omd("");
        ImageShapeInfo imageInfo = context as ImageShapeInfo;
        ShapeObject shapeObject = shape as ShapeObject;
        if (imageInfo.mco() != null
            && (shapeObject.ShapeType == ShapeType.Image || shapeObject.HasImage))
        {
            writer.omx(context.Label, imageInfo.mcq(ImageData, shapeObject));
        }
        else
        {
            writer.omx(context.Label, name);
            // The description is written only when image data exists and differs from the name, so
            // the same text is never written twice.
            if (imageData != null && description != name)
                writer.omx(context.__n4e07408562bedb8b60ce05c1(), description);
        }

        // The remaining attributes are written in this fixed order whichever branch ran above.
        writer.omf("", title);
        writer.omx("", cropTop);
        writer.omx("", cropBottom);
        writer.omx("", cropLeft);
        writer.omx("", cropRight);
        writer.omx("", chromaKey);
        writer.omx("", gain);
        writer.omx("", blackLevel);
        writer.omx("", gamma);
        writer.omx("", adjustment1);
        writer.omx("", adjustment2);
        writer.omx("", embossColor);
        writer.omx("", recolorTarget);
        writer.ome();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the image data
    /// </summary>
    internal byte[] ImageData
    {
        // Read by WriteShape when passing the raw bytes to the context's image info.
        get { return imageData; }
    }

    /// <summary>
    /// Gets or sets the name
    /// </summary>
    internal string Name
    {
        get { return name; }
        set { name = value; }
    }

    /// <summary>
    /// Gets or sets the description
    /// </summary>
    internal string Description
    {
        // The setter replaces any value stored by SetProperty for id 4104; whichever is set last
        // is what WriteShape uses.
        get { return description; }
        set { description = value; }
    }

    #endregion
}
