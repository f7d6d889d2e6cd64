/*
 * Applies a luminance adjustment built from two scale values, either to the editor's render state
 * or to a single color.
 */
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class LuminanceEffectRenderer : EffectBase, ActionResult
{
    private FixedDecimal scaleX = new FixedDecimal();

    private FixedDecimal scaleY = new FixedDecimal();

    public LuminanceEffectRenderer(IThemeResolver themeResolver)
        : base(themeResolver)
    {
    }

    public FixedDecimal ScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(FixedDecimal value)
    {
        this.scaleX = value;
    }

    public FixedDecimal ScaleY()
    {
        return this.scaleY;
    }

    public void SetScaleY(FixedDecimal value)
    {
        this.scaleY = value;
    }

    public override void Render(ImageEditor editor, FileFormat format, ChartAxis2 effects)
    {
        // Render and Transform each build a fresh matrix from the current scales, so setter
        // changes take effect on the next call.
        editor.RenderState.aqpe(CreateMatrix());
    }

    protected override ChildInfo Transform(ChildInfo info, ChartAxis2 effects)
    {
        return new ChildInfo(ColorMatrix2.TransformColor(info.abaz(), CreateMatrix()));
    }

    private ColorMatrix2 CreateMatrix()
    {
        // Each scale is mapped by (v + 1) / 2, so -1 gives 0, 0 gives 0.5 and 1 gives 1; the Y
        // factor is passed to the factory before the X factor.
        float yFactor = ((float)ScaleY().Value() + 1.0f) / 2.0f;
        float xFactor = ((float)ScaleX().Value() + 1.0f) / 2.0f;
        return AdjustmentFactory.rws(yFactor, xFactor);
    }

    DmlEffectOrder ActionResult.__n6b86b273ff34fce19d6b804e()
    {
        return DmlEffectOrder.LuminanceEffect;
    }
}
