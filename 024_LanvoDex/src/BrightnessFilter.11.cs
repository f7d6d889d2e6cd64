/// <summary>
/// Brightens or darkens a color by running the channels read by ᜃ, ᜆ and ᜄ through AdjustChannel,
/// copying ᜁ unchanged; the amount comes from ᜂ().
/// </summary>
internal class BrightnessFilter : ColorFilter {
    public BrightnessFilter() {
    }
    public BrightnessFilter(ColorInput input) {
        this.ᜀ(input);
    }
    public override spr⃐ Transform(spr⃐ color) {
        int red = this.AdjustChannel(color.ᜃ());
        int green = this.AdjustChannel(color.ᜆ());
        int blue = this.AdjustChannel(color.ᜄ());

        return new spr⃐(color.ᜁ(), red, green, blue);
    }

    private int AdjustChannel(int value) {
        double num = sprᬼ.ᜀ(value);
        double num2 = this.ᜂ().ᜀ();

        // A positive amount pulls the value toward 1.0 (0.5 at 0.5 gives 0.75); otherwise it
        // scales it down (0.5 at -0.5 gives 0.25).
        if (num2 > 0.0) {
            num = num * num2 + (1.0 - num2);
        } else {
            num *= 1.0 + num2;
        }

        return sprᬼ.ᜀ(num);
    }

    protected override ColorFilter Clone() {
        return new BrightnessFilter();
    }
}
