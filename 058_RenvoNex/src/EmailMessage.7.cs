/*
 * Picks the plain-text and HTML bodies of a message, reads them back from stored entries when the
 * direct getters are empty, and prepares a message for MHT output. SelectBodyParts sorts a part's
 * children into the two body slots, attachments and embedded items. GetOutParameters turns two
 * instance flags into the options that BuildMhtMessage reads. SelfEnumerator lets a message be
 * enumerated as a one-item sequence of itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Text;
using RenvoNex.Implementation.Messages;
using RenvoNex.Implementation;
using System.IO;

internal partial class EmailMessage : IDisposable, IMailItem, IAttachable, ISerializable, IEnumerable<EmailMessage>
{

	/// <summary>
	/// Yields the owner once: the first MoveNext returns true, later calls return false until
	/// Reset.
	/// </summary>
	private class SelfEnumerator : IEnumerator<EmailMessage>
	{
		private EmailMessage owner;

		private bool hasMoved;

		public SelfEnumerator(EmailMessage owner)
		{
			this.owner = owner;
			this.hasMoved = false;
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			if (!this.hasMoved)
			{
				this.hasMoved = true;
				return true;
			}
			return false;
		}

		public void Reset()
		{
			this.hasMoved = false;
		}

		EmailMessage System.Collections.Generic.IEnumerator<EmailMessage>.Current
		{
			get
			{
				return this.owner;
			}
		}

		object IEnumerator.Current
		{
			get
			{
				return this.owner;
			}
		}
	}

	/// <summary>
	/// The first text/plain and the first text/html child not marked "Attachment" (any case) fill
	/// the ref slots; later matches and marked parts become attachments. Nested
	/// multipart/alternative children go to CollectAlternativeParts with the same slots.
	/// </summary>
	private void SelectBodyParts(VCardComponent parent, ref MimePart2 textPart, ref MimePart2 htmlPart)
	{
		foreach (MimePart2 part in parent.Children())
		{
			string mediaType = part.ContentType().MediaType;
			switch (mediaType)
			{
				case "multipart/alternative":
					this.CollectAlternativeParts((VCardComponent)part, ref textPart, ref htmlPart);
					continue;
				case "text/plain":
					if (textPart == null && (part.Body() == null || !part.Body().eoh().Equals("Attachment", StringComparison.OrdinalIgnoreCase)))
					{
						textPart = part;
					}
					else
					{
						this.AddAttachment(part);
					}
					continue;
				case "text/html":
					if (htmlPart == null && (part.Body() == null || !part.Body().eoh().Equals("Attachment", StringComparison.OrdinalIgnoreCase)))
					{
						htmlPart = part;
					}
					else
					{
						this.AddAttachment(part);
					}
					continue;
			}
			// For other types with no Body(), only "application/..." media types count as
			// attachments; otherwise the "Attachment" marker decides. Everything else goes to
			// AddContact with the embedded resources.
			bool isAttachment;
			if (part.Body() == null)
			{
				isAttachment = mediaType.StartsWith("application/");
			}
			else
			{
				isAttachment = part.Body().eoh().Equals("Attachment", StringComparison.OrdinalIgnoreCase);
			}
			if (isAttachment)
			{
				this.AddAttachment(part);
			}
			else
			{
				this.AddContact(part, this.GetEmbeddedResources());
			}
		}
	}

	/// <summary>
	/// When GetBody is empty, this reads the first entry whose media type is exactly "text/plain".
	/// It returns string.Empty if no entry matches.
	/// </summary>
	private string GetPlainTextBody()
	{
		string text = this.GetBody();
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		for (int i = 0; i < this.__n4e07408562bedb8b60ce05c1().Count; i++)
		{
			if (string.Compare(this.__n4e07408562bedb8b60ce05c1()[i].oi().MediaType, "text/plain") != 0)
			{
				continue;
			}
			try
			{
				// Seek failures are swallowed, so a stream that can't seek is still read from its
				// current position.
				try
				{
					this.__n4e07408562bedb8b60ce05c1()[i].oe().Seek(0L, SeekOrigin.Begin);
				}
				catch
				{
				}
				Encoding encoding = this.__n4e07408562bedb8b60ce05c1()[i].oo().__n5feceb66ffc86f38d952786c();
				if (encoding == null)
				{
					// UTF-8 is used when the entry supplies no encoding.
					encoding = Encoding.UTF8;
				}
				StreamReader streamReader = new StreamReader(this.__n4e07408562bedb8b60ce05c1()[i].oe(), encoding);
				return streamReader.ReadToEnd();
			}
			finally
			{
				// Rewinding after the read leaves the stream at its start for later readers, even
				// if the read threw.
				try
				{
					this.__n4e07408562bedb8b60ce05c1()[i].oe().Seek(0L, SeekOrigin.Begin);
				}
				catch
				{
				}
			}
		}
		return string.Empty;
	}

	private string GetHtmlBody2()
	{
		string text = this.GetHtmlBody();
		if (!string.IsNullOrEmpty(text))
		{
			return text;
		}
		for (int i = 0; i < this.__n4e07408562bedb8b60ce05c1().Count; i++)
		{
			if (string.Compare(this.__n4e07408562bedb8b60ce05c1()[i].oi().MediaType, "text/html") != 0)
			{
				continue;
			}
			try
			{
				// This is the same lookup for "text/html", but it seeks only when CanSeek is true
				// instead of catching the failure.
				if (this.__n4e07408562bedb8b60ce05c1()[i].oe().CanSeek)
				{
					this.__n4e07408562bedb8b60ce05c1()[i].oe().Seek(0L, SeekOrigin.Begin);
				}
				Encoding encoding = this.__n4e07408562bedb8b60ce05c1()[i].oo().__n5feceb66ffc86f38d952786c();
				if (encoding == null)
				{
					encoding = Encoding.UTF8;
				}
				StreamReader streamReader = new StreamReader(this.__n4e07408562bedb8b60ce05c1()[i].oe(), encoding);
				return streamReader.ReadToEnd();
			}
			finally
			{
				if (this.__n4e07408562bedb8b60ce05c1()[i].oe().CanSeek)
				{
					this.__n4e07408562bedb8b60ce05c1()[i].oe().Seek(0L, SeekOrigin.Begin);
				}
			}
		}
		return string.Empty;
	}

	private EmailMessage BuildMhtMessage(MailMessageOutParameters parameters)
	{
		EmailMessage message = __n3d914f9348c9cc0ff8a79716();
		if ((parameters & MailMessageOutParameters.WriteHeaderToMht) == MailMessageOutParameters.WriteHeaderToMht)
		{
			new HtmlMailRenderer().__n5feceb66ffc86f38d952786c(message);
		}
		if ((parameters & MailMessageOutParameters.WriteOutlineAttachmentsToMht) != MailMessageOutParameters.WriteOutlineAttachmentsToMht)
		{
			// Unless outline attachments are requested, attachments whose eoo() check is false are
			// dropped. Iterating backwards keeps RemoveAt from shifting entries not yet visited.
			for (int i = message.GetAttachments().Count - 1; i >= 0; i--)
			{
				if (!message.GetAttachments()[i].wuk().pad().eoo())
				{
					message.GetAttachments().RemoveAt(i);
				}
			}
		}
		// The returned message always gets MIME-Version 1.0.
		message.GetHeaders()[HeaderNames.gks(MailHeaderID.MimeVersion)] = "1.0";
		return message;
	}

	/// <summary>
	/// Example: with isEnabled true and isTracked false, the result is WriteHeaderToMht alone.
	/// BuildMhtMessage then renders the header and strips attachments that fail the check.
	/// </summary>
	private MailMessageOutParameters GetOutParameters()
	{
		MailMessageOutParameters mailMessageOutParameters = MailMessageOutParameters.None;
		if (this.isEnabled)
		{
			mailMessageOutParameters |= MailMessageOutParameters.WriteHeaderToMht;
		}
		if (this.isTracked)
		{
			mailMessageOutParameters |= MailMessageOutParameters.WriteOutlineAttachmentsToMht;
		}
		return mailMessageOutParameters;
	}

	static EmailMessage()
	{
		// Runs once before the type is first used and sets the shared initialized flag.
		EmailMessage.initialized = true;
	}
}
