/// <summary>
/// Read-only view over the owning renderer's Data array. The count is 0 when Data is null, and the
/// indexer reads Data directly.
/// </summary>
internal sealed class ShapeAdjustCollection {
    private readonly ShapeRenderer9 renderer;
    internal ShapeAdjustCollection(ShapeRenderer9 owner) {
        renderer = owner;
    }
    public int GetCount() {
        if (renderer.Data == null)
            return 0;
        return renderer.Data.Length;
    }
    public int this[int index] {
        get {
            return renderer.Data[index];
        }
    }
}
