/*
 * Tracks the drawing state used while playing back metafile records: the selected pen, brush and
 * font objects, background and text settings, the clip region, and a MetafileState renderer that
 * supplies the world transform. Pen, brush and font instances are built on first read from the
 * selected objects and cached; SelectObject and several setters clear these caches so the next
 * read rebuilds them. The constructor stores its arguments and then calls Init, which sets
 * defaults and chooses the renderer type. CloneState returns a copy with its own renderer and clip
 * region. Text placement combines GetAlignmentOffset with the world transform in
 * BuildWorldTransform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

internal class GdiRenderState
{
    #region Contructor

    /// <summary>
    /// Fields are assigned before Init runs because Init reads context_ and IsPlayerForPageGraphics
    /// to build the clip region, default font and renderer.
    /// </summary>
    internal GdiRenderState(ItemRegistry objects, RenderContext6 context, bool isPlayerForPageGraphics)
    {
        objects_ = objects;
        context_ = context;
        IsPlayerForPageGraphics = isPlayerForPageGraphics;
        Init();
    }

    #endregion

    #region Public Values

    int deviceScale_;
    ColorValue backgroundColor_;
    GdiBackgroundMode backgroundMode_;
    GdiBinaryRasterOperation foreROP2_;
    /// <summary>
    /// Cached brush; null means CurrentBrush rebuilds it from brushObject_ on its next read.
    /// </summary>
    Brush2 brush_;
    int textExtraCharacter_;
    ClipRegion clip_;
    GdiCompositingMode compositingMode_;
    GdiCompositingQuality compositingQuality_;
    GdiFillMode fillMode_;
    /// <summary>
    /// Cached font; Init sets a 12-point default, and selecting a font object clears it.
    /// </summary>
    FontMetrics2 font_;
    MetafileState renderer_;
    GdiIcmMode icmMode_;
    GdiInterpolationMode interpolationMode_;
    MetafileBrush brushObject_;
    FontObject fontObject_;
    PenObject penObject_;
    /// <summary>
    /// Cached pen; Init sets a round-capped default, and selecting a pen or changing the raster
    /// operation clears it.
    /// </summary>
    Pen2 pen_;
    GdiPixelOffsetMode PixelOffsetMode_;
    GdiStretchBltMode stretchBltMode_;
    GdiTextAlign textAlign_;
    ColorValue textColor_;
    int miterLimit_;
    GdiTextRenderingHint TextRenderingHint_;

    public MetafileState Renderer
    {
        get { return renderer_; }
    }

    #endregion

    #region Internal Values

    readonly bool IsPlayerForPageGraphics;
    readonly RenderContext6 context_;
    readonly ItemRegistry objects_;

    #endregion

    #region Internal Methods

    bool IsFlipped
    {
        get
        {
            // True when either agyg() or agyj() of the world transform is negative; ApplySignFlip
            // and BuildScaleTransform use it to decide how to apply signs.
            return Renderer.GetWorldTransform().agyg() < 0.0f || Renderer.GetWorldTransform().agyj() < 0.0f;
        }
    }

    public float HorizontalSign
    {
        get
        {
            // Math.Sign yields -1, 0 or 1, so a zero component gives 0 here.
            return Math.Sign(Renderer.GetWorldTransform().agyg());
        }
    }

    public float VerticalSign
    {
        get
        {
            return Math.Sign(Renderer.GetWorldTransform().agyj());
        }
    }

    internal Pen2 CurrentPen
    {
        get
        {
            // A Nop raster operation returns null without building a pen, so callers must handle a
            // null pen.
            if (foreROP2_ == GdiBinaryRasterOperation.Nop)
            {
                return null;
            }
            if (pen_ == null)
            {
                // The pen is built from EffectiveColor, so its color depends on the background
                // mode at the time of the first read after the cache was cleared.
                pen_ = penObject_.aade(EffectiveColor);
            }
            return pen_;
        }
    }

    internal Brush2 CurrentBrush
    {
        get
        {
            if (brush_ == null)
            {
                // The brush uses the brush transform at its first read; later world transform
                // changes do not rebuild it unless UpdateBrush or SelectObject clears brush_.
                brush_ = brushObject_.GetBrush(GetBrushTransform());
            }
            return brush_;
        }
    }

    internal FontObject FontObject
    {
        get { return fontObject_; }
    }

    internal FontMetrics2 CurrentFont
    {
        get
        {
            if (font_ == null)
            {
                font_ = fontObject_.CreateFont();
            }
            return font_;
        }
    }

    internal ColorValue EffectiveColor
    {
        get
        {
            // In Transparent mode a new ColorValue is built from 0 and the stored color; in any
            // other mode the stored color is returned unchanged.
            if (backgroundMode_ == GdiBackgroundMode.Transparent)
            {
                return new ColorValue(0, backgroundColor_);
            }
            return backgroundColor_;
        }
        set
        {
            backgroundColor_ = value;
            // Refreshes the hatch background color and drops the cached brush so the new color
            // takes effect.
            UpdateBrush();
        }
    }

    internal GdiBackgroundMode BackgroundMode
    {
        get { return backgroundMode_; }
        set
        {
            backgroundMode_ = value;
            // The mode decides which background color a hatched brush receives, so the brush is
            // refreshed.
            UpdateBrush();
        }
    }

    internal ColorValue TextColor
    {
        get { return textColor_; }
        set { textColor_ = value; }
    }

    internal GdiTextAlign TextAlign
    {
        get { return textAlign_; }
        set { textAlign_ = value; }
    }

    internal GdiFillMode FillMode
    {
        get { return fillMode_; }
        set { fillMode_ = value; }
    }

    internal GdiIcmMode IcmMode
    {
        get { return icmMode_; }
        set { icmMode_ = value; }
    }

    internal GdiBinaryRasterOperation RasterOperation
    {
        get { return foreROP2_; }
        set
        {
            // The cached pen is dropped only on a real change, so setting the same value keeps the
            // existing pen.
            if (value != foreROP2_)
            {
                foreROP2_ = value;
                pen_ = null;
            }
        }
    }

    internal GdiStretchBltMode StretchBltMode
    {
        get { return stretchBltMode_; }
        set { stretchBltMode_ = value; }
    }

    internal int TextCharacterExtra
    {
        get { return textExtraCharacter_; }
        set { textExtraCharacter_ = value; }
    }

    internal GdiInterpolationMode InterpolationMode
    {
        get { return interpolationMode_; }
        set { interpolationMode_ = value; }
    }

    internal GdiCompositingMode CompositingMode
    {
        get { return compositingMode_; }
        set { compositingMode_ = value; }
    }

    internal GdiCompositingQuality CompositingQuality
    {
        get { return compositingQuality_; }
        set { compositingQuality_ = value; }
    }

    internal GdiTextRenderingHint TextRenderingHint
    {
        get { return TextRenderingHint_; }
        set { TextRenderingHint_ = value; }
    }

    internal int MiterLimit
    {
        get { return miterLimit_; }
        set { miterLimit_ = value; }
    }

    internal GdiPixelOffsetMode PixelOffsetMode
    {
        get { return PixelOffsetMode_; }
        set { PixelOffsetMode_ = value; }
    }

    internal int DeviceScale
    {
        get { return deviceScale_; }
        set { deviceScale_ = value; }
    }

    internal GraphicsPath2 ClipRegionSource
    {
        get { return clip_.sgv(); }
    }

    public SizeF MeasureText(string text)
    {
        SizeF result = CurrentFont.MeasureStringSize(text);
        // Each counted code point adds textExtraCharacter_ to the width; for example, a measured
        // width of 50 for "abc" with an extra of 2 gives 56. Height is unchanged.
        return new SizeF(result.Width + CodePointEnumerable.CountCodePoints(text) * textExtraCharacter_, result.Height);
    }

    internal void SelectObject(int objectIndex)
    {
        // A null entry is ignored, and the current selection stays in place.
        IGdiObject obj = objects_[objectIndex];
        if (obj == null)
        {
            return;
        }
        switch (obj.ObjectType())
        {
            case MfGdiObjectType.Brush:
                brushObject_ = (MetafileBrush)obj;
                // Applies the hatch background to the new brush and clears the cached brush.
                UpdateBrush();
                return;
            case MfGdiObjectType.Pen:
                penObject_ = (PenObject)obj;
                pen_ = null;
                return;
            case MfGdiObjectType.Font:
                fontObject_ = (FontObject)obj;
                font_ = null;
                return;
            case MfGdiObjectType.Region:
            // Region, palette and current selections leave the state unchanged; any other object
            // type throws.
            case MfGdiObjectType.Palette:
            case MfGdiObjectType.Current:
                return;
            default:
                throw new InvalidOperationException(PdfNamedAction.b("", 14));
        }
    }

    internal GdiRenderState CloneState()
    {
        // MemberwiseClone copies references, so the cached pen, brush and font and the selected
        // objects are shared. Only the renderer and clip are replaced, which lets the copy change
        // its transform and clip without affecting this instance.
        GdiRenderState value = (GdiRenderState)MemberwiseClone();
        if (renderer_ != null)
        {
            value.renderer_ = renderer_.Clone();
        }
        value.clip_ = clip_.xnw();
        return value;
    }

    internal Brush2 GetBrush(int objectIndex)
    {
        MetafileBrush brush = (MetafileBrush)objects_[objectIndex];
        // Builds a new brush from the indexed entry without changing the selection or the cached
        // brush.
        return brush.GetBrush(GetBrushTransform());
    }

    internal TransformMatrix BuildWorldTransform(PointF origin, SizeF size, GdiGraphicsMode mode, float scaleX, float scaleY)
    {
        // Steps are appended in order: the alignment offset, the translation to origin, the world
        // transform, a shift by the negated transformed origin, the negated font Size, an optional
        // sign flip, and finally the shift back. Because of this order, the steps between the two
        // shifts act around the transformed origin point.
        SizeF offset = GetAlignmentOffset(size);
        TransformMatrix matrix = new TransformMatrix();
        matrix.agyn(offset.Width, offset.Height, MatrixOrder.Append);
        matrix.agyn(origin.X, origin.Y, MatrixOrder.Append);
        matrix.agyn(Renderer.GetWorldTransform(), MatrixOrder.Append);
        PointF point = Renderer.GetWorldTransform().agyn(origin);
        matrix.agyn(-point.X, -point.Y, MatrixOrder.Append);
        matrix.agyn(-fontObject_.Size(), MatrixOrder.Append);
        if (mode == GdiGraphicsMode.Compatible)
        {
            ApplySignFlip(matrix, scaleX, scaleY);
        }
        matrix.agyn(point.X, point.Y, MatrixOrder.Append);
        return matrix;
    }

    private SizeF GetAlignmentOffset(SizeF size)
    {
        float x;
        // Horizontal alignment: Right gives -width and Center gives -width/2; for a width of 80
        // these are -80 and -40. Any other value gives 0.
        switch (GdiTextAlign.Center & textAlign_)
        {
            case GdiTextAlign.Right:
                x = -size.Width;
                break;
            case GdiTextAlign.Center:
                x = -size.Width / 2f;
                break;
            default:
                x = 0f;
                break;
        }

        float y;
        GdiTextAlign vertical = GdiTextAlign.Baseline & textAlign_;
        // When the masked value equals NoUpdateCP, the Init default, the offset is the font
        // ascent; Bottom gives the negated descent, and any other value gives 0.
        if (vertical == GdiTextAlign.NoUpdateCP)
        {
            y = CurrentFont.Ascent();
        }
        else if (vertical == GdiTextAlign.Bottom)
        {
            y = -CurrentFont.Descent();
        }
        else
        {
            y = 0f;
        }
        return new SizeF(x, y);
    }

    private void ApplySignFlip(TransformMatrix matrix, float scaleX, float scaleY)
    {
        // Only applied when flipped; each factor is the sign of its scale, so scaleX=2 and
        // scaleY=-3 give factors 1 and -1.
        if (IsFlipped)
        {
            matrix.agyp((float)Math.Sign(scaleX), (float)Math.Sign(scaleY), MatrixOrder.Append);
        }
    }

    internal TransformMatrix BuildScaleTransform(PointF origin, GdiGraphicsMode mode, float scaleX, float scaleY)
    {
        TransformMatrix matrix = new TransformMatrix();
        if (mode == GdiGraphicsMode.Compatible)
        {
            // Example: scaleX=2 and scaleY=-3 give a ratio of 1.5; if not flipped the factors are
            // 1.5 and -1, and if flipped they are 1.5 and 1.
            float ratio = Math.Abs(scaleY / scaleX);
            matrix.agyp((!IsFlipped ? Math.Sign(scaleX) : 1f) * ratio, !IsFlipped ? Math.Sign(scaleY) : 1f, MatrixOrder.Append);
        }
        matrix.agyn(origin.X, origin.Y, MatrixOrder.Append);
        return matrix;
    }

    private void Init()
    {
        backgroundMode_ = GdiBackgroundMode.Opaque;
        backgroundColor_ = ColorValue.xyp;
        textColor_ = ColorValue.xtq;
        textAlign_ = GdiTextAlign.NoUpdateCP;
        textExtraCharacter_ = 0;
        fillMode_ = GdiFillMode.Alternate;
        icmMode_ = GdiIcmMode.Off;
        foreROP2_ = GdiBinaryRasterOperation.CopyPen;
        stretchBltMode_ = GdiStretchBltMode.ColorOnColor;
        interpolationMode_ = GdiInterpolationMode.Default;
        compositingMode_ = GdiCompositingMode.SourceCopy;
        compositingQuality_ = GdiCompositingQuality.Default;
        TextRenderingHint_ = GdiTextRenderingHint.SystemDefault;
        PixelOffsetMode_ = GdiPixelOffsetMode.GdiDefault;
        miterLimit_ = 4;
        deviceScale_ = 1;
        // The clip starts from the context's aexl() rectangle.
        clip_ = new ClipRegion(context_.aexl());
        penObject_ = new PenObject();
        brushObject_ = new MetafileBrush();
        fontObject_ = new FontObject();
        // The default pen uses the text color with round caps and joins, and the default brush
        // uses the background color; these are returned until a selection or setter clears them.
        pen_ = new Pen2(textColor_);
        pen_.wbo(LineCap.Round);
        pen_.wbr(LineCap.Round);
        pen_.wbo(LineJoin.Round);
        brush_ = new ColorBrush(backgroundColor_);
        // The default font comes from context_.aewv() when present, otherwise from the shared
        // NamedActionCache instance.
        if (context_.aewv() != null)
        {
            font_ = context_.aewv().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 6),
                12.0f, FontStyle.Regular);
        }
        else
        {
            font_ = NamedActionCache.Instance().__n5feceb66ffc86f38d952786c(PdfNamedAction.b("", 6),
                12.0f, FontStyle.Regular);
        }

        MetafileState renderer;
        // Page-graphics playback uses MapModeViewport; otherwise OffsetRenderer is used with the
        // extent origin.
        if (!IsPlayerForPageGraphics)
        {
            renderer = new OffsetRenderer(context_.aexk(), GetExtentOrigin(), context_.aexm(), context_.aexi(), context_.aexj());
        }
        else
        {
            renderer = new MapModeViewport(context_.aexk(), context_.aexg(), context_.aexh());
        }
        renderer_ = renderer;
    }

    private PointF GetExtentOrigin()
    {
        // Returns (0,0) when aexa() is false; otherwise returns the location of the aexl()
        // rectangle.
        if (!context_.aexa())
        {
            return new PointF();
        }
        return context_.aexl().Location;
    }

    private void UpdateBrush()
    {
        // Only hatched brushes receive a background color: backgroundColor_ in Opaque mode,
        // otherwise ColorValue.xyu. The cached brush is cleared in every case.
        if (brushObject_ != null && brushObject_.BrushStyle == GdiBrushStyle.Hatched)
        {
            MetafileBrush brush = brushObject_;
            ColorValue color;
            if (BackgroundMode == GdiBackgroundMode.Opaque)
            {
                color = backgroundColor_;
            }
            else
            {
                color = ColorValue.xyu;
            }
            brush.BackgroundColor = color;
        }
        brush_ = null;
    }

    private TransformMatrix GetBrushTransform()
    {
        // Takes agyo() of the world transform and then applies agyp with the context's aexi() and
        // aexj() values.
        TransformMatrix matrix = Renderer.GetWorldTransform().agyo();
        matrix.agyp(context_.aexi(), context_.aexj());
        return matrix;
    }

    internal void IntersectClip(RectangleF rect)
    {
        Region region = new Region(rect);
        // The rectangle is mapped through the world transform before being combined with And;
        // ExcludeClip does the same but combines with Diff.
        region.Transform(MatrixConverter.uaw(Renderer.GetWorldTransform()));
        clip_.xnu(region, GdiRegionMode.And);
    }

    internal void ExcludeClip(RectangleF rect)
    {
        Region region = new Region(rect);
        region.Transform(MatrixConverter.uaw(Renderer.GetWorldTransform()));
        clip_.xnu(region, GdiRegionMode.Diff);
    }

    internal void CombineClipPath(GraphicsPath2 path, GdiRegionMode mode)
    {
        ClipRegionBuilder builder = new ClipRegionBuilder();
        path.__n7b1a278f5abe8e9da907fc9c(builder);
        Region region = new Region(builder.anuy());
        // The region takes the path's own matrix only when TransformMatrix.agyn returns true for
        // that matrix and null.
        if (TransformMatrix.agyn(path.__nd4735e3a265e16eee03f5971(), (TransformMatrix)null))
        {
            region.Transform(MatrixConverter.uaw(path.__nd4735e3a265e16eee03f5971()));
        }
        clip_.xnu(region, mode);
    }

    internal void ApplyClipRegion(Region region, GdiRegionMode mode)
    {
        clip_.xnu(region, mode);
    }

    internal void ResetClip()
    {
        clip_.xnv();
    }

    internal void SetClipExtent(SizeF size)
    {
        // The extent is passed as the world-transformed point (width, height).
        PointF point = Renderer.GetWorldTransform().agyn(new PointF(size.Width, size.Height));
        clip_.xnu(point);
    }

    internal void ReleaseClip()
    {
        clip_.xnt();
    }

    #endregion
}
