/// <summary>
/// Overrides ConfigurationBase to create StandardProperty instances and report a fixed size of 8.
/// </summary>
internal class StandardConfiguration : ConfigurationBase
{
    protected override PropertyBase CreateProperty()
    {
        return new StandardProperty();
    }

    protected override ushort GetSize()
    {
        return 8;
    }
}
