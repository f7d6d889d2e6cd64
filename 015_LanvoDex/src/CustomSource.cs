internal class CustomSource : StyleSource {
    private string location;

    public CustomSource(string A_0)
        : base(string.Empty) {
        this.location = A_0;
    }

    public override string Location { // property
        get {
            return location;
        }
    }

    public override StyleSource.SourceType Kind { // property
        get {
            return StyleSource.SourceType.Custom;
        }
    }
}
