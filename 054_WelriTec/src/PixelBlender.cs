/// <summary>
/// Resolves a source color against a base color: sources of kind 239 with index 240 become a
/// darkened or lightened copy of the base, chosen by the adjust mode, and all other sources pass
/// through unchanged.
/// </summary>
internal class PixelBlender
{
    internal static ArgbColor BlendPixels(ArgbColor source, ArgbColor baseColor)
    {
        if (source.GetColorKind() != 239)
        {
            return source;
        }
        int index = source.GetIndex();
        if (index != 240)
        {
            return source;
        }
        int mode = source.GetAdjustMode();
        switch (mode)
        {
            case 1:
            {
                double shadeFactor = source.GetAdjustValue();
                // Maps the adjust value so 255 gives 0 (base lightness unchanged) and 0 gives 1
                // (lightness drops to 0).
                shadeFactor = (255d - shadeFactor) / 255d;
                ArtVector vector = new ArtVector(baseColor);
                vector.SetLightness((float)AngleHelper.Round(AngleHelper.Clamp(vector.GetLightness() - vector.GetLightness() * shadeFactor, 0d, 255d)));
                return vector.ToArgbColor();
            }
            case 2:
            {
                double tintFactor = source.GetAdjustValue();
                tintFactor = (255d - tintFactor) / 255d;
                ColorValue colorValue = new ColorValue(baseColor.ToArgb());
                // Moves luminance toward 1 by the factor, so adjust value 0 gives full luminance.
                colorValue.Luminance(colorValue.Luminance() + (1d - colorValue.Luminance()) * tintFactor);
                return colorValue.ToArgbColor();
            }
            default:
                // Any other mode returns the base unchanged.
                return baseColor;
        }
    }
}
