/// <summary>
/// Calendar component subtype that adds no behaviour and forwards its reason, plus attendees when
/// given, to the base constructor.
/// </summary>
internal class UnknownComponent : CalendarComponent
{
	public UnknownComponent(string reason) : base(reason)
	{
	}

	public UnknownComponent(string reason, AttendeeCollection attendees) : base(reason, attendees)
	{
	}

}
