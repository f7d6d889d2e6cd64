/*
 * Builds a MailMessage2 from an Outlook message by overriding two MimeConverter steps. The header
 * step loads any stored raw source and then sets the comments, reply, date, sender and Cc values
 * on top of it. The content step writes a plain-text body that lists the recipients who could not
 * be reached.
 */
using RenvoNex;
using RenvoNex.Outlook;
using System;
using System.IO;
using System.Text;

internal class MessageExporter : MimeConverter
{
	public MessageExporter()
	{
	}

	/// <summary>
	/// The class has no fields, so a fresh instance is a full copy.
	/// </summary>
	public override MimeConverter Clone()
	{
		return new MessageExporter();
	}

	protected override void ConvertHeaders(MailMessage2 message, OutlookMessage source)
	{
		// The raw source is loaded first, so the header values set below are applied after
		// whatever it contains.
		if (source.GetRecords() != null && source.GetRecords().Contains(Constants.MessageSource))
		{
			byte[] array = source.ReadBytes(Constants.MessageSource);
			if (array != null)
			{
				using (MemoryStream memoryStream = new MemoryStream(array))
				{
					message.LoadFromStream(memoryStream);
				}
			}
		}
		if (source.GetSubject() != null)
		{
			message.Comments(source.GetSubject());
		}
		if (source.GetInReplyTo() != null)
		{
			message.InReplyTo(source.GetInReplyTo());
		}
		DateTime date = DateTime.MinValue;
		if (source.TryReadDateTime(Constants.ReportTime, ref date))
		{
			message.Date(date);
		}
		if (source.GetSenderEmailAddress() != null)
		{
			message.From(MailAddress.Create(source.GetSenderEmailAddress(), source.GetSenderName(), true));
		}
		else if (source.GetSenderName() != null)
		{
			message.From(MailAddress.Create(source.GetSenderName(), source.GetSenderName(), true));
		}
		string text = source.ReadText(Constants.RecipientDisplayName);
		string v = source.ReadText(Constants.RecipientEmailAddress);
		// If a recipient display name exists, it replaces the Cc list with one address. The name
		// also stands in for a missing email address.
		if (text != null)
		{
			message.Cc().Clear();
			if (v == null)
			{
				v = text;
			}
			message.Cc().Add(MailAddress.Create(v, text, true));
		}
	}

	private void AppendRecipient(MapiRecipient recipient, MailMessage2 message, StringBuilder builder)
	{
		string text = recipient.GetDisplayName();
		if (text != null && text.Length > 0)
		{
			builder.Append("\t").Append(text);
		}
		else
		{
			string text2 = recipient.GetEmailAddress();
			if (text2 != null && text2.Length > 0)
			{
				builder.Append("\t").Append(text2);
			}
		}
		DateTime dateTime = message.Date();
		// A zero-tick date (DateTime.MinValue) omits the " On ..." phrase.
		if (dateTime.Ticks != 0L)
		{
			builder.Append(" On ").Append(dateTime.ToString("dddd, MMMM dd, yyyy h:mm tt"));
		}
		// Each recipient's diagnostic text goes on its own indented line, even when neither a name
		// nor an address was written.
		builder.Append("\n\t").Append(recipient.ReadText(Constants.DiagnosticText)).Append("\n");
	}

	protected override void ConvertContent(MailMessage2 message, OutlookMessage source)
	{
		// The body is replaced only when there is at least one recipient. Otherwise the content
		// step leaves the message unchanged.
		if (source.GetRecipients() != null && source.GetRecipients().Count > 0)
		{
			StringBuilder stringBuilder = new StringBuilder(100);
			stringBuilder.Append("The following recipient(s) could not be reached:\n");
			foreach (MapiRecipient recipient in source.GetRecipients())
			{
				AppendRecipient(recipient, message, stringBuilder);
			}
			message.Body(stringBuilder.ToString());
		}
	}
}
