internal partial class HexColor : ProcessChain {
    public HexColor() {
    }

    public HexColor(string A_0) {
        HexValue(A_0);
    }

    /// <summary>
    /// Replaces a null text with the empty string and stores it, so callers never receive null.
    /// </summary>
    public string HexValue() {
        string result;
        if ((result = this.colorText) == null) {
            result = (this.colorText = string.Empty);
        }
        return result;
    }

    public void HexValue(string A_0) {
        this.colorText = A_0;
    }

    /// <summary>
    /// Empty text gives ArgbColor.DefaultColor, and any other text is parsed as hex.
    /// </summary>
    protected override ArgbColor Apply(ThemeResolver A_0) {
        if (this.HexValue().Length == 0) {
            return ArgbColor.DefaultColor;
        }
        return Parse(this.HexValue());
    }

    /// <summary>
    /// Returns a copy with the same hex text, and CopyTo carries the base-class state.
    /// </summary>
    public override IHierarchy Parent() {
        HexColor copy = new HexColor();
        copy.HexValue(this.HexValue());
        this.CopyTo(copy);
        return copy;
    }

    internal static ArgbColor Parse(string A_0) {
        // The OR forces the top eight bits on; for example, 0x80112233 becomes 0xFF112233 and
        // 0x112233 becomes 0xFF112233.
        int rgb = NumberParser.ParseHex(A_0) | -16777216;
        return new ArgbColor(rgb);
    }
}
