using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Implementation.Parsing.vCard;

// Written from its callers (ContactItem.SaveToFile/SaveToStream/WriteToStream, VCardSerializer.Write), declared in no
// copy under this name: the vCard output options (ContactOutFormat.VCard). The other rendering's ContactFilter.cs (left
// out) is the same options object on its own base: version, an X- extension switch that starts on, and a default
// instance (version's default, switch on), which Create() follows.
internal sealed class VCardSaveOptions : ContactSaveOptions
{
    private VCardVersion version;

    private bool supportsXmlProperty = true;

    public VCardSaveOptions(VCardVersion version)
        : base(ContactOutFormat.VCard)
    {
        this.version = version;
    }

    public static VCardSaveOptions Create()
    {
        return new VCardSaveOptions(default(VCardVersion));
    }

    public VCardVersion Version
    {
        get { return version; }
    }

    /// <summary>
    /// Whether lines whose name starts with "X-" are written.
    /// </summary>
    public bool SupportsXmlProperty
    {
        get { return supportsXmlProperty; }
        set { supportsXmlProperty = value; }
    }
}
