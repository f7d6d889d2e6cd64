/// <summary>
/// Stores start, end and enabled flag, each set once at construction.
/// </summary>
internal class RangeSettings {
    private int start;
    private int end;
    private bool enabled;
    public RangeSettings(int start, int end, bool enabled) {
        this.start=start;
        this.end=end;
        this.enabled=enabled;
    }
}
