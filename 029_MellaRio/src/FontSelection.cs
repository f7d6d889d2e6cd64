internal partial class FontSelection : CalculationBase {
    /// <summary>
    /// Builds the initial key from the constructor arguments and calls CalcPrimary while isPending
    /// is already true, so Prepare has no requested parameters to compare yet.
    /// </summary>
    internal FontSelection(string name, int size, System.Drawing.FontStyle style, bool flag) : base(flag) {
        isPending = true;
        currentFont = new FontCacheKey(name, size, style, true, (FontCacheKey)null);
        CalcPrimary();
    }
    /// <summary>
    /// Stores a requested font and clears isPending; Prepare later compares these values against
    /// currentFont and pendingFont.
    /// </summary>
    internal void SetFontParameters(string name, int size, System.Drawing.FontStyle style) {
        hasChanged = true;
        isPending = false;
        fontName = name;
        fontSize = size;
        fontStyle = style;
    }
    protected override bool IsPending() {
        return isPending;
    }
    protected override void PrepareOperands() {
    }
    /// <summary>
    /// Prepare re-enters the pending state without building a new key when no name has been set, or
    /// when currentFont already has the requested name, style and size.
    /// </summary>
    protected override void Prepare() {
        if (fontName == null) {
            isPending = true;
            return;
        }
        if (currentFont.MatchesStyle(fontName, fontStyle)) {
            if (currentFont.EmSize == fontSize) {
                isPending = true;
                return;
            }
            // Reuses pendingFont's native font when only the size differs. For example, pending
            // Arial Bold 10 becomes Arial Bold 12 without going back to currentFont.
            if (pendingFont != null && pendingFont.MatchesStyle(fontName, fontStyle)) {
                if (pendingFont.EmSize == fontSize) {
                    return;
                }
                if (pendingFont.NativeFont != null) {
                    pendingFont = new FontCacheKey(fontName, fontSize, fontStyle, pendingFont.NativeFont);
                    CalcSecondary();
                    return;
                }
            }
        }
        // Any other mismatch, such as a different name or style, builds the pending key from
        // currentFont's native font and recalculates.
        pendingFont = new FontCacheKey(fontName, fontSize, fontStyle, currentFont.NativeFont);
        CalcSecondary();
    }
    public override double GetScale() {
        return scale;
    }
    public void SetScale(double value) {
        scale = value;
    }
}
