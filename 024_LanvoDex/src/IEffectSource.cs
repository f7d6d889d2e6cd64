using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;

internal interface IEffectSource
{
    DmlEffectsRenderingModeCore RenderingMode();

    WarningSink Warnings();
}
