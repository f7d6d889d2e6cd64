/*
 * Builds a reflection of a shape's drawing as a separate layer. ApplyEffects acts only for
 * bottom-type alignments: it deep-copies the input and hands it to ApplyReflection, which converts
 * the copy to points and calls CreateFadedCopy. CreateFadedCopy rasterizes a strip of the shape
 * through RenderFaded with an alpha gradient. ApplyReflection then flips the resulting image about
 * the shape's center and moves it below the shape, and a blur may follow in fine rendering mode.
 * The remaining members hold the effect's settings, with starting values set by the constructor.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Uof;
using LanvoDex.General.Paper.Drawing.Drawing2d;
using LanvoDex.General.Paper.Drawing.Rendering.Shapes;
using LanvoDex.General.Paper.Shapes;
using LanvoDex.Packages;
using LanvoDex.General.Paper.Drawing.Rendering.Rendering2d;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal partial class ReflectionShapeEffect : ShapeEffectBase, IShapeEffect
{

    /// <summary>
    /// Defaults the unit to EMU for callers that don't supply one.
    /// </summary>
    internal ReflectionShapeEffect(IBrushProvider A_0)
        : this(A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    #region Constructors

    /// <summary>
    /// Starting values: both scales, the start alpha and the end position at 100000, the end alpha
    /// and start position at 0, zero skew and direction angles, rotation with the shape on, and
    /// fade direction 5400000.
    /// </summary>
    internal ReflectionShapeEffect(IBrushProvider A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1) : base(A_0, A_1)
    {
        this.direction = new AngleValue();
        this.alignment = LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom;
        this.skewX = new AngleValue();
        this.skewY = new AngleValue();
        this.scaleX = new ColorBrush2(100000d);
        this.scaleY = new ColorBrush2(100000d);
        this.rotateWithShape = true;
        this.endAlpha = new ColorBrush2(0d);
        this.startAlpha = new ColorBrush2(100000d);
        this.endPosition = new ColorBrush2(100000d);
        this.startPosition = new ColorBrush2(0d);
        this.fadeDirection = new AngleValue((double) 5400000);
    }
    #endregion

    #region Public methods

    /// <summary>
    /// Returns the input untouched for any alignment other than Bottom, BottomLeft or BottomRight;
    /// otherwise it returns only the reflection layer, not the shape combined with it.
    /// </summary>
    public override PdfAnnotation ApplyEffects(PdfAnnotation A_0)
    {
        PdfAnnotation transperantLayer = default(PdfAnnotation);
        EffectRenderer effContainer;
        if (this.Alignment() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.Bottom || this.Alignment() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomLeft || this.Alignment() == LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment.BottomRight)
        {
            // The deep copy keeps the caller's annotation intact, because ApplyReflection and
            // RenderFaded rewrite the root transform of the annotation they are given.
            transperantLayer = this.ApplyReflection((PdfAnnotation) A_0.DeepCopy(), LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
            // Blur runs only when the pattern's rendering mode is Fine and the radius is nonzero;
            // the radius is truncated to an int before MathUtil.ConvertUnits converts it.
            if (this.brushProvider.Pattern().RenderingMode() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine && !AngleMath.IsZero(this.BlurRadius()))
            {
                effContainer = new EffectRenderer(this.brushProvider);
                effContainer.Radius((double) MathUtil.ConvertUnits((int) (this.BlurRadius())));
                transperantLayer = effContainer.Render(transperantLayer);
            }
            return transperantLayer;
        }
        return A_0;
    }

    /// <summary>
    /// Mutates A_0: it gets a root matrix if it lacks one and is then scaled into points before the
    /// faded copy is made from it.
    /// </summary>
    public PdfAnnotation ApplyReflection(PdfAnnotation A_0, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits A_1)
    {
        Transformer shapeBoundingRc = new Transformer();
        // Bounds are taken before the scaling below, so the center and height used later are in
        // the input's own units.
        RectangleF shapeBoundingRect = shapeBoundingRc.GetBounds((PdfElement2) A_0);

        // Ratio of the two enum values' integer codes, computed in double; if A_1 equals Pt the
        // factor is 1 and no scaling happens.
        float unitsToPtScale = (float) ((double) (int) LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Pt / (int) A_1);
        if (null == A_0.Root())
        {
            A_0.SetDictionary(new AffineMatrix3());
        }
        A_0.Root().Scale(unitsToPtScale, unitsToPtScale, MatrixOrder.Append);

        PdfAnnotation graphicsTransperancyContainer = CreateFadedCopy(A_0);
        // A new matrix replaces the faded copy's root, and scaling by 1/unitsToPtScale undoes the
        // earlier conversion so the image lands back in the caller's units.
        graphicsTransperancyContainer.SetDictionary(new AffineMatrix3());
        graphicsTransperancyContainer.Root().Scale((1f / unitsToPtScale), (1f / unitsToPtScale));

        PointF shapeBoundingCenter = new PointF(shapeBoundingRect.Left + shapeBoundingRect.Width / 2, shapeBoundingRect.Top + shapeBoundingRect.Height / 2);

        // With Append order these three steps flip the layer vertically about the bounds' center:
        // they move the center to the origin, mirror y, then move it back.
        graphicsTransperancyContainer.Root().Translate(-shapeBoundingCenter.X, -shapeBoundingCenter.Y, MatrixOrder.Append);
        graphicsTransperancyContainer.Root().Scale(1f, -1f, MatrixOrder.Append);
        graphicsTransperancyContainer.Root().Translate(shapeBoundingCenter.X, shapeBoundingCenter.Y, MatrixOrder.Append);
  
        // Downward shift is the kept share of the height plus the distance: height 100,
        // end-position fraction 0.5 and distance 10 give 60.
        float offsetVertical = shapeBoundingRect.Height * (float) this.EndPosition().ToFraction()
                                + (float) this.Distance();

        graphicsTransperancyContainer.Root().Translate(0f, offsetVertical, MatrixOrder.Append);

        return graphicsTransperancyContainer;

    }

    /// <summary>
    /// Keeps the lower strip of the shape's bounds, whose height is the full height times the
    /// end-position fraction, renders it faded, and wraps the image in a new annotation placed at
    /// the original top-left corner. For example, bounds 200 tall with fraction 0.25 give offsetY
    /// 150 and a 50-unit strip starting 150 below the top.
    /// </summary>
    private PdfAnnotation CreateFadedCopy(PdfAnnotation A_0)
    {

        RectangleF originalBoundingRect = base.GetTransformer().GetBounds(A_0);

        float offsetY = originalBoundingRect.Height * (float) (1 - this.EndPosition().ToFraction());
        RectangleF cloneBoundingRect = new RectangleF(originalBoundingRect.X, originalBoundingRect.Y + offsetY, originalBoundingRect.Width,
                                                  originalBoundingRect.Height - offsetY);
        Byte[] clonePdfBinary = this.RenderFaded(cloneBoundingRect, A_0, ImageFadeDirection.Vertical);

        // The image bytes are loaded only to read their size in points, which becomes the
        // ImageElement's size.
        BoxDimensions clonedPdf = PaperFormatLoader.LoadImageBytes(clonePdfBinary);
        SizeF pictSize = new SizeF((float) clonedPdf.HorizontalPoints(), (float) clonedPdf.VerticalPoints());

        PdfAnnotation clonedPdfLayout = new PdfAnnotation();
        clonedPdfLayout.AddChild(new ImageElement(new PointF(originalBoundingRect.X, originalBoundingRect.Y), pictSize, clonePdfBinary));
        return clonedPdfLayout;
    }

    /// <summary>
    /// Canvas size is the strip's size rounded through MathUtil.ToInt, and translating the
    /// annotation by the strip's origin puts the strip's corner at the canvas's top-left.
    /// </summary>
    private Byte[] RenderFaded(RectangleF  A_0, PdfAnnotation A_1, ImageFadeDirection A_2)
    {
        int pageWidth = MathUtil.ToInt(A_0.Width);
        int pageHeight = MathUtil.ToInt(A_0.Height);
        if (null == A_1.Root())
        {
            A_1.SetDictionary(new AffineMatrix3());
        }
        A_1.Root().Translate(-A_0.X, -A_0.Y, MatrixOrder.Append);
        using (RasterCanvas curCanvas = new RasterCanvas(pageWidth, pageHeight))
        {
            // The device is disposed at the end of this block, before AlphaFader works on the
            // canvas.
            using (CanvasDevice necRenderer = new CanvasDevice(curCanvas))
            {
                ElementRenderer renderer = new ElementRenderer();
                renderer.Render(A_1, necRenderer.Context());
            }
            AlphaFader alphaFader = new AlphaFader(curCanvas);
            // Alpha fractions map to 0–255 by truncation: start 1.0 and end 0 give a fade from 255
            // down to 0 along the given direction.
            alphaFader.ApplyFade((int) (this.StartAlpha().ToFraction() * 255), (int) (this.EndAlpha().ToFraction() * 255), A_2);
            return alphaFader.ToArray();
        }
    }

    #endregion

    #region Public properties

    /// <summary>
    /// Reports the effect as enabled in every case; no setting turns it off.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsEnabled2()
    {
        return true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType3()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.Reflection;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal DmlRectangleAlignment Alignment()
    {
        return this.alignment;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAlignment(LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills.DmlRectangleAlignment A_0)
    {
        this.alignment = A_0;
    }

    /// <summary>
    /// Read by ApplyEffects, where a value that AngleMath.IsZero treats as zero skips the blur.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal double BlurRadius()
    {
        return this.blurRadius;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBlurRadius(double A_0)
    {
        this.blurRadius = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AngleValue Direction()
    {
        return this.direction;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDirection(AngleValue A_0)
    {
        this.direction = A_0;
    }

    /// <summary>
    /// Added to the downward offset in ApplyReflection after the unit conversion has been undone,
    /// so it is taken in the caller's units.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal Double Distance()
    {
        return (distance);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetDistance(double A_0)
    {
        this.distance = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AngleValue SkewX()
    {
        return this.skewX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSkewX(AngleValue A_0)
    {
        this.skewX = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AngleValue SkewY()
    {
        return (skewY);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetSkewY(AngleValue A_0)
    {
        this.skewY = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 ScaleX()
    {
        return this.scaleX;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScaleX(ColorBrush2 A_0)
    {
        this.scaleX = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 ScaleY()
    {
        return this.scaleY;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetScaleY(ColorBrush2 A_0)
    {
        this.scaleY = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool RotateWithShape()
    {
        return (rotateWithShape);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetRotateWithShape(bool A_0)
    {
        this.rotateWithShape = A_0;
    }

    /// <summary>
    /// Its fraction times 255 gives the alpha at the far end of the fade in RenderFaded.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 EndAlpha()
    {
        return this.endAlpha;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEndAlpha(ColorBrush2 A_0)
    {
        this.endAlpha = A_0;
    }

    /// <summary>
    /// Its fraction times 255 gives the alpha where the fade starts in RenderFaded.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 StartAlpha()
    {
        return this.startAlpha;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStartAlpha(ColorBrush2 A_0)
    {
        this.startAlpha = A_0;
    }

    /// <summary>
    /// Its fraction sets both the height of the strip kept in CreateFadedCopy and the reflection's
    /// downward shift in ApplyReflection.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 EndPosition()
    {
        return this.endPosition;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetEndPosition(ColorBrush2 A_0)
    {
        this.endPosition = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal ColorBrush2 StartPosition()
    {
        return (startPosition);
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetStartPosition(ColorBrush2 A_0)
    {
        this.startPosition = A_0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal AngleValue FadeDirection()
    {
        return this.fadeDirection;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetFadeDirection(AngleValue A_0)
    {
        this.fadeDirection = A_0;
    }
    #endregion
}
