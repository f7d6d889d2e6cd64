/// <summary>
/// Named source, with the name passed straight to the base class, that always reports its kind as
/// the Attributes source type.
/// </summary>
internal class AttributeSource : AttributeSourceBase
{
    public AttributeSource(string name)
        : base(name)
    { }

    public override SourceDescriptor.SourceType SourceKind()
    {
        return SourceDescriptor.SourceType.Attributes;
    }
}
