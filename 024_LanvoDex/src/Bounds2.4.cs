/// <summary>
/// Stores a pair of integers, fixed at construction and kept private.
/// </summary>
internal class Bounds2 {
    private int first;
    private int second;
    public Bounds2(int first, int second) {
        this.first=first;
        this.second=second;
    }
}
