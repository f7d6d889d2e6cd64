/*
 * Turns colors into pure black or white while keeping alpha: a fill whose red channel reaches a
 * level derived from Frame becomes white, and any other fill becomes black. Format rendering
 * exports through an EffectOrderRenderer before setting the overlay threshold. Shape rendering
 * runs the ordered effects before the base class's effects.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class BiLevelEffectRenderer : EffectRenderer, IEffectSink
{
    #region 字段

    private ScaledValue frame = new ScaledValue();

    #endregion

    #region 构造方法

    public BiLevelEffectRenderer(IThemeResolver pShape)
        : base(pShape)
    {

    }

    #endregion

    #region 属性

    public ScaledValue Frame
    {
        get
        {
            return frame;
        }
        set
        {
            frame = value;
        }
    }

    #endregion

    public override void RenderWithFormat(PngImage pCanvas, LanvoDex.General.Paper.Base.FileFormat pFormat, ColorModifier pImage)
    {
        IEffectSink effect = new EffectOrderRenderer(this.hostContext);
        effect.Export(pCanvas, pFormat, pImage);
        // The threshold sits 0.01 below Frame.Value, so a Frame of 0.5 gives 0.49.
        pCanvas.Overlay.SetThreshold((float)this.Frame.Value - 0.01f);
    }

    public override void RenderShape(PathGeometry2 pCanvas, ColorModifier pImage)
    {
        IEffectSink effect = new EffectOrderRenderer(this.hostContext);
        effect.ApplyEffects(pCanvas, pImage);
        base.ApplyEffects(pCanvas, pImage);
    }

    #region IEffectSink 成员
    DmlEffectOrder IEffectSink.Order
    {
        get
        {
            return DmlEffectOrder.BiLevelEffect;
        }
    }

    #endregion

    protected override SolidPaintBrush ComputeFill(SolidPaintBrush pColor, ColorModifier pImage)
    {
        // Only red is compared. With Frame at 0.4 the level is 102, so red 102 maps to white and
        // red 101 maps to black.
        int level = MathUtil.TruncateToInt(255 * this.Frame.Value);
        if (pColor.Pattern.Red >= level)
        {
            return new SolidPaintBrush(new ArgbColor(pColor.Pattern.Alpha, 255, 255, 255));
        }
        else
        {
            return new SolidPaintBrush(new ArgbColor(pColor.Pattern.Alpha, 0, 0, 0));
        }
    }
}
