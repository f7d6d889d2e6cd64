/// <summary>
/// A style source that stores its own location, passes an empty string to the base constructor, and
/// reports its kind as Custom.
/// </summary>
internal class CustomSource : StyleSource {
    private string location;

    public CustomSource(string A_0)
        : base(string.Empty) {
        this.location = A_0;
    }

    public override string Location() {
        return location;
    }

    public override StyleSource.SourceType Kind() {
        return StyleSource.SourceType.Custom;
    }
}
