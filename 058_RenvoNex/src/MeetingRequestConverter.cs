/*
 * Converts an Outlook meeting request into a MailMessage2 and passes every other message class to
 * the base converter. Convert fills headers, plain body, an HTML body with a meeting summary
 * spliced in, and attachments, then writes the appointment into an in-memory calendar and attaches
 * it. The Headers dictionary is shared state: an entry named after a summary field replaces that
 * field's HTML template, and a "DateTime" entry supplies the date format. It must be filled before
 * Convert or Save runs. Save converts first and then writes the result.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using RenvoNex;
using RenvoNex.Outlook;

internal class MeetingRequestConverter : MessageConverter
{
  /// <summary>
  /// Filled by callers and read by GetTemplate and ApplyHtmlBody; while empty, the built-in
  /// templates and the default DateTime.ToString output apply.
  /// </summary>
  private StringDictionary headers = new StringDictionary();

  public MeetingRequestConverter()
  {
  }

  public StringDictionary Headers
  {
    get { return this.headers; }
  }

  /// <summary>
  /// The new converter starts with an empty Headers dictionary, so settings on this instance are
  /// not carried over.
  /// </summary>
  public override MessageConverter CreateNew()
  {
    return new MeetingRequestConverter();
  }

  public override MailMessage2 Convert(OutlookMessage2 outlookMessageImpl)
  {
    if (outlookMessageImpl.GetMessageClass() != "IPM.Schedule.Meeting.Request")
      return base.Convert(outlookMessageImpl);

    MailMessage2 message = new MailMessage2();
    ApplyHeaders(message, outlookMessageImpl);
    base.ApplyPlainBody(message, outlookMessageImpl);
    ApplyHtmlBody(message, outlookMessageImpl);
    base.ApplyAttachments(message, outlookMessageImpl);
    // A null result returns the message without a calendar attachment; a non-null object of
    // another type makes the cast throw.
    AppointmentAdapter appointment = (AppointmentAdapter) outlookMessageImpl.CreateMessageImpl();
    if (appointment == null)
      return message;

    MemoryStream memoryStream = new MemoryStream();
    try
    {
      Encoding encoding;
      // With the Unicode flag set the appointment is written as UTF-8; otherwise the message's
      // code page picks the encoding.
      if (outlookMessageImpl.HasUnicodeFlag())
        encoding = Encoding.UTF8;
      else
        encoding = Encoding.GetEncoding(outlookMessageImpl.CodePage);
      appointment.WriteTo(memoryStream, DefaultMode.None, encoding);
      // Rewinds the stream so Load reads the calendar data from its first byte rather than from
      // the end of what was just written.
      memoryStream.Seek(0L, SeekOrigin.Begin);
      CalendarFile document = CalendarFile.Load(memoryStream);
      Attachment3 attachment = document.ToAttachment();
      message.AddAttachment(attachment);
      memoryStream.Close();
    }
    finally
    {
      if (memoryStream != null)
        memoryStream.Dispose();
    }
    return message;
  }

  /// <summary>
  /// Start and End entries are added only when those dates can be read, while Location is always
  /// added, as an empty string when absent.
  /// </summary>
  protected override void ApplyHeaders(MailMessage2 message, OutlookMessage2 outlookMessage)
  {
    base.ApplyHeaders(message, outlookMessage);
    DateTime start = new DateTime();
    DateTime end = new DateTime();
    if (outlookMessage.Subject != null)
      message.Subject(outlookMessage.Subject);
    if (outlookMessage.TryGetDateTime(2149384256L, ref start))
      message.GetContacts().Add("Start", start.ToString());
    if (outlookMessage.TryGetDateTime(2148991040L, ref end))
      message.GetContacts().Add("End", end.ToString());
    string location = outlookMessage.ReadString(2148466718L);
    if (location == null)
      location = "";
    message.GetContacts().Add("Location", location);
    // With no recipients, the address lists left by the base headers stay as they are.
    if (outlookMessage.Recipients == null || outlookMessage.Recipients.Count <= 0)
      return;

    // All three address lists are cleared, To recipients are gathered in the Bcc list only to
    // render them as one Attendees string, and Bcc is cleared again, so the message ends with no
    // To, Cc or Bcc addresses.
    message.BccAddresses().Clear();
    message.CcAddresses().Clear();
    message.ToAddresses().Clear();
    foreach (OutlookRecipient recipient in outlookMessage.Recipients)
    {
      if (recipient.RecipientType == OutlookRecipientType.To)
        message.BccAddresses().Add(MailAddress.CreateFromParts(recipient.EmailAddress, recipient.DisplayName, true));
    }
    message.GetContacts().Add("Attendees", message.BccAddresses().ToString());
    message.BccAddresses().Clear();
  }

  /// <summary>
  /// Builds the summary block from per-field templates, each with a {0} placeholder; names, subject
  /// and location are HTML-encoded, dates are not.
  /// </summary>
  protected override void ApplyHtmlBody(MailMessage2 message, OutlookMessage2 outlookMessage)
  {
    StringBuilder details = new StringBuilder(200);
    if (outlookMessage.SenderName != null)
      details.Append(string.Format(GetTemplate("Organizer"), HtmlEncoder.Encode(outlookMessage.SenderName)));
    else
      details.Append(string.Format(GetTemplate("Organizer"), string.Empty));
    if (outlookMessage.Subject != null)
      details.Append(string.Format(GetTemplate("Suject"), HtmlEncoder.Encode(outlookMessage.Subject.ToString())));
    else
      details.Append(string.Format(GetTemplate("Suject"), string.Empty));

    DateTime dateTime = new DateTime();
    // With Headers["DateTime"] set to "HH:mm", the start renders as hour and minute only;
    // otherwise the culture's default format is used.
    if (outlookMessage.TryGetDateTime(2149384256L, ref dateTime))
    {
      if (this.headers["DateTime"] == null)
        details.Append(string.Format(GetTemplate("Start"), dateTime.ToString()));
      else
        details.Append(string.Format(GetTemplate("Start"), dateTime.ToString(this.headers["DateTime"])));
    }
    if (outlookMessage.TryGetDateTime(2148991040L, ref dateTime))
    {
      if (this.headers["DateTime"] == null)
        details.Append(string.Format(GetTemplate("End"), dateTime.ToString()));
      else
        details.Append(string.Format(GetTemplate("End"), dateTime.ToString(this.headers["DateTime"])));
    }

    string location = outlookMessage.ReadString(2148466718L);
    if (location == null)
      location = "";
    details.Append(string.Format(GetTemplate("Location"), HtmlEncoder.Encode(location)));

    MailAddressCollection attendees = new MailAddressCollection();
    if (outlookMessage.Recipients != null && outlookMessage.Recipients.Count > 0)
    {
      foreach (OutlookRecipient recipient in outlookMessage.Recipients)
      {
        if (recipient.RecipientType == OutlookRecipientType.To)
          attendees.Add(MailAddress.CreateFromParts(recipient.EmailAddress, recipient.DisplayName, true));
      }
    }

    // The base HTML body is rendered first so that the summary can be spliced into it.
    base.ApplyHtmlBody(message, outlookMessage);
    string html = message.HtmlBody();
    int startIndex = html.IndexOf("<body", StringComparison.InvariantCultureIgnoreCase);
    // The summary goes just after the opening body tag; without a body tag it goes in front of
    // the whole HTML instead.
    if (startIndex >= 0)
    {
      StringBuilder stringBuilder = new StringBuilder(1024);
      // For "<html><body class=x>Hi" the splice keeps everything through the '>' that closes the
      // body tag, adds "<div>summary</div>", then appends "Hi".
      int length = html.IndexOf(">", startIndex);
      stringBuilder.Append(html.Substring(0, length + 1));
      stringBuilder.Append("<div>").Append(details.ToString()).Append("</div>");
      stringBuilder.Append(html.Substring(length + 1));
      message.SetDisplayName(stringBuilder.ToString());
    }
    else
    {
      message.SetDisplayName(details.Append(message.HtmlBody).ToString());
    }
  }

  /// <summary>
  /// MHT and EMLX are both written with message.WriteTo; any other format throws
  /// UnsupportedFormatException, with a separate message for EML.
  /// </summary>
  public override void Save(OutlookMessage2 outlookMessageImpl, Stream stream, MessageFormat format)
  {
    MailMessage2 message = Convert(outlookMessageImpl);
    if ((object) format == (object) MessageFormat.GetMht())
    {
      message.WriteTo(stream);
    }
    else if ((object) format == (object) MessageFormat.GetEmlx())
    {
      message.WriteTo(stream);
    }
    else
    {
      if ((object) format != (object) MessageFormat.GetEml())
        throw new UnsupportedFormatException("None file format, not support.");
      throw new UnsupportedFormatException("IsRecent RenvoNex does not support saving to Msg format file.");
    }
  }

  /// <summary>
  /// A non-empty Headers entry under the field name wins; otherwise "Location" yields a paragraph
  /// with a bold "Location:" label, a run of non-breaking spaces and {0} for the value.
  /// </summary>
  private string GetTemplate(string name)
  {
    string template = this.headers[name];
    if (template != null && template.Length > 0)
      return template;
    return string.Concat("<p><b>", name, ":&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;</b>{0}</p>");
  }
}
