/// <summary>
/// Passes start and end to Element and keeps a separate size that Size returns.
/// </summary>
internal class BoundedSpan : Element {
    private int size;

    public BoundedSpan(int start, int end, int size)
        : base(start, end) {
        this.size = size;
    }
    public int  Size() {
        return size;
    }
}
