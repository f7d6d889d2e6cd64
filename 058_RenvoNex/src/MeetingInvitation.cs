/*
 * Builds a meeting request as an iCalendar attachment and renders the same meeting as HTML or
 * plain text. The constructor stores the meeting fields and calls BuildCalendar, which assembles a
 * calendar of a time zone block and one event, writes its text into this attachment and keeps the
 * object in calendar. CreateUpdate later takes that kept object and rewrites it into a
 * cancellation with a new sequence and, optionally, a new UID. ToHtml and ToText read the fields
 * directly through FormatLine and do not touch the calendar.
 */
using System;
using System.IO;
using System.Text;

using RenvoNex;

internal sealed class MeetingInvitation : Attachment3
{
	string location;
	string subject;
	string description;
	DateTime start;
	DateTime end;
	MailAddressCollection attendees;
	MailAddress organizer;
	/// <summary>
	/// Null until CreateCalendarObject first runs, which then fills it with a new GUID string;
	/// later rebuilds reuse it, so the event keeps the same UID.
	/// </summary>
	string uid;
	/// <summary>
	/// Holds the SEQUENCE as text; CreateCalendarObject sets it to "0" when null and otherwise
	/// parses it back, so a non-numeric value makes int.Parse throw.
	/// </summary>
	string sequence;

	RecurrenceRuleBase recurrence;

	/// <summary>
	/// The calendar produced by the last BuildCalendar call; CreateUpdate reads it to build the
	/// cancellation.
	/// </summary>
	CalendarObject calendar;

	/// <summary>
	/// Passes empty subject and description; unlike null, an empty description still yields a
	/// DESCRIPTION property with an empty value.
	/// </summary>
	public MeetingInvitation( string location, DateTime start, DateTime end, MailAddress organizer, 
		MailAddressCollection attendees ) : 
		this( location, string.Empty, string.Empty, start, end, organizer, attendees )
	{
	}

	public MeetingInvitation( string location, string subject, string description, DateTime start, 
		DateTime end, MailAddress organizer, MailAddressCollection attendees ) : 
		this( location, subject, description, start, end, organizer, attendees, null )
	{
	}

	/// <summary>
	/// All fields are set before BuildCalendar, because CreateCalendarObject reads every one of
	/// them; the property setters below change only the fields and do not rebuild the attached
	/// calendar text.
	/// </summary>
	public MeetingInvitation( string location, string subject, string description, DateTime start, 
		DateTime end, MailAddress organizer, MailAddressCollection attendees, 
		RecurrenceRuleBase recurrence )
	{
		this.location = location;
		this.subject = subject;
		this.description = description;
		this.start = start;
		this.end = end;
		this.organizer = organizer;
		this.attendees = attendees;
		this.recurrence = recurrence;
		this.BuildCalendar();
	}

	public string Location
	{
		get
		{
			return location;
		}
		set
		{
			location = value;
		}
	}

	public string Subject
	{
		get
		{
			return subject;
		}
		set
		{
			subject = value;
		}
	}

	public string Description
	{
		get
		{
			return description;
		}
		set
		{
			description = value;
		}
	}

	public DateTime Start
	{
		get
		{
			return start;
		}
		set
		{
			start = value;
		}
	}

	public DateTime End
	{
		get
		{
			return end;
		}
		set
		{
			end = value;
		}
	}

	public MailAddressCollection Attendees
	{
		get
		{
			return attendees;
		}
		set
		{
			attendees = value;
		}
	}

	public MailAddress Organizer
	{
		get
		{
			return organizer;
		}
		set
		{
			organizer = value;
		}
	}

	/// <summary>
	/// Exposes the recurrence rule field; GetRecurrenceRule checks its runtime type to choose an
	/// RRULE conversion.
	/// </summary>
	public RecurrenceRuleBase ExtraData
	{
		get
		{
			return recurrence;
		}
		set
		{
			recurrence = value;
		}
	}

	public string Uid
	{
		get
		{
			return uid;
		}
		set
		{
			uid = value;
		}
	}

	/// <summary>
	/// Read-only from outside; only CreateCalendarObject assigns it.
	/// </summary>
	public string Sequence
	{
		get
		{
			return sequence;
		}
	}

