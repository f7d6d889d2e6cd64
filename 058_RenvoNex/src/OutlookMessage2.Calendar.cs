/*
 * Turns calendar data into OutlookMessage2 messages and writes attachments onto them.
 * CreateFromCalendarItem looks through a mail's attachment parts for text/calendar content and
 * passes the first one that loads to CreateFromMime. CreateFromMime reads that calendar's VEVENT
 * group and sets subject, sender, recipients, body and a series of named properties under the
 * PS_APPOINTMENT and PS_UNSPECIFIED GUIDs. When no calendar part loads, CreateFromCalendarItem
 * builds a plain message from the mail's own fields instead. WriteAttachment builds one
 * OutlookAttachment from a name and a byte array and appends it to a collection, taking its number
 * from the collection's count before appending. Throughout, the ResultOrder format decides whether
 * strings are written as UTF-16 or ASCII.
 */
using System;
using Spire.License;
using RenvoNex.Outlook;
using System.Data;
using System.ComponentModel;
using System.Text;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, ICloneable, IDisposable, IOutlookMessageImpl
{
    /// <summary>
    /// Returns null when the calendar has no VEVENT group; otherwise every field comes from the
    /// event, and addr is used only as the sender when the event has no ORGANIZER.
    /// </summary>
    private static OutlookMessage2 CreateFromMime(CalendarObject message, ResultOrder format, string addr)
    {
        var vevent = (CalendarComponent)message.GetPropertyGroup("VEVENT");
        if (vevent == null)
        {
            return null;
        }
        Guid PS_APPOINTMENT = new Guid("00062002-0000-0000-C000-000000000046");
        Guid PS_UNSPECIFIED = new Guid("6ED8DA90-450B-101B-98DA-00AA003F1305");

        // Subject properties
        string Summary = (vevent.FindProperty("SUMMARY") != null) ? ((SummaryProperty)vevent.FindProperty("SUMMARY")).GetValue() : string.Empty;
        // Sender properties
        string SenderEmailAddress = (vevent.FindProperty("ORGANIZER") != null) ? ((OrganizerProperty)vevent.FindProperty("ORGANIZER")).GetValue().Replace("mailto:", string.Empty) : addr;
        string Body = (vevent.FindProperty("DESCRIPTION") != null) ? ((DescriptionProperty)vevent.FindProperty("DESCRIPTION")).GetValue() : string.Empty;
        // Undoes iCalendar text escaping so the body reads as plain text: both \N and \n become
        // CRLF, and \, and \; lose their backslash, so "Room 4\, floor 2\nBring notes" becomes
        // "Room 4, floor 2" and "Bring notes" on two lines.
        Body = Body.Replace(@"\N", "\r\n").Replace(@"\n", "\r\n").Replace(@"\,", ",").Replace(@"\;", ";");
        // DisplayTo gets one entry per ATTENDEE, each ending in a semicolon with the "mailto:"
        // prefix removed; with no ATTENDEE group it stays empty.
        PropertyList receips = vevent.FindPropertyGroup("ATTENDEE");
        // Recipient properties
        string DisplayTo = string.Empty;
        if (receips != null)
            foreach (AttendeeProperty it in receips)
            {
                string CommonName = string.Empty;
                TextProperty2 SmtpAddress = it.GetParameter("CN");
                if (SmtpAddress != null)
                {
                    CommonName = SmtpAddress.GetValue();
                }
                // An attendee with a non-empty CN parameter is written as "Name <address>;",
                // otherwise as the bare address, so one attendee with CN "Ann" and one without
                // give "Ann <x>;y;".
                if (!string.IsNullOrEmpty(CommonName))
                {
                    string address = it.GetValue().Replace("mailto:", string.Empty);
                    DisplayTo += $"{CommonName} <{address}>;";
                }
                else
                    DisplayTo += $"{it.GetValue().Replace("mailto:", string.Empty)};";
            }
        OutlookMessage2 newmail = new OutlookMessage2(SenderEmailAddress, DisplayTo, Summary, Body, format);
        {
            // The body is also set as RTF content after TransformUnicodeToAscii, alongside the
            // plain body given to the constructor.
            newmail.SetBodyContent(RtfTextConverter.TransformUnicodeToAscii(Body), OutlookContentType.Rtf);
            // Each named property is keyed by a numeric id and a property-set GUID; Boolean and
            // Integer values are passed as the eight bytes of a long from BitConverter.GetBytes,
            // in the machine's byte order.
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(1L), 33350L, PS_APPOINTMENT);

            var dtEnd = (DtEndProperty)vevent.FindProperty("DTEND");
            // A missing DTEND gives default(DateTime), so an end time is still written rather than
            // skipped; DTSTART below is handled the same way.
            PropertyValue endTime = PropertyValue.CreateWithFileTime(ConstantTable.PR_END_DATE, dtEnd == null ? default(DateTime) : dtEnd.GetValueRecord().UniversalTime());
            newmail.SetNamedProperty(ContactKind2.SysTime, endTime.Data(), 33294L, PS_APPOINTMENT);
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(0L), 33370L, PS_APPOINTMENT);

            var sequenceInfo = (SequenceProperty)vevent.FindProperty("SEQUENCE");
            // Sequence stays 0 when the event has no SEQUENCE property.
            long Sequence = 0L;
            if (sequenceInfo != null)
            {
                Sequence = sequenceInfo.Sequence;
            }
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(Sequence), 33281L, PS_APPOINTMENT);

            StartDateProperty dtStart = (StartDateProperty)vevent.FindProperty("DTSTART");
            PropertyValue startTime = PropertyValue.CreateWithFileTime(ConstantTable.PR_START_DATE, dtStart == null ? default(DateTime) : dtStart.GetValueRecord().UniversalTime());
            newmail.SetNamedProperty(ContactKind2.SysTime, startTime.Data(), 33293L, PS_APPOINTMENT);
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(3L), 33303L, PS_APPOINTMENT);
            // The boolean under id 33301 takes its final value from the all-day check further
            // down.
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(0L), 33301L, PS_APPOINTMENT);

            // STATUS maps Cancelled to 0, Tentative to 1 and Confirmed to 2; a missing STATUS or
            // any other value keeps the default 1.
            long BusyStatus = 1L;
            var status = (CalendarStatus)vevent.FindProperty("STATUS");
            if (status != null)
            {
                if (status.GetValue() == CalendarStatus.Cancelled.GetValue())
                {
                    BusyStatus = 0L;
                }
                else if (status.GetValue() == CalendarStatus.Tentative.GetValue())
                {
                    BusyStatus = 1L;
                }
                else if (status.GetValue() == CalendarStatus.Confirmed.GetValue())
                {
                    BusyStatus = 2L;
                }
            }
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(BusyStatus), 33285L, PS_APPOINTMENT);

            // The header bytes are built once and stored under two PS_UNSPECIFIED ids, 35 and 3,
            // so both hold the same array.
            byte[] header = newmail.BuildPropertyHeader();
            newmail.SetNamedProperty(ContactKind2.Binary, header, 35L, PS_UNSPECIFIED);
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(0L), 33345L, PS_APPOINTMENT);
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(1L), 33321L, PS_APPOINTMENT);
            newmail.SetNamedProperty(ContactKind2.Binary, header, 3L, PS_UNSPECIFIED);
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(2L), 33316L, PS_APPOINTMENT);

            long Recurring = 0L;
            // A null result writes no recurrence bytes and leaves both recurring flags below at 0;
            // non-null bytes are stored and both flags become 1.
            byte[] recurrence = RecurrenceRuleCodec.ConvertRecurrenceToBytes((EventComponent)vevent);
            if (recurrence != null)
            {
                newmail.SetNamedProperty(ContactKind2.Binary, recurrence, 33302L, PS_APPOINTMENT);
                Recurring = 1L;
            }
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(Recurring), 5L, PS_UNSPECIFIED);
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(Recurring), 33315L, PS_APPOINTMENT);

            // Without a UID the empty string is written, which gives zero bytes in either
            // encoding.
            string Uid = string.Empty;
            if (vevent.FindProperty("UID") == null)
            {
                Uid = string.Empty;
            }
            else
            {
                Uid = ((UniqueIdProperty)vevent.FindProperty("UID")).GetValue();
            }
            // Unicode format writes UTF-16 little-endian bytes with the Unicode type; the other
            // path writes String8 through Encoding.ASCII, which replaces any non-ASCII character
            // with '?'.
            if (format == ResultOrder.Unicode)
            {
                newmail.SetNamedProperty(ContactKind2.Unicode, Encoding.Unicode.GetBytes(Uid), 33288L, PS_APPOINTMENT);
            }
            else
            {
                newmail.SetNamedProperty(ContactKind2.String8, Encoding.ASCII.GetBytes(Uid), 33288L, PS_APPOINTMENT);
            }

            // Created feeds the time under PS_UNSPECIFIED id 26 by precedence: CREATED, then
            // DTSTAMP, then X-MICROSOFT-CDO-OWNER-CRITICAL-CHANGE, each one found overriding the
            // earlier; with none it stays default(DateTime). Only CREATED also fills the creation,
            // last-modification and local-commit times.
            DateTime Created = default(DateTime);
            var createdInfo = (CreatedProperty)vevent.FindProperty("CREATED");
            if (createdInfo != null)
            {
                Created = createdInfo.GetValueRecord().UniversalTime();
                newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, Created));
                newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LAST_MODIFICATION_TIME, Created));
                newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LOCAL_COMMIT_TIME, Created));
            }
            var stamp = (DateTimeStampProperty)vevent.FindProperty("DTSTAMP");
            if (stamp != null)
            {
                Created = stamp.GetValueRecord().UniversalTime();
            }
            var stampInfo = (TextProperty)vevent.FindProperty("X-MICROSOFT-CDO-OWNER-CRITICAL-CHANGE");
            if (stampInfo != null)
            {
                // The critical-change text is parsed by wrapping it in a DateTimeStampProperty, so
                // it must be in the same date-time form as DTSTAMP.
                var value = new DateTimeStampProperty(stampInfo.GetValue());
                Created = value.GetValueRecord().UniversalTime();
            }
            PropertyValue createdTime = PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, Created);
            newmail.SetNamedProperty(ContactKind2.SysTime, createdTime.Data(), 26L, PS_UNSPECIFIED);
            newmail.SetNamedProperty(ContactKind2.Integer, BitConverter.GetBytes(5L), 33304L, PS_APPOINTMENT);

            var importanceInfo = (TextProperty)vevent.FindProperty("X-MICROSOFT-CDO-IMPORTANCE");
            if (importanceInfo != null)
            {
                // int.Parse throws a FormatException when the importance text is not an integer,
                // which ends the whole conversion.
                newmail.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_IMPORTANCE, (long)int.Parse(importanceInfo.GetValue())));
            }
            // The message class follows the same encoding choice as the UID, picking the _W or _A
            // tag to match.
            if (format == ResultOrder.Unicode)
            {
                newmail.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_MESSAGE_CLASS_W, Encoding.Unicode.GetBytes("IPM.Schedule.Meeting.Request")));
            }
            else
            {
                newmail.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_MESSAGE_CLASS_A, Encoding.ASCII.GetBytes("IPM.Schedule.Meeting.Request")));
            }
            newmail.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_RESPONSE_REQUESTED, 1L));
            newmail.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_REPLY_REQUESTED, 1L));

            long Allday = 0L;
            TextProperty alldayInfo = (TextProperty)vevent.FindProperty("X-MICROSOFT-CDO-ALLDAYEVENT");
            // Only the exact, case-sensitive value "TRUE" marks the event all-day; "true" or "1"
            // leave Allday at 0.
            if (alldayInfo != null && alldayInfo.GetValue() == "TRUE")
            {
                Allday = 1L;
            }
            newmail.SetNamedProperty(ContactKind2.Boolean, BitConverter.GetBytes(Allday), 33301L, PS_APPOINTMENT);
            if (format == ResultOrder.Unicode)
            {
                newmail.SetNamedProperty(ContactKind2.Unicode, Encoding.Unicode.GetBytes("IPM.Appointment"), 36L, PS_UNSPECIFIED);
            }
            else
            {
                newmail.SetNamedProperty(ContactKind2.String8, Encoding.ASCII.GetBytes("IPM.Appointment"), 36L, PS_UNSPECIFIED);
            }
            newmail.SetMessageFlags(OutlookMessageFlags.Read);
            return newmail;
        }
    }

    /// <summary>
    /// Only the first text/calendar part that loads is used, and its CreateFromMime result is
    /// returned directly, so a calendar without VEVENT yields null rather than the fallback below.
    /// </summary>
    private OutlookMessage2 CreateFromCalendarItem(MailMessage2 mail)
    {
        CalendarObject calendar = null;
        foreach (Attachment3 part in mail.GetAttachmentParts())
        {
            if (part.GetContentType().MediaType == "text/calendar")
            {
                // If Load returns null, the loop moves on to the next attachment part.
                calendar = CalendarObject.Load(part.GetContent());
                if (calendar != null)
                {
                    string Address = string.Empty;
                    if (mail.From() != null)
                    {
                        Address = mail.From().Address;
                    }
                    return CreateFromMime(calendar, ResultOrder.Unicode, Address);
                }
            }
        }
        // Fallback path: recipients come from BccAddresses, subject from GetTasks, body from
        // GetSession and RTF from HtmlBody, while mail.Date() fills all three times.
        string sender = mail.From() != null ? mail.From().Address : string.Empty;
        string displayTo = mail.BccAddresses().ToDisplayString();
        string subject = mail.GetTasks();
        string body = mail.GetSession();
        OutlookMessage2 newmail = new OutlookMessage2(sender, displayTo, subject, body);
        newmail.SetBodyContent(RtfTextConverter.TryTransformUnicodeAlt(mail.HtmlBody()), OutlookContentType.Rtf);
        newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, mail.Date()));
        newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LAST_MODIFICATION_TIME, mail.Date()));
        newmail.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LOCAL_COMMIT_TIME, mail.Date()));
        return newmail;
    }

    private void WriteAttachment(OutlookAttachmentCollection attachments, string fileName, byte[] data, ResultOrder format, bool omitTimes, bool isInline)
    {
        // num is 1 only for Unicode output and is added to each string property tag below, so
        // those tags change along with the encoding chosen here.
        Encoding encoding = Encoding.ASCII;
        int num = 0;
        if (format == ResultOrder.Unicode)
        {
            encoding = Encoding.Unicode;
            num = 1;
        }
        // A null name gets a generated one numbered from Count+1, so with two attachments already
        // present it becomes "ATT00003.bin".
        if (fileName == null)
        {
            fileName = string.Format("ATT{0:D5}.bin", attachments.Count + 1);
        }

        OutlookAttachment attachment = new OutlookAttachment();

        // PR_ATTACH_NUM and PR_RECORD_KEY read Count before the Add at the end, so the first
        // attachment gets 0, and with two present the new one gets 2 even though its generated
        // name says 00003.
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_NUM, (long)attachments.Count));
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_OBJECT_TYPE, 7L));
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS, 2L));
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ACCESS_LEVEL, 0L));
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_METHOD, 1L));
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_RENDERING_POSITION, 4294967295L));
        attachment.SaveEntry(PropertyValue.CreateWithDataPair(924057603L, 0L, 6L));
        attachment.SaveEntry(PropertyValue.CreateWithDataPair(2147090435L, 0L, 0L));
        attachment.SaveEntry(PropertyValue.CreateWithDataPair(2147287043L, 0L, 0L));
        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_RECORD_KEY, RtfCompression.ToLittleEndianBytes((long)attachments.Count)));
        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_DISPLAY_NAME + num, encoding.GetBytes(fileName)));
        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_RENDERING, new byte[0]));

        // Unless omitTimes is set, four timestamps are taken from DateTime.Now in local time, each
        // read separately.
        if (!omitTimes)
        {
            attachment.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_CREATION_TIME, DateTime.Now));
            attachment.SaveEntry(PropertyValue.CreateWithFileTime(ConstantTable.PR_LAST_MODIFICATION_TIME, DateTime.Now));
            attachment.SaveEntry(PropertyValue.CreateWithFileTime(2147156032L, DateTime.Now));
            attachment.SaveEntry(PropertyValue.CreateWithFileTime(2147221568L, DateTime.Now));
        }
        // The storage flags depend only on the output format.
        long storage = 134777;
        if (format == ResultOrder.Unicode)
        {
            storage = 265849;
        }
        attachment.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.PR_ATTACH_STORAGE_FLAGS, storage));
        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_DATA_BIN, data));

        string filename = "";
        string path = "";
        string fileExtension = string.Empty;
        string[] split;

        // Inline names drop everything from the first "@" for the file names, while the content ID
        // keeps the full name: "logo.png@part1" gives name "logo.png", extension "png" and content
        // ID "logo.png@part1". A name starting with "@" is used whole.
        if (isInline)
        {
            int at = fileName.IndexOf("@");
            string name = at > 0 ? fileName.Substring(0, at) : fileName;
            split = name.Split('.');
            // With no dot, split has one piece and the extension stays empty.
            if (split.Length - 1 > 0)
            {
                // The extension is the last dot-separated piece. For "photo.png" this is "png".
                // For "a.b.png" it is "png".
                fileExtension = split[split.Length - 1];
            }
            attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_CONTENT_ID + num, encoding.GetBytes(fileName)));
            attachment.SaveEntry(PropertyValue.CreateWithDataPair(924057603L, 4L, 0L));
            attachment.SaveEntry(PropertyValue.CreateWithDataPair(2147352587L, 1L, 0L));
            path = name;
            filename = name;
        }
        else
        {
            // The short PR_ATTACH_FILENAME is cut to at most 12 characters, keeping the extension
            // when it is shorter than 12. For example, "quarterly-report.pdf" keeps 12-3-1=8
            // characters, giving "quarterl.pdf". Names of 12 characters or fewer pass unchanged.
            split = fileName.Split('.');
            // Without a dot the whole name becomes fileExtension; no extension property is written
            // then, because the check before PR_ATTACH_EXTENSION needs more than one piece.
            fileExtension = split[split.Length - 1];
            if (fileName.Length <= 12)
            {
                path = fileName;
            }
            else if (fileExtension.Length > 0 && fileExtension.Length < 12)
            {
                path = fileName.Substring(0, 12 - fileExtension.Length - 1) + "." + fileExtension;
            }
            else
            {
                // Reached when the extension is empty, as with a trailing dot, or is 12 or more
                // characters long, as with a dotless name over 12 characters; only the first 12
                // characters are kept.
                path = fileName.Substring(0, 12);
            }
            filename = fileName;
            attachment.SaveEntry(PropertyValue.CreateWithDataPair(2147352587L, 0L, 0L));
        }

        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_FILENAME + num, encoding.GetBytes(path)));
        attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_LONG_FILENAME + num, encoding.GetBytes(filename)));
        // The extension is stored with a leading dot, so "scan.tiff" gives ".tiff".
        if (split.Length > 1 && fileExtension.Length > 0)
        {
            attachment.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.PR_ATTACH_EXTENSION + num, encoding.GetBytes("." + fileExtension)));
        }

        // Added last, so the Count read above matches this attachment's index.
        attachments.Add(attachment);
    }
}
