/// <summary>
/// Holds the calendar fields of an Outlook MAPI appointment or meeting message and writes them out
/// as iCalendar text. The internal constructor checks the message class, then reads each field
/// through the message's named-property tags. It builds recurrence and participant objects, and
/// deserializes the start and end time-zone definitions when their bytes are present. Get/Set pairs
/// let callers change values before saving. SaveToFile and the public SaveToStream overloads funnel
/// into the internal SaveToStream, which calls BuildCalendar; that picks the METHOD from the
/// message class, has AddEvent add the event, and then lets the recurrence work on the finished
/// calendar.
/// </summary>
internal sealed class MapiAppointment : IMessageSource
{
    /// <summary>
    /// Kept as read from the message; BuildCalendar lowercases it to choose the iCalendar METHOD
    /// and the attendee participation status.
    /// </summary>
    private string messageClass;
    private string body;
    private string subject;
    private RenvoNex.Outlook.OutlookBusyStatus busyStatus;
    private string location;
    private int appointmentSequence;
    private RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarAuxiliaryFlags auxiliaryFlags;
    private System.DateTime startTime;
    private TimeZoneDefinition2 startTimeZone;
    private System.DateTime endTime;
    private TimeZoneDefinition2 endTimeZone;
    private string categories;
    private bool isAllDay;
    private RenvoNex.Outlook.OutlookMeetingState meetingState;
    private AppointmentRecurrence recurrence;
    private AppointmentParticipants participants;
    /// <summary>
    /// Raw binary object id; ExtractUid reads a payload length at offset 36 and the payload from
    /// offset 40.
    /// </summary>
    private byte[] cleanGlobalObjectId;
    private System.DateTime ownerCriticalChange;
    private RenvoNex.Outlook.OutlookClientIntent clientIntent;
    /// <summary>
    /// The constructor never sets this, so it stays false unless SetIsResponseRequested is called;
    /// it decides COUNTER versus REPLY for tentative responses.
    /// </summary>
    private bool isResponseRequested;
    private bool reminderEnabled;
    /// <summary>
    /// Minutes before the start at which the alarm fires; AddEvent splits it into days, hours and
    /// minutes.
    /// </summary>
    private int reminderMinutes;

    /// <summary>
    /// Leaves every field at its default: a null messageClass takes the default REQUEST branch in
    /// BuildCalendar, and a null object id yields no UID.
    /// </summary>
    public MapiAppointment()
    {
    }

