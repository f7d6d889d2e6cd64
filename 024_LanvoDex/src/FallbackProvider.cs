/// <summary>
/// A provider whose Create override returns a new FallbackProvider on every call; its constructor
/// does nothing.
/// </summary>
internal class FallbackProvider : ProviderBase {
    public override Provider Create() {
        return new FallbackProvider();
    }
    public FallbackProvider() {
    }
}
