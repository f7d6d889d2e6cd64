/// <summary>
/// Supplies ProviderBase with a fresh DefaultProviderResult per call and a constant limit of 8.
/// </summary>
internal class DefaultProvider : ProviderBase {
    /// <summary>
    /// Each call returns a new instance, so no result object is shared.
    /// </summary>
    protected override RecordBase CreateResult() {
        return new DefaultProviderResult();
    }
    protected override ushort GetLimit() {
        return 8;
    }
    public DefaultProvider() {
    }
}
