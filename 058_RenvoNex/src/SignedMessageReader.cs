/*
 * Unwraps a message whose only attachment has MIME tag "multipart/signed". That attachment is
 * parsed as a MailMessage2, given the outer message's converted headers with the inner content
 * type carried over, and returned in place of the outer message. Any other message goes to the
 * base converter, and a null message throws ArgumentNullException.
 */
using System;
using System.IO;
using RenvoNex;
using RenvoNex.Outlook;

internal class SignedMessageReader : MimeConverter
{
	#region Private Filed(s)
	#endregion

	override public MailMessage2 ExractFormMime(OutlookMessage outlookMessage)
	{
		MailMessage2 message = null;
		MemoryStream ms = null;
		if (outlookMessage == null)
		{
			throw new ArgumentNullException("outlookMessageImpl");
		}
		try
		{
			if (outlookMessage.Attachments.Count == 1 && outlookMessage.Attachments[0].MimeTag.Equals("multipart/signed", StringComparison.OrdinalIgnoreCase))
			{
				message = new MailMessage2();
				ConvertHeaders(message, outlookMessage);
				OutlookHeaderCollection outlookHeaders = message.OutlookHeaders;

				ms = new MemoryStream();
				outlookMessage.Attachments[0].SaveToFile(ms);
				// Rewinding lets FromStream read from the first byte written.
				ms.Seek(0, SeekOrigin.Begin);
				MailMessage2 clearMessage = MailMessage2.FromStream(ms);
				ContentType mime = clearMessage.OutlookHeaders[AttributeKeys.GetKey(SearchScope.ContentType)] as ContentType;
				if (mime != null)
				{
					outlookHeaders[AttributeKeys.GetKey(SearchScope.ContentType)] = mime;
				}

				clearMessage.Body3.Headers = outlookHeaders;
				message = clearMessage;
			}
			else
			{
				message = base.ExractFormMime(outlookMessage);
			}
		}
		finally
		{
			if (ms != null) ms.Dispose();
		}

		return message;
	}

	override public MimeConverter Clone()
	{
		return new SignedMessageReader();
	}
}
