// DmlShapeEffectType: the kind of a DrawingML shape effect (the effect list entries a shape keys its effects by). Held by no folder; written from its callers (the DrawingML outline/fill/effect readers
// and renderers of all slices name these members only symbolically), in the namespace they import; member
// order as the DrawingML effect list (a:effectLst) orders its elements.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects
{
    internal enum DmlShapeEffectType
    {
        Blur,
        FillOverlay,
        Glow,
        InnerShadow,
        OuterShadow,
        PresetShadow,
        Reflection,
        SoftEdges
    }
}
