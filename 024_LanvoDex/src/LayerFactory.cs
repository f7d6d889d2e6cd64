/*
 * Maps a LayerType to concrete rendering objects: each static method checks the requested type, or
 * the type reported by a source or PageContent2, and constructs the matching implementation,
 * throwing ArgumentOutOfRangeException for types it does not handle. Most products exist only for
 * the PS type; graphics states and graphics operators also have a GDIPlus variant, and CreateLayer
 * and CreateRenderLayer pass any type along without checking. Some factories build on others:
 * CreateGraphicsOperatorAt positions the result of CreateGraphicsOperator, and the bitmap wrappers
 * go through CreateBitmapLayerDefault and CreateBitmapLayer. The class holds no state, so calls
 * need no particular order.
 */
using System;
using System.Collections;
using System.Drawing;

internal class LayerFactory {
    /// <summary>
    /// Wraps the layer type in a GenericLayer and does no type check of its own, unlike most
    /// factories here.
    /// </summary>
    public static IRenderState CreateLayer(LanvoDex.General.Render.ViewLayer.LayerType
                                           layerType) {
        return new GenericLayer(layerType);
    }

    /// <summary>
    /// Like CreateLayer, hands the type straight to TextStateWrapper without checking it.
    /// </summary>
    public static GraphicsState2 CreateRenderLayer(LanvoDex.General.Render.ViewLayer.LayerType
                                                   layerType) {
        return new TextStateWrapper(layerType);
    }

