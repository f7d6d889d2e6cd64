// Written from its caller OutlookRecipient (attendee export: Cc recipients are optional, Bcc recipients non-participants):
// the iCalendar ROLE parameter (RFC 5545) with the two shared instances it adds, in the form of the other parameters
// (CalendarUserType: CUTYPE). The twin Recipient names the same class ExchangeEntryKinds (Optional/NonParticipant),
// MapiRecipient AddressKindSpecial; neither is declared.
internal partial class ReplyRole : ParameterBase
{
    public static readonly ReplyRole OptionalParticipant = new ReplyRole("OPT-PARTICIPANT");

    public static readonly ReplyRole NonParticipant = new ReplyRole("NON-PARTICIPANT");

    private readonly string value;

    public ReplyRole(string value)
        : base("ROLE")
    {
        this.value = value;
    }

    protected internal override string GetValue()
    {
        return value;
    }
}
