/*
 * Wraps an Outlook journal (activity) message as a JournalItem, copies each message from an mbox
 * stream into an Inbox folder of a Unicode PST file, and maps a few Outlook message properties
 * onto an EmailMessage. JournalItem reads all its values once in the constructor. After that, its
 * paired getter and setter methods keep start time, end time and duration in step.
 * MboxToPstConverter pulls messages from an MboxReader until the reader returns null.
 * MapiMessageMapper overrides two protected hooks of MessageWriter2 and also supplies a fresh
 * instance of itself.
 */
using System;
using System.IO;
using RenvoNex.Outlook;
using RenvoNex.Implementation;
/// <summary>
/// Holds a journal entry's log type, times, duration, flags and document status, plus the subject,
/// body and message class of its source message.
/// </summary>
internal sealed class JournalItem : IMessageSource
{
    private readonly string subject;
    private readonly string body;
    private readonly string messageClass;
    private string entryType;
    private string logTypeDescription;
    private DateTime startTime;
    private DateTime endTime;
    /// <summary>
    /// Derived rather than read directly: the constructor and both time setters keep it in line
    /// with the stored start and end times.
    /// </summary>
    private TimeSpan duration;
    private OutlookDocumentStatus documentStatus;
    private RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookJournalFlags journalFlags;
    public JournalItem()
    {
    }
    /// <summary>
    /// Accepts only a message class equal to "IPM.Activity" or starting with "IPM.Activity.",
    /// ignoring case. For example "ipm.activity.Phone" is accepted, while "IPM.Activityx" throws
    /// ArgumentException and a null message throws ArgumentNullException.
    /// </summary>
    internal JournalItem(OutlookMessage msg)
    {
        if (msg != null)
        {
            if (msg.GetMessageClass().Equals("IPM.Activity", StringComparison.OrdinalIgnoreCase))
            {
                LogTypeDescription(msg.ReadDecoded(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogTypeDesc)));
                EntryType(msg.ReadDecoded(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogType)));
                // startTime and endTime stay DateTime.MinValue unless TryReadDate assigns them
                // through the ref.
                msg.TryReadDate(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogStart), ref startTime);
                msg.TryReadDate(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogEnd), ref endTime);
                var minutes = 0;
                msg.TryReadInt(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDuration), ref minutes);
                // A stored positive minute count wins over the times. For example, 30 stored
                // minutes gives 30 minutes even if start 09:00 and end 09:45 would give 45. A zero
                // or negative count falls back to end minus start.
                if (minutes > 0)
                {
                    var  fromMinutes = TimeSpan.FromMinutes((double)minutes);
                    duration = fromMinutes;
                }
                else
                {
                    var  span = EndTime().Subtract(StartTime());
                    duration = span;
                }

                var  flags = 0;
                msg.TryReadInt(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogFlags), ref flags);
                // The raw integer is cast straight to the flags enum, so every bit read is kept,
                // defined or not.
                journalFlags = (RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookJournalFlags)flags;
                documentStatus = ReadDocumentStatus(msg);
                subject = msg.GetSubject();
                body = msg.GetPlainTextBody();
                messageClass = msg.GetMessageClass();
            }
            else if (msg.GetMessageClass().StartsWith("IPM.Activity.", StringComparison.OrdinalIgnoreCase))
            {
                LogTypeDescription(msg.ReadDecoded(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogTypeDesc)));
                EntryType(msg.ReadDecoded(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogType)));
                msg.TryReadDate(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogStart), ref startTime);
                msg.TryReadDate(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogEnd), ref endTime);
                var minutes = 0;
                msg.TryReadInt(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDuration), ref minutes);
                if (minutes > 0)
                {
                    var  fromMinutes = TimeSpan.FromMinutes((double)minutes);
                    duration = fromMinutes;
                }
                else
                {
                    var  span = EndTime().Subtract(StartTime());
                    duration = span;
                }

                var  flags = 0;
                msg.TryReadInt(msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogFlags), ref flags);
                journalFlags = (RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookJournalFlags)flags;
                documentStatus = ReadDocumentStatus(msg);
                subject = msg.GetSubject();
                body = msg.GetPlainTextBody();
                messageClass = msg.GetMessageClass();
            }
            else
            {
                throw new ArgumentException("Unexpected message", "msg");
            }
        }
        else
        {
            throw new ArgumentNullException("msg");
        }

    }
    /// <summary>
    /// Returns the message class captured by the constructor, or null for an item built with the
    /// parameterless constructor.
    /// </summary>
    public string __n5feceb66ffc86f38d952786c()
    {
        return messageClass;
    }
    public string Subject()
    {
        return subject;
    }
    public string Body()
    {
        return body;
    }
    public string EntryType()
    {
        return entryType;
    }
    public void EntryType(string value)
    {
        entryType = value;
    }
    public string LogTypeDescription()
    {
        return logTypeDescription;
    }
    public void LogTypeDescription(string value)
    {
        logTypeDescription = value;
    }
    public DateTime StartTime()
    {
        return startTime;
    }
    /// <summary>
    /// The ordering check is skipped while endTime is still DateTime.MinValue, meaning no end has
    /// been set. Otherwise a start after the end throws. With end 10:00 and start 09:30, duration
    /// becomes 30 minutes.
    /// </summary>
    public void StartTime(DateTime value)
    {
        if (endTime != DateTime.MinValue && value > endTime)
        {
            throw new ArgumentException("The end time should be greater than the start time.");
        }

        startTime = value;
        duration = EndTime().Subtract(value);
    }
    public DateTime EndTime()
    {
        return endTime;
    }
    /// <summary>
    /// An end equal to the start is allowed and gives a zero duration. An end before the start
    /// throws and leaves all fields unchanged.
    /// </summary>
    public void EndTime(DateTime value)
    {
        if (value >= startTime)
        {
            endTime = value;
            duration = EndTime().Subtract(StartTime());
        }
        else
        {
            throw new ArgumentException("The end time should be greater than the start time.");
        }

    }
    public TimeSpan Duration()
    {
        return duration;
    }
    public OutlookDocumentStatus DocumentStatus()
    {
        return documentStatus;
    }
    public void DocumentStatus(OutlookDocumentStatus value)
    {
        documentStatus = value;
    }
    public RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookJournalFlags JournalFlags()
    {
        return journalFlags;
    }
    public void JournalFlags(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookJournalFlags value)
    {
        journalFlags = value;
    }
    /// <summary>
    /// Combines four boolean named properties into one flags value. A property that is missing
    /// (null) or false adds nothing. For example, saved true, printed false, routed missing and
    /// posted true yields Saved | Posted.
    /// </summary>
    private OutlookDocumentStatus ReadDocumentStatus(OutlookMessage msg)
    {
        var  status = OutlookDocumentStatus.None;
        var  propertyId = msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDocumentSaved);
        var  saved = msg.ReadBool(propertyId);
        if (saved != null)
        {
            var  isSaved = (bool)saved;
            if (isSaved)
            {
                status |= OutlookDocumentStatus.Saved;
            }
        }

        propertyId = msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDocumentPrinted);
        var  printed = msg.ReadBool(propertyId);
        if (printed != null)
        {
            var  isPrinted = (bool)printed;
            if (isPrinted)
            {
                status |= OutlookDocumentStatus.Printed;
            }
        }

        propertyId = msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDocumentRouted);
        var  routed = msg.ReadBool(propertyId);
        if (routed != null)
        {
            var  isRouted = (bool)routed;
            if (isRouted)
            {
                status |= OutlookDocumentStatus.Routed;
            }

        }

        propertyId = msg.orc(RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookNamedPropertyId.LogDocumentPosted);
        var  posted = msg.ReadBool(propertyId);
        if (posted != null)
        {
            var  isPosted = (bool)posted;
            if (isPosted)
            {
                status |= OutlookDocumentStatus.Posted;
            }

        }

        return status;
    }
}
/// <summary>
/// Builds a PST file holding every message of an mbox source in a single folder named "Inbox".
/// </summary>
internal static class MboxToPstConverter
{
    public static PstFile ConvertMboxFile(string mboxFileName, string pstFileName)
    {
        // The file stream is opened read-only and disposed once ConvertMboxStream returns. The
        // whole mbox is read inside that call, so it is finished before disposal.
        using (FileStream mboxStream = new FileStream(mboxFileName, FileMode.Open, FileAccess.Read))
        {
            return ConvertMboxStream(mboxStream, pstFileName);
        }
    }
    /// <summary>
    /// A null stream is rejected before the file name is checked. A null or empty name then throws
    /// ArgumentException without reading the stream.
    /// </summary>
    public static PstFile ConvertMboxStream(Stream mboxrdDataStream, string pstFileName)
    {
        PstFile outlookPstFile;
        if (mboxrdDataStream == null)
        {
            throw new ArgumentNullException("mboxrdDataStream");
        }

        if (!string.IsNullOrEmpty(pstFileName))
        {
            // The returned PstFile is the one obtained here from the name and the Unicode file
            // format. Every message is added to its "Inbox" folder.
            outlookPstFile = PstFile.okp(pstFileName, RenvoNex.Implementation.Parsing.Outlook.Pst.Ndb.Structures.FileFormatVersion.Unicode);
            var  outlookFolder = outlookPstFile.okm().AddFolder("Inbox");
            using (var  target = new MboxReader(mboxrdDataStream, false))
            {
                while (true)
                {
                    // The loop ends at the first null message, so an empty mbox yields a PST with
                    // an empty Inbox.
                    var  messageSafe = target.__n5feceb66ffc86f38d952786c();
                    if (messageSafe != null)
                    {
                        // Each message is converted with the Unicode message format, matching the
                        // Unicode PST, before being added to the folder.
                        outlookFolder.tdf(OutlookMessage.FromMessageImplFormat(messageSafe, RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookMessageFormat.Unicode));
                        continue;
                    }

                    break;
                }
            }

            return outlookPstFile;
        }

        throw new ArgumentException("PST file name can't be null or empty", "pstFileName");
    }
}
/// <summary>
/// Maps selected Outlook message properties onto an EmailMessage and rewrites its text body when a
/// recipient list is present.
/// </summary>
internal class MapiMessageMapper : MessageWriter2
{
    public MapiMessageMapper()
    {
    }
    /// <summary>
    /// Returns a new, separate mapper rather than this instance.
    /// </summary>
    public override MessageWriter2 __n5feceb66ffc86f38d952786c()
    {
        return new MapiMessageMapper();
    }
    protected override void ApplyMessageFields(EmailMessage message, OutlookMessage outlookMessage)
    {
        // GetStore is checked for null before it is queried with ConstantHolder.ujd. The bytes are
        // loaded first, so the individual setters below overwrite any fields the load set.
        if (outlookMessage.GetStore() != null && outlookMessage.GetStore().__nd4735e3a265e16eee03f5971(ConstantHolder.ujd))
        {
            var  byteSource = outlookMessage.ReadBytes(ConstantHolder.ujd);
            if (byteSource != null)
            {
                using (var  source = new MemoryStream(byteSource))
                {
                    message.LoadFrom(source);
                }
            }
        }

        if (outlookMessage.GetSubject() != null)
        {
            message.SetMessageId(outlookMessage.GetSubject());
        }

        if (outlookMessage.__n2c624232cdd221771294dfbb() != null)
        {
            message.SetInReplyTo(outlookMessage.__n2c624232cdd221771294dfbb());
        }

        var  date = DateTime.MinValue;
        // SetDate runs only when TryReadDate reports success, so the message keeps any date it
        // already had.
        if (outlookMessage.TryReadDate(ConstantHolder.tjm, ref date))
        {
            message.SetDate(date);
        }

        // When __n3fdba35f04dc8c462986c992 is null, the fallback passes
        // __n44cb730c420480a0477b505a as both arguments to MailAddress.wtn.
        if (outlookMessage.__n3fdba35f04dc8c462986c992() != null)
        {
            message.SetSender(RenvoNex.MailAddress.wtn(outlookMessage.__n3fdba35f04dc8c462986c992(), outlookMessage.__n44cb730c420480a0477b505a(), true));
        }
        else if (outlookMessage.__n44cb730c420480a0477b505a() != null)
        {
            message.SetSender(RenvoNex.MailAddress.wtn(outlookMessage.__n44cb730c420480a0477b505a(), outlookMessage.__n44cb730c420480a0477b505a(), true));
        }

        string replyAddress = outlookMessage.ReadAuto(ConstantHolder.uck);
        string replyName = outlookMessage.ReadAuto(ConstantHolder.ucg);
        if (replyAddress != null)
        {
            // Cc is cleared first, so after mapping it holds exactly this one address. When no
            // name is stored, the address is used as the name.
            message.GetCc().Clear();
            if (replyName == null)
            {
                replyName = replyAddress;
            }

            message.GetCc().Add(RenvoNex.MailAddress.wtn(replyName, replyAddress, true));
        }
    }
    /// <summary>
    /// Appends one block per recipient: a tab, then the display name or else the address (nothing
    /// if both are empty), then " On " and the message date, then a new line, a tab, the value read
    /// with ConstantHolder.uek and a final new line.
    /// </summary>
    private void AppendRecipient(Recipient recipient, EmailMessage message, System.Text.StringBuilder text)
    {
        var  displayName = recipient.__n7902699be42c8a8e46fbbb45();
        var  address = recipient.__n4b227777d4dd1fc61c6f884f();
        if (displayName != null && displayName.Length > 0)
        {
            text.Append("\t").Append(displayName);
        }
        else if (address != null && address.Length > 0)
        {
            text.Append("\t").Append(address);
        }

        var  date = message.GetDate();
        // Zero ticks means DateTime.MinValue, so an unset message date is left out. A set date is
        // written in the pattern "dddd, MMMM dd, yyyy h:mm tt".
        if (date.Ticks != 0L)
        {
            text.Append(" On ").Append(date.ToString("dddd, MMMM dd, yyyy h:mm tt"));
        }

        text.Append("\n\t").Append(recipient.ReadAuto(ConstantHolder.uek)).Append("\n");
    }
    /// <summary>
    /// A null or empty recipient list leaves the body untouched. Otherwise the text body is
    /// replaced by a heading line followed by one AppendRecipient block per recipient, in
    /// enumeration order.
    /// </summary>
    protected override void ApplyHeaders(EmailMessage message, OutlookMessage outlookMessage)
    {
        if (outlookMessage.__n8527a891e224136950ff32ca() != null)
        {
            if (outlookMessage.__n8527a891e224136950ff32ca().Count > 0)
            {
                var  text = new System.Text.StringBuilder(100);
                text.Append("The following recipient(s) could not be reached:\n");
                using (var  target = outlookMessage.__n8527a891e224136950ff32ca().GetEnumerator())
                {
                    while (target.MoveNext())
                    {
                        var  recipient = (Recipient)target.Current;
                        AppendRecipient(recipient, message, text);
                    }
                }

                message.SetTextBody(text.ToString());
            }
        }
    }
}
