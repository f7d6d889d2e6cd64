/// <summary>
/// Abstract base whose public Dispose does nothing; only subclasses create instances.
/// </summary>
internal abstract class DisposableResource : DisposableBase {
    public void Dispose() {
    }

    protected DisposableResource() {
    }
}
