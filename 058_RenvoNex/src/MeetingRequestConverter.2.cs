/*
 * Turns an Outlook meeting request into an EmailMessage that carries the meeting details three
 * ways: as Start, End, Location and Attendees headers, as an HTML block placed at the top of the
 * body, and as an iCalendar alternate view. Convert runs ApplyMessageFields, recipients, ApplyBody
 * and attachments in that order, then adds the calendar view. Any other message class is passed to
 * the base writer. Labels and the date format for the HTML block come from a shared dictionary
 * that callers edit through HeaderLabels.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using System.Collections.Specialized;
using RenvoNex;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Parsing.Appointment;

/// <summary>
/// Converts a meeting request, adding the meeting details to the headers and the body
/// </summary>
internal class MeetingRequestConverter : 
	MessageWriter2
{
	/// <summary>
	/// Holds label overrides keyed by label name, plus an optional "DateTime" entry used as the
	/// date format string; it starts empty, so the built-in labels apply until a caller fills it.
	/// </summary>
	private StringDictionary cdv;

	public override MessageWriter2 CreateInstance()
    {
        return new MeetingRequestConverter();
	}

    public override EmailMessage Convert(OutlookMessage A_0)
    {
        EmailMessage outlookMessage;
        // Only this exact class string gets meeting handling; the comparison is case-sensitive.
        if (A_0.GetMessageClass() == "IPM.Schedule.Meeting.Request")
        {
            outlookMessage = new EmailMessage();
            this.ApplyMessageFields(outlookMessage, A_0);
            base.ApplyRecipients(outlookMessage, A_0);
            this.ApplyBody(outlookMessage, A_0);
            base.ApplyAttachments(outlookMessage, A_0);
            MapiAppointment appointmentObject;
            // The null check below covers a null implementation; an object of another type fails
            // at this cast instead.
            appointmentObject = ((MapiAppointment)A_0.GetMessageImpl());
            if (appointmentObject == null)
                return outlookMessage;
            var memoryStream = new MemoryStream();
            try
            {
                // The ICS text is written as UTF-8 when the attachment flag is set, and otherwise
                // in the message's own code page.
                appointmentObject.SaveToStream(memoryStream, AppointmentOutFormat.Ics, (A_0.HasAttachmentFlag()) ? Encoding.UTF8 : Encoding.GetEncoding(A_0.get_CodePage()));
                // The stream must be rewound after writing, or the reader would start at the end
                // and see no data.
                memoryStream.Seek(0, SeekOrigin.Begin);
                var calendar = AppointmentReader.Load(memoryStream);
                MimePart3 content = calendar.ToMimePart();
                // The calendar is added as an alternate view, so the HTML body built earlier stays
                // the main content.
                outlookMessage.GetAlternateViews().Add(content);
                memoryStream.Close();
            }
            finally
            {
                memoryStream.Dispose();
            }
            return outlookMessage;
        }
        return base.Convert(A_0);
    }

    protected override void ApplyMessageFields(EmailMessage A_0, OutlookMessage A_1)
    {
        base.ApplyMessageFields(A_0, A_1);
        if (A_1.GetSubject() != null)
        {
            A_0.SetMessageId(A_1.GetSubject());
        }

        DateTime startDateTime = default(DateTime);
        if (A_1.TryReadDate(2149384256L, ref startDateTime))
        {
            A_0.GetHeaders().Add_("Start", startDateTime.ToString());
        }

        DateTime endDateTime = default(DateTime);
        if (A_1.TryReadDate(2148991040L, ref endDateTime))
        {
            A_0.GetHeaders().Add_("End", endDateTime.ToString());
        }

        // A missing location becomes an empty string, so the Location header is always added.
        string location = A_1.ReadDecoded(2148466718L);
        if (location == null)
        {
            location = "";
        }
        A_0.GetHeaders().Add_("Location", location);

        // The Cc list serves as a scratch list here: To-type recipients are gathered into it, its
        // text becomes the Attendees header, and it is then cleared. Cc and Bcc recipients are not
        // added.
        if (A_1.GetRecipients() != null && A_1.GetRecipients().Count > 0)
        {
            A_0.GetCc().Clear();
            A_0.GetTo().Clear();
            A_0.GetBcc().Clear();
            using (IEnumerator<IOutlookRecipient> enumerator = A_1.GetRecipients().GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    Recipient recipient = (Recipient)enumerator.Current;
                    var type = recipient.GetRecipientType();
                    if (type == OutlookRecipientType.To)
                    {
                        A_0.GetCc().Add(MailAddress.Create(recipient.GetAddress(),
                                    recipient.GetDisplayName(), true));
                    } 
                }
            }
            A_0.GetHeaders().Add_("Attendees", A_0.GetCc().ToString());
            A_0.GetCc().Clear();
        }
    }

	private string GetLabel(string A_0)
	{
		string text;
		// A non-empty override is used as the format string, so it needs a {0} placeholder to show
		// the value, and any literal braces in it must be doubled.
		text = cdv[A_0];
		if (text != null && text.Length > 0)
		{ return text; }
		// The default is an HTML paragraph with the bold label, a run of non-breaking spaces, and
		// the value in place of {0}.
		return "<p><b>" + A_0 + ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>";
	}

    protected override void ApplyBody(EmailMessage A_0, OutlookMessage A_1)
    {
        // Collects the HTML detail block: organizer, subject, optional start and end, and
        // location. Text values are HTML-encoded.
        StringBuilder stringBuilder = new StringBuilder(200);
        if (A_1.GetSenderName() != null)
        {
            stringBuilder.Append(string.Format(this.GetLabel("Organizer"), HtmlEncoder.Encode(A_1.GetSenderName())));
        }
        else
        {
            stringBuilder.Append(string.Format(this.GetLabel("Organizer"), string.Empty));
        }

        if (A_1.GetSubject() != null)
        {
            stringBuilder.Append(string.Format(this.GetLabel("Suject"), HtmlEncoder.Encode(A_1.GetSubject().ToString())));
        }
        else
        {
            stringBuilder.Append(string.Format(this.GetLabel("Suject"), string.Empty));
        }

        DateTime dateTime = default(DateTime);
        if (A_1.TryReadDate(2149384256L, ref dateTime))
        {
            // If the "DateTime" entry is set, it formats both start and end; otherwise the default
            // DateTime.ToString is used.
            if (cdv["DateTime"] != null)
            {
                stringBuilder.Append(string.Format(this.GetLabel("Start"), dateTime.ToString(cdv["DateTime"])));
            }
            else
            {
                stringBuilder.Append(string.Format(this.GetLabel("Start"), dateTime.ToString()));
            }
        }

        if (A_1.TryReadDate(2148991040L, ref dateTime))
        {
            if (cdv["DateTime"] != null)
            {
                stringBuilder.Append(string.Format(this.GetLabel("End"), dateTime.ToString(cdv["DateTime"])));
            }
            else
            {
                stringBuilder.Append(string.Format(this.GetLabel("End"), dateTime.ToString()));
            }
        }

        string text = A_1.ReadDecoded(2148466718L);
        if (text == null)
        {
            text = "";
        }
        stringBuilder.Append(string.Format(this.GetLabel("Location"), HtmlEncoder.Encode(text)));

        // The base body has to be built first, because the detail block is inserted into it.
        base.ApplyBody(A_0, A_1);
        string text3 = A_0.GetHtmlBody();
        int num = text3.IndexOf("<body", System.StringComparison.InvariantCultureIgnoreCase);
        // A missing "<body" tag (-1), or one at index 0, puts the block in front of the whole body
        // without a wrapping div.
        if (num <= 0)
        {
            A_0.SetHtmlBody(stringBuilder.Append(A_0.GetHtmlBody()).ToString());
            return;
        }
        var @string = new StringBuilder(1024);
        // Example: for "<html><body class=x>Hi", num is 6 and num2 points at the ">" that closes
        // the body tag, so the result is "<html><body class=x><div>…</div>Hi".
        var num2 = text3.IndexOf(">", num);
        @string.Append(text3.Substring(0, num2 + 1));
        @string.Append("<div>").Append(stringBuilder.ToString()).Append("</div>");
        @string.Append(text3.Substring(num2 + 1));
        A_0.SetHtmlBody(@string.ToString());
    }

	public override void Save(OutlookMessage A_0, System.IO.Stream A_1, MessageFormat A_2)
	{
		// Both Eml and Mht write the same MIME output of the converted message.
		EmailMessage outlookMessageImpl = this.Convert(A_0);
		if (A_2 == MessageFormat.Eml())
		{
			outlookMessageImpl.WriteToStream(A_1);
			return;
		}
		if (A_2 == MessageFormat.Mht())
		{
			outlookMessageImpl.WriteToStream(A_1);
			return;
		}
		if (A_2 == MessageFormat.Msg())
		{
			// Msg output is rejected, and so is any format other than the two above.
			throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
		}
		throw new UnsupportedFormatException("None file format, not support.");
	}

    /// <summary>
    /// Gets Dictionary to store some strings that can change
    /// </summary>
	public StringDictionary HeaderLabels()
	{
		// The live dictionary is returned, so changes made by callers affect later ApplyBody calls
		// on this instance.
		return cdv;
	}

    /// <summary>
    /// default constructor
    /// </summary>
	public MeetingRequestConverter()
	{
		cdv = new StringDictionary();
	}
}
