using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Render factory.
/// </summary>
internal class RenderFactory
{
    /// <summary>
    /// Create render state.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <returns>IRenderState instance.</returns>
    public static IRenderState CreateBaseLayer(LayerType layerType)
    {
        return new GraphicsStateWrapper(layerType);
    }

    /// <summary>
    /// Create layer properties.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <returns>DocumentInfo instance.</returns>
    public static DocumentInfo CreateGraphicsLayer(LayerType layerType)
    {
        return new LayerPropertyProxy(layerType);
    }

    /// <summary>
    /// Create page renderer.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <returns>IPageRenderer instance.</returns>
    public static IPageRenderer CreatePsContext(RenderContext context)
    {
        switch (context.GetLayerType())
        {
            case LayerType.PS:
                {
                    return new RenderCanvas(context);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create page renderer.
    /// </summary>
    /// <param name="context">The render context.</param>
    /// <param name="matrix">The transformation matrix.</param>
    /// <returns>IPageRenderer instance.</returns>
    public static IPageRenderer CreatePsContextWithMatrix(RenderContext context, TransformMatrix matrix)
    {
        switch (context.GetLayerType())
        {
            case LayerType.PS:
                {
                    return new RenderCanvas(context, matrix);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create matrix.
    /// </summary>
    /// <param name="layerType">Layer type.</param>
    /// <returns>TransformMatrix instance.</returns>
    public static TransformMatrix CreateMatrix(LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper();
                }
            case LayerType.PS:
                {
                    return new MatrixTransform2();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create matrix as a copy of another one.
    /// </summary>
    /// <param name="layerType">Layer type.</param>
    /// <param name="source">Source matrix.</param>
    /// <returns>TransformMatrix instance.</returns>
    public static TransformMatrix CreateMatrixFromSource(LayerType layerType, TransformMatrix source)
    {
        switch (layerType)
        {
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper(source.M11(), source.M12(), source.M21(), source.M22(), source.OffsetX(), source.OffsetY());
                }
            case LayerType.PS:
                {
                    return new MatrixTransform2(source.M11, source.M12, source.M21, source.M22, source.OffsetX, source.OffsetY);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create matrix from its elements.
    /// </summary>
    /// <returns>TransformMatrix instance.</returns>
    public static TransformMatrix CreateMatrixFromValues(float m11, float m12, float m21, float m22, float dx, float dy, LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.GDIPlus:
                {
                    return new MatrixWrapper(m11, m12, m21, m22, dx, dy);
                }
            case LayerType.PS:
                {
                    return new MatrixTransform2(m11, m12, m21, m22, dx, dy);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS entity.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="value">Unused value.</param>
    /// <param name="layerType">The layer type.</param>
    /// <param name="renderer">Unused renderer.</param>
    /// <returns>IEntityBase instance.</returns>
    public static IEntityBase CreatePsEntity(IColor color, double value, LayerType layerType, IPageRenderer renderer)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsEntity(color);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create drawing parameters.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <returns>DrawParameters instance.</returns>
    public static DrawParameters CreateCanvasElement(LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.GDIPlus:
                {
                    return new GdiColorSpace();
                }
            case LayerType.PS:
                {
                    return new PathBuilder();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create drawing parameters starting at the given point.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <returns>DrawParameters instance.</returns>
    public static DrawParameters CreateCanvasElementAt(LayerType layerType, float x, float y)
    {
        DrawParameters parameters = CreateCanvasElement(layerType);
        parameters.MoveTo(x, y);
        return parameters;
    }

    /// <summary>
    /// Create path.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <returns>ClipState2 instance.</returns>
    public static ClipState2 CreatePath(LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsPath();
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS image.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="value">The value.</param>
    /// <param name="layerType">The layer type.</param>
    /// <returns>IRenderTarget instance.</returns>
    public static IRenderTarget CreateImageBase(IColor color, double value, LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsImage(color, value);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS image for a renderer.
    /// </summary>
    /// <param name="color">The color.</param>
    /// <param name="value">The value.</param>
    /// <param name="layerType">The layer type.</param>
    /// <param name="renderer">The renderer.</param>
    /// <returns>IRenderTarget instance.</returns>
    public static IRenderTarget CreateImageWithContext(IColor color, double value, LayerType layerType, IPageRenderer renderer)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsImage(color, value, renderer);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS image from bytes.
    /// </summary>
    /// <param name="data">Image data.</param>
    /// <param name="matrix">The matrix.</param>
    /// <param name="layerType">The layer type.</param>
    /// <returns>IRenderTarget instance.</returns>
    public static IRenderTarget CreateImageFromBytes(byte[] data, TransformMatrix3 matrix, LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsImage(data, matrix);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS image for a rectangle.
    /// </summary>
    /// <param name="rectangle">The rectangle.</param>
    /// <param name="firstColor">The first color.</param>
    /// <param name="secondColor">The second color.</param>
    /// <param name="layerType">The layer type.</param>
    /// <returns>IRenderTarget instance.</returns>
    public static IRenderTarget CreateRectangleImage(RectangleF rectangle, ColorValue2 firstColor, ColorValue2 secondColor, LayerType layerType)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsImage(rectangle, firstColor, secondColor);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create point entity.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <param name="x">X coordinate.</param>
    /// <param name="y">Y coordinate.</param>
    /// <returns>ILineMetrics instance.</returns>
    public static ILineMetrics CreatePointEntity(LayerType layerType, float x, float y)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PointEntity(x, y);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create brush.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="first">The first flag.</param>
    /// <param name="second">The second flag.</param>
    /// <param name="colorSpace">The color space.</param>
    /// <returns>ColorBrush instance.</returns>
    public static ColorBrush CreateTextItem(IPageRenderer renderer, bool first, bool second, IColorSpace colorSpace)
    {
        switch (renderer.Layer)
        {
            case LayerType.PS:
                {
                    return new PsColorBrush(renderer, first, second, colorSpace);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS font.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="brush">The brush.</param>
    /// <param name="name">Font name.</param>
    /// <param name="changes">Glyph changes.</param>
    /// <param name="charcodes">Character codes.</param>
    /// <param name="flags">Font flag.</param>
    /// <param name="scale">Scale value.</param>
    /// <param name="characteristics">Info about char.</param>
    /// <param name="fontFlags">Font flags.</param>
    /// <param name="missingWidth">Missing width.</param>
    /// <param name="maxHeight">Max height of font.</param>
    /// <param name="supportWide">If true, support wide.</param>
    /// <param name="toUnicode">If true, use U+ for kerning pair.</param>
    /// <param name="options">Font options.</param>
    /// <returns>IFontHandle instance.</returns>
    public static IFontHandle CreateFontFromEncoding(IPageRenderer renderer, Brush2 brush, string name, ChangeInfo[] changes,
        byte[] charcodes, int flags, double scale, Hashtable characteristics, FontFlags fontFlags, double missingWidth,
        double maxHeight, bool supportWide, bool toUnicode, FontRenderOptions options)
    {
        switch (renderer.Layer)
        {
            case LayerType.PS:
                {
                    return new PsFont(renderer, name, changes, charcodes, flags, scale, characteristics, missingWidth,
                        fontFlags, 0d, maxHeight, null, supportWide, toUnicode, brush, options, false);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create PS font from glyphs.
    /// </summary>
    /// <param name="renderer">The renderer.</param>
    /// <param name="text">The characters.</param>
    /// <param name="metrics">Glyph metrics, one per character.</param>
    /// <param name="brush">The brush.</param>
    /// <param name="scale">Scale value.</param>
    /// <param name="missingWidth">Missing width.</param>
    /// <param name="maxHeight">Max height of font.</param>
    /// <param name="supportWide">If true, support wide.</param>
    /// <param name="options">Font options.</param>
    /// <param name="rightToLeft">Right to left text.</param>
    /// <returns>IFontHandle instance.</returns>
    public static IFontHandle CreateFontFromGlyphs(IPageRenderer renderer, string text, GlyphMetric[] metrics, Brush2 brush,
        double scale, double missingWidth, double maxHeight, bool supportWide, FontRenderOptions options, bool rightToLeft)
    {
        ChangeInfo[] changes = new ChangeInfo[text.Length];
        byte[] charcodes = new byte[text.Length * 2];
        Hashtable characteristics = new Hashtable(text.Length);
        int flags = 2;

        for (int i = 0; i < text.Length; i++)
        {
            char ch = text[i];
            changes[i] = brush.CharMap.GetChange(ch);
            charcodes[i * 2] = (byte)(ch >> 8 & 255);
            charcodes[i * 2 + 1] = (byte)(ch & 255);
            characteristics[(int)ch] = new GlyphMetric(metrics[i].Width, metrics[i].Height);
        }

        switch (renderer.Layer)
        {
            case LayerType.PS:
                {
                    return new PsFont(renderer, text, changes, charcodes, flags, scale, characteristics, missingWidth,
                        FontFlags.System, 0d, maxHeight, null, supportWide, false, brush, options, rightToLeft);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create image source.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <param name="image">The image.</param>
    /// <param name="colorSpace">The color space (e.g. separation).</param>
    /// <param name="stencil">If true, use stencil.</param>
    /// <returns>IImageSource instance.</returns>
    public static IImageSource CreateImageSource(LayerType layerType, Bitmap image, IColorSpace colorSpace, bool stencil)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new BitmapImageSource(image, colorSpace, stencil);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create image source without color space.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <param name="image">The image.</param>
    /// <param name="stencil">If true, use stencil.</param>
    /// <returns>IImageSource instance.</returns>
    public static IImageSource CreateImageSourceDefault(LayerType layerType, Bitmap image, bool stencil)
    {
        return CreateImageSource(layerType, image, null, stencil);
    }

    /// <summary>
    /// Create image pattern.
    /// </summary>
    /// <param name="layerType">The layer type.</param>
    /// <param name="image">The image.</param>
    /// <returns>IImagePattern instance.</returns>
    public static IImagePattern CreateImagePattern(LayerType layerType, Bitmap image)
    {
        IImageSource source = CreateImageSourceDefault(layerType, image, false);
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new ImagePattern(source);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create image with ranges.
    /// </summary>
    /// <param name="layerType">Layer type.</param>
    /// <param name="image">Image.</param>
    /// <param name="ranges">Array of double for color range.</param>
    /// <returns>IFontSource instance.</returns>
    public static IFontSource CreateImageGroup(LayerType layerType, Bitmap image, double[] ranges)
    {
        IImageSource source = CreateImageSourceDefault(layerType, image, false);
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new WidthTable(source, ranges);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }

    /// <summary>
    /// Create integer array.
    /// </summary>
    /// <param name="layerType">Layer type.</param>
    /// <param name="values">Values.</param>
    /// <returns>IIndexed instance.</returns>
    public static IIndexed CreateIntArray(LayerType layerType, int[] values)
    {
        switch (layerType)
        {
            case LayerType.PS:
                {
                    return new PsIntArray(values);
                }
            default:
                {
                    throw new ArgumentOutOfRangeException();
                }
        }
    }
}
