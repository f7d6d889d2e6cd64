internal partial class RgbColorPaint : Paint {
    [System.Runtime.CompilerServices.SpecialName]
    public ColorComponent Red() {
        return red;
    }

    /// <summary>
    /// The setters store the component as given with no range check, and Evaluate does no clamping,
    /// so values outside 0 to 1 reach PixelColor scaled as they are.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void Red(ColorComponent value) {
        red = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorComponent Green() {
        return green;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Green(ColorComponent value) {
        green = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ColorComponent Blue() {
        return blue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Blue(ColorComponent value) {
        blue = value;
    }

    /// <summary>
    /// Each component's Value() is multiplied by 255 and rounded, so 1.0 gives 255 and 0.2 gives
    /// 51; no alpha is passed to PixelColor.
    /// </summary>
    protected override PixelColor Evaluate(RenderContext context) {
        int r = MathUtil.RoundToInt(Red().Value() * 255d);
        int g = MathUtil.RoundToInt(Green().Value() * 255d);
        int b = MathUtil.RoundToInt(Blue().Value() * 255d);
        return new PixelColor(r, g, b);
    }

    public override ObjectCopy Clone() {
        RgbColorPaint copy = new RgbColorPaint();
        copy.Red(Red());
        copy.Green(Green());
        copy.Blue(Blue());
        CopyTo(copy);
        return copy;
    }

    /// <summary>
    /// All three components start at 0.0, so a fresh paint evaluates to r, g and b of 0.
    /// </summary>
    public RgbColorPaint() {
        blue = new ColorComponent(0.0);
        green = new ColorComponent(0.0);
        red = new ColorComponent(0.0);
    }
}
