/*
 * Converts incoming mail into Outlook message objects, turning an iCalendar event into a
 * meeting-request message and adding attachments with their MAPI properties. CreateFromMailItem
 * looks for a text/calendar part and hands it to CreateFromCalendar; if none loads, it builds a
 * plain message from the sender, Cc list, id and bodies. CreateFromCalendar reads the first VEVENT
 * and writes each value as a named property under one of two GUID sets via WriteProperty, or as a
 * standard property via Commit. AppendAttachment builds one attachment, deriving its short and
 * long file names and extension from the given name, and adds it to the collection passed in.
 */
using System;
using System.ComponentModel;
using System.Text;

using RenvoNex.Implementation.Parsing.Outlook.Mapi;
using RenvoNex.Outlook;

[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Returns null when the calendar has no VEVENT. The sender falls back to fromEmail only when
    /// there is no ORGANIZER. The encoding argument chooses between UTF-16 and ASCII bytes for each
    /// string property written.
    /// </summary>
    private static OutlookMessage CreateFromCalendar(Calendar2 calendar, OutlookMessageFormat encoding, string fromEmail)
    {
        CalendarEvent2 iCalendar = (CalendarEvent2)calendar.FindComponent("VEVENT");
        if (iCalendar == null)
            return null;

        Guid appointmentSet = new Guid("00062002-0000-0000-C000-000000000046");
        Guid meetingSet = new Guid("6ED8DA90-450B-101B-98DA-00AA003F1305");

        string attID = string.Empty;

        var uidProp = iCalendar.GetUid();
        if (uidProp != null)
            attID = uidProp.GetValue();

        var from = iCalendar.GetOrganizer();
        string senderEmail = (from == null) ? fromEmail : from.GetValue().Replace("mailto:", string.Empty);

        string textBody = string.Empty;
        var description = iCalendar.GetDescription();
        if (description != null)
            textBody = description.GetValue();
        // This undoes iCalendar text escapes. Both the uppercase \N and the lowercase \n forms
        // are handled.
        textBody = textBody.Replace("\\N", "\r\n").Replace("\\n", "\r\n").Replace("\\,", ",").Replace("\\;", ";");

        AttendeeCollection attendees = iCalendar.FindProperties("ATTENDEE");
        string toEmails = string.Empty;

        if (attendees != null)
        {
            foreach (AttendeeProperty attendee in attendees)
            {
                string toMail;
                string toName = string.Empty;

                ParameterBase cn = attendee.GetParameter("CN");
                if (cn != null)
                    toName = cn.GetValue();

                if (string.IsNullOrEmpty(toName))
                {
                    toMail = attendee.GetValue().Replace("mailto:", string.Empty);
                    toEmails += (toMail + ";");
                }
                else
                {
                    toMail = attendee.GetValue().Replace("mailto:", string.Empty);
                    toEmails += (string.Format("{0} <{1}>;", toName, toMail));
                }
            }
        }

        OutlookMessage result = new OutlookMessage(senderEmail, toEmails, attID, textBody, encoding);

        // The body is also passed through DecodeUnicodeToAscii and stored as RTF content, separate
        // from the plain body given to the constructor.
        result.SetBodyContent(TextCodec.DecodeUnicodeToAscii(textBody), OutlookContentType.Rtf);

        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(1L), 33350L, appointmentSet);

        DateEndProperty end = (DateEndProperty)iCalendar.FindProperty("DTEND");
        // A missing DTEND gives default(DateTime) rather than skipping the property, and a missing
        // DTSTART below is handled the same way.
        MapiProperty endTime = MapiProperty.CreateFromDateTime(ConstantHolder.PR_END_DATE, end == null ? default(DateTime) : end.GetDate().ToDateTime());
        result.WriteProperty(OutlookPropertyType.PT_SYSTIME, endTime.Data(), 33294L, appointmentSet);
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(0L), 33370L, appointmentSet);

        SequenceProperty sequence = (SequenceProperty)iCalendar.FindProperty("SEQUENCE");
        long sequenceNumber = 0L;
        if (sequence != null)
            sequenceNumber = sequence.Number();
        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(sequenceNumber), 33281L, appointmentSet);

        DtStartProperty start = iCalendar.GetStart();
        MapiProperty startTime = MapiProperty.CreateFromDateTime(ConstantHolder.PR_START_DATE, start == null ? default(DateTime) : start.GetDate().ToDateTime());
        result.WriteProperty(OutlookPropertyType.PT_SYSTIME, startTime.Data(), 33293L, appointmentSet);
        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(3L), 33303L, appointmentSet);
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(0L), 33301L, appointmentSet);

        // Status maps to 0 for CANCELLED, 1 for TENTATIVE and 2 for CONFIRMED; an absent or other
        // status keeps the default of 1.
        long flag = 1L;

        StatusProperty status = (StatusProperty)iCalendar.FindProperty("STATUS");
        if (status != null)
        {
            if (status.GetValue() == StatusProperty.Cancelled.GetValue())
            {
                flag = 0L;
            }
            else if (status.GetValue() == StatusProperty.Tentative.GetValue())
            {
                flag = 1L;
            }
            else if (status.GetValue() == StatusProperty.Confirmed.GetValue())
            {
                flag = 2L;
            }
        }

        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(flag), 33285L, appointmentSet);

        // The entry id is built once and written under two ids in the meeting set.
        byte[] entryId = result.BuildEntryId();
        result.WriteProperty(OutlookPropertyType.PT_BINARY, entryId, 35L, meetingSet);
        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(0L), 33345L, appointmentSet);
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(1L), 33321L, appointmentSet);
        result.WriteProperty(OutlookPropertyType.PT_BINARY, entryId, 3L, meetingSet);
        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(2L), 33316L, appointmentSet);

        // BuildRecurrenceBlob returning null means the event does not repeat, so both recurrence
        // flags below get 0 and no blob is written.
        long recurring = 0L;
        byte[] recurrence = RecurrenceBlobCodec.BuildRecurrenceBlob(iCalendar);
        if (recurrence != null)
        {
            result.WriteProperty(OutlookPropertyType.PT_BINARY, recurrence, 33302L, appointmentSet);
            recurring = 1L;
        }
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(recurring), 5L, meetingSet);
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(recurring), 33315L, appointmentSet);

        string location = string.Empty;
        var locationProp = iCalendar.GetLocation();
        if (locationProp != null)
            location = locationProp.GetValue();

        // Location is written under the same id either way; only the property type and byte
        // encoding differ.
        if (encoding == OutlookMessageFormat.Unicode)
        {
            byte[] locationBytes;
            locationBytes = Encoding.Unicode.GetBytes(location);
            result.WriteProperty(OutlookPropertyType.PT_UNICODE, locationBytes, 33288L, appointmentSet);
        }
        else
        {
            var asciiBytes = Encoding.ASCII.GetBytes(location);
            result.WriteProperty(OutlookPropertyType.PT_STRING8, asciiBytes, 33288L, appointmentSet);
        }

        // CREATED alone sets the creation, modification and delivery times; without it those three
        // are not committed.
        CreatedProperty created = (CreatedProperty)iCalendar.FindProperty("CREATED");
        DateTime creationDate = default(DateTime);

        if (created != null)
        {
            creationDate = created.GetDate().ToDateTime();
            result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_CREATION_TIME, creationDate));
            result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_LAST_MODIFICATION_TIME, creationDate));
            result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_MESSAGE_DELIVERY_TIME, creationDate));
        }

        // The date used for id 26 is taken in rising precedence: CREATED, then DTSTAMP, then the
        // owner-critical-change text parsed as a date stamp; with none of the three it stays
        // default(DateTime).
        DateStampProperty stamp = (DateStampProperty)iCalendar.FindProperty("DTSTAMP");
        if (stamp != null)
        {
            creationDate = stamp.GetDate().ToDateTime();
        }

        TextProperty criticalChange = (TextProperty)iCalendar.FindProperty("X-MICROSOFT-CDO-OWNER-CRITICAL-CHANGE");
        if (criticalChange != null)
        {
            DateStampProperty changeStamp = new DateStampProperty(criticalChange.GetValue());
            creationDate = changeStamp.GetDate().ToDateTime();
        }

        MapiProperty ownerCriticalChange = MapiProperty.CreateFromDateTime(ConstantHolder.PR_CREATION_TIME, creationDate);
        result.WriteProperty(OutlookPropertyType.PT_SYSTIME, ownerCriticalChange.Data(), 26L, meetingSet);
        result.WriteProperty(OutlookPropertyType.PT_LONG, BitConverter.GetBytes(5L), 33304L, appointmentSet);

        TextProperty importance = (TextProperty)iCalendar.FindProperty("X-MICROSOFT-CDO-IMPORTANCE");
        if (importance != null)
        {
            // int.Parse throws FormatException on a non-numeric importance value, so such input
            // stops the whole conversion.
            result.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_IMPORTANCE, (long)int.Parse(importance.GetValue())));
        }

        if (encoding == OutlookMessageFormat.Unicode)
        {
            result.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_MESSAGE_CLASS_W, Encoding.Unicode.GetBytes("IPM.Schedule.Meeting.Request")));
        }
        else
        {
            result.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_MESSAGE_CLASS, Encoding.ASCII.GetBytes("IPM.Schedule.Meeting.Request")));
        }
        result.Commit(MapiProperty.CreateFromLong(ConstantHolder.ID_IS_SILENT, 1L));
        result.Commit(MapiProperty.CreateFromLong(ConstantHolder.ID_REMINDER_NEXT_TIME, 1L));

        long alldayflag = 0L;
        // Only the exact upper-case text "TRUE" sets the flag; "true" or any other value leaves 0.
        TextProperty allDay = (TextProperty)iCalendar.FindProperty("X-MICROSOFT-CDO-ALLDAYEVENT");
        if (allDay != null)
        {
            if (allDay.GetValue() == "TRUE")
            {
                alldayflag = 1L;
            }
        }
        // This id and set were given 0 earlier in the method; this later write carries the all-day
        // result.
        result.WriteProperty(OutlookPropertyType.PT_BOOLEAN, BitConverter.GetBytes(alldayflag), 33301L, appointmentSet);

        if (encoding == OutlookMessageFormat.Unicode)
        {
            result.WriteProperty(OutlookPropertyType.PT_UNICODE, Encoding.Unicode.GetBytes("IPM.Appointment"), 36L, meetingSet);
        }
        else
        {
            result.WriteProperty(OutlookPropertyType.PT_STRING8, Encoding.ASCII.GetBytes("IPM.Appointment"), 36L, meetingSet);
        }
        // The message is marked read before it is returned.
        result.SetMessageFlags(OutlookMessageFlags.Read);
        return result;
    }

    /// <summary>
    /// Only the first text/calendar part that loads is used, and it is always converted in Unicode
    /// format; a part whose Load returns null is skipped and the scan goes on.
    /// </summary>
    private OutlookMessage CreateFromMailItem(EmailMessage orig)
    {
        foreach (MimePart3 part in orig.GetParts())
        {
            if (part.ContentType().MediaType == "text/calendar")
            {
                Calendar2 calendar = Calendar2.Load(part.ContentStream());
                if (calendar != null)
                {
                    string fromEmail = (orig.GetSender() != null) ? orig.GetSender().Address : string.Empty;
                    return CreateFromCalendar(calendar, OutlookMessageFormat.Unicode, fromEmail);
                }
            }
        }

        // GetSender() is checked for null here, as in the calendar branch above.
        OutlookMessage result = new OutlookMessage((orig.GetSender() != null) ? orig.GetSender().Address : string.Empty, orig.GetCc().ToAddressString(), orig.GetMessageId(), orig.GetBody());
        // The HTML body goes through DecodeUnicodeFallback and is stored as the RTF content.
        result.SetBodyContent(TextCodec.DecodeUnicodeFallback(orig.GetHtmlBody()), OutlookContentType.Rtf);
        // These times are committed on the returned result.
        result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_CREATION_TIME, orig.GetDate()));
        result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_LAST_MODIFICATION_TIME, orig.GetDate()));
        result.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_MESSAGE_DELIVERY_TIME, orig.GetDate()));
        return result;
    }

    /// <summary>
    /// Attachment number and record key come from the collection count before the final Add, so the
    /// first attachment gets 0 and the third gets 2; Add must stay last to keep that numbering.
    /// </summary>
    private void AppendAttachment(OutlookAttachmentCollection attCollection, string name, byte[] contents, OutlookMessageFormat encoding, bool omitTimes, bool isInline)
    {
        string shortName, longName,
               extension;
        string[] parts;

        int offset;
        Encoding strEncod;

        // The offset is added to each string property id, so Unicode writes go to the id one above
        // the one used for ASCII.
        if (encoding == OutlookMessageFormat.Unicode)
        {
            offset = 1;
            strEncod = Encoding.Unicode;
        }
        else
        {
            offset = 0;
            strEncod = Encoding.ASCII;
        }

        OutlookAttachment attachment = new OutlookAttachment();
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_ATTACH_NUM, (long)attCollection.Count));
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_OBJECT_TYPE, 7L));
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_ACCESS, 2L));
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_ACCESS_LEVEL, 0L));
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_ATTACH_METHOD, 1L));
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_RENDERING_POSITION, 4294967295L));
        attachment.Commit(MapiProperty.CreateFromLongPair(924057603L, 0L, 6L));
        attachment.Commit(MapiProperty.CreateFromLongPair(2147090435L, 0L, 0L));
        attachment.Commit(MapiProperty.CreateFromLongPair(2147287043L, 0L, 0L));
        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_RECORD_KEY, RtfCompression.EncodeInt32((long)attCollection.Count)));
        // A null name gives an empty display name here; the non-inline branch later replaces it
        // with a generated file name.
        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_DISPLAY_NAME + offset, strEncod.GetBytes(name ?? string.Empty)));
        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_ENCODING, new byte[0]));

        // The four timestamps each call DateTime.Now separately, so they use local time and may
        // differ slightly.
        if (!omitTimes)
        {
            attachment.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_CREATION_TIME, DateTime.Now));
            attachment.Commit(MapiProperty.CreateFromDateTime(ConstantHolder.PR_LAST_MODIFICATION_TIME, DateTime.Now));
            attachment.Commit(MapiProperty.CreateFromDateTime(2147156032L, DateTime.Now));
            attachment.Commit(MapiProperty.CreateFromDateTime(2147221568L, DateTime.Now));
        }

        // The size value depends only on the encoding, not on the length of contents.
        long size = (encoding == OutlookMessageFormat.Unicode) ? 265849L : 134777L;
        attachment.Commit(MapiProperty.CreateFromLong(ConstantHolder.PR_ATTACH_SIZE, size));
        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_DATA_BIN, contents));

        extension = string.Empty;

        // Inline attachments need a non-null name, since IndexOf is called on it directly.
        if (isInline)
        {
            // A name such as "logo.png@01AB" gives the base name "logo.png"; an "@" at position 0
            // is ignored, so the whole name is kept.
            int at = name.IndexOf("@");
            string baseName = (at > 0) ? name.Substring(0, at) : name;

            parts = baseName.Split('.');
            // This takes the last segment: "a.b.png" gives "png".
            if (parts.Length - 1 > 0)
                extension = parts[parts.Length - 1];

            // The content id keeps the full name, including any part after "@".
            attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_CONTENT_ID + offset, strEncod.GetBytes(name)));
            attachment.Commit(MapiProperty.CreateFromLongPair(924057603L, 4L, 0L));
            attachment.Commit(MapiProperty.CreateFromLongPair(2147352587L, 1L, 0L));

            shortName = longName = baseName;
        }
        else
        {
            // With three attachments already present a null name becomes "ATT00004.bin", because
            // D5 pads the count plus one to five digits.
            if (name == null)
                name = string.Format("ATT{0:D5}.bin", attCollection.Count + 1);

            parts = name.Split('.');
            // Without a dot the split yields one segment, so the extension equals the whole name;
            // the check before writing the extension property excludes that case.
            extension = parts[parts.Length - 1];

            // Names over 12 characters are shortened around the extension: "quarterly_report.xlsx"
            // keeps 7 leading characters and becomes "quarter.xlsx", 12 characters in all. An
            // empty extension, or one of 12 characters or more, gives just the first 12
            // characters.
            if (name.Length > 12)
            {
                if (extension.Length > 0 && extension.Length < 12)
                    shortName = name.Substring(0, 12 - extension.Length - 1) + "." + extension;
                else
                    shortName = name.Substring(0, 12);
            }
            else
            {
                shortName = name;
            }

            longName = name;
            attachment.Commit(MapiProperty.CreateFromLongPair(2147352587L, 0L, 0L));
        }

        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_FILENAME + offset, strEncod.GetBytes(shortName)));
        attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_LONG_FILENAME + offset, strEncod.GetBytes(longName)));

        // The extension property is written with a leading dot, as ".png", only when the name had
        // a dot and something follows the last one.
        if (parts.Length > 1 && extension.Length > 0)
        {
            attachment.Commit(MapiProperty.CreateFromBytes(ConstantHolder.PR_ATTACH_EXTENSION + offset, strEncod.GetBytes("." + extension)));
        }

        attCollection.Add(attachment);
    }
}
