/// <summary>
/// Supplies an IStringSink by creating a new Logger on every CreateSink call.
/// </summary>
internal class DefaultFactory : IColorSupplier {
    public IStringSink CreateSink() {
        return new Logger();
    }
}
