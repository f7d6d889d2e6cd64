#if LANVODEX_024_HSVCOLOR_COPY
internal struct HsvColor {
    private readonly int alpha;
    private float brightness;
    private float hue;
    private float saturation;
    public HsvColor(float hue, float saturation, float value) {
        alpha = 255;
        this.hue = MathHelper2.aiza(hue, 0f, 255f);
        this.saturation = MathHelper2.aiza(saturation, 0f, 255f);
        brightness = MathHelper2.aiza(value, 0f, 255f);
    }
    /// <summary>
    /// Alpha is stored unchecked, unlike the other three components.
    /// </summary>
    public HsvColor(int alpha, float hue, float saturation, float value) {
        this.alpha = alpha;
        this.hue = MathHelper2.aiza(hue, 0f, 255f);
        this.saturation = MathHelper2.aiza(saturation, 0f, 255f);
        brightness = MathHelper2.aiza(value, 0f, 255f);
    }
    public HsvColor(ColorValue color) {
        alpha = color.aapk();
        hue = 0f;
        saturation = 0f;
        brightness = 0f;
        float red = color.aapl();
        float green = color.aapm();
        float blue = color.aapn();
        float max = System.Math.Max(red, System.Math.Max(green, blue));
        // A black or fully transparent-channel colour has no hue or saturation; leaving them at
        // zero also avoids dividing by a zero maximum below.
        if (max <= 0f) {
            return;
        }
        float min = System.Math.Min(red, System.Math.Min(green, blue));
        float delta = max - min;
        if (max > min) {
            if (green == max) {
                hue = (blue - red) / delta * 60f + 120f;
            } else if (blue == max) {
                hue = (red - green) / delta * 60f + 240f;
            } else if (blue > green) {
                // Red is the maximum here with blue above green, so the raw value is negative;
                // adding 360 keeps hue in 0–360.
                hue = (green - blue) / delta * 60f + 360f;
            } else {
                hue = (green - blue) / delta * 60f;
            }
            // Guards any remaining negative result so hue never leaves the 0–360 range before
            // rescaling.
            if (hue < 0f) {
                hue += 360f;
            }
        } else {
            hue = 0f;
        }
        // Hue was computed in degrees 0–360; 0.7083333 is 255/360, rescaling it to the 0–255 scale
        // used by every other component. Example: 120 degrees becomes 85.
        hue *= 0.7083333f;
        // Saturation is the spread relative to the brightest channel, scaled to 0–255; red 200,
        // green 100, blue 100 gives 100/200*255 = 127.5.
        saturation = delta / max * 255f;
        brightness = max;
    }
    public float Hue {
        get {
            return hue;
        }
    }
    public float Saturation {
        get {
            return saturation;
        }
    }
    public float Value {
        get {
            return brightness;
        }
        set {
            brightness = value;
        }
    }
    public int Alpha {
        get {
            return alpha;
        }
    }
    public ColorValue ToColor() {
        double red = brightness;
        double green = brightness;
        double blue = brightness;
        // With zero saturation all three channels equal the brightness, a grey, and hue is
        // ignored.
        if (saturation != 0f) {
            double max = brightness;
            double delta = brightness * saturation / 255f;
            double min = brightness - delta;
            // Converts the stored 0–255 hue back to degrees so the sextant tests below work in
            // 60-degree steps; 85 maps back to 120.
            double degrees = hue * 360f / 255f;
            if (degrees < 60d) {
                red = max;
                green = degrees * delta / 60d + min;
                blue = min;
            } else if (degrees < 120d) {
                red = -(degrees - 120d) * delta / 60d + min;
                green = max;
                blue = min;
            } else if (degrees < 180d) {
                red = min;
                green = max;
                blue = (degrees - 120d) * delta / 60d + min;
            } else if (degrees < 240d) {
                red = min;
                green = -(degrees - 240d) * delta / 60d + min;
                blue = max;
            } else if (degrees < 300d) {
                red = (degrees - 240d) * delta / 60d + min;
                green = min;
                blue = max;
            } else if (degrees <= 360d) {
                red = max;
                green = min;
                blue = -(degrees - 360d) * delta / 60d + min;
            } else {
                red = 0d;
                green = 0d;
                blue = 0d;
            }
        }
        // Channels are limited to 0–255 before conversion, since the sextant formulas can drift
        // slightly outside that range.
        return new ColorValue(alpha, MathHelper2.aize(MathHelper2.aiyz(red, 0d, 255d)), MathHelper2.aize(MathHelper2.aiyz(green, 0d, 255d)), MathHelper2.aize(MathHelper2.aiyz(blue, 0d, 255d)));
    }
    public static ColorValue AdjustHue(ColorValue color, float amount) {
        HsvColor hsv = new HsvColor(color);
        // Hue is limited to 0–255 rather than wrapping, so shifting past either end stops at the
        // limit.
        hsv.hue = MathHelper2.aiza(hsv.hue + amount, 0f, 255f);
        return hsv.ToColor();
    }
    public static ColorValue AdjustSaturation(ColorValue color, float amount) {
        HsvColor hsv = new HsvColor(color);
        hsv.saturation = MathHelper2.aiza(hsv.saturation + amount, 0f, 255f);
        return hsv.ToColor();
    }
    public static ColorValue AdjustValue(ColorValue color, float amount) {
        HsvColor hsv = new HsvColor(color);
        hsv.brightness = MathHelper2.aiza(hsv.brightness + amount, 0f, 255f);
        return hsv.ToColor();
    }
}
#endif

internal class InvariantNameNormalizer : HtmlExportWriter
{
    public InvariantNameNormalizer(string name) : base(name)
    {
    }

    /// <summary>
    /// Lower-cases with the invariant culture, so output names do not depend on the current
    /// culture.
    /// </summary>
    protected override string GetElementName(HtmlTagInfo element)
    {
        return element.Name().ToLowerInvariant();
    }

    protected override string GetAttributeName(HtmlAttributeInfo attribute)
    {
        return attribute.smb().ToLowerInvariant();
    }
}
