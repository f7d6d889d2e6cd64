/// <summary>
/// Holds a color as three components that all start at 0.0, each changed through its own getter and
/// setter. ToRgb multiplies each component value by 255 and rounds it with MathHelper.RoundToInt,
/// so a value of 1.0 gives 255 and 0.0 gives 0. Clone passes the current red, green and blue
/// components to a new instance's setters. It then calls CopyTo so the base class state carries
/// over as well.
/// </summary>
internal class RgbColor : ColorSpaceColor {
    private ColorComponent red;
    private ColorComponent green;
    private ColorComponent blue;

    public ColorComponent GetRed() {
        return this.red;
    }

    public void SetRed(ColorComponent value) {
        this.red = value;
    }

    public ColorComponent GetGreen() {
        return this.green;
    }

    public void SetGreen(ColorComponent value) {
        this.green = value;
    }

    public ColorComponent GetBlue() {
        return this.blue;
    }

    public void SetBlue(ColorComponent value) {
        this.blue = value;
    }

    protected override RgbTriple ToRgb(ColorContext context) {
        int r = MathHelper.RoundToInt(this.GetRed().GetValue() * 255.0);
        int g = MathHelper.RoundToInt(this.GetGreen().GetValue() * 255.0);
        int b = MathHelper.RoundToInt(this.GetBlue().GetValue() * 255.0);
        return new RgbTriple(r, g, b);
    }

    public override ColorBase Clone() {
        RgbColor clone = new RgbColor();
        clone.SetRed(this.GetRed());
        clone.SetGreen(this.GetGreen());
        clone.SetBlue(this.GetBlue());
        this.CopyTo(clone);
        return clone;
    }

    public RgbColor() {
        this.blue = new ColorComponent(0.0);
        this.green = new ColorComponent(0.0);
        this.red = new ColorComponent(0.0);
    }
}
