/*
 * Holds one busy period taken from a CalendarEvent: a SizeRange slot, an EwsUserBusyness value
 * and, when the event supplies one, the organizer's name and email, all exposed through read-only
 * accessors.
 */
using RenvoNex.Implementation.Webservice;
using System;

internal sealed class UserBusyEntry
{
	private SizeRange _timeSlot;
	private EwsUserBusyness _busyness;
	private string _organizerName;
	private string _organizerEmail;
	public UserBusyEntry()
	{
	}
	internal UserBusyEntry(CalendarEvent calendarEvent)
	{
        if (calendarEvent == null)
        {
            throw new ArgumentNullException("calendarEvent");
        }
        _timeSlot = new SizeRange();
        // The event's values are relabelled as UTC, not shifted, and then converted to local time
        // before being stored in the slot.
        _timeSlot.bli(DateTime.SpecifyKind(calendarEvent.gju(), DateTimeKind.Utc).ToLocalTime());
        _timeSlot.blj(DateTime.SpecifyKind(calendarEvent.gjw(), DateTimeKind.Utc).ToLocalTime());
        _busyness = calendarEvent.gjv();
        // Without an organizer object both organizer fields stay null.
        if (calendarEvent.gjx() == null)
        {
            return;
        }
        _organizerName = calendarEvent.gjx().qyw();
        _organizerEmail = calendarEvent.gjx().qyy();
	}
	public SizeRange TimeSlot()
	{
		return this._timeSlot;
	}
	public EwsUserBusyness Busyness()
	{
		return this._busyness;
	}
	public string OrganizerName()
	{
		return this._organizerName;
	}
	public string OrganizerEmail()
	{
		return this._organizerEmail;
	}
}
