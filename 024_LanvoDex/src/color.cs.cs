/// <summary>
/// Stores a color as text and turns it into an ArgbColor: empty text gives ArgbColor.zny, and any
/// other text is parsed with full alpha. Clone copies the text, then passes the copy to an
/// inherited helper.
/// </summary>
internal class ColorValue : ValueBase {
    public ColorValue() {
    }
    public ColorValue(string value) {
        WriteValue(value);
    }
    public string ReadValue() {
        // A null value is replaced with empty here, so ReadValue never returns null.
        if (aflm == null) {
            aflm = string.Empty;
        }
        return aflm;
    }
    public void WriteValue(string value) {
        aflm = value;
    }
    protected override ArgbColor ToColor(ConvertContext context) {
        if (ReadValue().Length == 0) {
            return ArgbColor.zny;
        }
        return ParseColor(ReadValue());
    }
    public override IValue Clone() {
        ColorValue copy = new ColorValue();
        copy.WriteValue(ReadValue());
        this.__n3fdba35f04dc8c462986c992(copy);
        return copy;
    }
    internal static ArgbColor ParseColor(string text) {
        // OR with -16777216 (0xFF000000) sets the alpha byte to opaque, so a parsed 0x00112233
        // becomes 0xFF112233.
        int argb = ColorParser.aqqk(text) | -16777216;
        return new ArgbColor(argb);
    }
}
