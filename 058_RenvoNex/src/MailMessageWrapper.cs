/*
 * Presents a message whose data sits in its Envelope and inherited body fields through the
 * EmailMessage getter interface. Header getters forward to Envelope methods, and the string
 * getters turn null into an empty string so callers never receive null. The two attachment
 * collections are created on first request and refused once the message is closed. The Set
 * overrides have empty bodies, so every value read here comes from Envelope or the inherited
 * fields.
 */
using System;
using System.Text;

internal sealed class MailMessageWrapper : EmailMessage
{
	public MailMessageWrapper()
	{
	}

	// Methods
	public override RenvoNex.MailAddress GetSender()
	{
		return this.Envelope.ozi();
	}

	public override void SetSender(RenvoNex.MailAddress value)
	{
	}

	public override RenvoNex.MailAddress GetReplyTo()
	{
		return this.Envelope.ozn();
	}

	public override void SetReplyTo(RenvoNex.MailAddress value)
	{
	}

	internal override RenvoNex.MailAddress GetTo()
	{
		return (RenvoNex.MailAddress) this.Envelope.ozo();
	}

	internal override void SetTo(RenvoNex.MailAddress value)
	{
	}

	public override RenvoNex.MailAddressCollection GetCc()
	{
		return this.Envelope.ozp();
	}

	public override RenvoNex.MailAddressCollection GetBcc()
	{
		return this.Envelope.ozq();
	}

	public override RenvoNex.MailAddressCollection GetToCollection()
	{
		return this.Envelope.ozg();
	}

	public override RenvoNex.Implementation.Messages.MailPriority GetPriority()
	{
		return this.Envelope.ozf();
	}

	public override void SetPriority(RenvoNex.Implementation.Messages.MailPriority value)
	{
	}

	public override RenvoNex.Implementation.Messages.DeliveryNotificationOptions GetDeliveryNotification()
	{
		// Unlike the header getters, this reads a field rather than calling Envelope.
		return this.deliveryNotification;
	}

	public override void SetDeliveryNotification(RenvoNex.Implementation.Messages.DeliveryNotificationOptions value)
	{
	}

	public override string GetMessageId()
	{
		// ozr is called twice, once for the null test and once for the result; a null message id
		// comes back as an empty string.
		if (this.Envelope.ozr() == null)
		{
			return string.Empty;
		}
		return this.Envelope.ozr();
	}

	public override void SetMessageId(string value)
	{
	}

	public override DateTime GetDate()
	{
		return this.Envelope.ozm();
	}

	public override void SetDate(DateTime value)
	{
	}

	public override string GetInReplyTo()
	{
		if (this.Envelope.ozj() == null)
		{
			return string.Empty;
		}
		return this.Envelope.ozj();
	}

	public override void SetInReplyTo(string value)
	{
	}

	public override Encoding GetHeaderEncoding()
	{
		return this.Envelope.ozt();
	}

	public override void SetHeaderEncoding(Encoding value)
	{
	}

	public override RenvoNex.Outlook.OutlookHeaderCollection GetHeaders()
	{
		return this.Envelope.ozu();
	}

	public override string GetBody()
	{
		// A null Preamble is returned as an empty string.
		if (this.Preamble == null)
		{
			return string.Empty;
		}
		return this.Preamble;
	}

	public override void SetBody(string value)
	{
	}

	public override string GetHtmlBody()
	{
		if (this.Body == null)
		{
			return string.Empty;
		}
		return this.Body;
	}

	public override void SetHtmlBody(string value)
	{
	}

	public override string GetBodyText()
	{
		// The first non-null source wins, in the order BodyHtml, Preamble, Body, then empty. An
		// empty but non-null value still wins: with BodyHtml null and Preamble "", the result is
		// "" even when Body has text.
		if (this.BodyHtml != null)
		{
			return this.BodyHtml;
		}
		if (this.Preamble != null)
		{
			return this.Preamble;
		}
		if (this.Body != null)
		{
			return this.Body;
		}
		return string.Empty;
	}

	public override void SetBodyText(string value)
	{
	}

	public override Encoding GetBodyEncoding()
	{
		return this.bodyEncoding;
	}

	public override void SetBodyEncoding(Encoding value)
	{
	}

	public override bool GetIsBodyHtml()
	{
		return this.IsHtml;
	}

	public override void SetIsBodyHtml(bool value)
	{
	}

	public override bool IsTemporary()
	{
		// Always reports the message as temporary, whatever its state.
		return true;
	}

	public override RenvoNex.AttachmentCollection GetAttachments()
	{
		// The closed check runs before the lazy creation, so a closed wrapper throws
		// ObjectDisposedException with its runtime type name and never allocates a new collection.
		if (this.IsClosed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
		if (this.Attachments == null)
		{
			// Created once and then reused, so items callers add stay visible on later calls.
			this.Attachments = new RenvoNex.AttachmentCollection();
		}
		return this.Attachments;
	}

	public override DisposableItemCollection GetInlineAttachments()
	{
		if (this.IsClosed)
		{
			throw new ObjectDisposedException(base.GetType().FullName);
		}
		// Same lazy, create-once pattern as GetAttachments, applied to Attachments2.
		if (this.Attachments2 == null)
		{
			this.Attachments2 = new DisposableItemCollection();
		}
		return this.Attachments2;
	}

	public override AlternateViewCollection GetAlternateViews()
	{
		return this.Recipients;
	}
}
