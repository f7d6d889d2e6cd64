/*
 * Builds an OutlookMessage from an EmailMessage and pulls body text out of it in plain, HTML and
 * RTF forms. FromSource starts a message from any calendar alternate view and then adds
 * attachments, while FillFrom refills an existing target in place: code page, properties,
 * recipients, reply-to, attachments, calendar views and embedded resources, and then Complete.
 * FillFrom clears the target's recipients and attachments lists before it adds to them. The body
 * helpers use the message's own properties first and fall back to reading alternate-view streams,
 * which they rewind afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using RenvoNex;
using Spire.License;

[LicenseProvider(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, ICloneable, IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{
	/// <summary>
	/// Replaces the property store wholesale; it does not merge with the store already held.
	/// </summary>
	internal override void BindSource(MsgPropertyStore store)
	{
		propertyStore = store;
	}
	private static OutlookMessage FromSource(EmailMessage message, RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookMessageFormat format)
	{
		OutlookMessage result = new OutlookMessage();
		// Each text/calendar view that parses replaces result, so when several parse, the last one
		// wins.
		foreach (MimePart3 current in message.GetAlternateViews())
		{
			if (current.ContentType().MediaType != "text/calendar")
			{
				continue;
			}
			// Parse reads from the current position, so a stream that was read earlier is rewound
			// first.
			if (current.ContentStream().Position != 0L)
			{
				current.ContentStream().Seek(0L, SeekOrigin.Begin);
			}
			Calendar2 calendar = Calendar2.Parse(current.ContentStream());
			if (calendar == null)
			{
				continue;
			}
			// A missing sender is passed on as an empty string, not null.
			RenvoNex.MailAddress mailAddress = message.GetSender();
			string senderAddress;
			if (mailAddress != null)
			{
				senderAddress = mailAddress.Address;
			}
			else
			{
				senderAddress = string.Empty;
			}
			result = CreateFromCalendar(calendar, format, senderAddress);
		}
		foreach (RenvoNex.Attachment current2 in message.GetAttachments())
		{
			result.AddMessageAttachment(current2.GetMimePart(), format, true);
		}
		// Message properties are written only when the message has a non-empty id, a body text and
		// a sender.
		if (!string.IsNullOrEmpty(message.GetMessageId()) && message.GetBodyText() != null && message.GetSender() != null)
		{
			result.WriteMessageProperties(message, format);
		}
		result.Commit(MapiProperty.CreateFromLong(ConstantHolder.MessageFlags, 0L));
		return result;
	}
	private static OutlookMessage FillFrom(EmailMessage message, OutlookMessage target, RenvoNex.Implementation.Parsing.Outlook.Mapi.OutlookMessageFormat format)
	{
		// A Unicode body encoding leaves codePageCache unchanged; any other encoding sets it
		// before the recipients below read target.CodePage.
		if (message.GetBodyEncoding() != null && string.Compare(message.GetBodyEncoding().EncodingName, "Unicode", StringComparison.OrdinalIgnoreCase) != 0)
		{
			int codePage;
			// For code page 20866 the encoding's WindowsCodePage is stored instead of its
			// CodePage.
			if (message.GetBodyEncoding().CodePage == 20866)
			{
				codePage = message.GetBodyEncoding().WindowsCodePage;
			}
			else
			{
				codePage = message.GetBodyEncoding().CodePage;
			}
			target.codePageCache = codePage;
		}
		target.WriteMessageProperties(message, format);
		target.recipients.Clear();
		target.attachments.Clear();
		foreach (RenvoNex.MailAddress current in message.GetCc())
		{
			// Passing the current recipient count as the index numbers the recipients 0, 1, 2 and
			// so on across all three loops.
			Recipient item = new Recipient(current.Address, current.DisplayName, RenvoNex.Outlook.OutlookRecipientType.To, target.GetRecipients().Count, format, target.CodePage);
			target.recipients.Add(item);
		}
		foreach (RenvoNex.MailAddress current in message.GetCcAddresses())
		{
			Recipient item = new Recipient(current.Address, current.DisplayName, RenvoNex.Outlook.OutlookRecipientType.Cc, target.GetRecipients().Count, format, target.CodePage);
			target.recipients.Add(item);
		}
		foreach (RenvoNex.MailAddress current in message.GetBcc())
		{
			Recipient item = new Recipient(current.Address, current.DisplayName, RenvoNex.Outlook.OutlookRecipientType.Bcc, target.GetRecipients().Count, format, target.CodePage);
			target.recipients.Add(item);
		}
		if (message.GetToCollection() != null && message.GetToCollection().Count != 0)
		{
			string text = string.Empty;
			using (IEnumerator<RenvoNex.MailAddress> enumerator2 = message.GetToCollection().GetEnumerator())
			{
				while (enumerator2.MoveNext())
				{
					RenvoNex.MailAddress current2 = enumerator2.Current;
					// An address goes into the reply-to text if it is a valid email address or if
					// the target can resolve an entry id for it; otherwise it is dropped.
					if (RtfCompression.IsEmailAddress(current2.Address))
					{
						text = text + string.Format("{0}; ", current2.Address);
					}
					else if (target.GetRecipientEntryId(current2.Address) != null)
					{
						text = text + string.Format("{0}; ", current2.Address);
					}
				}
			}
			// If every To address was dropped, SetReplyTo is not called.
			if (!string.IsNullOrEmpty(text))
			{
				target.SetReplyTo(text);
			}
		}
		if (message.IsLicenseValid())
		{
			int limit;
			// Only the first min(attachment count, partCount) attachments are added; with 5
			// attachments and partCount 3, that is 3.
			if (message.GetAttachments().Count <= message.partCount)
			{
				limit = message.GetAttachments().Count;
			}
			else
			{
				limit = message.partCount;
			}
			for (int k = 0; k < limit; k++)
			{
				RenvoNex.Attachment attachment = message.GetAttachments()[k];
				target.AddMessageAttachment(attachment.GetMimePart(), format, message.IsSubmitted());
			}
		}
		int num = 1;
		for (int i = 0; i < message.GetAlternateViews().Count; i++)
		{
			if (message.GetAlternateViews()[i].Headers() != null)
			{
				// Each header of an alternate view is added as a body attachment.
				for (int j = 0; j < message.GetAlternateViews()[i].Headers().Count; j++)
				{
					target.AddBodyAttachment(message.GetAlternateViews()[i].Headers()[j], format, message.IsSubmitted());
				}
			}
			if (message.GetAlternateViews()[i].ContentType().MediaType == "text/calendar")
			{
				string text2;
				if (string.IsNullOrEmpty(message.GetAlternateViews()[i].ContentType().Name))
				{
					// Unnamed calendar views get sequential names from num: ATT00001.ics, then
					// ATT00002.ics.
					text2 = string.Format("ATT{0:D5}.ics", num++);
				}
				else
				{
					text2 = message.GetAlternateViews()[i].ContentType().Name;
				}
				string str = text2;
				MimePart part = new MimePart(message.GetAlternateViews()[i].ContentStream(), str, message.GetAlternateViews()[i].ContentType().MediaType);
				target.AddMessageAttachment(part, format, message.IsSubmitted());
			}
		}
		foreach (AttachmentItem current3 in message.GetEmbeddedResources())
		{
			target.AddBodyAttachment(current3, format, message.IsSubmitted());
		}
		// Complete runs only after all recipients and attachments are in place.
		target.Complete();
		return target;
	}
	private static string JoinAddresses(RenvoNex.MailAddressCollection addresses)
	{
		// For display name A and a nameless entry with address B, this builds "A;B;" and the final
		// trim leaves "A;B".
		StringBuilder stringBuilder = new StringBuilder(100);
		for (int i = 0; i < addresses.Count; i++)
		{
			string displayName = addresses[i].DisplayName;
			// Where the display name is empty, the address is written instead.
			if (displayName.Length > 0)
			{
				stringBuilder.Append(displayName).Append(";");
			}
			else
			{
				stringBuilder.Append(addresses[i].Address).Append(";");
			}
		}
		if (stringBuilder.Length > 0)
		{
			stringBuilder.Length--;
		}
		return stringBuilder.ToString();
	}
	private static string WrapInHtml(string text)
	{
		string html = text;
		// CRLF is replaced before a lone LF so that each CRLF becomes one <br/> and no stray
		// carriage return is left behind.
		html = html.Replace("\r\n", "<br/>");
		html = html.Replace("\n", "<br/>");
		return string.Format("<html>{0}</html>", html);
	}
	private static string ConvertRtf(string primaryText, string fallbackText)
	{
		string text = null;
		// The primary text is tried first; if it is empty or decoding throws, the fallback text is
		// decoded instead.
		if (primaryText.Length > 0)
		{
			try
			{
				text = TextCodec.DecodeUnicodeFallback(primaryText);
			}
			catch
			{
			}
		}
		if (text == null && fallbackText.Length > 0)
		{
			try
			{
				text = TextCodec.DecodeUnicodeToAscii(fallbackText);
			}
			catch
			{
			}
		}
		// When neither input decodes, a fixed minimal RTF document is returned, so the result is
		// never null.
		return text ?? "{\\rtf1\\fromtext\\ansi\\ansicpg936\\deff0\\deflang1033\\deflangfe2052{\\fonttbl{\\f0\\fswiss\\fcharset0 Arial;}}\r\n{\\*\\generator Msftedit 5.41.15.1507;}\\viewkind4\\uc1\\pard\\f0\\fs20\\par\r\n}";
	}
	private static string GetPlainTextBody(EmailMessage message)
	{
		// The order is Body, then the first text/plain view if BodyText is empty, then BodyText.
		string text = message.GetBody();
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		if (string.IsNullOrEmpty(message.GetBodyText()))
		{
			for (int i = 0; i < message.GetAlternateViews().Count; i++)
			{
				if (string.Compare(message.GetAlternateViews()[i].ContentType().MediaType, "text/plain") == 0)
				{
					try
					{
						// When the part reports no encoding, the stream is read as UTF-8.
						Encoding encoding = message.GetAlternateViews()[i].Part().GetEncoding() ?? Encoding.UTF8;
						StreamReader streamReader = new StreamReader(message.GetAlternateViews()[i].ContentStream(), encoding);
						return streamReader.ReadToEnd();
					}
					finally
					{
						// The finally block rewinds the stream so later readers start at position
						// 0; a failed seek is ignored.
						try
						{
							message.GetAlternateViews()[i].ContentStream().Seek(0L, SeekOrigin.Begin);
						}
						catch
						{
						}
					}
				}
			}
			return string.Empty;
		}
		return message.GetBodyText();
	}
	private static string GetHtmlBody(EmailMessage message)
	{
		// When the HTML body is empty, the first text/html alternate view is used; with none, the
		// result is an empty string.
		string text = message.GetHtmlBody();
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		for (int i = 0; i < message.GetAlternateViews().Count; i++)
		{
			if (string.Compare(message.GetAlternateViews()[i].ContentType().MediaType, "text/html") == 0)
			{
				try
				{
					Encoding encoding = message.GetAlternateViews()[i].Part().GetEncoding() ?? Encoding.UTF8;
					StreamReader streamReader = new StreamReader(message.GetAlternateViews()[i].ContentStream(), encoding);
					return streamReader.ReadToEnd();
				}
				finally
				{
					try
					{
						message.GetAlternateViews()[i].ContentStream().Seek(0L, SeekOrigin.Begin);
					}
					catch
					{
					}
				}
			}
		}
		return string.Empty;
	}
	private static byte[] GetRtfBytes(EmailMessage message)
	{
		byte[] result = null;
		// Only the first view whose media type matches text/rtf, ignoring case, is copied; if none
		// matches, the result is null.
		foreach (MimePart3 current in message.GetAlternateViews())
		{
			if (string.Compare(current.ContentType().MediaType, "text/rtf", StringComparison.OrdinalIgnoreCase) == 0 && current.ContentStream() != null)
			{
				result = new byte[current.ContentStream().Length];
				// The stream is rewound before the read, and its Length sets the size of the
				// buffer.
				current.ContentStream().Seek(0L, SeekOrigin.Begin);
				current.ContentStream().Read(result, 0, result.Length);
				break;
			}
		}
		return result;
	}
	private static bool IsAvailable()
	{
		return true;
	}
}
