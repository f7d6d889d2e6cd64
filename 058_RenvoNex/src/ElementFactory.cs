/// <summary>
/// Singleton entry factory whose only instance is made by the static constructor and returned by
/// GetInstance3; property entries become RecipientPropertySetData, while default and name-id
/// entries become DoNothingCodec.
/// </summary>
internal class ElementFactory : EntryFactory
{
    private static ElementFactory instance;

    public static ElementFactory GetInstance3()
    {
        return instance;
    }

    private ElementFactory()
    {
    }

    public override PropertyValue CreatePropertiesEntry()
    {
        return new RecipientPropertySetData();
    }

    public override PropertyValue CreateDefaultEntry()
    {
        return new DoNothingCodec();
    }

    public override PropertyValue CreateNameIdEntry()
    {
        return new DoNothingCodec();
    }

    static ElementFactory()
    {
        instance = new ElementFactory();
    }
}
