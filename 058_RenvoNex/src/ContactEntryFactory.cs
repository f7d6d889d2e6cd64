/// <summary>
/// A single instance is built once by the static constructor and returned by GetInstance4. Lookup2
/// forwards to the base Lookup, and CreateRootNode returns a new AttachPropertySetCodec for each
/// call.
/// </summary>
internal class ContactEntryFactory : MsgNodeFactory, ILookupService
{
    private static ContactEntryFactory instance;

    public static ContactEntryFactory GetInstance4()
    {
        return instance;
    }

    private ContactEntryFactory()
    {
    }

    public override IRemoteEntity Lookup2(string name)
    {
        return base.Lookup(name);
    }

    public override IRemoteEntity CreateRootNode()
    {
        return new AttachPropertySetCodec();
    }

    static ContactEntryFactory()
    {
        instance = new ContactEntryFactory();
    }
}
