/*
 * Converts an Outlook message whose single attachment is a multipart/signed MIME part by loading
 * that part as the message itself, and passes any other message to the base converter.
 */
using System;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;

internal class SignedMessageConverter : MessageConverter
{
  public override MailMessage2 Convert(OutlookMessage2 outlookMessageImpl)
  {
    if (outlookMessageImpl == null)
      throw new ArgumentNullException("outlookMessageImpl");
    if (outlookMessageImpl.Attachments.Count != 1 || !outlookMessageImpl.Attachments[0].MimeTag.Equals("multipart/signed", StringComparison.OrdinalIgnoreCase))
      return base.Convert(outlookMessageImpl);

    MailMessage2 message = new MailMessage2();
    ApplyHeaders(message, outlookMessageImpl);
    OutlookHeaderCollection headers = message.GetContacts();
    MemoryStream memoryStream = new MemoryStream();
    try
    {
      outlookMessageImpl.Attachments[0].SaveToFile(memoryStream);
      memoryStream.Seek(0L, SeekOrigin.Begin);
      // The loaded message replaces the one built above; its Content-Type is appended to the
      // earlier headers, which are then merged into the loaded message.
      message = MailMessage2.DetectAndLoad(memoryStream);
      ContentType ct = message.GetContacts().GetFirstValue(HeaderNames.GetName(ErrorCode4.ContentType)) as ContentType;
      if (ct != null)
        headers.AppendValue(HeaderNames.GetName(ErrorCode4.ContentType), ct);
      message.Headers.Merge(headers);
    }
    finally
    {
      if (memoryStream != null)
        memoryStream.Dispose();
    }
    return message;
  }

  public override MessageConverter CreateNew()
  {
    return new SignedMessageConverter();
  }
}
