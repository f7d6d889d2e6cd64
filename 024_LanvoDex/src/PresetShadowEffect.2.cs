/*
 * PresetShadowEffect turns one preset shadow choice into one or two OuterShadowEffect instances
 * and merges what they build. CreateShadows sets up a base shadow from the color, distance and
 * blur properties, then adjusts it for the chosen preset. Some presets push a second shadow whose
 * color comes from CreateLightColor. BuildEffects builds every shadow on the stack against the
 * same incoming state and collects the results into one new GraphicsState.
 */
using System;
using System.Collections;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;
#pragma warning disable 1591

internal partial class PresetShadowEffect : ShapeEffect
{
    /// <summary>
    /// With no units given, this constructor uses EMU.
    /// </summary>
    internal PresetShadowEffect(IRenderContext context): this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }
    internal PresetShadowEffect(IRenderContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units): base(context, units)
    {
    }
    public override GraphicsState BuildEffects(GraphicsState state)
    {
        Stack a = CreateShadows();
        GraphicsState b = new GraphicsState();
        // The stack is popped, so the second shadow of a two-shadow preset is built and added
        // before the base shadow.
        while (a.Count > 0)
        {
            OuterShadowEffect c = (OuterShadowEffect)a.Pop();
            b.Add(((ShapeEffect)c).BuildEffects(state));
        }
        return b;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsPreset()
    {
        return true;
    }
    private Stack CreateShadows()
    {
        // The base shadow is always created and pushed first, so every preset yields at least one
        // shadow.
        OuterShadowEffect a = new OuterShadowEffect(this.Context, this.Units);
        a.Color(this.ShadowColor());
        a.OffsetX(this.ShadowDistance());
        a.Angle(this.ShadowBlur());
        Stack b = new Stack();
        b.Push(a);
        // Presets not matched by any case keep the base shadow exactly as configured above.
        switch (this.Preset())
        {
        // The large variant scales the shadow up to 125% with bottom-right alignment. The small
        // variant scales it down to 75% with top-left alignment.
        case DmlPresetShadow.TopLeftLargeDropShadow:
            a.Alignment(DmlRectangleAlignment.BottomRight);
            a.ScaleX(ActionNode.FromValue(1.25));
            a.ScaleY(ActionNode.FromValue(1.25));
            break;
        case DmlPresetShadow.TopLeftSmallDropShadow:
            a.Alignment(DmlRectangleAlignment.TopLeft);
            a.ScaleX(ActionNode.FromValue(0.75));
            a.ScaleY(ActionNode.FromValue(0.75));
            break;
        case DmlPresetShadow.TopLeftDoubleDropShadow:
            // The second shadow uses a lighter color, the same distance and twice the ShadowBlur
            // value. For example, 4.0 becomes 8.0.
            OuterShadowEffect c = new OuterShadowEffect(this.Context, this.Units);
            b.Push(c);
            c.Color(this.CreateLightColor());
            c.OffsetX(this.ShadowDistance());
            c.Angle(2.0 * this.ShadowBlur());
            break;
        case DmlPresetShadow.OuterBoxShadow3D:
        case DmlPresetShadow.InnerBoxShadow3D:
            OuterShadowEffect d = new OuterShadowEffect(this.Context, this.Units);
            b.Push(d);
            d.Color(this.CreateLightColor());
            // The second shadow's OffsetX is the distance value plus 180.0. For example, a
            // distance of 10 gives 190.
            d.OffsetX(ActionChain.FromValue(this.ShadowDistance().Value() + 180.0));
            d.Angle(this.ShadowBlur());
            break;
        // The long and regular perspective presets share identical settings. Back presets squash
        // the shadow to half height. Front presets use -0.5, which also mirrors it vertically.
        // Left and right differ only in the sign of the 40.89 vertical offset.
        case DmlPresetShadow.BackLeftLongPerspectiveShadow:
        case DmlPresetShadow.BackLeftPerspectiveShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            a.OffsetY(ActionChain.FromValue(40.89));
            a.ScaleY(ActionNode.FromValue(0.5));
            break;
        case DmlPresetShadow.BackRightLongPerspectiveShadow:
        case DmlPresetShadow.BackRightPerspectiveShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            a.OffsetY(ActionChain.FromValue(-40.89));
            a.ScaleY(ActionNode.FromValue(0.5));
            break;
        case DmlPresetShadow.FrontLeftLongPerspectiveShadow:
        case DmlPresetShadow.FrontLeftPerspectiveShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            a.OffsetY(ActionChain.FromValue(40.89));
            a.ScaleY(ActionNode.FromValue(-0.5));
            break;
        case DmlPresetShadow.FrontRightLongPerspectiveShadow:
        case DmlPresetShadow.FrontRightPerspectiveShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            a.OffsetY(ActionChain.FromValue(-40.89));
            a.ScaleY(ActionNode.FromValue(-0.5));
            break;
        case DmlPresetShadow.BackCenterPerspectiveShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            a.ScaleY(ActionNode.FromValue(0.5));
            break;
        case DmlPresetShadow.FrontBottomShadow:
            a.Alignment(DmlRectangleAlignment.Bottom);
            // A vertical scale of -1.0 mirrors the shadow at full size below the bottom edge.
            a.ScaleY(ActionNode.FromValue(-1.0));
            break;
        }
        return b;
    }
    private ClonedOperand CreateLightColor()
    {
        // The shadow color is resolved to concrete ARGB through the context's color scheme before
        // it is brightened.
        ArgbColor a = this.ShadowColor().ToArgb(this.Context.ColorScheme(), null);
        // Each channel is raised by 102 and capped at 255, then divided by 255 to give a 0 to 1
        // component. For example, R = 200 gives 255 and 1.0, and R = 50 gives 152 and about 0.596.
        int b = Math.Min(255, a.R() + 102);
        int c = Math.Min(255, a.G() + 102);
        int d = Math.Min(255, a.B() + 102);
        RgbColor e = new RgbColor();
        e.Red(new ColorComponent((double)b / 255));
        e.Green(new ColorComponent((double)c / 255));
        e.Blue(new ColorComponent((double)d / 255));
        // The original color's transforms are copied onto the lighter color, so they are still
        // applied after brightening.
        foreach (ColorTransform f in this.ShadowColor().Transforms())
        {
            e.Transforms().Add(f);
        }
        return e;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType()
    {
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.PresetShadow;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ClonedOperand ShadowColor()
    {
        return shadowColor;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowColor(ClonedOperand value)
    {
        shadowColor = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal ActionChain ShadowDistance()
    {
        return shadowDistance;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowDistance(ActionChain value)
    {
        shadowDistance = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal double ShadowBlur()
    {
        return shadowBlur;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void ShadowBlur(double value)
    {
        shadowBlur = value;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow Preset()
    {
        return preset;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal void Preset(LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlPresetShadow value)
    {
        preset = value;
    }
}
#pragma warning restore 1591
