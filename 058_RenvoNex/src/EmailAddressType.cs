// Written from its callers (MailAddress's EWS constructor and ToEmailAddressRecord, MailMessage2.ApplyTnefMessage): the
// web-service e-mail address record, an address with its display name and routing type ("SMTP").
internal class EmailAddressType
{
    internal string EmailAddress { get; set; }

    internal string DisplayName { get; set; }

    internal string RoutingType { get; set; }
}
