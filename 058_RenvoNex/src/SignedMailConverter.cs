/*
 * Turns an Outlook message into its signed MIME form when its only attachment is tagged
 * multipart/signed. It loads that attachment as a full email and keeps the loaded content. It
 * replaces the loaded message's headers with ones taken from the Outlook fields, copying over the
 * loaded Content-Type. Any other message goes to the base writer.
 */
using System;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;
using RenvoNex.Implementation.Messages;

/// <summary>
/// Converts a message whose only attachment holds the signed content
/// </summary>
internal class SignedMailConverter : 
	MessageWriter2
{
    public override EmailMessage Convert(OutlookMessage A_0)
    {
        if (A_0 == null)
            throw new ArgumentNullException("outlookMessageImpl");
        if (A_0.GetAttachments().Count == 1 &&
            A_0.GetAttachments()[0].MimeTag.Equals("multipart/signed",
            StringComparison.OrdinalIgnoreCase))
        {
            EmailMessage outlookMessage = new EmailMessage();
            ApplyMessageFields(outlookMessage, A_0);
            // These are the Outlook-derived headers; the variable is about to be reassigned, so
            // this reference is kept.
            var mimeMessageHeaderList = outlookMessage.GetHeaders();
            var memoryStream = new MemoryStream();
            ContentType contentType = null;
            try
            {
                A_0.GetAttachments()[0].SaveToFile(memoryStream);
                memoryStream.Seek(0, SeekOrigin.Begin);
                outlookMessage = EmailMessage.Load(memoryStream);
                // The signed part's Content-Type is copied onto the outer headers so that its
                // boundary still matches the body. If that header is missing, the Outlook-derived
                // value stays.
                contentType = outlookMessage.GetHeaders()
                    .Get(HeaderNames.GetName(MailHeaderID.ContentType)) as ContentType;
                if (contentType != null)
                    mimeMessageHeaderList.Set(HeaderNames.GetName(MailHeaderID.ContentType), contentType);
                outlookMessage.Envelope.SetHeaders(mimeMessageHeaderList);
            }
            finally
            {
                memoryStream.Dispose();
            }
            return outlookMessage;
        }
        return base.Convert(A_0);
    }

    public override MessageWriter2 CreateInstance()
    {
        return new SignedMailConverter();
    }
}