	public void WriteTo( Stream stream )
	{
		base.WriteTo( stream );
	}

	/// <summary>
	/// File.Create overwrites an existing file, and the using block closes the stream even if
	/// writing throws.
	/// </summary>
	public void WriteToFile( string fileName )
	{
		using( FileStream file = File.Create( fileName ) )
		{
			base.WriteTo( file );
		}
	}

	/// <summary>
	/// Must run after the fields are set. It replaces this attachment's text with the serialized
	/// calendar, applies SyncState3 value 1, and stores the object so CreateUpdate works from the
	/// same calendar that was written.
	/// </summary>
	internal void BuildCalendar()
	{
		CalendarObject calendarObject = CreateCalendarObject();

		SetText( calendarObject.ToString(), Encoding.ASCII, 
			FormatContentType( "REQUEST", "meeting.ics", 
			"utf-8" ) );

		Set( (SyncState3) 1 );

		calendar = calendarObject;
	}

	/// <summary>
	/// Formats an offset as sign plus hours and minutes: -5:30 is negated to 5:30 and gives
	/// "-0530", one hour gives "+0100". Negative values are negated first so the hour and minute
	/// digits are never negative.
	/// </summary>
	static string FormatOffset( TimeSpan offset )
	{
		if( offset < TimeSpan.Zero )
		{
			offset = offset.Negate();
			return "-" + offset.Hours.ToString( "00" ) + offset.Minutes.ToString( 
				"00" );
		}
		else
		{
			return "+" + offset.Hours.ToString( "00" ) + offset.Minutes.ToString( 
				"00" );
		}
	}

	static string GetTimeZoneId( TimeZoneData timeZone )
	{
		return timeZone.mie();
	}

	/// <summary>
	/// Builds a VTIMEZONE-style document for the zone from TimeZoneProvider.xwi. A hit in
	/// TimeZoneCache, keyed by the zone's mie() value, returns the cached document and skips the
	/// build below.
	/// </summary>
	static CalendarDocument BuildTimeZone()
	{
		TimeZoneData timeZone = TimeZoneProvider.xwi();
		System.Collections.Hashtable cache = TimeZoneCache.Cache;
		CalendarDocument cached = (CalendarDocument) cache[ timeZone.mie() ];
		if( cached != null )
		{
			return cached;
		}
		PropertyList standardProperties = new PropertyList();
		PropertyList daylightProperties = new PropertyList();
		// Offsets are taken at the current moment, so the rule and offset reflect whichever period
		// applies now.
		DateTime utcNow = timeZone.ConvertToUtc( DateTime.Now );
		TimeZoneData.OffsetInfo offsetInfo = timeZone.GetOffsetInfo( utcNow );
		TimeSpan standardOffset = offsetInfo.Rule.mhp();
		// The daylight offset is the rule offset plus the current adjustment; with values of
		// +01:00 and one hour it would be +02:00.
		TimeSpan daylightOffset = offsetInfo.Rule.mhp() + 
			offsetInfo.Offset;
		// Both sub-components begin at the same fixed start value and carry no recurrence rule of
		// their own.
		standardProperties.AddProperty( new StartDateProperty( "16010101T000000" ) );
		daylightProperties.AddProperty( new StartDateProperty( "16010101T000000" ) );
		// STANDARD moves from the daylight offset to the standard one and DAYLIGHT the reverse;
		// with +01:00 and +02:00, STANDARD gets FROM "+0200" TO "+0100".
		standardProperties.AddProperty( new TimeZoneOffsetFromProperty( MeetingInvitation.FormatOffset( daylightOffset ) ) );
		standardProperties.AddProperty( new TimeZoneOffsetToProperty( MeetingInvitation.FormatOffset( standardOffset ) ) );
		daylightProperties.AddProperty( new TimeZoneOffsetFromProperty( MeetingInvitation.FormatOffset( standardOffset ) ) );
		daylightProperties.AddProperty( new TimeZoneOffsetToProperty( MeetingInvitation.FormatOffset( daylightOffset ) ) );
		StandardTime standardTime = new StandardTime( standardProperties );
		DaylightComponent daylightTime = new DaylightComponent( daylightProperties );
		PropertyList timeZoneProperties = new PropertyList();
		timeZoneProperties.AddProperty( new RenvoNex.Outlook.TimeZoneProperty( MeetingInvitation.GetTimeZoneId( timeZone ) ) );
		CalendarComponentList components = new CalendarComponentList();
		components.TryAdd( standardTime );
		components.TryAdd( daylightTime );
		return new CalendarDocument( timeZoneProperties, components );
	}

