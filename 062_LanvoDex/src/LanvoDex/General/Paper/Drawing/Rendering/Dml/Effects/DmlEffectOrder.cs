// DmlEffectOrder: the order in which a picture's DrawingML image effects are applied (062 EffectSorter sorts by it and skips 0), written from its callers in the namespace they name; member order as the blip effect elements are listed in the DrawingML schema (biLevel, blur, clrChange, duotone, grayscl, lum), UnsupportedEffect first (0).
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects
{
    internal enum DmlEffectOrder
    {
        UnsupportedEffect,
        BiLevelEffect,
        Blur,
        ColorChangeEffect,
        Duotone,
        GrayScaleEffect,
        LuminanceEffect
    }
}
