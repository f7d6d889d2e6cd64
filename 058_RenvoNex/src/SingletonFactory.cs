/// <summary>
/// EntryFactory with one shared instance, reached through GetInstance2, that yields
/// BinaryPropertyValue for properties entries and DoNothingCodec for attachment and name-id
/// entries.
/// </summary>
internal class SingletonFactory : EntryFactory
{
    private static SingletonFactory instance = new SingletonFactory();
    public static SingletonFactory GetInstance2()
    {
        return instance;
    }

    private SingletonFactory()
    {
    }

    public override PropertyValue CreatePropertiesEntry()
    {
        return new BinaryPropertyValue();
    }

    public override PropertyValue CreateAttachmentEntry()
    {
        return new DoNothingCodec();
    }

    public override PropertyValue CreateNameIdEntry()
    {
        return new DoNothingCodec();
    }
}
