/// <summary>
/// Turns a color into its negative by setting red, green and blue to 255 minus each; alpha is kept.
/// </summary>
internal class InvertColorFilter : ColorFilter {
    public override PenColor InvertColor(PenColor color) {
        return new PenColor(color.GetAlpha(), 255 - color.GetRed(), 255 - color.GetGreen(), 255 - color.GetBlue());
    }

    /// <summary>
    /// No fields, so a new instance is a complete copy.
    /// </summary>
    public override Filter Clone() {
        return new InvertColorFilter();
    }
}