	/// <summary>
	/// The type checks run in a fixed order and the first match wins; a null recurrence or one of
	/// any other type gives null, so no RRULE is added.
	/// </summary>
	RecurrenceRuleProperty GetRecurrenceRule()
	{
		WeekStartCalendar dailyRule = this.recurrence as WeekStartCalendar;
		WeeklyRecurrence weeklyRule = this.recurrence as WeeklyRecurrence;
		RecurrenceDayRule monthlyRule = this.recurrence as RecurrenceDayRule;
		YearlyRecurrence yearlyRule = this.recurrence as YearlyRecurrence;
		if (dailyRule != null)
		{
			return RecurrenceRuleBase.ConvertDaily(dailyRule);
		}
		if (weeklyRule != null)
		{
			return RecurrenceRuleBase.ConvertWeekly(weeklyRule);
		}
		if (monthlyRule != null)
		{
			return RecurrenceRuleBase.ConvertMonthly(monthlyRule);
		}
		if (yearlyRule != null)
		{
			return RecurrenceRuleBase.ConvertYearly(yearlyRule);
		}
		return null;
	}

	/// <summary>
	/// Assembles the event, its alarm and the time zone document into one calendar with METHOD
	/// REQUEST. It also fills uid and sequence when they are null, so calling it again keeps both
	/// values.
	/// </summary>
	CalendarObject CreateCalendarObject()
	{
		TimeZoneData timeZone = TimeZoneProvider.xwi();
		CalendarDocument timeZoneDocument = BuildTimeZone();
		PropertyList alarmProperties = new PropertyList();
		alarmProperties.AddProperty( ActionValue.Display );
		alarmProperties.AddProperty( new DescriptionProperty( "REMINDER" ) );
		// "-PT15M" is an ISO 8601 negative duration, so the display alarm triggers 15 minutes
		// before the event start.
		TriggerProperty trigger = new TriggerProperty(new DurationValue("-PT15M"));
		trigger.GetParameters().Add( ActionDisplayValue.Start );
		alarmProperties.AddProperty( trigger );
		AlarmComponent alarm = new AlarmComponent(alarmProperties);
		CalendarComponentList alarms = new CalendarComponentList();
		alarms.TryAdd(alarm);
		PropertyList eventProperties = new PropertyList();
		// With a null organizer the event simply has no ORGANIZER property.
		if( this.organizer != null )
		{
			OrganizerProperty organizerProperty = new OrganizerProperty();
			string organizerName = this.organizer.Address;
			// The CN parameter uses the display name when one is present and falls back to the
			// address; the MAILTO value always uses the address.
			if( this.organizer.DisplayName != null && this.organizer.DisplayName.Length > 0 )
			{
				organizerName = this.organizer.DisplayName;
			}
			organizerProperty.GetParameters().Add( new CommonNameProperty( organizerName ) );
			organizerProperty.SetValue( string.Format( "MAILTO:{0}", 
				this.organizer.Address ) );
			eventProperties.AddProperty( organizerProperty );
		}
		if( this.attendees != null )
		{
			// Each attendee is marked as a required participant whose response is still needed,
			// with RSVP requested; CN again prefers the display name over the address.
			foreach (MailAddress attendee in this.attendees)
			{
				NamedNodeList parameters = new NamedNodeList();
				parameters.Add( ReplyRole.RequiredParticipant );
				parameters.Add( ParticipationStatusProperty.NeedsAction );
				parameters.Add( RsvpProperty.True );
				if( attendee.DisplayName.Length > 0 )
				{
					parameters.Add( 
						new CommonNameProperty( attendee.DisplayName ) );
				}
				else
				{
					parameters.Add( 
						new CommonNameProperty( attendee.Address ) );
				}
				AttendeeProperty attendeeProperty = new AttendeeProperty( 
					parameters, string.Format( "MAILTO:{0}", attendee.Address ) );
				eventProperties.AddProperty( attendeeProperty );
			}
		}
		DescriptionProperty descriptionProperty = new DescriptionProperty( new NamedNodeList(), this.description );
		eventProperties.AddProperty( descriptionProperty );
		SummaryProperty summaryProperty = new SummaryProperty( this.subject );
		eventProperties.AddProperty( summaryProperty );
		StartDateProperty startProperty = new StartDateProperty( this.start );
		// DTSTART and DTEND carry a TZID from the same zone used by BuildTimeZone, so the event
		// times are read against the VTIMEZONE added to the calendar.
		startProperty.GetParameters().Add( new TimeZoneIdProperty( GetTimeZoneId( timeZone ) ) );
		eventProperties.AddProperty( startProperty );
		DtEndProperty endProperty = new DtEndProperty( this.end );
		endProperty.GetParameters().Add( new TimeZoneIdProperty( GetTimeZoneId( timeZone ) ) );
		eventProperties.AddProperty( endProperty );
		if( this.uid == null )
		{
			this.uid = Guid.NewGuid().ToString();
		}
		UniqueIdProperty uidProperty = new UniqueIdProperty( this.uid );
		eventProperties.AddProperty( uidProperty );
		// PUBLIC class, priority 5, OPAQUE transparency and CONFIRMED status are written the same
		// way for every invitation.
		eventProperties.AddProperty( ClassProperty.Public );
		Priority4 priority = new Priority4( 5 );
		eventProperties.AddProperty( priority );
		DateTimeStampProperty stamp = new DateTimeStampProperty( DateTime.Now );
		eventProperties.AddProperty( stamp );
		eventProperties.AddProperty( TransparencyProperty.Opaque );
		eventProperties.AddProperty( CalendarStatus.Confirmed );
		// Example: a null sequence writes SEQUENCE 0 and stores "0"; a stored "2" writes SEQUENCE
		// 2.
		int sequenceNumber = 0;
		if( this.sequence == null )
		{
			this.sequence = sequenceNumber.ToString();
		}
		else
		{
			sequenceNumber = int.Parse( this.sequence );
		}
		SequenceProperty sequenceProperty = new SequenceProperty(sequenceNumber);
		eventProperties.AddProperty( sequenceProperty );
		LocationProperty locationProperty = new LocationProperty( this.location );
		eventProperties.AddProperty( locationProperty );
		RecurrenceRuleProperty recurrenceRule = GetRecurrenceRule();
		if( recurrenceRule != null )
		{
			eventProperties.AddProperty( recurrenceRule );
		}
		CalendarComponent meeting = new EventComponent( eventProperties, alarms );
		PropertyList calendarProperties = new PropertyList();
		calendarProperties.AddProperty( CalendarMethod.Request );
		calendarProperties.AddProperty( new ProductIdProperty( "-//Spire//iCalender Builder (v3.0)//EN" ) );
		calendarProperties.AddProperty( VersionProperty.Default );
		CalendarComponentList components = new CalendarComponentList();
		// The time zone document is added before the event.
		components.TryAdd( timeZoneDocument );
		components.TryAdd(meeting);
		return new CalendarObject( calendarProperties, components );
	}

