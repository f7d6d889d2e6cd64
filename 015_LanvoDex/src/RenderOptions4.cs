/// <summary>
/// Holds a rectangle's four edges and two drawing flags, all fixed at construction, plus a Selected
/// flag that is the only value that can change afterwards.
/// </summary>
internal class RenderOptions4 {
    private readonly bool shaded;
    private readonly bool bordered;
    private readonly int right;
    private readonly int bottom;
    private readonly int left;
    private readonly int top;
    /// <summary>
    /// Starts false and has no link to the other fields, so it can be set and cleared freely.
    /// </summary>
    private bool selected;
    internal RenderOptions4(int left, int top, int right, int bottom, bool bordered, bool shaded) {
        this.left = left;
        this.top = top;
        this.right = right;
        this.bottom = bottom;
        this.bordered = bordered;
        this.shaded = shaded;
    }
    public int Left { get { return left; } }
    public int Top { get { return top; } }
    public int Right { get { return right; } }
    public int Bottom { get { return bottom; } }
    public bool Bordered { get { return bordered; } }
    public bool Shaded { get { return shaded; } }
    public bool Selected {
        get { return selected; }
        set { selected = value; }
    }
}
