// The alarm AppointmentItem adds for an item's reminder: built from the reminder lead time (the minutes before the start
// the reminder appears, split into days/hours/minutes by the caller), with the same lines as MeetingInvitation's reminder
// alarm: ACTION:DISPLAY, DESCRIPTION:REMINDER and a TRIGGER that lies that long before the start.
internal partial class AlarmComponent
{
    public AlarmComponent(TimeSpanValue leadTime)
        : this()
    {
        GetProperties().AddProperty(ActionValue.Display);
        GetProperties().AddProperty(new DescriptionProperty("REMINDER"));
        GetProperties().AddProperty(new TriggerProperty(new TimeSpanValue("-" + leadTime.ToString())));
    }
}
