// Written from its callers, declared in no copy: the helper each RenvoNex.Outlook.OutlookContactAddress creates for
// itself (`new OutlookAddressFactory(this)`, exposed as OutlookAddressHelper), which turns the address into the vCard ADR
// value and back (the contact sections ContactAddresses / OutlookContactAddresses2 write and read ADR lines through it).
// The ADR value is the seven vCard parts post office box; extended address; street; locality; region; postal code;
// country, in that order, as VCardAddress.cs (the other rendering's ADR line) splits and joins them. Global namespace,
// as ContactAddresses (ContactAddresses.cs) names it unqualified.
internal sealed class OutlookAddressFactory
{
    private readonly RenvoNex.Outlook.OutlookContactAddress address;

    internal OutlookAddressFactory(RenvoNex.Outlook.OutlookContactAddress address)
    {
        this.address = address;
    }

    /// <summary>
    /// The address as an ADR value; the address has no extended-address part, so that part stays empty.
    /// </summary>
    internal string Format()
    {
        return VCardProperty.JoinSemicolons(new string[]
        {
            address.PostOfficeBox,
            null,
            address.Street,
            address.City,
            address.StateOrProvince,
            address.PostalCode,
            address.Country
        });
    }

    /// <summary>
    /// A new address from an ADR value; missing trailing parts stay null and the extended-address part is dropped.
    /// </summary>
    internal static RenvoNex.Outlook.OutlookContactAddress Parse(string value)
    {
        RenvoNex.Outlook.OutlookContactAddress result = new RenvoNex.Outlook.OutlookContactAddress();
        string[] parts = VCardProperty.SplitSemicolons(value);
        if (parts.Length > 0)
        {
            result.PostOfficeBox = parts[0];
        }
        if (parts.Length > 2)
        {
            result.Street = parts[2];
        }
        if (parts.Length > 3)
        {
            result.City = parts[3];
        }
        if (parts.Length > 4)
        {
            result.StateOrProvince = parts[4];
        }
        if (parts.Length > 5)
        {
            result.PostalCode = parts[5];
        }
        if (parts.Length > 6)
        {
            result.Country = parts[6];
        }
        return result;
    }
}
