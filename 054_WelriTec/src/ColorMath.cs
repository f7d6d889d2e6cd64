/// <summary>
/// Derives a color from a base color, but only when the input color has one specific kind and
/// index. Depending on its transform type, it lowers the base color's lightness or raises its
/// luminance; any other input color is returned unchanged.
/// </summary>
internal class ColorMath {
    internal static ArgbColor BlendColor(ArgbColor color, ArgbColor baseColor) {
        if (color.Kind() == 239) {
            int index = color.Index();
            if (index == 240) {
                ArgbColor source = baseColor;
                switch (color.TransformType()) {
                    case 1: {
                        double amount = color.TransformValue();
                        // A transform value of 255 gives amount 0, and 0 gives amount 1; for 191,
                        // amount is 64/255 ≈ 0.251, so lightness 200 loses about 50.2 to 149.8
                        // before clamping to 0–255 and rounding.
                        amount = (255.0 - amount) / 255.0;
                        ColorValue value = new ColorValue(source);
                        value.Lightness((float)AngleMath2.Round(AngleMath2.Clamp(value.Lightness() - value.Lightness() * amount, 0.0, 255.0)));
                        color = value.ToArgbColor();
                        break;
                    }
                    case 2: {
                        double amount = color.TransformValue();
                        amount = (255.0 - amount) / 255.0;
                        ColorCoordinates coordinates = new ColorCoordinates(source.ToColor());
                        // Moves luminance toward 1 by that fraction, so 0.4 with amount 0.5
                        // becomes 0.7.
                        coordinates.Luminance(coordinates.Luminance() + (1.0 - coordinates.Luminance()) * amount);
                        color = coordinates.ToArgbColor();
                        break;
                    }
                    default:
                        color = source;
                        break;
                }
            }
        }

        return color;
    }
}
