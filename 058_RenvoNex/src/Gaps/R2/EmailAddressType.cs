// Gap written from its callers (MailAddress's EWS constructor and ToEmailAddressRecord): the web-service
// e-mail address record, an address with its display name.
internal class EmailAddressType
{
    internal string EmailAddress { get; set; }

    internal string DisplayName { get; set; }
}
