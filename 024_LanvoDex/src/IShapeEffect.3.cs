/// <summary>
/// Reports whether a shape effect is enabled, and which DmlShapeEffectType it is.
/// </summary>
internal interface IShapeEffect
{
    [System.Runtime.CompilerServices.SpecialName]
    bool IsEnabled();
    [System.Runtime.CompilerServices.SpecialName]
    LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType();
}
