internal partial class RgbComponentColor : ProcessChain {
    public ScalarValue Red() {
        return this.redValue;
    }

    public void Red(ScalarValue A_0) {
        this.redValue = A_0;
    }

    /// <summary>
    /// Returns the green component and is paired with the Green setter.
    /// </summary>
    public ScalarValue Children() {
        return this.greenValue;
    }

    public void Green(ScalarValue A_0) {
        this.greenValue = A_0;
    }

    public ScalarValue Blue() {
        return this.blueValue;
    }

    public void Blue(ScalarValue A_0) {
        this.blueValue = A_0;
    }

    /// <summary>
    /// Each component is scaled by 255 and rounded, so 0.2 becomes 51; no range check is made here.
    /// </summary>
    protected override ArgbColor Apply(ThemeResolver A_0) {
        int a = MathUtil.RoundToInt(Red().Value() * 255.0);
        int b = MathUtil.RoundToInt(Children().Value() * 255.0);
        int c = MathUtil.RoundToInt(Blue().Value() * 255.0);
        return new ArgbColor(a, b, c);
    }

    /// <summary>
    /// Passes the current component values to the copy through the setters, then CopyTo carries the
    /// base-class state.
    /// </summary>
    public override IHierarchy Clone() {
        RgbComponentColor copy = new RgbComponentColor();
        copy.Red(Red());
        copy.Green(Children());
        copy.Blue(Blue());
        this.CopyTo(copy);
        return copy;
    }

    /// <summary>
    /// All three components start at zero, so Apply on a new instance passes 0, 0, 0.
    /// </summary>
    public RgbComponentColor() {
        this.blueValue = new ScalarValue(0d);
        this.greenValue = new ScalarValue(0d);
        this.redValue = new ScalarValue(0d);
    }
}
