/// <summary>
/// Shifts a color's RGB channels toward black for negative factors or toward white for positive
/// ones, keeping alpha unchanged.
/// </summary>
internal struct ColorBrightness {
    public static readonly float SmallFactor;

    public static readonly float MediumFactor;

    public static System.Drawing.Color AdjustBrightness(System.Drawing.Color color, float factor)
    {
        if (factor == 0f)
        {
            return color;
        }
        float num = color.R;
        float num2 = color.G;
        float num3 = color.B;
        if (factor < 0f)
        {
            // A factor of -0.3 becomes 0.7, so red 200 darkens to 140.
            factor = 1f + factor;
            num *= factor;
            num2 *= factor;
            num3 *= factor;
        }
        else
        {
            // Moves each channel part of the way to 255; red 100 with factor 0.5 gives 177.5,
            // which the int casts below truncate to 177.
            num = (255f - num) * factor + num;
            num2 = (255f - num2) * factor + num2;
            num3 = (255f - num3) * factor + num3;
        }
        return System.Drawing.Color.FromArgb(color.A, (int)num, (int)num2, (int)num3);
    }

    static ColorBrightness()
    {
        ColorBrightness.SmallFactor = 0.3f;
        ColorBrightness.MediumFactor = 0.5f;
    }
}