    public static PageContent2 CreatePsLayer(IRenderSource source) {
        // The type comes from the source itself, so a caller cannot ask for a PS layer over a
        // source that reports another type; calling through a null source throws
        // NullReferenceException before any check.
        LanvoDex.General.Render.ViewLayer.LayerType layerType = source.GetLayerType();
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new PsRenderLayer(source);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 5));
    }

    /// <summary>
    /// Same check as CreatePsLayer; only the source's type is tested, and the transform is passed
    /// through to PsRenderLayer as given.
    /// </summary>
    public static PageContent2 CreatePsLayerWithState(IRenderSource source,
                                                      IMatrixTransform transform) {
        LanvoDex.General.Render.ViewLayer.LayerType layerType = source.GetLayerType();
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new PsRenderLayer(source, transform);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 8));
    }

    public static IMatrixTransform CreateStateForLayer(
            LanvoDex.General.Render.ViewLayer.LayerType layerType) {
        // GDIPlus and PS get a new state from the parameterless constructor; any other value falls
        // out of the switch to the throw.
        switch (layerType) {
        case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus:
            return new GdiGraphicsState();
        case LanvoDex.General.Render.ViewLayer.LayerType.PS:
            return new PsGraphicsState();
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 16));
    }

    public static IMatrixTransform CopyStateForLayer(
            LanvoDex.General.Render.ViewLayer.LayerType layerType,
            IMatrixTransform matrix) {
        // Reads the six components Element11, Element12, Element21, Element22, OffsetX and OffsetY
        // from matrix and builds a new state of the requested type, so a state of one layer type
        // can be rebuilt as the other.
        switch (layerType) {
        case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus:
            return new GdiGraphicsState(matrix.Element11(), matrix.Element12(),
                                        matrix.Element21(), matrix.Element22(),
                                        matrix.OffsetX(), matrix.OffsetY());
        case LanvoDex.General.Render.ViewLayer.LayerType.PS:
            return new PsGraphicsState(matrix.Element11(), matrix.Element12(),
                                       matrix.Element21(), matrix.Element22(),
                                       matrix.OffsetX(), matrix.OffsetY());
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 3));
    }

    public static IMatrixTransform CreateStateFromBounds(float m11, float m12, float m21,
                                                         float m22, float dx, float dy,
                                                         LanvoDex.General.Render.ViewLayer.LayerType
                                                         layerType) {
        // Same construction as CopyStateForLayer, but the six components are given directly
        // instead of read from an existing state.
        switch (layerType) {
        case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus:
            return new GdiGraphicsState(m11, m12, m21, m22, dx, dy);
        case LanvoDex.General.Render.ViewLayer.LayerType.PS:
            return new PsGraphicsState(m11, m12, m21, m22, dx, dy);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 7));
    }

    public static IStrokeSource CreateShadingForPs(IFlagged source, double value,
                                                   LanvoDex.General.Render.ViewLayer.LayerType
                                                   layerType, PageContent2 content) {
        // Only source reaches StrokeStyle2, and for an unsupported type the exception is thrown
        // with no message, unlike the other factories.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new StrokeStyle2(source);
        }
        throw new ArgumentOutOfRangeException();
    }

    public static CanvasPoint CreateGraphicsOperator(
            LanvoDex.General.Render.ViewLayer.LayerType layerType) {
        // GDIPlus gets a GdiGraphicsOperator and PS a PathWriter, both returned as CanvasPoint.
        switch (layerType) {
        case LanvoDex.General.Render.ViewLayer.LayerType.GDIPlus:
            return new GdiGraphicsOperator();
        case LanvoDex.General.Render.ViewLayer.LayerType.PS:
            return new PathWriter();
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 6));
    }

    public static CanvasPoint CreateGraphicsOperatorAt(
            LanvoDex.General.Render.ViewLayer.LayerType layerType, float x, float y) {
        // An unsupported type throws inside CreateGraphicsOperator, so MoveTo(x, y) is called only
        // on an operator that was actually created.
        CanvasPoint graphicsOperator = CreateGraphicsOperator(layerType);
        graphicsOperator.MoveTo(x, y);
        return graphicsOperator;
    }

    public static ClipPath CreatePsMatrix(LanvoDex.General.Render.ViewLayer.LayerType
                                          layerType) {
        // PS-only; the PsMatrix is handed back typed as ClipPath.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new PsMatrix();
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 5));
    }

    public static ITextRun2 CreateTextRun(IFlagged source, double value,
                                          LanvoDex.General.Render.ViewLayer.LayerType
                                          layerType) {
        // TextRun6 is built through four factories that differ only in the constructor they pick:
        // source and value here, plus content in the next one, then raw bytes with a
        // TransformMatrix, then bounds with two colours; all four are limited to PS.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new TextRun6(source, value);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 10));
    }

    public static ITextRun2 CreateTextRunForContext(IFlagged source, double value,
                                                    LanvoDex.General.Render.ViewLayer.LayerType
                                                    layerType, PageContent2 content) {
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new TextRun6(source, value, content);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 5));
    }

    public static ITextRun2 CreateImageFromBytes(byte[] data, TransformMatrix matrix,
                                                 LanvoDex.General.Render.ViewLayer.LayerType
                                                 layerType) {
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new TextRun6(data, matrix);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 9));
    }

    public static ITextRun2 CreateRectanglePath(RectangleF bounds, ColorValue startColor,
                                                ColorValue endColor,
                                                LanvoDex.General.Render.ViewLayer.LayerType
                                                layerType) {
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new TextRun6(bounds, startColor, endColor);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 12));
    }

    public static IMetricsSource CreatePointPath(LanvoDex.General.Render.ViewLayer.LayerType
                                                 layerType, float x, float y) {
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new PointPath(x, y);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 4));
    }

    public static FillStyle CreateColorPath(PageContent2 content, bool isStroke, bool isPattern,
                                            LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace
                                            colorSpace) {
        // As with the PS layer factories, the type is read from content rather than passed in, so
        // the colour path always matches the page content it belongs to.
        LanvoDex.General.Render.ViewLayer.LayerType layerType = content.GetLayerType();
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new ColorPath(content, isStroke, isPattern, colorSpace);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 9));
    }

    public static GlyphRunBase CreateGlyphRun(PageContent2 content, ContentStream4 stream,
                                              string text, FontFace2[] faces, byte[] codes,
                                              int bytesPerChar, double fontSize,
                                              Hashtable widths,
                                              LanvoDex.General.Render.ViewLayer.Entities.FontFlags
                                              fontFlags, double scale, double offset,
                                              bool firstFlag, bool secondFlag,
                                              FontCache2 fontCache) {
        LanvoDex.General.Render.ViewLayer.LayerType layerType = content.GetLayerType();
        // Arguments reach GlyphRun in a different order from this signature (scale before
        // fontFlags), and the remaining slots are filled with 0d, null and false; positions matter
        // when changing either side.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new GlyphRun(content, text, faces, codes, bytesPerChar, fontSize, widths,
                                scale, fontFlags, 0d, offset, null, firstFlag, secondFlag,
                                stream, fontCache, false);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 10));
    }

    public static GlyphRunBase CreateGlyphRunFromText(PageContent2 content, string text,
                                                      GlyphMetrics[] metrics,
                                                      ContentStream4 stream, double fontSize,
                                                      double scale, double offset,
                                                      bool firstFlag, FontCache2 fontCache,
                                                      bool lastFlag) {
        // Builds the per-character inputs that CreateGlyphRun receives from its caller: one face,
        // two code bytes and one width entry per character. metrics must have at least text.Length
        // entries or indexing throws IndexOutOfRangeException; empty text gives empty arrays.
        FontFace2[] faces = new FontFace2[text.Length];
        byte[] codes = new byte[text.Length * 2];
        Hashtable widths = new Hashtable(text.Length);
        // Every character is stored as two bytes, matching the text.Length * 2 size of codes.
        int bytesPerChar = 2;
        for (int index = 0; index < text.Length; index++) {
            char character = text[index];
            // The face is looked up per character from the stream's font, so one run can mix
            // faces.
            FontFace2 face = stream.Font().GetFace(character);
            faces[index] = face;
            // High byte first, then low byte: 'A' (0x0041) becomes 0x00, 0x41, and U+4E2D becomes
            // 0x4E, 0x2D.
            codes[index * 2] = (byte)((character >> 8) & 0xff);
            codes[(index * 2) + 1] = (byte)(character & 0xff);
            // Keyed by the character code, so a repeated character keeps only the metrics of its
            // last occurrence.
            widths[(int)character] = new GlyphMetrics(metrics[index].Width,
                                                      metrics[index].Height);
        }
        // The layer check comes after the loop, so for non-PS content the loop still runs, and can
        // throw on short metrics, before the ArgumentOutOfRangeException.
        if (content.GetLayerType() == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            // Font flags are fixed to System and the second flag to false here, whereas
            // CreateGlyphRun takes both from its caller.
            return new GlyphRun(content, text, faces, codes, bytesPerChar, fontSize, widths,
                                scale,
                                LanvoDex.General.Render.ViewLayer.Entities.FontFlags.System,
                                0d, offset, null, firstFlag, false, stream, fontCache,
                                lastFlag);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 11));
    }

    public static IPageRenderer CreateBitmapLayer(
            LanvoDex.General.Render.ViewLayer.LayerType layerType, Bitmap bitmap,
            LanvoDex.General.Render.ViewLayer.IndependentLayer.IColorSpace colorSpace,
            bool flag) {
        // PS-only; CreateBitmapLayerDefault reaches this with null for colorSpace.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new BitmapImage(bitmap, colorSpace, flag);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 11));
    }

    public static IPageRenderer CreateBitmapLayerDefault(
            LanvoDex.General.Render.ViewLayer.LayerType layerType, Bitmap bitmap,
            bool flag) {
        // Shorthand for CreateBitmapLayer with no colour space.
        return CreateBitmapLayer(layerType, bitmap, null, flag);
    }

    public static ILayerRenderer CreateBitmapWrapper(
            LanvoDex.General.Render.ViewLayer.LayerType layerType, Bitmap bitmap) {
        // The renderer is built with flag false before the type check, so an unsupported type
        // surfaces as the exception raised inside CreateBitmapLayer.
        IPageRenderer renderer = CreateBitmapLayerDefault(layerType, bitmap, false);
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new LayerWrapper(renderer);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 10));
    }

    public static IVectorSource CreateMatrixImage(LanvoDex.General.Render.ViewLayer.LayerType
                                                  layerType, Bitmap bitmap, double[] values) {
        // Same pattern as CreateBitmapWrapper: the bitmap renderer is built first, then paired
        // with values in a TargetedValues.
        IPageRenderer renderer = CreateBitmapLayerDefault(layerType, bitmap, false);
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new TargetedValues(renderer, values);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 19));
    }

    public static IIndexedValues CreateIndexedLayer(
            LanvoDex.General.Render.ViewLayer.LayerType layerType, int[] values) {
        // PS-only; the array is handed to ValueArray as given.
        if (layerType == LanvoDex.General.Render.ViewLayer.LayerType.PS) {
            return new ValueArray(values);
        }
        throw new ArgumentOutOfRangeException(
            LanvoDex.Actions.PdfNamedAction.GetString("", 3));
    }
}