    internal MapiAppointment(OutlookMessage msg)
    {
        if (msg == null)
        {
            throw new System.ArgumentNullException("msg");
        }
        // Accepts the exact class IPM.Appointment or any class starting with IPM.Appointment. or
        // IPM.Schedule.meeting., all compared case-insensitively; anything else is rejected before
        // any property is read.
        if (!msg.GetMessageClass().Equals("IPM.Appointment", System.StringComparison.OrdinalIgnoreCase)
            && !msg.GetMessageClass().StartsWith("IPM.Appointment.", System.StringComparison.OrdinalIgnoreCase)
            && !msg.GetMessageClass().StartsWith("IPM.Schedule.meeting.", System.StringComparison.OrdinalIgnoreCase))
        {
            throw new System.ArgumentException("Unexpected message", "msg");
        }
        messageClass = msg.GetMessageClass();
        subject = msg.GetSubject();
        body = msg.GetPlainTextBody();

        // One scratch integer is reused for every enum read, and each cast is guarded by the
        // read's result, so a missing property leaves that field at its default.
        int value = 0;
        long tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.BusyStatus);
        if (msg.TryReadInt(tag, ref value))
        {
            busyStatus = (RenvoNex.Outlook.OutlookBusyStatus)value;
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Location);
        location = msg.ReadAuto(tag);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentSequence);
        // Read straight into the field rather than through the scratch value, with no cast needed.
        msg.TryReadInt(tag, ref appointmentSequence);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentAuxiliaryFlags);
        if (msg.TryReadInt(tag, ref value))
        {
            auxiliaryFlags = (RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarAuxiliaryFlags)value;
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentStartWhole);
        msg.TryReadDate(tag, ref startTime);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentEndWhole);
        msg.TryReadDate(tag, ref endTime);
        // Categories come from a named property looked up by the string name, not from a numeric
        // id like the other fields.
        tag = msg.GetNamedPropertyTag("Keywords");
        categories = msg.ReadDecoded(tag);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentSubType);
        // GetValueOrDefault turns an absent flag into false, so an appointment without this
        // property is treated as timed.
        isAllDay = msg.ReadBool(tag).GetValueOrDefault();
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.ReminderSet);
        reminderEnabled = msg.ReadBool(tag).GetValueOrDefault();
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.ReminderDelta);
        msg.TryReadInt(tag, ref reminderMinutes);
        // A stored value equal to this exact constant is replaced by 15 minutes; every other value
        // is kept as read.
        if (reminderMinutes == 1525252321)
        {
            reminderMinutes = 15;
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentStateFlags);
        if (msg.TryReadInt(tag, ref value))
        {
            meetingState = (RenvoNex.Outlook.OutlookMeetingState)value;
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.Recurring);
        // Recurrence is only parsed when the recurring flag is true; otherwise it stays null and
        // BuildCalendar skips it.
        if (msg.ReadBool(tag).GetValueOrDefault())
        {
            recurrence = new AppointmentRecurrence(msg);
        }
        // Participants are always constructed, but AddEvent only writes them for messages whose
        // meeting state has the Meeting flag.
        participants = new AppointmentParticipants(msg);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.CleanGlobalObjectId);
        cleanGlobalObjectId = msg.ReadBytes(tag);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.OwnerCriticalChange);
        msg.TryReadDate(tag, ref ownerCriticalChange);
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentTimeZoneDefinitionStartDisplay);
        // Time-zone blobs are optional; when absent the zone stays null and AddEvent uses the
        // stored times unconverted.
        byte[] timeZoneData = msg.ReadBytes(tag);
        if (timeZoneData != null)
        {
            startTimeZone = TimeZoneDefinition2.Deserialize(timeZoneData);
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.AppointmentTimeZoneDefinitionEndDisplay);
        timeZoneData = msg.ReadBytes(tag);
        if (timeZoneData != null)
        {
            endTimeZone = TimeZoneDefinition2.Deserialize(timeZoneData);
        }
        tag = msg.GetPropertyTag(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.ClientIntent);
        if (msg.TryReadInt(tag, ref value))
        {
            clientIntent = (RenvoNex.Outlook.OutlookClientIntent)value;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string GetMessageClass() { return messageClass; }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetSubject() { return body; }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetOrganizer() { return subject; }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetReminderMinutes() { return reminderMinutes; }
    /// <summary>
    /// No range check is made; the value flows directly into the alarm split in AddEvent.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public void SetReminderMinutes(int A_0) { reminderMinutes = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetReminderEnabled() { return reminderEnabled; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetReminderEnabled(bool A_0) { reminderEnabled = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsResponseRequested() { return isResponseRequested; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsResponseRequested(bool A_0) { isResponseRequested = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public RenvoNex.Outlook.OutlookClientIntent GetClientIntent() { return clientIntent; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetClientIntent(RenvoNex.Outlook.OutlookClientIntent A_0) { clientIntent = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public TimeZoneDefinition2 GetStartTimeZone() { return startTimeZone; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetStartTimeZone(TimeZoneDefinition2 A_0) { startTimeZone = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public TimeZoneDefinition2 GetEndTimeZone() { return endTimeZone; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEndTimeZone(TimeZoneDefinition2 A_0) { endTimeZone = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public AppointmentParticipants GetParticipants() { return participants; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetParticipants(AppointmentParticipants A_0) { participants = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public AppointmentRecurrence GetRecurrence() { return recurrence; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetRecurrence(AppointmentRecurrence A_0) { recurrence = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public bool GetIsAllDay() { return isAllDay; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetIsAllDay(bool A_0) { isAllDay = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetCategories() { return categories; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetCategories(string A_0) { categories = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime GetStartTime() { return startTime; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetStartTime(System.DateTime A_0) { startTime = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public System.DateTime GetEndTime() { return endTime; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetEndTime(System.DateTime A_0) { endTime = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public int GetAppointmentSequence() { return appointmentSequence; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAppointmentSequence(int A_0) { appointmentSequence = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public RenvoNex.Outlook.OutlookBusyStatus GetBusyStatus() { return busyStatus; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetBusyStatus(RenvoNex.Outlook.OutlookBusyStatus A_0) { busyStatus = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    public string GetLocation() { return location; }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetLocation(string A_0) { location = A_0; }

    /// <summary>
    /// Gets a UID string from the binary object id: the embedded payload as UTF-8 text when it
    /// starts with the signature, otherwise the whole id as lowercase hex.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public string ExtractUid()
    {
        // Ids shorter than the 40-byte header hold no length field, so an empty string is returned
        // and AddEvent writes no UID.
        if (cleanGlobalObjectId == null || cleanGlobalObjectId.Length < 40)
        {
            return string.Empty;
        }
        // The payload length is read with BitConverter from the four bytes at offset 36, just
        // before the payload.
        int dataLength = System.BitConverter.ToInt32(cleanGlobalObjectId, 36);
        // Rejects zero or negative lengths and lengths running past the array; for example a
        // 60-byte id allows at most 20 payload bytes, so a length of 21 gives an empty result.
        if (dataLength < 1 || cleanGlobalObjectId.Length - 40 < dataLength)
        {
            return string.Empty;
        }
        byte[] data = new byte[dataLength];
        System.Array.Copy(cleanGlobalObjectId, 40, data, 0, dataLength);
        byte[] vCalSignature = new byte[] { 118, 67, 97, 108, 45, 85, 105, 100, 1, 0, 0, 0 };
        // A payload shorter than the 12-byte signature cannot match, so the loop is skipped and
        // the hex form is used.
        bool isVCalUid = dataLength >= vCalSignature.Length;
        for (int i = 0; isVCalUid && i < vCalSignature.Length; i++)
        {
            if (data[i] != vCalSignature[i])
            {
                isVCalUid = false;
                break;
            }
        }
        if (isVCalUid)
        {
            // On a match, everything after the signature to the end of the payload is decoded as
            // UTF-8 and returned as the UID.
            return System.Text.Encoding.UTF8.GetString(data, vCalSignature.Length, dataLength - vCalSignature.Length);
        }
        // The fallback encodes the entire id, header included, as two lowercase hex digits per
        // byte, so a 56-byte id gives a 112-character string.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        foreach (byte item in cleanGlobalObjectId)
        {
            builder.AppendFormat("{0:x2}", item);
        }
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarAuxiliaryFlags GetAuxiliaryFlags() { return auxiliaryFlags; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetAuxiliaryFlags(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookCalendarAuxiliaryFlags A_0) { auxiliaryFlags = A_0; }
    [System.Runtime.CompilerServices.SpecialName]
    internal RenvoNex.Outlook.OutlookMeetingState GetMeetingState() { return meetingState; }
    [System.Runtime.CompilerServices.SpecialName]
    internal void SetMeetingState(RenvoNex.Outlook.OutlookMeetingState A_0) { meetingState = A_0; }

    /// <summary>
    /// Defaults the format to ICS.
    /// </summary>
    public void SaveToFile(string filePath)
    {
        SaveToFile(filePath, RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat.Ics);
    }

    public void SaveToFile(string filePath, RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat format)
    {
        if (string.IsNullOrEmpty(filePath))
        {
            throw new System.ArgumentException("filePath should be specified");
        }
        // FileMode.Create truncates an existing file; the using block closes it even when writing
        // throws.
        using (System.IO.FileStream stream = new System.IO.FileStream(filePath, System.IO.FileMode.Create, System.IO.FileAccess.Write))
        {
            SaveToStream(stream, format);
        }
    }

    public void SaveToStream(System.IO.Stream stream)
    {
        SaveToStream(stream, RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat.Ics);
    }

    public void SaveToStream(System.IO.Stream stream, RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat format)
    {
        // The public overloads always encode as UTF-8, so characters outside ASCII round-trip
        // through them.
        SaveToStream(stream, format, System.Text.Encoding.UTF8);
    }

    /// <summary>
    /// Checks run in order: null stream, unwritable stream, then unsupported format, so the
    /// calendar is only built once all three pass.
    /// </summary>
    internal void SaveToStream(System.IO.Stream stream, RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat format, System.Text.Encoding encoding)
    {
        if (stream == null)
        {
            throw new System.ArgumentNullException("stream");
        }
        if (!stream.CanWrite)
        {
            throw new System.NotSupportedException("stream does not support writing");
        }
        // ICS is the only format this method writes; any other enum value throws
        // NotSupportedException.
        if (format != RenvoNex.Implementation.Parsing.Appointment.AppointmentOutFormat.Ics)
        {
            throw new System.NotSupportedException(string.Format("{0} is not supported", format));
        }
        Calendar2 calendar = BuildCalendar();
        string text = calendar.ToString();
        // The whole calendar is encoded in memory and written in one call; the stream is not
        // flushed or closed here, so the caller keeps ownership of it.
        byte[] bytes = encoding.GetBytes(text);
        stream.Write(bytes, 0, bytes.Length);
    }

    /// <summary>
    /// Builds a calendar with VERSION, METHOD and PRODID, then the event, then the recurrence.
    /// </summary>
    private Calendar2 BuildCalendar()
    {
        Calendar2 calendar = new Calendar2();
        AttendeeCollection properties = calendar.GetProperties();
        calendar.GetComponents();
        properties.Add(VersionProperty.Version2);
        string participationStatus = null;
        // Message classes are matched in lowercase, so the constructor's case-insensitive
        // acceptance still reaches these cases; a null class goes to the default branch.
        switch (messageClass == null ? null : messageClass.ToLowerInvariant())
        {
            case "ipm.schedule.meeting.request":
                properties.Add(new CalendarMethod("REQUEST"));
                break;
            case "ipm.schedule.meeting.resp.pos":
                properties.Add(new CalendarMethod("REPLY"));
                participationStatus = "ACCEPTED";
                break;
            case "ipm.schedule.meeting.resp.neg":
                properties.Add(new CalendarMethod("REPLY"));
                participationStatus = "DECLINED";
                break;
            case "ipm.schedule.meeting.canceled":
                properties.Add(new CalendarMethod("CANCEL"));
                break;
            // A tentative response becomes COUNTER only when isResponseRequested is set, otherwise
            // a plain REPLY; both carry TENTATIVE as the attendee status.
            case "ipm.schedule.meeting.resp.tent":
                if (isResponseRequested)
                {
                    properties.Add(new CalendarMethod("COUNTER"));
                }
                else
                {
                    properties.Add(new CalendarMethod("REPLY"));
                }
                participationStatus = "TENTATIVE";
                break;
            // Plain appointments and any class not listed here, such as an IPM.Appointment.
            // subclass, are written as REQUEST with no participation status.
            case "ipm.appointment":
            default:
                properties.Add(new CalendarMethod("REQUEST"));
                break;
        }
        properties.Add(new ProductIdProperty("-//Example//iCalender Builder (v3.0)//EN"));
        AddEvent(calendar, participationStatus);
        // Runs after AddEvent, so the calendar passed to the recurrence already contains the
        // event.
        if (recurrence != null)
        {
            recurrence.ApplyTo(calendar);
        }
        return calendar;
    }

    /// <summary>
    /// Builds the event and appends it to the calendar; participationStatus is null unless the
    /// message is a meeting response.
    /// </summary>
    private void AddEvent(Calendar2 calendar, string participationStatus)
    {
        CalendarEvent2 calendarEvent = new CalendarEvent2();
        // Participants are added first so the ATTENDEE lookup below sees the attendees this call
        // writes.
        if ((meetingState & RenvoNex.Outlook.OutlookMeetingState.Meeting) == RenvoNex.Outlook.OutlookMeetingState.Meeting && participants != null)
        {
            participants.AddTo(calendarEvent);
        }
        AttendeeCollection properties = calendarEvent.GetProperties();
        // Without a participation status the body goes into DESCRIPTION; for responses it goes
        // into COMMENT and each attendee's status is rewritten.
        if (string.IsNullOrEmpty(participationStatus))
        {
            properties.Add(new DescriptionProperty(body));
        }
        else
        {
            AttendeeCollection attendees = calendarEvent.GetPropertiesByName("ATTENDEE");
            if (attendees != null && attendees.Count > 0)
            {
                foreach (AttendeeProperty attendee in attendees)
                {
                    if (attendee != null)
                    {
                        // The existing PARTSTAT parameter is removed before the new one is added,
                        // so each attendee ends up with exactly one.
                        attendee.GetParameters().Remove("PARTSTAT");
                        attendee.GetParameters().Add(new EntryPartKinds(participationStatus));
                    }
                }
            }
            properties.Add(new CommentProperty(body));
        }
        if (!string.IsNullOrEmpty(categories))
        {
            properties.Add(new CategoriesProperty(categories));
        }
        // Both branches convert through the stored time zone when one exists; the all-day branch
        // wraps each date in an EndCondition, while the timed branch sets the value with the false
        // flag.
        if (isAllDay)
        {
            System.DateTime start = startTimeZone != null ? startTimeZone.ToLocalTime(startTime) : startTime;
            properties.Add(new DtStartProperty(new EndCondition(start)));
            System.DateTime end = endTimeZone != null ? endTimeZone.ToLocalTime(endTime) : endTime;
            properties.Add(new DateEndProperty(new EndCondition(end)));
        }
        else
        {
            System.DateTime start = startTimeZone != null ? startTimeZone.ToLocalTime(startTime) : startTime;
            DtStartProperty startProperty = new DtStartProperty();
            startProperty.SetValue(start, false);
            properties.Add(startProperty);
            System.DateTime end = endTimeZone != null ? endTimeZone.ToLocalTime(endTime) : endTime;
            DateEndProperty endProperty = new DateEndProperty();
            endProperty.SetValue(end, false);
            properties.Add(endProperty);
        }
        if (!string.IsNullOrEmpty(location))
        {
            properties.Add(new LocationProperty(location));
        }
        // SEQUENCE is always written, including 0 when the property was missing.
        properties.Add(new SequenceProperty(appointmentSequence));
        // SUMMARY is always present; a null subject becomes an empty string.
        properties.Add(new SummaryProperty(subject ?? string.Empty));
        // Free maps to TRANSPARENT and Tentative, Busy and OutOfOffice to OPAQUE; any other status
        // value writes no TRANSP property.
        switch (busyStatus)
        {
            case RenvoNex.Outlook.OutlookBusyStatus.Free:
                properties.Add(new TransparencyProperty("TRANSPARENT"));
                break;
            case RenvoNex.Outlook.OutlookBusyStatus.Tentative:
            case RenvoNex.Outlook.OutlookBusyStatus.Busy:
            case RenvoNex.Outlook.OutlookBusyStatus.OutOfOffice:
                properties.Add(new TransparencyProperty("OPAQUE"));
                break;
        }
        // UID is omitted when ExtractUid returns an empty string.
        string uid = ExtractUid();
        if (!string.IsNullOrEmpty(uid))
        {
            properties.Add(new UidProperty(uid));
        }
        if (reminderEnabled)
        {
            // Integer division splits the minutes; for example 1500 gives 1 day, 1 hour and 0
            // minutes, and a negative value such as -90 gives 0 days, -1 hour and -30 minutes.
            int days = reminderMinutes / 1440;
            int hours = reminderMinutes / 60 % 24;
            int minutes = reminderMinutes % 60;
            calendarEvent.GetComponents().Add(new AlarmComponent(new TimeSpanValue(days, hours, minutes, 0)));
        }
        // The event is appended only after all its properties and its alarm are in place.
        calendar.GetComponents().Add(calendarEvent);
    }
}
