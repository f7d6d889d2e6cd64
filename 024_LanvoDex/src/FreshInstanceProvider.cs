/// <summary>
/// Each call to the overridden factory method constructs and returns a new provider.
/// </summary>
internal class FreshInstanceProvider : ProviderBase, IInstanceFactory {
    public override IInstanceFactory __n4e07408562bedb8b60ce05c1() {
        return new FreshInstanceProvider();
    }
    public FreshInstanceProvider() {
    }
}