	/// <summary>
	/// Null or empty values produce an empty string, so the label in format is left out as well.
	/// With htmlEncode, the value goes through HtmlEncoder.jve and then each newline gains a
	/// following "&lt;BR&gt;", so "a\nb" turns into "a\n&lt;BR&gt;b".
	/// </summary>
	static string FormatLine( string value, string format, bool htmlEncode )
	{
		if( value != null && value.Length > 0 )
		{
			if( htmlEncode )
			{
				value = HtmlEncoder.jve( value );
				value = value.Replace( "\n", "\n<BR>" );
			}

			return string.Format( format, value );
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Combines name and address: display name D with address A gives "\"D\"  &lt;A&gt;" with two
	/// spaces, only one of them gives that one alone, neither gives an empty string. Callers check
	/// Organizer for null first, since this dereferences it.
	/// </summary>
	string GetOrganizerText()
	{
		string organizerText = string.Empty;
		if( this.Organizer.DisplayName != null && this.Organizer.DisplayName.Length > 0 )
		{
			organizerText = this.Organizer.DisplayName;
		}
		if( this.Organizer.Address != null && this.Organizer.Address.Length > 0 )
		{
			if( organizerText.Length > 0 )
			{
				organizerText = "\"" + organizerText + "\"  <" + this.Organizer.Address + ">";
			}
			else
			{
				organizerText = this.Organizer.Address;
			}
		}
		return organizerText;
	}

	/// <summary>
	/// Only subject, organizer, location and description are HTML-encoded; the date strings and the
	/// time zone identifier are inserted as they are.
	/// </summary>
	public string ToHtml()
	{
		// Constructing the body
		StringBuilder builder = new StringBuilder();
		builder.Append( "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 3.2//EN\">\r\n<HTML>\r\n" );
		builder.Append("<HEAD>\r\n");
		builder.Append( MeetingInvitation.FormatLine( this.subject, "<TITLE>{0}</TITLE>\r\n", true ) );
		builder.Append("</HEAD>\r\n");
		builder.Append("<BODY>\r\n");
		builder.Append("<P>");
		builder.Append( MeetingInvitation.FormatLine( this.subject,
			"<FONT SIZE=2 FACE=\"Arial\">Title: {0}</FONT><BR>\r\n\r\n", true ) );
		if( this.Organizer != null )
		{
			builder.Append( MeetingInvitation.FormatLine( GetOrganizerText(),
				"<FONT SIZE=2 FACE=\"Arial\">Organizer: {0}</FONT><BR>",
				true ) );
		}
		string time = string.Empty;
		// The start shows a long time while the end below shows a short time, so their formats
		// differ.
		time = this.Start.ToLongDateString().ToString() + " " + this.Start.ToLongTimeString();
		builder.Append( MeetingInvitation.FormatLine(time,
			"<FONT SIZE=2 FACE=\"Arial\">StartTime: {0}</FONT><BR>\r\n\r\n", false ) );
		time = this.End.ToLongDateString().ToString() + " " + this.End.ToShortTimeString();
		builder.Append( MeetingInvitation.FormatLine( time,
			"<FONT SIZE=2 FACE=\"Arial\">EndTime: {0}</FONT><BR>\r\n\r\n", false ) );
		builder.Append( MeetingInvitation.FormatLine(
			TimeZoneProvider.xwi().GetIdentifier(),
			"<FONT SIZE=2 FACE=\"Arial\">Time Zone: {0}</FONT><BR>\r\n\r\n", false ) );
		// A null location is skipped here, and an empty one is dropped by FormatLine.
		if( this.Location != null )
		{
			builder.Append( MeetingInvitation.FormatLine( this.Location,
				"<FONT SIZE=2 FACE=\"Arial\">Location: {0}</FONT><BR>\r\n\r\n", true ) );
		}
		builder.Append( MeetingInvitation.FormatLine( this.Description,
			"<P><FONT SIZE=2 FACE=\"Arial\">*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*~*<br>\r\n{0}</FONT></P>", true ) );
		builder.Append( "</BODY>" );
		builder.Append( "</HTML>" );

		return builder.ToString();
	}

	/// <summary>
	/// Same lines as ToHtml, in plain text with CRLF line ends and no encoding.
	/// </summary>
	public string ToText()
	{
		StringBuilder builder = new StringBuilder();

		builder.Append( MeetingInvitation.FormatLine( this.Subject, "Title:{0}\r\n", false ) );
		if( this.Organizer != null )
		{
			builder.Append( MeetingInvitation.FormatLine( GetOrganizerText(), "Organizer: {0}\r\n", false ));
		}
		string time = string.Empty;
		time = this.Start.ToLongDateString().ToString() + " " + this.Start.ToLongTimeString();
		builder.Append( MeetingInvitation.FormatLine( time, "StartTime: {0}\r\n", false ) );
		time = this.End.ToLongDateString().ToString() + " " + 
			this.End.ToShortTimeString();
		builder.Append( MeetingInvitation.FormatLine( time, "EndTime: {0}\r\n", false ) );
		builder.Append( MeetingInvitation.FormatLine( TimeZoneProvider.xwi().GetIdentifier(), "Time Zone: {0}\r\n", 
			false ) );
		if( this.Location != null )
		{
			builder.Append( MeetingInvitation.FormatLine( this.Location, "Location: {0}\r\n", false ) );
		}
		builder.Append(MeetingInvitation.FormatLine(this.Description,
			"\r\n*~*~*~*~*~*~*~*~*~*\r\nDescription: {0}\r\n", false));

		return builder.ToString();
	}

	/// <summary>
	/// Reads the calendar kept by BuildCalendar in the constructor, so setter changes made
	/// afterwards do not appear in the result.
	/// </summary>
	public static Attachment3 CreateUpdate( MeetingInvitation invitation, string uid, int sequence )
	{
		CalendarObject calendarObject = invitation.calendar;

		return MeetingInvitation.BuildUpdate( calendarObject, uid, sequence );
	}

	/// <summary>
	/// Turns the calendar into a cancellation: METHOD becomes CANCEL, STATUS becomes CANCELLED, the
	/// summary is prefixed, the sequence is replaced, each attendee's RSVP becomes false and the
	/// alarms are removed.
	/// </summary>
	static Attachment3 BuildUpdate( CalendarObject calendarObject, string uid, int sequence )
	{
		if( calendarObject != null )
		{
			PropertyList properties = calendarObject.GetPropertyList();
			properties.RemoveByName( "METHOD" );
			properties.AddProperty( CalendarMethod.Cancel );
			CalendarComponent meeting = calendarObject.GetPropertyGroup( "VEVENT" );
			if( meeting != null )
			{
				properties = meeting.GetProperties();
				properties.RemoveByName( "STATUS" );
				properties.AddProperty( CalendarStatus.Cancelled );
				// The cast assumes a SUMMARY is present; CreateCalendarObject always adds one, and
				// a null value gives the title "Canceled".
				SummaryProperty summary = (SummaryProperty) properties.FindByName( "SUMMARY" );
				string title = summary.GetValue();
				if( title != null )
				{
					title = "Canceled: " + title;
				}
				else
				{
					title = "Canceled";
				}
				summary.SetValue( title );
				// RemoveByName returns the removed SEQUENCE, which is used to derive the new
				// number.
				SequenceProperty oldSequence = (SequenceProperty) properties.RemoveByName( "SEQUENCE" );
				// A given uid replaces the UID and uses the caller's sequence as it is. Without a
				// uid, an old SEQUENCE of "3" becomes 4, and a missing one becomes 1.
				if( uid != null )
				{
					properties.AddProperty( new SequenceProperty( sequence ) );
					properties.RemoveByName( "UID" );
					properties.AddProperty( new UniqueIdProperty( uid ) );
				}
				else if( oldSequence != null )
				{
					int sequenceNumber = int.Parse( oldSequence.GetValue() );
					properties.AddProperty( new SequenceProperty( sequenceNumber + 1 ) );
				}
				else
				{
					properties.AddProperty( new SequenceProperty( 1 ) );
				}
				PropertyList attendeeList = meeting.FindPropertyGroup( "ATTENDEE" );
				// Each ATTENDEE loses its RSVP parameter and gets RSVP false, so recipients are
				// not asked to reply to the cancellation.
				for( int i = 0; i < attendeeList.Count; i++ )
				{
					AttendeeProperty attendee = (AttendeeProperty) attendeeList[ i ];
					attendee.GetParameters().TakeByName( "RSVP" );
					attendee.GetParameters().Add( RsvpProperty.False );
				}
				((EventComponent) meeting).GetAlarms().Clear();
			}
		}
		// The result is a new attachment built from the changed calendar text, with the same
		// content type format and SyncState3 value as BuildCalendar.
		Attachment3 attachment = Attachment3.LoadEncoded( calendarObject.ToString(), Encoding.ASCII, 
			MeetingInvitation.FormatContentType( "REQUEST", "meeting.ics", "utf-8" ) );
		attachment.Set( (SyncState3) 1 );
		return attachment;
	}

	static string FormatContentType( string methodType, string name, string charset )
	{
		// For example, ("REQUEST", "meeting.ics", "utf-8") gives text/calendar;
		// method="REQUEST"; name="meeting.ics"; charset="utf-8".
		return string.Format( "text/calendar; method=\"{0}\"; " + 
			"name=\"{1}\"; charset=\"{2}\"", methodType, name, charset );
	}
}
