/// <summary>
/// Applies a duotone effect made from FirstColor and SecondColor. Both rendering paths first run an
/// EffectHandler built on the same Resolver. ExportDocument then applies the duotone matrix to the
/// canvas effect, while ApplyEffects hands the canvas on to base.Render. TransformResult multiplies
/// an incoming color matrix by the same duotone matrix. CreateColorMatrix reads both colors each
/// time it runs, so they must be set before rendering.
/// </summary>
internal class StyleEffectRenderer : ContextBase, IEffectProvider
{
    #region Fields

    private ChartElementBase2 firstColor;
    private ChartElementBase2 secondColor;

    #endregion

    public StyleEffectRenderer(IThemeResolver paper) : base(paper)
    {
    }

    public ChartElementBase2 FirstColor
    {
        get { return firstColor; }
        set { firstColor = value; }
    }

    public ChartElementBase2 SecondColor
    {
        get { return secondColor; }
        set { secondColor = value; }
    }

    #region Overrides

    public override void ExportDocument(ImageProcessor canvas, LanvoDex.General.Paper.Base.FileFormat fileFormat, IColorFilter frame)
    {
        IEffectProvider me = new EffectHandler(Resolver);
        me.Render(canvas, fileFormat, frame);
        // The duotone matrix is applied after the handler has rendered, so it acts on that output.
        canvas.Effect.ApplyColorMatrix(CreateColorMatrix(frame));
    }

    public override void ApplyEffects(AxisShapeGroup canvas, IColorFilter frame)
    {
        IEffectProvider me = new EffectHandler(Resolver);
        me.Render(canvas, frame);
        base.Render(canvas, frame);
    }

    LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder IEffectProvider.EffectOrder
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects.DmlEffectOrder.Duotone;
        }
    }

    protected override ColorSpaceInfo TransformResult(ColorSpaceInfo objectRenderer, IColorFilter frame)
    {
        // The incoming matrix is the first operand and the duotone matrix the second.
        return new ColorSpaceInfo(ColorMatricydaRel.Multiply(objectRenderer.GetMatrix(), CreateColorMatrix(frame)));
    }
    #endregion

    #region Implementation
    private ColorMatricydaRel CreateColorMatrix(IColorFilter frame)
    {
        return ColorMatrixFactory.CreateDuotone(frame, Resolver, FirstColor, SecondColor);
    }
    #endregion
}
