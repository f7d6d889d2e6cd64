/// <summary>
/// Passes a color through unless its red is 239 and green is 240, in which case its blue selects
/// how the target color is transformed and its alpha sets the strength.
/// </summary>
internal class ColorBlender
{
    internal static ArgbColor BlendColor(ArgbColor source, ArgbColor target)
    {
        if (source.GetRed() == 239 && source.GetGreen() == 240)
        {
            ArgbColor baseColor = target;
            int mode = source.GetBlue();

            if (mode == 1)
            {
                // Convert alpha into opacity and scale the luminance by it.
                double opacity = source.GetAlpha();
                // Alpha 255 gives opacity 0 and leaves luminance unchanged, while alpha 0 gives
                // opacity 1 and drives luminance to zero.
                opacity = (255 - opacity) / 255;

                ColorAdjuster color = new ColorAdjuster(baseColor);
                color.SetLuminance((float)MathHelper.Round(MathHelper.Clamp(color.GetLuminance() - color.GetLuminance() * opacity, 0d, 255d)));

                source = color.ToArgbColor();
            }
            else if (mode == 2)
            {
                // Convert alpha into opacity and move the lightness towards white by it.
                double opacity = source.GetAlpha();
                opacity = (255 - opacity) / 255;

                ColorComponents components = new ColorComponents(baseColor.ToArgb());
                // With lightness 0.4 and opacity 0.5, lightness becomes 0.4 + 0.6 * 0.5 = 0.7.
                components.SetLightness(components.GetLightness() +
                    (1 - components.GetLightness()) * opacity);

                source = components.ToArgbColor();
            }
            else
            {
                // Any other blue value returns the target unchanged.
                source = baseColor;
            }
        }

        return source;
    }
}
