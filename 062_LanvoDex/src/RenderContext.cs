/*
 * Holds the drawing state used while a metafile is played back: background, pen, brush and font
 * selections, text alignment, raster, compositing and rendering modes, the clip region and the
 * coordinate mapper. The constructor fills in defaults through PrepareBasicObjects, which reads
 * bounds, sizes and a font source from the reader. Native pen, brush and font objects are built on
 * first read from the selected GDI object descriptions and cached; setters and CreateGdiObject
 * clear a cache so the next read rebuilds it. Clone gives a copy with its own renderer state and
 * clip region, while the pen, brush and font descriptions stay shared references. Text and clip
 * helpers map coordinates through the renderer's full transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.MfObjects;

class RenderContext
{
    /// <summary>
    /// Picks the mapper in PrepareBasicObjects: false builds a ScaleMapper from the origin and inch
    /// sizes, true a RawSizeMapper from the raw width and height.
    /// </summary>
    readonly bool preserveState;
    readonly MetafileImage reader;
    readonly ObjectTable2 objectTable;
    /// <summary>
    /// Starts at 1 and is only read or written through StateDepth and SetStateDepth.
    /// </summary>
    int saveId;
    private ArgbColor backgroundColor;
    private GdiBackgroundMode backgroundMode;
    private GdiBinaryRasterOperation binaryRasterOperation;
    /// <summary>
    /// Cached brush; null means CurrentBrush rebuilds it from brushObject with the brush transform
    /// in effect at that read.
    /// </summary>
    private PsBrush currentBrush;
    /// <summary>
    /// Extra width added once per code point in MeasureText.
    /// </summary>
    private int textExtra;
    private ClipRegion2 currentRegion;
    private GdiCompositingMode compositingMode;
    private GdiCompositingQuality compositingQuality;
    private GdiFillMode fillMode;
    private ScaledFont font;
    private MetafilePlayerBase renderer;
    private GdiIcmMode icmMode;
    private GdiInterpolationMode interpolationMode;
    private GdiBrushObject brushObject;
    private FontObject fontObject;
    private GdiPenObject penObject;
    private PsPen currentPen;
    private GdiPixelOffsetMode pixelOffsetMode;
    private GdiStretchBltMode stretchBltMode;
    private GdiTextAlign textAlign;
    private ArgbColor penColor;
    private int miterLimit;
    private GdiTextRenderingHint textRenderingHint;

    internal RenderContext(ObjectTable2 objectTable, MetafileImage reader, bool preserveState)
    {
        this.objectTable = objectTable;
        this.reader = reader;
        this.preserveState = preserveState;
        PrepareBasicObjects();
    }

    /// <summary>
    /// Reads only the M11 and M22 entries; either being negative counts as flipped, e.g. M11 = -1
    /// for a horizontal mirror.
    /// </summary>
    private bool IsWorldTransformFlipped
    {
        get
        {
            return Renderer.GetFullTransform().M11() < 0f || Renderer.GetFullTransform().M22() < 0f;
        }
    }

    public MetafilePlayerBase Renderer { get { return renderer; } }

    /// <summary>
    /// Math.Sign yields -1, 0 or 1, so a zero M11 gives a direction of 0.
    /// </summary>
    public float HorizontalDirection
    {
        get { return Math.Sign(Renderer.GetFullTransform().M11()); }
    }

    public float VerticalDirection 
    {
        get { return Math.Sign(Renderer.GetFullTransform().M22()); }
    }

    internal PsPen CurrentPen
    {
        get
        {
            // A Nop raster operation means nothing is stroked, so callers get null and must handle
            // it.
            if (binaryRasterOperation == GdiBinaryRasterOperation.Nop)
                return null;
            // Built with the effective background color; a later background change does not clear
            // this cache, only SetRasterOperation and pen selection do.
            if (currentPen == null)
                currentPen = penObject.CreateNativePen(EffectiveBackgroundColor);
            return currentPen;
        }
    }

    internal PsBrush CurrentBrush
    {
        get
        {
            // Once cached, a later transform change does not reach this brush until something
            // clears currentBrush.
            if (currentBrush == null)
                currentBrush = brushObject.CreateBrush(GetBrushTransform());
            return currentBrush;
        }
    }

    internal FontObject CurrentFontObject
    {
        get
        {
            return fontObject;
        }
    }

    internal ScaledFont CurrentFont
    {
        get
        {
            if (font == null)
                font = fontObject.CreateFont();
            return font;
        }
    }

    internal ArgbColor EffectiveBackgroundColor
    {
        get
        {
            // Transparent mode keeps the stored color but rebuilds it with alpha 0, so an opaque
            // white background reads as fully transparent white.
            if (backgroundMode == GdiBackgroundMode.Transparent)
            {
                return new ArgbColor(0, backgroundColor);
            }
            return backgroundColor;
        }
    }

    internal void SetBackgroundColor(ArgbColor value)
    {
        backgroundColor = value;
        // Also updates a hatched brush's foreground and drops the cached brush.
        OnBackgroundChanged();
    }

    internal GdiBackgroundMode BackgroundMode
    {
        get
        {
            return backgroundMode;
        }
    }

    internal void SetBackgroundMode(GdiBackgroundMode value)
    {
        backgroundMode = value;
        OnBackgroundChanged();
    }

    internal ArgbColor PenColor
    {
        get
        {
            return penColor;
        }
    }

    internal void SetPenColor(ArgbColor value)
    {
        penColor = value;
    }

    internal GdiTextAlign TextAlignment
    {
        get
        {
            return textAlign;
        }
    }

    internal void SetTextAlignment(GdiTextAlign value)
    {
        textAlign = value;
    }

    internal GdiFillMode FillMode
    {
        get
        {
            return fillMode;
        }
    }

    internal void SetFillMode(GdiFillMode value)
    {
        fillMode = value;
    }

    internal GdiIcmMode ColorManagementMode
    {
        get
        {
            return icmMode;
        }
    }

    internal void SetColorManagementMode(GdiIcmMode value)
    {
        icmMode = value;
    }

    internal GdiBinaryRasterOperation RasterOperation
    {
        get
        {
            return binaryRasterOperation;
        }
    }

    internal void SetRasterOperation(GdiBinaryRasterOperation value)
    {
        // The pen cache is dropped only on a real change, so switching to Nop and back forces a
        // new pen on the next read.
        if (value != binaryRasterOperation)
        {
            binaryRasterOperation = value;
            currentPen = null;
        }
    }

    internal GdiStretchBltMode StretchBltMode
    {
        get
        {
            return stretchBltMode;
        }
    }

    internal void SetStretchBltMode(GdiStretchBltMode value)
    {
        stretchBltMode = value;
    }

    internal int CharacterSpacing
    {
        get
        {
            return textExtra;
        }
    }

    internal void SetCharacterSpacing(int value)
    {
        textExtra = value;
    }

    internal GdiInterpolationMode InterpolationMode
    {
        get
        {
            return interpolationMode;
        }
    }

    internal void SetInterpolationMode(GdiInterpolationMode value)
    {
        interpolationMode = value;
    }

    internal GdiCompositingMode CompositingMode
    {
        get
        {
            return compositingMode;
        }
    }

    internal void SetCompositingMode(GdiCompositingMode value)
    {
        compositingMode = value;
    }

    internal GdiCompositingQuality CompositingQuality
    {
        get
        {
            return compositingQuality;
        }
    }

    internal void SetCompositingQuality(GdiCompositingQuality value)
    {
        compositingQuality = value;
    }

    internal GdiTextRenderingHint TextRenderingHint
    {
        get
        {
            return textRenderingHint;
        }
    }

    internal void SetTextRenderingHint(GdiTextRenderingHint value)
    {
        textRenderingHint = value;
    }

    internal int MiterLimit
    {
        get
        {
            return miterLimit;
        }
    }

    internal void SetMiterLimit(int value)
    {
        miterLimit = value;
    }

    internal GdiPixelOffsetMode PixelOffsetMode
    {
        get
        {
            return pixelOffsetMode;
        }
    }

    internal void SetPixelOffsetMode(GdiPixelOffsetMode value)
    {
        pixelOffsetMode = value;
    }

    internal int StateDepth
    {
        get
        {
            return saveId;
        }
    }

    internal void SetStateDepth(int value)
    {
        saveId = value;
    }

    internal PsPath ClipSource
    {
        get
        {
            return currentRegion.GetClipRegion();
        }
    }

    /// <summary>
    /// Width is the font's measured width plus code points times textExtra; "abc" measuring 30 wide
    /// with textExtra 2 gives 36, height unchanged. A surrogate pair counts as one code point.
    /// </summary>
    public SizeF MeasureText(
        string text
    )
    {
        var stringSize = CurrentFont.MeasureText(text);
        return new SizeF(
            stringSize.Width + CodePointEnumerator.CountCodePoints(text) * textExtra,
            stringSize.Height
        );
    }

    internal void CreateGdiObject(int objectIndex)
    {
        // An empty table slot leaves every selection unchanged.
        var obj = objectTable.GetObject(objectIndex);
        if (obj == null)
            return;
        switch (obj.ObjectType())
        {
            // Selecting a brush runs OnBackgroundChanged, which sets a hatch foreground and clears
            // the cached brush so the next read uses the new object.
            case MfGdiObjectType.Brush:
                brushObject = (GdiBrushObject)obj;
                OnBackgroundChanged();
                break;

            case MfGdiObjectType.Pen:
                penObject = (GdiPenObject)obj;
                currentPen = null;
                break;

            case MfGdiObjectType.Font:
                fontObject = (FontObject)obj;
                font = null;
                break;

            // These types are accepted without changing any state.
            case MfGdiObjectType.Region:
            case MfGdiObjectType.Palette:
            case MfGdiObjectType.Current:
                break;

            // Every remaining type, listed or not, raises InvalidOperationException.
            case MfGdiObjectType.Path:
            case MfGdiObjectType.Image:
            case MfGdiObjectType.StringFormat:
            case MfGdiObjectType.ImageAttributes:
            case MfGdiObjectType.PatternBrush:
            default:
                throw new InvalidOperationException("Object should not be set to the player.");
        }
    }

    internal RenderContext Clone()
    {
        // MemberwiseClone copies fields shallowly, so the renderer and clip region are replaced
        // below to keep them independent.
        var clone = (RenderContext)MemberwiseClone();
        if (renderer != null)
            clone.renderer = renderer.CloneState();
        clone.currentRegion = currentRegion.Clone();
        return clone;
    }

    /// <summary>
    /// Builds a new brush from table entry v without changing the selection; a null entry throws
    /// NullReferenceException and an entry of another type throws InvalidCastException.
    /// </summary>
    internal PsBrush CreateBrush(int v)
    {
        return ((GdiBrushObject)objectTable.GetObject(v)).CreateBrush(GetBrushTransform());
    }

    /// <summary>
    /// Steps are appended in order: alignment offset from GetMappedSize, move to Destination, full
    /// transform, then rotate by the negated fontObject.PointSize() value and optionally sign-scale
    /// about the transformed destination point.
    /// </summary>
    internal TransformMatrix BuildTransform(PointF Destination, SizeF Size, GdiGraphicsMode graphicsMode, float xSca, float ySca)
    {
        var mappedSource = GetMappedSize(Size);
        var result = new TransformMatrix();
        result.Translate(
            mappedSource.Width, mappedSource.Height,
            MatrixOrder.Append
        );
        result.Translate(
            Destination.X, Destination.Y,
            MatrixOrder.Append);
        result.Multiply(Renderer.GetFullTransform(), MatrixOrder.Append);

        // The destination in device space serves as the pivot: translate it to the origin, rotate
        // and scale, then translate back.
        var fake = Renderer.GetFullTransform().TransformPoint(Destination);
        result.Translate(-fake.X, -fake.Y, MatrixOrder.Append);
        result.Rotate(-fontObject.PointSize(), MatrixOrder.Append);
        if (graphicsMode == GdiGraphicsMode.Compatible)
        {
            AdjustScale(result, xSca, ySca);
        }
        result.Translate(fake.X, fake.Y, MatrixOrder.Append);
        return result;
    }

    /// <summary>
    /// Horizontal bits masked with Center: Right gives -width, Center gives -width/2, else 0, so
    /// width 40 centered yields -20. Vertical bits masked with Baseline: a NoUpdateCP value gives
    /// the ascent, Bottom gives -descent, else 0.
    /// </summary>
    private SizeF GetMappedSize(SizeF Source)
    {
        float width, height;
        switch (GdiTextAlign.Center & textAlign)
        {
            case GdiTextAlign.Right:
                width = -Source.Width;
                break;

            case GdiTextAlign.Center:
                width = -Source.Width / 2f;
                break;

            default:
                width = 0f;
                break;
        }
        switch (GdiTextAlign.Baseline & textAlign)
        {
            case GdiTextAlign.NoUpdateCP:
                height = CurrentFont.Ascent;
                break;

            case GdiTextAlign.Bottom:
                height = -CurrentFont.Descent;
                break;

            default:
                height = 0f;
                break;
        }
        return new SizeF(width, height);
    }

    private void AdjustScale(TransformMatrix result, float xSca, float ySca)
    {
        // Only a flipped world transform is corrected; a zero scale factor gives sign 0 and
        // collapses that axis.
        if (IsWorldTransformFlipped)
        {
            result.Scale(
                Math.Sign(xSca),
                Math.Sign(ySca),
                MatrixOrder.Append);
        }
    }

    /// <summary>
    /// Compatible mode scales x by |ySca/xSca|, with signs applied only when unflipped; xSca = 2,
    /// ySca = -4 unflipped gives scale (2, -1). An xSca of 0 makes the float division infinite or
    /// NaN. Other modes only translate to Destination.
    /// </summary>
    internal TransformMatrix BuildScaleTransform(PointF Destination, GdiGraphicsMode graphicsMode, float xSca, float ySca)
    {
        var result = new TransformMatrix();
        if (graphicsMode == GdiGraphicsMode.Compatible)
        {
            var magnitude = Math.Abs(ySca / xSca);
            result.Scale(
                    (IsWorldTransformFlipped ? 1f : Math.Sign(xSca)) * magnitude,
                    IsWorldTransformFlipped ? 1f : Math.Sign(ySca),
                    MatrixOrder.Append);
        }
        result.Translate(
            Destination.X, Destination.Y,
            MatrixOrder.Append);
        return result;
    }

    /// <summary>
    /// The pen and brush are built here directly instead of from the fresh default descriptions, so
    /// early reads return these objects until a cache is cleared.
    /// </summary>
    private void PrepareBasicObjects()
    {
        backgroundMode = GdiBackgroundMode.Opaque;
        backgroundColor = ArgbColor.PredefinedColor137;
        penColor = ArgbColor.PredefinedColor008;
        textAlign = GdiTextAlign.NoUpdateCP;
        textExtra = 0;
        fillMode = GdiFillMode.Alternate;
        icmMode = GdiIcmMode.Off;
        binaryRasterOperation = GdiBinaryRasterOperation.CopyPen;
        stretchBltMode = GdiStretchBltMode.ColorOnColor;
        interpolationMode = GdiInterpolationMode.Default;
        compositingMode = GdiCompositingMode.SourceCopy;
        compositingQuality = GdiCompositingQuality.Default;
        textRenderingHint = GdiTextRenderingHint.SystemDefault;
        pixelOffsetMode = GdiPixelOffsetMode.GdiDefault;
        miterLimit = 4;
        saveId = 1;
        currentRegion = new ClipRegion2(reader.GetBounds());
        penObject = new GdiPenObject();
        brushObject = new GdiBrushObject();
        fontObject = new FontObject();

        // Default pen uses round caps and round joins.
        currentPen = new PsPen(penColor);
        currentPen.StartCap = LineCap.Round;
        currentPen.EndCap = LineCap.Round;
        currentPen.Join = LineJoin.Round;

        currentBrush = new SolidBrush2(backgroundColor);

        // A 12-point regular font comes from reader.Target cast to FontFactory when present,
        // otherwise from the shared PdfFontCache instance.
        if (reader.Target != null)
        {
            font = ((FontFactory)reader.Target).CreateFont(PdfNamedAction.DecryptString("", 6), 12f, FontStyle.Regular);
        }
        else
        {
            font = ((FontFactory)PdfFontCache.GetInstance()).CreateFont(PdfNamedAction.DecryptString("", 6), 12f, FontStyle.Regular);
        }

        // Mapper choice follows preserveState, as described at that field.
        if (!preserveState)
        {
            renderer = new ScaleMapper(reader.GetFrameSize(), GetOrigin(), reader.GetSize(), reader.GetWidthInches(), reader.GetHeightInches());
        }
        else
        {
            renderer = new RawSizeMapper(reader.GetFrameSize(), reader.GetRawWidth(), reader.GetRawHeight());
        }
    }

    /// <summary>
    /// Placeable WMF files take their origin from the bounds' location; others use (0, 0).
    /// </summary>
    private PointF GetOrigin()
    {
        if (reader.IsWmfPlaceable())
        {
            return reader.GetBounds().Location;
        }
        else
        {
            return default(PointF);
        }
    }

    private void OnBackgroundChanged()
    {
        // Only a hatched brush is changed: its foreground becomes the background color in opaque
        // mode, otherwise a predefined color. The cache is cleared in every case.
        if (brushObject != null &&
            brushObject.GetBrushStyle() == GdiBrushStyle.Hatched)
        {
            brushObject.SetForegroundColor(BackgroundMode == GdiBackgroundMode.Opaque ?
                backgroundColor :
                ArgbColor.PredefinedColor142);
        }
        currentBrush = null;
    }

    private TransformMatrix GetBrushTransform()
    {
        // Cloned so the scaling below leaves the renderer's own transform untouched; the scale
        // factors are the image's width and height in inches.
        var transform = Renderer.GetFullTransform().Clone();
        transform.Scale(reader.GetWidthInches(), reader.GetHeightInches());
        return transform;
    }

    internal void IntersectClip(System.Drawing.RectangleF rectangle)
    {
        // The rectangle is in logical units and is mapped to device space before being
        // intersected.
        var region = new Region(rectangle);
        region.Transform(MatrixConverter.ToMatrix(Renderer.GetFullTransform()));
        currentRegion.CombineClip(
            region,
            GdiRegionMode.And
            );
    }

    /// <summary>
    /// Same mapping as IntersectClip, but the rectangle is subtracted from the clip.
    /// </summary>
    internal void ExcludeClip(System.Drawing.RectangleF rectangle)
    {
        var region = new Region(rectangle);
        region.Transform(MatrixConverter.ToMatrix(Renderer.GetFullTransform()));
        currentRegion.CombineClip(
            region,
            GdiRegionMode.Diff
            );
    }

    /// <summary>
    /// The path is rebuilt through a PathBuilder3 visitor; only the path's own Owner matrix is
    /// applied, not the renderer transform.
    /// </summary>
    internal void ApplyClipPath(PsPath mfRegion, GdiRegionMode regionMode)
    {
        var pathVisitor = new PathBuilder3();
        mfRegion.Accept(pathVisitor);
        var region = new Region(pathVisitor.Path);
        if (mfRegion.Owner != null)
        {
            region.Transform(MatrixConverter.ToMatrix(mfRegion.Owner));
        }
        currentRegion.CombineClip(
            region,
            regionMode
            );
    }

    /// <summary>
    /// The region is combined exactly as given, with no transform applied.
    /// </summary>
    internal void ApplyClipRegion(Region region, GdiRegionMode operation)
    {
        currentRegion.CombineClip(
            region,
            operation
            );
    }

    /// <summary>
    /// Delegates to CommitClip on the clip region.
    /// </summary>
    internal void ResetClip()
    {
        currentRegion.CommitClip();
    }

    /// <summary>
    /// The offset is mapped as a point, so the transform's translation is included: a transform
    /// that only shifts by (10, 0) turns an offset of (5, 5) into (15, 5).
    /// </summary>
    internal void SetClipOffset(SizeF Size)
    {
        var logicalPoint = Renderer.GetFullTransform().TransformPoint(
            new PointF(Size.Width, Size.Height)
        );
        currentRegion.Translate(logicalPoint);
    }

    /// <summary>
    /// Delegates to ClearClip on the clip region.
    /// </summary>
    internal void ClearClipRegion()
    {
        currentRegion.ClearClip();
    }
}
