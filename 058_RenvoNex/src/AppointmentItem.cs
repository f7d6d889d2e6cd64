/*
 * Represents an Outlook appointment or meeting read from a MAPI message and writes it out as
 * iCalendar text. The internal constructor checks the message class and copies named properties
 * into private fields: times, time zones, reminder, recurrence, attendees and the global object
 * id. The get/set pairs expose those fields and can override them before saving. Every save path
 * ends in WriteCalendar, which builds a CalendarFile through BuildCalendar and AddEvent, turns it
 * into one string and writes its encoded bytes. The message class chooses the iCalendar METHOD and
 * a participation status, and AddEvent stamps that status on every attendee.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Outlook.Mapi;

internal sealed class AppointmentItem : IAttachmentHost
{
	#region Fields
	private string messageClass;
	private string body;
	private string subject;
	private OutlookBusyStatus busyStatus;
	private string location;
	private int sequence;
	private LinkFlags responseKind;
	private DateTime startTime;
	private VTimeZoneRecord startTimeZone;
	private DateTime endTime;
	private VTimeZoneRecord endTimeZone;
	private string categories;
	private bool isAllDay;
	private OutlookMeetingState meetingState;
	private RecurrencePattern2 recurrence;
	private AttendeeList attendees;
	private byte[] globalObjectId;
	private DateTime ownerCriticalChange;
	private OutlookClientIntent clientIntent;
	/// <summary>
	/// Only the setter changes this flag. For a tentative response, BuildCalendar uses it to choose
	/// between REPLY (false) and COUNTER (true).
	/// </summary>
	private bool isResponse;
	private bool hasAlarm;
	private int reminderMinutes;
	#endregion

	#region Constructors

	/// <summary>
	/// Every field keeps its default here. A null message class makes BuildCalendar fall through to
	/// METHOD:REQUEST, and null attendees mean none are written.
	/// </summary>
	public AppointmentItem()
	{
	}

	/// <summary>
	/// Initializes a new instance from the original MAPI item
	/// </summary>
	/// <exception cref="ArgumentNullException"><paramref name="msg"/> is a null reference</exception>
	/// <exception cref="ArgumentException"><paramref name="msg"/> does not represent an appointment or a meeting</exception>
	internal AppointmentItem(OutlookMessage2 msg)
	{
		if (msg == null)
			throw new ArgumentNullException("msg");
		// Matching ignores case and accepts the exact class "IPM.Appointment" or classes under the
		// "IPM.Appointment." and "IPM.Schedule.meeting." prefixes. For example,
		// "ipm.appointment.custom" is accepted, but "IPM.AppointmentX" is rejected because it
		// neither equals the first class nor carries the dot of the second prefix.
		if (!msg.GetMessageClass().Equals("IPM.Appointment", StringComparison.OrdinalIgnoreCase) &&
			!msg.GetMessageClass().StartsWith("IPM.Appointment.", StringComparison.OrdinalIgnoreCase) &&
			!msg.GetMessageClass().StartsWith("IPM.Schedule.meeting.", StringComparison.OrdinalIgnoreCase))
			throw new ArgumentException("Unexpected message", "msg");

		this.messageClass = msg.GetMessageClass();
		this.subject = msg.GetSubject();
		this.body = msg.GetBodyText();

		// This scratch integer is shared by the enum-typed reads. Each field is assigned from it
		// only when its own TryReadInt returns true, so a value left over from an earlier read
		// never reaches a later field.
		int ivalue = 0;

		long tag = msg.FindValueById(OutlookNamedPropertyId.BusyStatus);
		if (msg.TryReadInt(tag, ref ivalue))
			this.busyStatus = (OutlookBusyStatus)ivalue;

		tag = msg.FindValueById(OutlookNamedPropertyId.Location);
		this.location = msg.ReadTextByKey(tag);

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentSequence);
		msg.TryReadInt(tag, ref this.sequence);

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentAuxiliaryFlags);
		if (msg.TryReadInt(tag, ref ivalue))
			this.responseKind = (LinkFlags)ivalue;

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentStartWhole);
		msg.TryReadDateTime(tag, ref this.startTime);

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentEndWhole);
		msg.TryReadDateTime(tag, ref this.endTime);

		tag = msg.FindPropertyByName("Keywords");
		this.categories = msg.ReadRawString(tag);

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentSubType);
		// The all-day flag is taken from the appointment subtype property, and a missing value
		// counts as false.
		this.isAllDay = msg.ReadNullableBool(tag) ?? false;

		tag = msg.FindValueById(OutlookNamedPropertyId.ReminderSet);
		this.hasAlarm = msg.ReadNullableBool(tag) ?? false;

		tag = msg.FindValueById(OutlookNamedPropertyId.ReminderDelta);
		msg.TryReadInt(tag, ref this.reminderMinutes);

		if (this.reminderMinutes == 1525252321)
			this.reminderMinutes = 15;

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentStateFlags);
		if (msg.TryReadInt(tag, ref ivalue))
			this.meetingState = (OutlookMeetingState)ivalue;

		tag = msg.FindValueById(OutlookNamedPropertyId.Recurring);
		// A RecurrencePattern2 is created only for recurring items. Otherwise recurrence stays
		// null and BuildCalendar writes no recurrence.
		bool isRecurring = msg.ReadNullableBool(tag) ?? false;
		if (isRecurring)
			this.recurrence = new RecurrencePattern2(msg);

		this.attendees = new AttendeeList(msg);

		tag = msg.FindValueById(OutlookNamedPropertyId.CleanGlobalObjectId);
		this.globalObjectId = msg.ReadBytes(tag);

		tag = msg.FindValueById(OutlookNamedPropertyId.OwnerCriticalChange);
		msg.TryReadDateTime(tag, ref this.ownerCriticalChange);

		// The time-zone definitions are parsed only when their bytes are present. A null zone
		// makes AddEvent write the stored start or end time unconverted.
		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentTimeZoneDefinitionStartDisplay);
		byte[] bp = msg.ReadBytes(tag);
		if (bp != null)
			this.startTimeZone = VTimeZoneRecord.Parse(bp);

		tag = msg.FindValueById(OutlookNamedPropertyId.AppointmentTimeZoneDefinitionEndDisplay);
		bp = msg.ReadBytes(tag);
		if (bp != null)
			this.endTimeZone = VTimeZoneRecord.Parse(bp);

		tag = msg.FindValueById(OutlookNamedPropertyId.ClientIntent);
		if (msg.TryReadInt(tag, ref ivalue))
			this.clientIntent = (OutlookClientIntent)ivalue;
	}
	#endregion

	#region Properties
	// The item view members OutlookMessage2.CreateMessageImpl's callers read (as TaskItem/OutlookNote):
	// message class, subject, body.
	string IMailAddressInfo.DisplayName()
	{
		return messageClass;
	}

	string IMailAddressInfo.Address()
	{
		return subject;
	}

	string IMailAddressInfo.Label()
	{
		return body;
	}

	/// <summary>
	/// The MAPI message class of the item
	/// </summary>
	public string GetMessageClass()
	{
		return messageClass;
	}

	/// <summary>
	/// The body text of the item
	/// </summary>
	public string GetOrganizer()
	{
		return body;
	}

	/// <summary>
	/// The subject of the item
	/// </summary>
	public string GetSummary()
	{
		return subject;
	}

	/// <summary>
	/// The number of minutes that a reminder appears before the appointment
	/// </summary>
	public int GetReminderMinutes()
	{
		return reminderMinutes;
	}

	public void SetReminderMinutes(int value)
	{
		reminderMinutes = value;
	}

	/// <summary>
	/// Specifies whether the appointment has an associated reminder
	/// </summary>
	public bool GetHasAlarm()
	{
		return hasAlarm;
	}

	public void SetHasAlarm(bool value)
	{
		hasAlarm = value;
	}

	public bool GetIsResponse()
	{
		return isResponse;
	}

	public void SetIsResponse(bool value)
	{
		isResponse = value;
	}

	public OutlookClientIntent GetClientIntent()
	{
		return clientIntent;
	}

	public void SetClientIntent(OutlookClientIntent value)
	{
		clientIntent = value;
	}

	/// <summary>
	/// The time zone of the start time of the appointment
	/// </summary>
	public VTimeZoneRecord GetStartTimeZone()
	{
		return startTimeZone;
	}

	public void SetStartTimeZone(VTimeZoneRecord value)
	{
		startTimeZone = value;
	}

	/// <summary>
	/// The time zone of the end time of the appointment
	/// </summary>
	public VTimeZoneRecord GetEndTimeZone()
	{
		return endTimeZone;
	}

	public void SetEndTimeZone(VTimeZoneRecord value)
	{
		endTimeZone = value;
	}

	public AttendeeList GetAttendees()
	{
		return attendees;
	}

	public void SetAttendees(AttendeeList value)
	{
		attendees = value;
	}

	/// <summary>
	/// The recurrence of the appointment
	/// </summary>
	public RecurrencePattern2 GetRecurrence()
	{
		return recurrence;
	}

	public void SetRecurrence(RecurrencePattern2 value)
	{
		recurrence = value;
	}

	public bool GetIsAllDay()
	{
		return isAllDay;
	}

	public void SetIsAllDay(bool value)
	{
		isAllDay = value;
	}

	/// <summary>
	/// The categories of the appointment
	/// </summary>
	public string GetCategories()
	{
		return categories;
	}

	public void SetCategories(string value)
	{
		categories = value;
	}

	/// <summary>
	/// The start time of the appointment
	/// </summary>
	public DateTime GetStartTime()
	{
		return startTime;
	}

	public void SetStartTime(DateTime value)
	{
		startTime = value;
	}

	/// <summary>
	/// The end time of the appointment
	/// </summary>
	public DateTime GetEndTime()
	{
		return endTime;
	}

	public void SetEndTime(DateTime value)
	{
		endTime = value;
	}

	public int GetSequence()
	{
		return sequence;
	}

	public void SetSequence(int value)
	{
		sequence = value;
	}

	/// <summary>
	/// The business status of the user for the appointment
	/// </summary>
	public OutlookBusyStatus GetBusyStatus()
	{
		return busyStatus;
	}

	public void SetBusyStatus(OutlookBusyStatus value)
	{
		busyStatus = value;
	}

	/// <summary>
	/// The location name of the appointment
	/// </summary>
	public string GetLocation()
	{
		return location;
	}

	public void SetLocation(string value)
	{
		location = value;
	}

	/// <summary>
	/// The UID of the appointment taken from its Global Object Identifier
	/// </summary>
	public string ExtractUid()
	{
		// The first 40 bytes form a fixed header, and the length of the data block that follows is
		// read as a 32-bit integer at offset 36. A block length below 1, or one that is longer
		// than the bytes remaining after the header, yields an empty string.
		if (globalObjectId == null || globalObjectId.Length < 40)
			return string.Empty;

		int dataLength = BitConverter.ToInt32(globalObjectId, 36);
		if (dataLength < 1 || globalObjectId.Length - 40 < dataLength)
			return string.Empty;

		byte[] data = new byte[dataLength];
		Array.Copy(globalObjectId, 40, data, 0, dataLength);
		// If the data block begins with these 12 bytes, the bytes after them are the UID text.
		byte[] signature = new byte[] { 118, 67, 97, 108, 45, 85, 105, 100, 1, 0, 0, 0 };
		bool isVCalUid = dataLength >= signature.Length;
		// A data block shorter than the signature cannot carry a text UID, so the comparison is
		// skipped for it.
		for (int i = 0; isVCalUid && i < signature.Length; i++)
		{
			if (data[i] != signature[i])
			{
				isVCalUid = false;
				break;
			}
		}

		if (isVCalUid)
			return Encoding.UTF8.GetString(data, signature.Length, dataLength - signature.Length);

		// Any other id becomes lowercase hex of the whole array, header included, at two
		// characters per byte, so a 56-byte id gives 112 characters.
		StringBuilder hex = new StringBuilder();
		foreach (byte value in globalObjectId)
			hex.AppendFormat("{0:x2}", value);
		return hex.ToString();
	}

	internal LinkFlags GetResponseKind()
	{
		return responseKind;
	}

	internal void SetResponseKind(LinkFlags value)
	{
		responseKind = value;
	}

	/// <summary>
	/// Actual MAPI Meeting State
	/// </summary>
	internal OutlookMeetingState GetMeetingState()
	{
		return meetingState;
	}

	internal void SetMeetingState(OutlookMeetingState value)
	{
		meetingState = value;
	}
	#endregion

	#region Saving
	/// <summary>
	/// The one-argument save methods pass SingleOption.Default, the only format WriteCalendar
	/// accepts.
	/// </summary>
	public void SaveToFile(string filePath)
	{
		SaveToFile(filePath, SingleOption.Default);
	}

	public void SaveToFile(string filePath, SingleOption format)
	{
		if (string.IsNullOrEmpty(filePath))
			throw new ArgumentException("filePath should be specified");

		// FileMode.Create replaces any existing file. The using block closes the file even when
		// writing throws.
		using (FileStream stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
		{
			SaveToStream(stream, format);
		}
	}

	public void SaveToStream(Stream stream)
	{
		SaveToStream(stream, SingleOption.Default);
	}

	public void SaveToStream(Stream stream, SingleOption format)
	{
		// Text is always encoded as UTF-8 on this path, so characters outside ASCII are kept.
		WriteCalendar(stream, format, Encoding.UTF8);
	}

	// The name MeetingRequestConverter writes the meeting request's calendar by; DefaultMode has one value, the one format
	// (iCalendar) SingleOption.Default names here.
	internal void WriteTo(Stream stream, DefaultMode format, Encoding encoding)
	{
		WriteCalendar(stream, SingleOption.Default, encoding);
	}

	internal void WriteCalendar(Stream stream, SingleOption format, Encoding encoding)
	{
		// Arguments are checked before anything is built: a null stream, then an unwritable
		// stream, then an unsupported format. The calendar is rendered in memory and written in
		// one call, and the stream is left open for the caller.
		if (stream == null)
			throw new ArgumentNullException("stream");
		if (!stream.CanWrite)
			throw new NotSupportedException("stream does not support writing");
		if (format != SingleOption.Default)
			throw new NotSupportedException(string.Format("{0} is not supported", format));

		CalendarFile calendar = BuildCalendar();
		string text = calendar.ToString();
		byte[] bytes = encoding.GetBytes(text);
		stream.Write(bytes, 0, bytes.Length);
	}

	private CalendarFile BuildCalendar()
	{
		CalendarFile calendar = new CalendarFile();
		PropertyList properties = calendar.GetPropertyList();
		calendar.GetComponents();
		properties.AddProperty(VersionProperty.Default);
		string status = null;

		// The message class is lowercased, so the cases match it regardless of case. Any other
		// class, null included, gets METHOD:REQUEST and no status.
		switch (messageClass != null ? messageClass.ToLowerInvariant() : null)
		{
			case "ipm.schedule.meeting.request":
				properties.AddProperty(new MethodProperty("REQUEST"));
				break;
			case "ipm.schedule.meeting.resp.pos":
				properties.AddProperty(new MethodProperty("REPLY"));
				status = "ACCEPTED";
				break;
			case "ipm.schedule.meeting.resp.neg":
				properties.AddProperty(new MethodProperty("REPLY"));
				status = "DECLINED";
				break;
			case "ipm.schedule.meeting.canceled":
				properties.AddProperty(new MethodProperty("CANCEL"));
				break;
			case "ipm.schedule.meeting.resp.tent":
				// With isResponse false a tentative answer is written as REPLY, and with it true
				// as COUNTER. Both get the TENTATIVE status.
				if (!isResponse)
					properties.AddProperty(new MethodProperty("REPLY"));
				else
					properties.AddProperty(new MethodProperty("COUNTER"));
				status = "TENTATIVE";
				break;
			default:
				properties.AddProperty(new MethodProperty("REQUEST"));
				break;
		}

		properties.AddProperty(new ProductIdProperty("-//Spire//iCalender Builder (v3.0)//EN"));
		// AddEvent appends the event to the calendar's components before the recurrence is written
		// into the same calendar.
		AddEvent(calendar, status);
		if (recurrence != null)
			recurrence.WriteRecurrence(calendar);
		return calendar;
	}

	private void AddEvent(CalendarFile calendar, string status)
	{
		EventComponent evt = new EventComponent();
		// Attendees are written only when the meeting state carries the Meeting flag and an
		// attendee list exists. The status step below therefore finds attendees only in that case.
		if ((meetingState & OutlookMeetingState.Meeting) == OutlookMeetingState.Meeting && attendees != null)
			attendees.WriteAttendees(evt);

		PropertyList properties = evt.GetProperties();
		// Without a status the body becomes DESCRIPTION. With a status it becomes COMMENT, and
		// each attendee's PARTSTAT is overwritten with that status.
		if (string.IsNullOrEmpty(status))
		{
			properties.AddProperty(new DescriptionProperty(body));
		}
		else
		{
			PropertyList attendeeProperties = evt.FindPropertyGroup("ATTENDEE");
			if (attendeeProperties != null && attendeeProperties.Count > 0)
			{
				foreach (AttendeeProperty attendee in attendeeProperties)
				{
					if (attendee == null)
						continue;
					// Any existing PARTSTAT is removed first, so each attendee ends with exactly
					// one, set to the response's status.
					attendee.GetParameters().RemoveByName("PARTSTAT");
					attendee.GetParameters().Add(new ParticipationStatusProperty(status));
				}
			}
			properties.AddProperty(new CommentProperty(body));
		}

		if (!string.IsNullOrEmpty(categories))
			properties.AddProperty(new Categories(categories));

		// Both branches convert through the zone definition when one exists. All-day events are
		// written as DateValue dates, and other events as date-times through SetValue.
		if (isAllDay)
		{
			DateTime start = startTimeZone != null ? startTimeZone.ToLocalTime(startTime) : startTime;
			properties.AddProperty(new DtStartProperty(new DateValue(start)));
			DateTime end = endTimeZone != null ? endTimeZone.ToLocalTime(endTime) : endTime;
			properties.AddProperty(new DtEndProperty(new DateValue(end)));
		}
		else
		{
			DateTime start = startTimeZone != null ? startTimeZone.ToLocalTime(startTime) : startTime;
			DtStartProperty dtStart = new DtStartProperty();
			dtStart.SetValue(start, false);
			properties.AddProperty(dtStart);
			DateTime end = endTimeZone != null ? endTimeZone.ToLocalTime(endTime) : endTime;
			DtEndProperty dtEnd = new DtEndProperty();
			dtEnd.SetValue(end, false);
			properties.AddProperty(dtEnd);
		}

		if (!string.IsNullOrEmpty(location))
			properties.AddProperty(new LocationProperty(location));

		properties.AddProperty(new SequenceProperty(sequence));
		properties.AddProperty(new SummaryProperty(subject ?? string.Empty));

		// Free maps to TRANSPARENT, while Tentative, Busy and OutOfOffice map to OPAQUE. Any other
		// busy status adds no transparency property.
		switch (busyStatus)
		{
			case OutlookBusyStatus.Free:
				properties.AddProperty(new AlphaMode("TRANSPARENT"));
				break;
			case OutlookBusyStatus.Tentative:
			case OutlookBusyStatus.Busy:
			case OutlookBusyStatus.OutOfOffice:
				properties.AddProperty(new AlphaMode("OPAQUE"));
				break;
		}

		// ExtractUid returns an empty string when the id is missing, too short or inconsistent,
		// and in that case no UID property is added.
		string uid = ExtractUid();
		if (!string.IsNullOrEmpty(uid))
			properties.AddProperty(new UniqueIdProperty(uid));

		if (hasAlarm)
		{
			// The reminder minutes are split into days, hours and minutes. For example, 1500
			// minutes gives 1 day, 1500 / 60 % 24 = 1 hour and 0 minutes.
			int days = reminderMinutes / 1440;
			int hours = reminderMinutes / 60 % 24;
			int minutes = reminderMinutes % 60;
			evt.GetAlarms().Add(new AlarmComponent(new TimeSpanValue(days, hours, minutes, 0)));
		}

		calendar.GetComponents().Add(evt);
	}
	#endregion
}
