// Member of CalendarFile written from its caller (MeetingRequestConverter: the appointment of a meeting request, written as
// iCalendar and loaded back, becomes the text/calendar view of the converted mail, as MeetingInvitation builds its view).
internal partial class CalendarFile
{
	/// <summary>
	/// The calendar as a text/calendar view; the METHOD property, when set, gives the method parameter.
	/// </summary>
	internal Attachment3 ToAttachment()
	{
		MethodProperty method = GetMethod();
		string contentType = "text/calendar; charset=\"utf-8\"";
		if (method != null)
		{
			contentType = "text/calendar; method=\"" + method.GetValue() + "\"; charset=\"utf-8\"";
		}
		return new Attachment3(ToString(), contentType);
	}
}
