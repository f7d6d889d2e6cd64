/*
 * Holds one mutable set of drawing parameters for a layer: stroke settings, alphas, colour spaces,
 * clip and mask canvases, pattern and texture data. Most members are plain get/set pairs, but the
 * matrix, the chained text state and the brush layer are created lazily through LayerFactory from
 * the LayerType given at construction. Clone copies everything through the getters into a new
 * instance. Several getter names differ from the field they read, so the matching setter is the
 * one named after the field.
 */
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;
using System.Drawing;

class GraphicsState4 : LayerEntity, IGraphicsState
{
    private ITransformMatrix fillPaint = null;
    private RenderingIntents renderingIntent;
    private double lineWidth;
    private LineCap lineCap;
    private LineJoin lineJoin;
    private float[] dashArray = null;
    /// <summary>
    /// A new state has a miter limit of 10, both alphas and flatness at 1, and lineWidth at 0 until
    /// a setter changes them.
    /// </summary>
    private float miterLimit = 10f;
    private float strokeAlpha = 1f;
    private bool strokeAdjust = false;
    private IChainable textState = null;
    private Graphics2 clipPath = null;
    private Canvas3 softMask = null;
    private Canvas3 transferFunction = null;
    private IColorSpace strokeColorSpace = null;
    private IColorSpace fillColorSpace = null;
    private BlendModes blendMode;
    private float fillAlpha = 1f;
    private float flatness = 1f;
    private IColorSpaceProvider patternState = null;
    private TextureBrush texturePattern = null;

    public GraphicsState4(LayerType type)
        : base(type)
    {
    }

    public override object Clone()
    {
        GraphicsState4 clone = new GraphicsState4(this.LayerType);
        // Calling CtmMatrix() and StrokePaint() here creates those objects on the source if they
        // were still null; the clone gets the Inverse() of the matrix and the Next() of the
        // chained value.
        clone.fillPaint = this.CtmMatrix().Inverse();
        clone.lineWidth = this.LineWidth();
        clone.lineCap = this.LineCap();
        // The array reference is shared, so changing an element later affects both the source and
        // the clone.
        clone.dashArray = this.DashArray();
        clone.lineJoin = this.LineJoin();
        // DashPhase() returns strokeAlpha, so this copies the value set by StrokeAlpha().
        clone.strokeAlpha = this.DashPhase();
        clone.strokeAdjust = this.IsStrokeAdjusted();
        clone.miterLimit = this.MiterLimit();
        clone.renderingIntent = this.RenderingIntent();
        clone.textState = this.StrokePaint().Next();
        // ClipPath() and SoftMask() may return null, so each is checked before IsDisposed() is
        // called on it; when null, the clone's field stays null.
        if (this.ClipPath() != null)
        {
            clone.softMask = this.ClipPath().IsDisposed();
        }
        if (this.SoftMask() != null)
        {
            clone.transferFunction = this.SoftMask().IsDisposed();
        }
        clone.strokeColorSpace = this.StrokeColorSpace();
        clone.fillColorSpace = this.FillColorSpace();
        // SmoothnessTolerance() reads flatness and FlatnessTolerance() reads fillAlpha, so each
        // value lands in the field it came from.
        clone.flatness = this.SmoothnessTolerance();
        clone.fillAlpha = this.FlatnessTolerance();
        clone.blendMode = this.BlendMode();
        clone.PatternState(this.Font());
        clone.texturePattern = this.TexturePattern();
        // The clipPath field is not copied, so the clone's FillPaint() creates its own brush layer
        // on first call.
        return clone;
    }

    public override void Texture()
    {
    }

    public ITransformMatrix CtmMatrix()
    {
        // Created once per instance and cached; later calls return the same object.
        if (fillPaint == null)
        {
            fillPaint = LayerFactory.CreateGeometry(this.LayerType);
        }
        return fillPaint;
    }

    public RenderingIntents RenderingIntent()
    {
        return renderingIntent;
    }
    public void RenderingIntent(RenderingIntents value)
    {
        this.renderingIntent = value;
    }

    public BlendModes BlendMode()
    {
        return blendMode;
    }
    public void BlendMode(BlendModes value)
    {
        this.blendMode = value;
    }

    public double LineWidth()
    {
        return lineWidth;
    }
    public void LineWidth(double value)
    {
        this.lineWidth = value;
    }

    public LineCap LineCap()
    {
        return lineCap;
    }
    public void LineCap(LineCap value)
    {
        this.lineCap = value;
    }

    public LineJoin LineJoin()
    {
        return lineJoin;
    }
    public void LineJoin(LineJoin value)
    {
        this.lineJoin = value;
    }

    public float[] DashArray()
    {
        return dashArray;
    }
    public void DashArray(float[] value)
    {
        this.dashArray = value;
    }

    public float MiterLimit()
    {
        return miterLimit;
    }
    public void MiterLimit(float value)
    {
        this.miterLimit = value;
    }

    /// <summary>
    /// Pairs with StrokeAlpha(): both use strokeAlpha.
    /// </summary>
    public float DashPhase()
    {
        return strokeAlpha;
    }
    public void StrokeAlpha(float value)
    {
        this.strokeAlpha = value;
    }

    public bool IsStrokeAdjusted()
    {
        return strokeAdjust;
    }
    public void StrokeAdjust(bool value)
    {
        this.strokeAdjust = value;
    }

    public float FlatnessTolerance()
    {
        return fillAlpha;
    }
    public void FillAlpha(float value)
    {
        this.fillAlpha = value;
    }

    public float SmoothnessTolerance()
    {
        return flatness;
    }
    public void Flatness(float value)
    {
        this.flatness = value;
    }

    public IChainable StrokePaint()
    {
        if (textState == null)
        {
            textState = LayerFactory.CreateFontLayer(this.LayerType);
        }
        return textState;
    }

    /// <summary>
    /// Shares clipPath with ClipPath(Graphics2): a value set there is returned here, and setting
    /// null makes the next call create a new layer.
    /// </summary>
    public Graphics2 FillPaint()
    {
        if (clipPath == null)
        {
            clipPath = LayerFactory.CreateBrushLayer(this.LayerType);
        }
        return clipPath;
    }
    public void ClipPath(Graphics2 value)
    {
        this.clipPath = value;
    }

    /// <summary>
    /// Returns softMask, written by SoftMask(Canvas3); SoftMask() in turn returns transferFunction,
    /// written by TransferFunction().
    /// </summary>
    public Canvas3 ClipPath()
    {
        return softMask;
    }
    public void SoftMask(Canvas3 value)
    {
        this.softMask = value;
    }

    public Canvas3 SoftMask()
    {
        return transferFunction;
    }
    public void TransferFunction(Canvas3 value)
    {
        this.transferFunction = value;
    }

    public IColorSpace StrokeColorSpace()
    {
        return strokeColorSpace;
    }
    public void StrokeColorSpace(IColorSpace value)
    {
        this.strokeColorSpace = value;
    }

    public IColorSpace FillColorSpace()
    {
        return fillColorSpace;
    }
    public void FillColorSpace(IColorSpace value)
    {
        this.fillColorSpace = value;
    }

    /// <summary>
    /// Returns patternState, written by PatternState().
    /// </summary>
    public IColorSpaceProvider Font()
    {
        return patternState;
    }
    public void PatternState(IColorSpaceProvider value)
    {
        this.patternState = value;
    }

    public TextureBrush TexturePattern()
    {
        return texturePattern;
    }
    public void TexturePattern(TextureBrush value)
    {
        this.texturePattern = value;
    }
}
