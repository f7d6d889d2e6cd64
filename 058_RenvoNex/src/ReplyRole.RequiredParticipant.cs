// Shared instance of ReplyRole (ReplyRole.cs: the iCalendar ROLE parameter) that MeetingInvitation adds to
// every attendee of a request: REQ-PARTICIPANT, the RFC 5545 default role of an attendee (the other two instances are
// the optional and non-participant roles).
internal partial class ReplyRole
{
    public static readonly ReplyRole RequiredParticipant = new ReplyRole("REQ-PARTICIPANT");
}
