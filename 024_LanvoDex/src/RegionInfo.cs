/// <summary>
/// Keeps an enabled flag, a value array and a count set once at construction.
/// </summary>
internal class RegionInfo : BitmapRenderer {
    internal bool enabled;
    internal int count;
    internal int[] values;

    public RegionInfo(Context context, bool enabled, int[] values, int count) : base(context) {
        this.enabled = enabled;
        this.values = values;
        this.count = count;
    }
}
