/*
 * Builds rendering objects for a LayerType by choosing a concrete class per type, and throws
 * ArgumentOutOfRangeException for any type a method does not handle. Most methods accept only
 * LayerType.PS; the three geometry factories and CreateBrushLayer also accept GDIPlus. Some
 * methods build on others: CreatePositionedBrushLayer calls CreateBrushLayer and then MoveTo, and
 * the bitmap helpers go through CreateBitmapLayerDefault into CreateBitmapLayer with a null color
 * space. The class keeps no fields, so its methods can be called in any order.
 */
using System;
using System.Collections;
using LanvoDex.General.Render.ViewLayer;

class LayerFactory
{
    /// <summary>
    /// Unlike most methods here, this does no type check, so any LayerType value reaches
    /// LayerRenderState.
    /// </summary>
    public static IGraphicsState CreateLayerSpec(LayerType layer)
    {
        return new LayerRenderState(layer);
    }

    /// <summary>
    /// No type check is done here either; the value goes straight to GraphicsStateProxy.
    /// </summary>
    public static ITextState CreateLayerHandle(LayerType layer)
    {
        return new GraphicsStateProxy(layer);
    }

    /// <summary>
    /// Reading LayerType requires attributes to be non-null. Every type other than PS is rejected,
    /// and the exception carries no parameter name.
    /// </summary>
    public static LayerContext CreatePostScriptLayer(LayerBase attributes)
    {
        if (attributes.LayerType == LayerType.PS)
        {
            return new PostScriptLayer(attributes);
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Applies the same PS-only check as CreatePostScriptLayer, but also passes the matrix to the
    /// PostScriptLayer constructor.
    /// </summary>
    public static LayerContext CreatePostScriptLayerWithData(LayerBase attributes, ITransformMatrix matrix)
    {
        if (attributes.LayerType == LayerType.PS)
        {
            return new PostScriptLayer(attributes, matrix);
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// PS yields TransformMatrix3 and GDIPlus yields MatrixWrapper, each from its parameterless
    /// constructor.
    /// </summary>
    public static ITransformMatrix CreateGeometry(LayerType from)
    {
        switch (from)
        {
            case LayerType.PS:
                {
                    return new TransformMatrix3();
                }
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Builds the target type's matrix from six values read through the interface, in the order
    /// scale, shear X, shear Y, translate X, translate Y, rotation. For example, a MatrixWrapper
    /// passed with PS comes back as a TransformMatrix3 built from those six reads.
    /// </summary>
    public static ITransformMatrix CreateGeometryFromParams(LayerType from, ITransformMatrix matrix)
    {
        switch (from)
        {
            case LayerType.PS:
                {
                    return new TransformMatrix3(matrix.Scale(), matrix.ShearX(), matrix.ShearY(),
                        matrix.TranslateX(), matrix.TranslateY(), matrix.Rotation());
                }
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper(matrix.Scale(), matrix.ShearX(), matrix.ShearY(),
                        matrix.TranslateX(), matrix.TranslateY(), matrix.Rotation());
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// The six floats reach the constructor positionally as mp0 to mp5. Here the LayerType comes
    /// last, unlike in the other geometry factories.
    /// </summary>
    public static ITransformMatrix CreateGeometryFromValues(float mp0, float mp1, float mp2, float mp3, float
mp4, float mp5, LayerType from)
    {
        switch (from)
        {
            case LayerType.PS:
                {
                    return new TransformMatrix3(mp0, mp1, mp2, mp3, mp4, mp5);
                }
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper(mp0, mp1, mp2, mp3, mp4, mp5);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported, and it builds a PenAdapter from the Canvas3 argument.
    /// </summary>
    public static PenBase CreateShapeLayer(Canvas3 viewMatrix,
double lineWidth, LayerType layerType, LayerContext render)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PenAdapter(viewMatrix);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// PS gets PathBuilder7 and GDIPlus gets GdiBrush, both returned as Graphics2.
    /// </summary>
    public static Graphics2 CreateBrushLayer(LayerType layer)
    {
        switch (layer)
        {
            case LayerType.PS:
                {
                    return new PathBuilder7();
                }
            case LayerType.GDIPlus:
                {
                    return new GdiBrush();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    public static Graphics2 CreatePositionedBrushLayer(LayerType layer, float
x, float y)
    {
        // Calling CreateBrushLayer keeps the type dispatch in one place, so an unsupported type
        // throws here before MoveTo is reached.
        Graphics2 graphics = CreateBrushLayer(layer);
        // MoveTo is called on the newly built object with the given coordinates before it is
        // returned.
        graphics.MoveTo(x, y);
        return graphics;
    }

    /// <summary>
    /// Only PS is supported, and it returns a new ClipRegion.
    /// </summary>
    public static IChainable CreateFontLayer(LayerType layer)
    {
        switch (layer)
        {
            case LayerType.PS:
                {
                    return new ClipRegion();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported; font and fontSize go to ResourceWrapper.
    /// </summary>
    public static IDrawingSurface CreateTextLayer(Canvas3 font, double
fontSize, LayerType layer)
    {
        switch (layer)
        {
            case LayerType.PS:
                {
                    return new ResourceWrapper(font, fontSize);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Same as CreateTextLayer, but the ResourceWrapper constructor also receives the LayerContext.
    /// </summary>
    public static IDrawingSurface CreateTextLayerWithContext(Canvas3 font, double
fontSize, LayerType layer, LayerContext attributes)
    {
        switch (layer)
        {
            case LayerType.PS:
                {
                    return new ResourceWrapper(font, fontSize, attributes);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported; the byte buffer and matrix go to ResourceWrapper's byte-array
    /// constructor.
    /// </summary>
    public static IDrawingSurface CreateTextLayerFromBytes(byte[] buffer,
TransformMatrix descendantType, LayerType type)
    {
        switch (type)
        {
            case LayerType.PS:
                {
                    return new ResourceWrapper(buffer, descendantType);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported, and it wraps the coordinates in a PointHolder.
    /// </summary>
    public static IRunnableLayer CreatePathLayer(LayerType layer, float x,
float y)
    {
        switch (layer)
        {
            case LayerType.PS:
                {
                    return new PointHolder(x, y);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// The type comes from attributes.LayerType() rather than a separate argument. Only PS builds a
    /// DefaultLayerStyle with the two flags and the color space.
    /// </summary>
    public static IColorSpaceProvider CreateColorLayer(LayerContext attributes, bool
alpha, bool bitsPerComponentIs16, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
    {
        if (attributes.LayerType() == LayerType.PS)
        {
            return new DefaultLayerStyle(attributes, alpha, bitsPerComponentIs16,
colorSpace);
        }
        else
        {
            throw new ArgumentOutOfRangeException();
        }
    }

    public static IDocumentNode CreateFontRunLayer(LayerContext attributes, ITextRun
font, string txtEncoding, ValueBase[] glyphIDSet, byte[] buffer, int numBitsPerCode,
double fontSize, Hashtable toUnicodeCMap, LanvoDex.General.Render.ViewLayer.Entities.FontFlags fontFlags, double
firstCharSize, double firstCharWidth, bool viewChanged, bool pageChanged,
FontCache3 cache)
    {
        // Dispatches on the context's own type. For PS, the arguments are reordered into
        // TextElement4, with 0d and null filled in at fixed positions and a final false flag.
        switch (attributes.LayerType())
        {
            case LayerType.PS:
                {
                    return new TextElement4(attributes, txtEncoding, glyphIDSet,
buffer, numBitsPerCode, fontSize, toUnicodeCMap, firstCharSize, fontFlags, 0d,
firstCharWidth, null, viewChanged, pageChanged, font, cache, false);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    public static IDocumentNode CreateGlyphRunLayer(LayerContext attributes, string text,
Thickness[] gbs, ITextRun font, double fontSize, double firstCharSize, double width, bool
viewChanged, FontCache3 cache, bool isStandalone)
    {
        // All three tables are sized from text.Length, and the buffer holds two bytes per
        // character. For "Hi", that is 2 glyph entries, 4 buffer bytes and a table with initial
        // capacity 2. gbs needs at least text.Length entries, or indexing throws
        // IndexOutOfRangeException. Empty text yields empty tables.
        ValueBase[] glyphsIDSet = new ValueBase[text.Length];
        byte[] buffer = new byte[text.Length * 2];
        Hashtable toUnicodeCMap = new Hashtable(text.Length);
        // This value equals the number of bytes written per character in the loop below.
        int numBitsPerCode = 2;

        for (int counter = 0; counter < text.Length; counter++)
        {
            char code = text[counter];
            // The glyph for each character is looked up through the font's Glyph() object.
            ValueBase gbp = font.Glyph().GetGlyph(code);
            glyphsIDSet[counter] = gbp;
            // The character code is written high byte first. For example, 'A' (0x0041) writes 0x00
            // then 0x41, and U+20AC writes 0x20 then 0xAC.
            buffer[counter * 2] = (byte)((code >> 8) & 0xFF);
            buffer[counter * 2 + 1] = (byte)(code & 0xFF);
            // The table is keyed by the character code as an int, so a repeated character
            // overwrites its earlier entry. The last occurrence's First and Second values win.
            toUnicodeCMap[(int)code] = new Thickness(gbs[counter].First,
gbs[counter].Second);
        }

        // The loop above runs before this type check, so an unsupported type still pays for every
        // GetGlyph call before throwing.
        LayerType layerType = attributes.LayerType();
        switch (layerType)
        {
            case LayerType.PS:
                {
                    // The font flags are fixed to System and pageChanged is passed as false, while
                    // isStandalone comes from the caller.
                    return new TextElement4(attributes, text, glyphsIDSet,
buffer, numBitsPerCode, fontSize, toUnicodeCMap, firstCharSize, LanvoDex.General.Render.ViewLayer.Entities.FontFlags.System,
0d, width, null, viewChanged, false, font, cache, isStandalone);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported; BitmapImage2 gets the bitmap, the color space (null when reached
    /// through the default helper) and the 16-bit flag.
    /// </summary>
    public static IBitmapSource2 CreateBitmapLayer(LayerType type, System.Drawing.Bitmap
bmp, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool bitsPerComponentIs16)
    {
        switch (type)
        {
            case LayerType.PS:
                {
                    return new BitmapImage2(bmp, colorSpace, bitsPerComponentIs16);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    public static IBitmapSource2 CreateBitmapLayerDefault(LayerType type, System.Drawing.Bitmap
bmp, bool bitsPerComponentIs16)
    {
        // The cast gives the null literal the color-space parameter type.
        return CreateBitmapLayer(type, bmp, (LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace)null, bitsPerComponentIs16);
    }

    public static BitmapLayer2 CreateBitmapLayerSimple(LayerType type, System.Drawing.Bitmap
bmp)
    {
        // The source is built with the 16-bit flag false. For a non-PS type, CreateBitmapLayer
        // throws before the switch below runs.
        IBitmapSource2 source = CreateBitmapLayerDefault(type, bmp, false);
        switch (type)
        {
            case LayerType.PS:
                {
                    return new SourceWrapper(source);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    public static IFontTable CreateMaskedBitmapLayer(LayerType type, System.Drawing.Bitmap
bmp, double[] matte)
    {
        // Uses the same source path as CreateBitmapLayerSimple, then pairs the source with the
        // matte values in SourceValues.
        IBitmapSource2 source = CreateBitmapLayerDefault(type, bmp, false);
        switch (type)
        {
            case LayerType.PS:
                {
                    return new SourceValues(source,
matte);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Only PS is supported, and it wraps the palette array in an IntArrayHolder.
    /// </summary>
    public static IIntArraySource CreateIntArrayLayer(LayerType type, int[] palette)
    {
        switch (type)
        {
            case LayerType.PS:
                {
                    return new IntArrayHolder(palette);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }
}
