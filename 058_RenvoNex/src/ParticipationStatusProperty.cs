// Written from its callers (OutlookRecipient's attendee export from the recipient track status 2/3/4, MeetingInvitation's
// attendee parameters): the iCalendar PARTSTAT parameter (RFC 5545) with shared instances for the states they add,
// in the form of the other parameters (CalendarUserType: CUTYPE). The twin renderings name the same class
// EntryPartKinds (Recipient/MapiAppointment) and AddressKinds (AppointmentItem); neither is declared.
internal class ParticipationStatusProperty : ParameterBase
{
    public static readonly ParticipationStatusProperty NeedsAction = new ParticipationStatusProperty("NEEDS-ACTION");

    public static readonly ParticipationStatusProperty Accepted = new ParticipationStatusProperty("ACCEPTED");

    public static readonly ParticipationStatusProperty Declined = new ParticipationStatusProperty("DECLINED");

    public static readonly ParticipationStatusProperty Tentative = new ParticipationStatusProperty("TENTATIVE");

    private readonly string value;

    public ParticipationStatusProperty(string value)
        : base("PARTSTAT")
    {
        this.value = value;
    }

    protected internal override string GetValue()
    {
        return value;
    }
}
