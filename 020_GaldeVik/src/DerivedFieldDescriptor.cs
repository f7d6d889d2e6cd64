/// <summary>
/// Subclass of FieldDescriptorBase that adds only a parameterless constructor.
/// </summary>
internal class DerivedFieldDescriptor : FieldDescriptorBase
{
    public DerivedFieldDescriptor()
    {
    }
}
