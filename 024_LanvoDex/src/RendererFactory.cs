/*
 * Maps a LayerType to the concrete object that renders for that layer type, covering contexts,
 * matrices, pens, pattern and opacity objects, text, images, bitmaps and index arrays. Each
 * factory method either takes the layer type as an argument or reads it from its input, through
 * source.GetLayerType() or target.Kind(). It then picks the implementation in a switch or if. Most
 * methods only handle LayerType.PS; CreateBackend and the CreatePen overloads also handle GDIPlus.
 * Any other layer type makes the method throw ArgumentOutOfRangeException, so callers must pass a
 * type the method handles.
 */
using System;
using System.Drawing;
using System.Collections;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using LanvoDex.General.Render.ViewLayer;

/// <summary>
/// Holds only static factory methods and no state, so calls can be made in any order.
/// </summary>
internal class RendererFactory // Internal class
{
    /// <summary>
    /// Accepts any layer type without checking it and hands it to GraphicsStateProxy.
    /// </summary>
    public static IRenderState CreateLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        return new GraphicsStateProxy(layerType);
    }

    /// <summary>
    /// Like CreateLayer, this passes the layer type to LayerDecorator without checking it.
    /// </summary>
    public static ITextState CreateLayerAlt(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        return new LayerDecorator(layerType);
    }

    /// <summary>
    /// Takes the layer type from the source itself, so a PS source gets a PsContext bound to that
    /// source; any other source throws.
    /// </summary>
    public static IRenderTarget CreateContext(IRenderSource source)
    {
        LanvoDex.General.Render.ViewLayer.LayerType layerType = source.GetLayerType();
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PsContext(source);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Same dispatch as the one-argument overload, but the PsContext also receives the given
    /// matrix.
    /// </summary>
    public static IRenderTarget CreateContext(IRenderSource source, IMatrix matrix)
    {
        LanvoDex.General.Render.ViewLayer.LayerType layerType = source.GetLayerType();
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PsContext(source, matrix);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Creates a matrix in its default state: GdiPlusRenderer for GDIPlus, MatrixTransform2 for PS.
    /// </summary>
    public static IMatrix CreateBackend(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus: return new GdiPlusRenderer();
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new MatrixTransform2();
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Reads the six components of the given matrix (two scales, two shears, two offsets) and
    /// builds a new matrix of the requested layer type from them. This lets a matrix made for one
    /// layer type be rebuilt for another.
    /// </summary>
    public static IMatrix CreateBackend(LanvoDex.General.Render.ViewLayer.LayerType layerType, IMatrix matrix)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus:
                return new GdiPlusRenderer(matrix.ScaleX(), matrix.ScaleY(), matrix.ShearX(), matrix.ShearY(), matrix.OffsetX(), matrix.OffsetY());
            case LanvoDex.General.Render.ViewLayer.LayerType.PS:
                return new MatrixTransform2(matrix.ScaleX(), matrix.ScaleY(), matrix.ShearX(), matrix.ShearY(), matrix.OffsetX(), matrix.OffsetY());
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Builds a matrix straight from six components, passed in the same order as the scale, shear,
    /// offset order used by the overload above.
    /// </summary>
    public static IMatrix CreateBackend(float m11, float m12, float m21, float m22, float dx, float dy, LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus: return new GdiPlusRenderer(m11, m12, m21, m22, dx, dy);
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new MatrixTransform2(m11, m12, m21, m22, dx, dy);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Only PS is handled, and only the state is passed on to OpacityPen.
    /// </summary>
    public static ElementBase CreateBrush(ILevelState state, double opacity, LanvoDex.General.Render.ViewLayer.LayerType layerType, IRenderTarget target)
    {
        switch(layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new OpacityPen(state);
        }
        throw new System.ArgumentOutOfRangeException();
    }

    /// <summary>
    /// Returns an empty path object for the layer type; both GDIPlus and PS are handled.
    /// </summary>
    public static RenderPath CreatePen(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus: return new GdiPlusPen();
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PsPen();
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Delegates to the one-argument CreatePen, so the same layer types are accepted, then calls
    /// MoveTo so the path starts at (x, y).
    /// </summary>
    public static RenderPath CreatePen(LanvoDex.General.Render.ViewLayer.LayerType layerType, float x, float y)
    {
        RenderPath pen = CreatePen(layerType);
        pen.MoveTo(x, y);
        return pen;
    }

    /// <summary>
    /// Only PS is handled; the result is a new RegionClip.
    /// </summary>
    public static IMergeableWriter CreateFont(LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {  
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new RegionClip();
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// The PS result is a PatternBrush built from the state and opacity only.
    /// </summary>
    public static ILevelCursor CreateText(ILevelState state, double opacity, LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PatternBrush(state, opacity);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Like the overload above, but the PatternBrush is also given the render target.
    /// </summary>
    public static ILevelCursor CreateText(ILevelState state, double opacity, LanvoDex.General.Render.ViewLayer.LayerType layerType, IRenderTarget target)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PatternBrush(state, opacity, target);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Builds a PS PatternBrush from raw bytes and a TransformMatrix2 rather than from a level
    /// state.
    /// </summary>
    public static ILevelCursor CreateText(byte[] data, TransformMatrix2 matrix, LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PatternBrush(data, matrix);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Builds a PS PatternBrush from a rectangle and two colours, the start and end colour.
    /// </summary>
    public static ILevelCursor CreateTextBox(RectangleF bounds, ArgbColor startColor, ArgbColor endColor, LanvoDex.General.Render.ViewLayer.LayerType layerType)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PatternBrush(bounds, startColor, endColor);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Passes the start and end values to a PsArcLayer for PS.
    /// </summary>
    public static IFloatRange CreateArc(LanvoDex.General.Render.ViewLayer.LayerType layerType, float start, float end)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PsArcLayer(start, end);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// The layer type comes from target.Kind(), so the target decides which image layer is built.
    /// </summary>
    public static IColorResource CreateImageLayer(IRenderTarget target, bool isMask, bool interpolate, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace)
    {
        LanvoDex.General.Render.ViewLayer.LayerType layerType = target.Kind();
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PsImageLayer(target, isMask, interpolate, colorSpace);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// For PS targets every argument goes to PageImageEntity. The rotation-like slot is fixed at 0,
    /// the extra slot is null and the clip flag is false.
    /// </summary>
    public static IDocumentNode CreateFontLayer(IRenderTarget target, FontProgram3 font, string text, ComparableElement[] elements, byte[] data, int bytesPerChar, double fontSize, System.Collections.Hashtable positions, LanvoDex.General.Render.ViewLayer.Entities.FontFlags fontFlags, double textScale, double textRise, bool isStroke, bool isVertical, FontCache fontCache)
    {
        switch (target.Kind())
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new PageImageEntity(target, text, elements, data, bytesPerChar, fontSize, positions, textScale, fontFlags, 0, textRise, null, isStroke, isVertical, font, fontCache, false);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Encodes text so it can reuse the PageImageEntity path used by the other overload. Each
    /// character is looked up in the font's encoding and written as two bytes. Its glyph position
    /// is stored by character code. glyphPositions must have at least text.Length entries. The loop
    /// runs before the target kind is checked, so a non-PS target throws only after encoding.
    /// </summary>
    public static IDocumentNode CreateFontLayer(IRenderTarget target, string text, Bounds2[] glyphPositions, FontProgram3 font, double fontSize, double textScale, double textRise, bool isStroke, FontCache fontCache, bool isClip)
    {
        LanvoDex.General.Render.ViewLayer.LayerType layerType;
        ComparableElement[] typesArray;
        byte[] dataArray;
        System.Collections.Hashtable _hashtable;
        int i;
        char charValue;
        ComparableElement element;

        // One encoding element, two data bytes and one position entry per character of text.
        typesArray = new ComparableElement[text.Length];
        dataArray = new byte[text.Length * 2];
        _hashtable = new System.Collections.Hashtable(text.Length);
        // Matches the two bytes written for each character in the loop below.
        int bytesPerChar = 2;

        for (i = 0; i < text.Length; i++)
        {
            charValue = text[i];
            // The element comes from the font's encoding, so the font must have an encoding that
            // covers every character in text.
            element = font.GetEncoding().GetElement(charValue);
            typesArray[i] = element;
            // Big-endian split of the 16-bit char: for example, 'A' (0x0041) becomes bytes 0x00
            // then 0x41.
            dataArray[i * 2] = (byte)(charValue >> 8 & 0xFF);
            dataArray[i * 2 + 1] = (byte)(charValue & 0xFF);
            // Keyed by character code, not index, so a repeated character keeps only the position
            // of its last occurrence. For example, in "aba" the key for 'a' ends up holding
            // glyphPositions[2].
            _hashtable[(int)charValue] = new Bounds2(glyphPositions[i].X, glyphPositions[i].Y);
        }

        layerType = target.Kind();
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS)
            return new PageImageEntity(target, text, typesArray, dataArray, bytesPerChar, fontSize, _hashtable, textScale, LanvoDex.General.Render.ViewLayer.Entities.FontFlags.System, 0, textRise, null, isStroke, false, font, fontCache, isClip);

        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Wraps a System.Drawing.Bitmap with an optional colour space and a mask flag for PS.
    /// </summary>
    public static IBitmapLayer CreateBitmapLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType, System.Drawing.Bitmap bitmap, LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace, bool isMask)
    {
        switch( layerType )
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new BitmapImageAdapter(bitmap, colorSpace, isMask);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Convenience overload that passes a null colour space to the four-argument version.
    /// </summary>
    public static IBitmapLayer CreateBitmapLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType, System.Drawing.Bitmap bitmap, bool isMask)
    {
        return CreateBitmapLayer(layerType, bitmap, null, isMask);
    }

    /// <summary>
    /// Builds a non-mask bitmap layer through the three-argument overload, then wraps it in a
    /// ContextWrapper.
    /// </summary>
    public static IBitmapContext CreateBitmapLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType, System.Drawing.Bitmap bitmap)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: 
                IBitmapLayer image = CreateBitmapLayer(layerType, bitmap, false);
                return new ContextWrapper(image);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Builds a non-mask bitmap layer, then pairs it with the decode array in a BitmapPattern.
    /// </summary>
    public static IDataSeries CreateBitmapLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType, System.Drawing.Bitmap bitmap, double[] decode)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: 
                IBitmapLayer image = CreateBitmapLayer(layerType, bitmap, false);
                return new BitmapPattern(image, decode);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }

    /// <summary>
    /// Wraps the integer array in an IntArrayHolder for PS.
    /// </summary>
    public static IIndexedLayer CreateIndexedLayer(LanvoDex.General.Render.ViewLayer.LayerType layerType, int[] values)
    {
        switch (layerType)
        {
            case LanvoDex.General.Render.ViewLayer.LayerType.PS: return new IntArrayHolder(values);
        }
        throw new System.ArgumentOutOfRangeException("layerType");
    }
}
