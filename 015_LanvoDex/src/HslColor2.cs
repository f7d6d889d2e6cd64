internal partial class HslColor2 : ItemGroup {
    public ColorComponentValue Hue {
        get {
            return this.xvi;
        }
        set {
            this.xvi = value;
        }
    }

    public ColorComponentValue Saturation {
        get {
            return this.xvh;
        }
        set {
            this.xvh = value;
        }
    }

    public Angle Color {
        get {
            return this.xvg;
        }
        set {
            this.xvg = value;
        }
    }

    public override IColorScheme Clone9() {
        HslColor2 sweepGradientBrush = new HslColor2();
        sweepGradientBrush.Hue = this.Hue;
        sweepGradientBrush.Saturation = this.Saturation;
        sweepGradientBrush.Color = this.Color;
        this.CopyItemsTo(sweepGradientBrush);
        return sweepGradientBrush;
    }

    /// <summary>
    /// Builds an HslColor whose first component is the Color angle's Sine divided by 360, so a Sine
    /// of 90 gives 0.25; the Hue and Saturation values fill the second and third components in that
    /// order, and the result is converted to ARGB.
    /// </summary>
    protected override ArgbColor Evaluate(IThemeResolver resolver) {
        HslColor gradient = new HslColor(this.Color.Sine / 360.0, this.Hue.Value, this.Saturation.Value);
        return gradient.ToRgb();
    }

    /// <summary>
    /// A new instance starts with a default Angle and both component values at 0.0.
    /// </summary>
    public HslColor2() {
        this.xvg = new Angle();
        this.xvh = new ColorComponentValue(0.0);
        this.xvi = new ColorComponentValue(0.0);
    }
}
