/// <summary>
/// Keeps the given int array by reference; Items returns that same array.
/// </summary>
internal class IntArrayHolder : DisposableResource, IIndexedLayer {
    private readonly int[] items;
    public IntArrayHolder(int[] A_0) {
        items = A_0;
    }

    public int[] Items {
        get { return items; }
    }
}
