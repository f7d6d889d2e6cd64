
/// <summary>
/// Supplies an effects rendering mode and a sink for warnings.
/// </summary>
internal interface IEffectSource
{
    DmlEffectsRenderingModeCore RenderingMode();

    WarningSink Warnings();
}
