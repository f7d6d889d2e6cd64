using System;
using System.Collections;
using System.Drawing;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal class RenderObjectFactory {
    public static IGraphicsState CreateGraphicsState(LayerType layerType) {
        return new GraphicsStateProxy(layerType);
    }

    public static FilterSettings CreateFilterSettings(LayerType layerType) {
        return new CanvasLayer(layerType);
    }

    public static RenderLayer LayoutGlyphs(ILayerRegistry registry) {
        LayerType lT = registry.LayerType();
        switch (lT) {
            case LayerType.PS :
                return new PageRenderer4(registry);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static RenderLayer LayoutGlyphs(ILayerRegistry registry, AffineMatrix2 matrix) {
        LayerType lT = registry.LayerType();
        switch (lT) {
            case LayerType.PS :
                return new PageRenderer4(registry, matrix);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static AffineMatrix2 CreateMatrix(LayerType layerType) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.GDIPlus :
                return new TransformMatrix3();
            case LayerType.PS :
                return new AffineTransform();
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static AffineMatrix2 LayoutGlyphs(LayerType layerType, AffineMatrix2 source) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.GDIPlus :
                return new TransformMatrix3(source.M11(), source.M12(), source.M21(), source.M22(), source.OffsetX(), source.OffsetY());
            case LayerType.PS :
                return new AffineTransform(source.M11(), source.M12(), source.M21(), source.M22(), source.OffsetX(), source.OffsetY());
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static AffineMatrix2 LayoutGlyphs(float m11, float m12, float m21, float m22, float offsetX, float offsetY, LayerType layerType) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.GDIPlus :
                return new TransformMatrix3(m11, m12, m21, m22, offsetX, offsetY);
            case LayerType.PS :
                return new AffineTransform(m11, m12, m21, m22, offsetX, offsetY);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IOpacity CreatePen(IByteProperty paint, double width, LayerType layerType, RenderLayer renderer) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new ColorPen(paint);
            default :
                throw new ArgumentOutOfRangeException();
        }
    }

    public static IPath CreatePath(LayerType layerType) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.GDIPlus :
                return new RecordLayerB();
            case LayerType.PS :
                return new PathBuilder();
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IPath CreatePath(LayerType layerType, float x, float y) {
        IPath path = CreatePath(layerType);
        path.StartAt(x, y);
        return path;
    }

    public static IPathBuilder LayoutGlyphs(LayerType layerType) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new GraphicsRegion();
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IArcBuilder LayoutGlyphs(IByteProperty paint, double width, LayerType layerType) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new PsPathLayer(paint, width);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IArcBuilder LayoutGlyphs(IByteProperty paint, double width, LayerType layerType, RenderLayer renderer) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new PsPathLayer(paint, width, renderer);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IDimensions LayoutGlyphs(LayerType layerType, float x, float y) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new PointElement(x, y);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IColorSpaceInfo LayoutGlyphs(RenderLayer renderer, bool isIndexed, bool isDevice, IColorSpace colorSpace) {
        LayerType lT = renderer.Layer();
        switch (lT) {
            case LayerType.PS :
                return new ColorSpaceInfo(renderer, isIndexed, isDevice, colorSpace);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static GlyphRun LayoutGlyphs(RenderLayer renderer, IFontFace fontFace, string text, EquatableKey[] glyphs, byte[] codes, int bytesPerChar, double fontSize, Hashtable positions, FontFlags flags, double extraSpacing, double horizontalScale, bool primaryFlag, bool secondaryFlag, FontRegistry fontRegistry) {
        LayerType lT = renderer.Layer();
        switch (lT) {
            case LayerType.PS :
                return new GlyphRun(renderer, text, glyphs, codes, bytesPerChar, fontSize, positions, extraSpacing, flags, 0.0, horizontalScale, null, primaryFlag, secondaryFlag, fontFace, fontRegistry);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static GlyphRun LayoutGlyphs(RenderLayer renderer, string text, Vector4[] charPositions, IFontFace fontFace, double fontSize, double extraSpacing, double horizontalScale, bool primaryFlag, FontRegistry fontRegistry) {
        LayerType lT = renderer.Layer();
        EquatableKey[] glyphs = new EquatableKey[text.Length];
        byte[] codes = new byte[text.Length * 2];
        Hashtable positions = new Hashtable(text.Length);
        int bytesPerChar = 2;
        for (int i = 0; i < text.Length; i++) {
            char c = text[i];
            EquatableKey glyph = fontFace.Glyph().FindGlyph(c);
            glyphs[i] = glyph;
            codes[i * 2] = (byte)((c >> 8) & 0xFF);
            codes[i * 2 + 1] = (byte)(c & 0xFF);
            positions[(int)c] = new Vector4(charPositions[i].X, charPositions[i].Y);
        }

        switch (lT) {
            case LayerType.PS :
                return new GlyphRun(renderer, text, glyphs, codes, bytesPerChar, fontSize, positions, extraSpacing, FontFlags.System, 0.0, horizontalScale, null, primaryFlag, false, fontFace, fontRegistry);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IBitmapSource LayoutGlyphs(LayerType layerType, Bitmap bitmap, IColorSpace colorSpace, bool isMask) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new BitmapLayer(bitmap, colorSpace, isMask);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IBitmapSource LayoutGlyphs(LayerType layerType, Bitmap bitmap, bool isMask) {
        return LayoutGlyphs(layerType, bitmap, null, isMask);
    }

    public static IStreamSource LayoutGlyphs(LayerType layerType, Bitmap bitmap) {
        IBitmapSource image = LayoutGlyphs(layerType, bitmap, false);
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new ResourceWrapper(image);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

#if LANVODEX_062_UNNAMED_DECLS // the palette-image and index-list makers: called by no compiled file; their types (IPaletteImage/PaletteImage, IIndexList/IndexList) stand nowhere
    public static IPaletteImage LayoutGlyphs(LayerType layerType, Bitmap bitmap, double[] values) {
        IBitmapSource image = LayoutGlyphs(layerType, bitmap, false);
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new PaletteImage(image, values);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }

    public static IIndexList LayoutGlyphs(LayerType layerType, int[] items) {
        LayerType lT = layerType;
        switch (lT) {
            case LayerType.PS :
                return new IndexList(items);
            default :
                throw new ArgumentOutOfRangeException("LayerType");
        }
    }
#endif
}
