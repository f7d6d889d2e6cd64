/// <summary>
/// Stores an integer value and enabled flag, set at construction.
/// </summary>
internal class Threshold {
    private int value;
    private bool enabled;
    public Threshold(int value, bool enabled) {
        this.value=value;
        this.enabled=enabled;
    }
}
