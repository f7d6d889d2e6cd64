/// <summary>
/// Gives an IBitmapContext view of a single bitmap layer, which it keeps for its lifetime and
/// exposes unchanged.
/// </summary>
internal class ContextWrapper : DisposableResource, IBitmapContext {
    private readonly IBitmapLayer layer;
    public ContextWrapper(IBitmapLayer layer) {
        this.layer = layer;
    }
    public IBitmapLayer Layer {
        get {
            return layer;
        }
    }
}
