/*
 * Converts a parsed calendar event or a MIME mail message into an OutlookMessage, and adds file
 * attachments to an attachment collection. FromMimeMessage looks through the mail parts for a
 * text/calendar part and hands the first one that loads to FromCalendarComponent, which writes the
 * event fields as named properties keyed by appointmentSet or meetingSet. If no calendar part
 * loads, it builds a plain message instead. AddAttachment builds each MsgAttachment from property
 * items and appends it last, because its index properties are taken from the collection's count
 * before the add.
 */
using System;
using System.Text;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{
	// -------------------------------------------------------------------

	/// <summary>
	/// vCalendar 对象转 Outlook 邮件对象，用于预约待办任务
	/// </summary>
	private static OutlookMessage FromCalendarComponent(CalendarFile calendar, AttachmentKind kind, string defaultOrganizer) {
		EventComponent calendarEvent;

		// With no VEVENT group the method returns null, and no message is built.
		calendarEvent = (EventComponent)calendar.GetPropertyGroup("VEVENT");
		if (calendarEvent == null)
			return null;

		Guid appointmentSet, meetingSet;

		appointmentSet = new Guid("00062002-0000-0000-C000-000000000046");
		meetingSet = new Guid("6ED8DA90-450B-101B-98DA-00AA003F1305");

		// Every optional event field falls back to a default when missing: an empty string here,
		// and defaultOrganizer for the organizer.
		string subject = calendarEvent.Summary() == null
            ? string.Empty : calendarEvent.Summary().Value();

		string organizer = calendarEvent.Organizer() == null
            ? defaultOrganizer : calendarEvent.Organizer().Value().Replace("mailto:", string.Empty);

		string body = calendarEvent.Description() == null
            ? string.Empty : calendarEvent.Description().Value();
		// Both the uppercase "\N" and the lowercase "\n" escapes become a line break.
		body = body.Replace("\\N", "\r\n").Replace("\\n", "\r\n").Replace("\\,", ",").Replace("\\;", ";");

		PropertyList attendees = calendarEvent.GetProperties("ATTENDEE");

		string recipients;
		recipients = string.Empty;
		if (attendees != null) {
			foreach (Attendee attendee in attendees) {
				var name = string.Empty;
				var commonName = attendee.GetParameter("CN");

				if ((commonName != null) && !string.IsNullOrEmpty(commonName.Value())) {
					name = commonName.Value();

					recipients += string.Format("{0} <{1}>;", name, attendee.Value().Replace("mailto:", string.Empty));
				} else {
					recipients += attendee.Value().Replace("mailto:", string.Empty) + ";";
				}
			}
		}

		OutlookMessage message = new OutlookMessage(organizer, recipients, subject, body, kind);
		// The body passes through ConvertUnicodeToAscii before it is stored as the RTF body
		// content, while the constructor received the unconverted text.
		message.SetBodyContent(TextTransforms.ConvertUnicodeToAscii(body), RenvoNex.Outlook.OutlookContentType.Rtf);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(1L), 33350L, appointmentSet);

		// DTEND
		DateProperty endProperty;
		endProperty = (DateProperty)calendarEvent.GetProperty("DTEND");
		// A missing DTEND leaves default(DateTime), which is still written as the end time.
		DateTime end = endProperty == null ? default(DateTime) : endProperty.GetValueRecord().ToDateTime();
		PropertyItem endItem = PropertyItem.CreateFromDate(Constants.EndDate, end);
		message.SetPropertyBytes(AlertKind.SystemTime, endItem.Bytes(), 33294L, appointmentSet);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(0L), 33370L, appointmentSet);

		// SEQUENCE
		SequenceProperty sequenceProperty;
		sequenceProperty = (SequenceProperty)calendarEvent.GetProperty("SEQUENCE");
		long sequence;
		sequence = 0;
		if (sequenceProperty != null)
			sequence = sequenceProperty.Sequence;
		// SEQUENCE defaults to 0 when absent and is stored as an 8-byte integer.
		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(sequence), 33281L, appointmentSet);

		// DTSTART
		DtStartProperty startProperty = calendarEvent.DtStart();
		DateTime start = startProperty == null ? default(DateTime) : startProperty.GetValueRecord().ToDateTime();
		PropertyItem startItem = PropertyItem.CreateFromDate(Constants.StartDate, start);
		message.SetPropertyBytes(AlertKind.SystemTime, startItem.Bytes(), 33293L, appointmentSet);
		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(3L), 33303L, appointmentSet);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(0L), 33301L, appointmentSet);

		// 消息响应状态
		long responseStatus;
		// STATUS maps Cancelled to 0, Tentative to 1 and Confirmed to 2. A missing status, or any
		// other value, keeps the default of 1.
		responseStatus = 1L;
		StatusProperty statusProperty;
		statusProperty = (StatusProperty)calendarEvent.GetProperty("STATUS");
		if (statusProperty != null)
		{
			if (statusProperty.Value() == StatusProperty.Cancelled.Value()) {
				responseStatus = 0L;
			}
			else if (statusProperty.Value() == StatusProperty.Tentative.Value()) {
				responseStatus = 1L;
			}
			else if (statusProperty.Value() == StatusProperty.Confirmed.Value()) {
				responseStatus = 2L;
			}
		}

		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(responseStatus), 33285L, appointmentSet);

		// The same header bytes are stored under two meetingSet IDs, 35 and 3.
		byte[] globalObjectId = message.BuildStreamHeader();

		message.SetPropertyBytes(AlertKind.Binary, globalObjectId, 35L, meetingSet);
		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(0L), 33345L, appointmentSet);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(1L), 33321L, appointmentSet);
		message.SetPropertyBytes(AlertKind.Binary, globalObjectId, 3L, meetingSet);
		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(2L), 33316L, appointmentSet);

		long recurring;
		recurring = 0L;
		byte[] recurrence;
		// A non-null result from the codec is stored as recurrence data and sets the recurring
		// flag to 1. The flag is then written under both property sets whether or not the codec
		// returned data.
		recurrence = RecurrenceRuleCodec.ConvertRecurrenceToBytes(calendarEvent);
		if (recurrence != null)
		{
			message.SetPropertyBytes(AlertKind.Binary, recurrence, 33302L, appointmentSet);
			recurring = 1L;
		}

		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(recurring), 5L, meetingSet);
		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(recurring), 33315L, appointmentSet);

		string location = calendarEvent.Location() == null
            ? string.Empty : calendarEvent.Location().Value();

		// The location is encoded as UTF-16 with the Unicode type for AttachmentKind.Unicode, and
		// as ASCII String8 otherwise.
		if (kind == AttachmentKind.Unicode) {
			message.SetPropertyBytes(AlertKind.Unicode, Encoding.Unicode.GetBytes(location), 33288L, appointmentSet);
		}
		else {
			message.SetPropertyBytes(AlertKind.String8, Encoding.ASCII.GetBytes(location), 33288L, appointmentSet);
		}

		// CREATED
		DateTime changeTime = default(DateTime);
		CreatedProperty createdProperty;
		createdProperty = (CreatedProperty)calendarEvent.GetProperty("CREATED");
		// The creation, modification and submit times are set only when CREATED exists, and they
		// all get the same value.
		if (createdProperty != null)
		{
			changeTime = createdProperty.GetValueRecord().ToDateTime();
			message.Process(PropertyItem.CreateFromDate(Constants.CreationTime, changeTime));
			message.Process(PropertyItem.CreateFromDate(Constants.LastModificationTime, changeTime));
			message.Process(PropertyItem.CreateFromDate(Constants.ClientSubmitTime, changeTime));
		}

		// DTSTAMP
		DateTimeStampProperty stampProperty;
		stampProperty = (DateTimeStampProperty)calendarEvent.GetProperty("DTSTAMP");
		// changeTime takes the last of CREATED, DTSTAMP and the owner-critical-change value that
		// is present, in that order. With none of them it stays default(DateTime).
		if (stampProperty != null)
		{
			changeTime = stampProperty.GetValueRecord().ToDateTime();
		}

		TextProperty criticalChange;
		criticalChange = (TextProperty)calendarEvent.GetProperty("X-MICROSOFT-CDO-OWNER-CRITICAL-CHANGE");
		if (criticalChange != null)
		{
			var criticalStamp = new DateTimeStampProperty(criticalChange.Value());
			changeTime = criticalStamp.GetValueRecord().ToDateTime();
		}

		// Constants.CreationTime serves only to build the item here; its Bytes() are what get
		// stored under meetingSet ID 26.
		PropertyItem changeItem = PropertyItem.CreateFromDate(Constants.CreationTime, changeTime);
		message.SetPropertyBytes(AlertKind.SystemTime, changeItem.Bytes(), 26L, meetingSet);
		message.SetPropertyBytes(AlertKind.Integer, BitConverter.GetBytes(5L), 33304L, appointmentSet);

		TextProperty importance;
		importance = (TextProperty)calendarEvent.GetProperty("X-MICROSOFT-CDO-IMPORTANCE");
		// int.Parse throws a FormatException if the importance value is not a plain integer.
		if (importance != null) message.Process(PropertyItem.CreateFromLong(Constants.Importance, int.Parse(importance.Value())));

		// 设置邮件类型
		if (kind == AttachmentKind.Unicode) {
			message.Process(PropertyItem.CreateFromBytes(Constants.MessageClassUnicode, Encoding.Unicode.GetBytes("IPM.Schedule.Meeting.Request")));
		}
		else {
			message.Process(PropertyItem.CreateFromBytes(Constants.MessageClass, Encoding.ASCII.GetBytes("IPM.Schedule.Meeting.Request")));
		}

		message.Process(PropertyItem.CreateFromLong(Constants.ResponseRequested, 1L));
		message.Process(PropertyItem.CreateFromLong(Constants.ReplyRequested, 1L));

		// 是否全天
		long allDay;
		allDay = 0L;
		TextProperty allDayProperty;
		allDayProperty = (TextProperty)calendarEvent.GetProperty("X-MICROSOFT-CDO-ALLDAYEVENT");
		// Only the exact, case-sensitive string "TRUE" marks the event as all-day.
		if (allDayProperty != null && allDayProperty.Value() == "TRUE")
		{
			allDay = 1L;
		}

		message.SetPropertyBytes(AlertKind.Boolean, BitConverter.GetBytes(allDay), 33301L, appointmentSet);

		if (kind == AttachmentKind.Unicode) {
			message.SetPropertyBytes(AlertKind.Unicode, Encoding.Unicode.GetBytes("IPM.Appointment"), 36L, meetingSet);
		}
		else {
			message.SetPropertyBytes(AlertKind.String8, Encoding.ASCII.GetBytes("IPM.Appointment"), 36L, meetingSet);
		}

		// The finished message is flagged as read before it is returned.
		message.SetMessageFlags(RenvoNex.Outlook.OutlookMessageFlags.Read);
		return message;
	}

	// -------------------------------------------------------------------

	/// <summary> 从邮件对象生成Outlook邮件对象，含日历内容时生成预约 </summary>
	private OutlookMessage FromMimeMessage(MailMessage2 source) {
		string sender, recipients, subject, body;
		OutlookMessage message;

		// Parts are checked in order, and the first text/calendar part whose content loads as a
		// calendar makes the result an appointment. Parts that fail to load are skipped.
		foreach (MimePart2 part in source.Parts()) {
			if (part.ContentType().MediaType == "text/calendar") {
				CalendarFile calendar = CalendarFile.Load(part.ContentStream());
				if (calendar != null) {
					// Mail-derived appointments always use AttachmentKind.Unicode, with the sender
					// address as the fallback organizer.
					return FromCalendarComponent(calendar, AttachmentKind.Unicode,
						source.From() == null ? string.Empty : source.From().Address);
				}
			}
		}

		sender = source.From() == null ? string.Empty : source.From().Address;
		// The recipient string comes from the Cc list, and the subject from Comments().
		recipients = source.Cc().GetAddressList();
		subject = source.Comments();
		body = source.Body();

		message = new OutlookMessage(sender, recipients, subject, body);
		// The HTML body goes through TryCompressUtf16Text and is stored as the RTF body content.
		message.SetBodyContent(TextTransforms.TryCompressUtf16Text(source.HtmlBody()), RenvoNex.Outlook.OutlookContentType.Rtf);

		// All three message times come from the mail's single Date() value.
		message.Process(PropertyItem.CreateFromDate(Constants.CreationTime, source.Date()));
		message.Process(PropertyItem.CreateFromDate(Constants.LastModificationTime, source.Date()));
		message.Process(PropertyItem.CreateFromDate(Constants.ClientSubmitTime, source.Date()));

		return message;
	}

	// ---------------------------------------------------------------------------

	/// <summary> 添加附件 </summary>
	/// <param name="attachments">附件集合</param>
	/// <param name="fileName">附件文件名</param>
	/// <param name="data">附件内容</param>
	/// <param name="kind">附件类型</param>
	/// <param name="omitTimes">为 true 时不写入时间</param>
	/// <param name="isInline">是否为内嵌附件</param>
	private void AddAttachment(RenvoNex.Outlook.OutlookAttachmentCollection attachments, string fileName, byte[] data, AttachmentKind kind, bool omitTimes, bool isInline) {
		MsgAttachment attachment;
		Encoding encoding;
		int typeOffset;

		// Unicode attachments add 1 to each string property tag through typeOffset and encode text
		// as UTF-16. Otherwise ASCII is used with the base tag.
		typeOffset = 0;
		encoding = Encoding.ASCII;
		if (kind == AttachmentKind.Unicode) {
			encoding = Encoding.Unicode;
			typeOffset = 1;
		}

		if (fileName == null)
			fileName = string.Format("ATT{0:D5}.bin", attachments.Count + 1);

		attachment = new MsgAttachment();
		// AttachNumber and RecordKey both use the zero-based count before Add at the end, so the
		// first attachment gets 0. Adding earlier would shift both values by one.
		attachment.Process(PropertyItem.CreateFromLong(Constants.AttachNumber, attachments.Count)); //附件排列顺序
		attachment.Process(PropertyItem.CreateFromLong(Constants.ObjectType, 7L));
		attachment.Process(PropertyItem.CreateFromLong(Constants.Access, 2L));
		attachment.Process(PropertyItem.CreateFromLong(Constants.AccessLevel, 0L));
		attachment.Process(PropertyItem.CreateFromLong(Constants.AttachMethod, 1L));
		attachment.Process(PropertyItem.CreateFromLong(Constants.RenderingPosition, 4294967295L));
		attachment.Process(PropertyItem.CreateFromLongPair(924057603L, 0L, 6L));
		attachment.Process(PropertyItem.CreateFromLongPair(2147090435L, 0L, 0L));
		attachment.Process(PropertyItem.CreateFromLongPair(2147287043L, 0L, 0L));
		attachment.Process(PropertyItem.CreateFromBytes(Constants.RecordKey, RtfCompressionHelper.ToLittleEndianBytes(attachments.Count)));
		attachment.Process(PropertyItem.CreateFromBytes(Constants.DisplayName + typeOffset, encoding.GetBytes(fileName)));
		attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachRendering, new byte[0]));

		// When omitTimes is false, all four timestamps use DateTime.Now, read separately for each
		// call.
		if (!omitTimes)
		{
			attachment.Process(PropertyItem.CreateFromDate(Constants.CreationTime, DateTime.Now));
			attachment.Process(PropertyItem.CreateFromDate(Constants.LastModificationTime, DateTime.Now));
			attachment.Process(PropertyItem.CreateFromDate(2147156032L, DateTime.Now));
			attachment.Process(PropertyItem.CreateFromDate(2147221568L, DateTime.Now));
		}

		// The data flags value depends only on whether the attachment is Unicode.
		long dataFlags = kind == AttachmentKind.Unicode ? 265849 : 134777;
		attachment.Process(PropertyItem.CreateFromLong(Constants.AttachDataFlags, dataFlags));
		attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachDataBinary, data));

		string extension = string.Empty;
		string[] parts;
		string shortName, longName;

		if (isInline)
		{
			// An inline name is cut at "@" only when "@" is not the first character. So
			// "logo.png@part1" gives the name "logo.png" and the extension "png", while the
			// content ID keeps the full string.
			int at = fileName.IndexOf("@");
			string name = at > 0 ? fileName.Substring(0, at) : fileName;
			parts = name.Split('.');
			// The extension taken is the last dot segment. For "a.b.c" that is "c".
			if (parts.Length - 1 > 0)
				extension = parts[parts.Length - 1];

			attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachContentId + typeOffset, encoding.GetBytes(fileName)));
			attachment.Process(PropertyItem.CreateFromLongPair(924057603L, 4L, 0L));
			attachment.Process(PropertyItem.CreateFromLongPair(2147352587L, 1L, 0L));
			shortName = longName = name;
		}
		else
		{
			parts = fileName.Split('.');
			extension = parts[parts.Length - 1];

			if (fileName.Length > 12)
			{
				// Names over 12 characters are cut to 12 characters including the extension.
				// "quarterly-report.pdf" keeps 12−3−1=8 characters and becomes "quarterl.pdf". An
				// empty extension, or one of 12 or more characters, gives the first 12 characters
				// instead.
				if (extension.Length > 0 && extension.Length < 12)
					shortName = fileName.Substring(0, 12 - extension.Length - 1) + "." + extension;
				else
					shortName = fileName.Substring(0, 12);
			}
			else
			{
				shortName = fileName;
			}
			longName = fileName;
			attachment.Process(PropertyItem.CreateFromLongPair(2147352587L, 0L, 0L));
		}

		// Inline attachments use the "@"-stripped name for both the short and long file names.
		attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachFilename + typeOffset, encoding.GetBytes(shortName)));
		attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachLongFilename + typeOffset, encoding.GetBytes(longName)));

		// The extension property is written with a leading dot, so "png" becomes ".png". A name
		// ending in "." leaves the extension empty and writes nothing.
		if (parts.Length > 1 && extension.Length > 0)
			attachment.Process(PropertyItem.CreateFromBytes(Constants.AttachExtension + typeOffset, encoding.GetBytes("." + extension)));

		attachments.Add(attachment);
	}
}
