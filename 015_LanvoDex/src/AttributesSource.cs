/// <summary>
/// A custom style source whose kind is reported as Attributes rather than Custom.
/// </summary>
internal class AttributesSource : CustomSource {
    public AttributesSource(string A_0)
        : base(A_0) {
    }

    public override StyleSource.SourceType Kind() {
        return StyleSource.SourceType.Attributes;
    }
}
