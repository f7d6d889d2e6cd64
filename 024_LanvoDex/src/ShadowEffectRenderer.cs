/*
 * Produces an inner-shadow effect for the shapes in an AxisLabel. Render gathers the input's
 * brushes, shifts the area by an offset matrix, and may enlarge it by Distance. For each brush it
 * builds a shifted clip, then makes the shadow either through EffectHelper in Simplified mode or
 * by filling and blurring. Each clipped shadow is added to one result. The shadow colour is drawn
 * fully opaque, and its original alpha is applied once to the whole result at the end.
 */
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

internal class ShadowEffectRenderer : EffectRendererBase
{
    internal ShadowEffectRenderer(DocumentContext context)
        : this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    internal ShadowEffectRenderer(DocumentContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
        : base(context, units)
    {
        // Color starts at a zero measure, while Distance and BlurRadius start at 0 until they are
        // assigned.
        Color = new Measure(0.0);
    }

    public override AxisLabel Render(AxisLabel input)
    {
        ShapeContext shapeContext = new ShapeContext(this, hin.ᜂ());
        BrushCollector collector = new BrushCollector(shapeContext);
        ArrayList brushes = collector.ᜅ(input);
        TransformMatrix offset = new TransformMatrix();
        // This one matrix shifts the area here and, through TransformBrush, positions each brush's
        // clip.
        offset.ᜀ((float)shapeContext.ᜁ(0), (float)shapeContext.ᜀ(0));
        RectangleF area = ᜑ().ᜁ((IElement)input);
        RectangleF shiftedArea = offset.ᜀ(area);
        // The union covers both the original and the shifted positions. An area of (0,0,10,10)
        // shifted by (3,4) becomes (0,0,13,14).
        area = RectangleF.Union(area, shiftedArea);
        if (hin.ᜃ().ᜀ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Fine)
        {
            float distance = (float)Distance;
            // In Fine mode the area grows by Distance on every side. With a distance of 2,
            // (0,0,13,14) becomes (-2,-2,17,18).
            area = new RectangleF(area.X - distance, area.Y - distance, area.Width + 2f * distance, area.Height + 2f * distance);
        }

        ColorValue shadowColor = Options.ᜀ(hin.ᜂ(), (ColorModifier)null);
        // The alpha is kept before the colour is rebuilt with 255, so overlapping shadows are not
        // made transparent one by one.
        int alpha = shadowColor.ᜁ();
        shadowColor = new ColorValue(255, shadowColor);
        AxisLabel result = new AxisLabel();
        foreach (Brush brush in brushes)
        {
            // The clip is built from the brush before the next lines change its contents and fill
            // mode.
            Brush clip = TransformBrush(brush, offset);
            PathItem areaPath = PathItem.ᜀ(area);
            brush.ᜁ((IElement)areaPath);
            brush.ᜀ(FillMode.Alternate);
            AxisLabel shadow;
            if (hin.ᜃ().ᜀ() == LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlEffectsRenderingModeCore.Simplified)
            {
                shadow = EffectHelper.ᜀ(brush, Distance, shadowColor, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu, true);
            }
            else
            {
                brush.ᜀ((BrushPattern)new FillBrush(shadowColor));
                AxisLabel source = new AxisLabel();
                source.ᜁ((IElement)brush);
                BlurRenderer blur = new BlurRenderer(hin);
                // The blur amount comes from Distance converted through UnitConverter, not from
                // BlurRadius.
                blur.ᜀ((double)UnitConverter.ᜈ((int)Distance));
                blur.ᜀ(new ColorValue(1, shadowColor));
                shadow = blur.ᜀ(source);
            }

            AxisLabel clipped = new AxisLabel();
            clipped.ᜀ(clip);
            clipped.ᜁ((IElement)shadow);
            result.ᜁ((IElement)clipped);
        }

        // A fully opaque colour needs no extra transparency pass, so the result is returned
        // unchanged.
        if (alpha == 255)
        {
            return result;
        }

        return EffectHelper.ᜀ(result, alpha, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu);
    }

    private Brush TransformBrush(Brush source, TransformMatrix matrix)
    {
        // The derived matrix from rtj is applied, not the matrix that was passed in. The returned
        // brush gets one path item for each item of the source.
        TransformMatrix transform = matrix.rtj();
        Brush result = new Brush();
        for (int index = 0; index < source.ᜋ(); index++)
        {
            PathItem item = (PathItem)((ItemContainer)source).ᜀ(index).ᜆ();
            item.ᜀ(transform);
            result.ᜁ((IElement)item);
        }

        return result;
    }

    public override bool SupportsEffect
    {
        get { return true; }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType
    {
        get { return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.InnerShadow; }
    }

    /// <summary>
    /// Render reads the shadow colour from these options.
    /// </summary>
    internal ShadowOptions Options { get; set; }

    internal double Distance { get; set; }

    internal Measure Color { get; set; }

    internal double BlurRadius { get; set; }
}
