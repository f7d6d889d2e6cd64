/// <summary>
/// Filter provider whose CreateInstance returns a new InstanceProvider on every call.
/// </summary>
internal class InstanceProvider : FilterProviderBase {
    public override IFilter CreateInstance() {
        return new InstanceProvider();
    }

    public InstanceProvider()
    {

    }
}
