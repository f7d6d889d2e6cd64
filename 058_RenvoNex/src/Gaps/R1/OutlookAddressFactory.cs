// Gap written from its callers, declared in no copy: the helper each RenvoNex.Outlook.OutlookContactAddress creates for
// itself (`new OutlookAddressFactory(this)`, exposed as OutlookAddressHelper). The contact sections that format and parse
// the vCard ADR text through it (OutlookContactAddresses2.Format(), ContactAddresses .nvk()) are not compiled; only the
// constructor is called here. Global namespace, as ContactAddresses (_num5417..) names it unqualified.
internal sealed class OutlookAddressFactory
{
    private readonly RenvoNex.Outlook.OutlookContactAddress address;

    internal OutlookAddressFactory(RenvoNex.Outlook.OutlookContactAddress address)
    {
        this.address = address;
    }
}
