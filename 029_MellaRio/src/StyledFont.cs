internal class StyledFont : XlsExtendedFormat {
    /// <summary>
    /// Builds from an existing format, sharing its host and parent, and stores a font obtained from
    /// A_0's font.
    /// </summary>
    public StyledFont(XlsExtendedFormat A_0) : base((AppHost)A_0.AppImplementation, A_0.Parent) {
        A_0.ᜇ(this);
        diq = AppImplementation.ᜀ(A_0.GetFont());
        this.ᜂ(-1);
        this.ᜬ();
        this.ᜃ(A_0);
    }
    /// <summary>
    /// Returns the font stored at construction rather than the base implementation's result.
    /// </summary>
    public override MellaRio.Core.IFont GetFont() {
        return diq;
    }
}
