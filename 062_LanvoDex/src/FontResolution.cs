/// <summary>
/// Holds only the constant DefaultDpi, set to 72.
/// </summary>
internal class FontResolution {
    public const int DefaultDpi = 72;
    public FontResolution() {
    }
}
