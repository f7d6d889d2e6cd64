// Members of MailMessage2 that its callers use and no chosen copy declares.
using System;
using System.Text;

internal partial class MailMessage2
{
	/// <summary>
	/// A multipart/related container of an IMAP body structure (SelectBodyParts at the top, FindBodyParts for the first child
	/// of a multipart/mixed): handled as ScanAlternativeParts handles a related child: the group becomes one related part
	/// whose text parts fill the empty body slots and whose other parts (inline images) stay with it as resources.
	/// </summary>
	internal void CollectBodyParts(MessageView view, ref MessagePart plainPart, ref MessagePart htmlPart)
	{
		Attachment3 related = new Attachment3();
		related.Set(view.GetContentType());
		related.SetBody(view.GetBody());
		related.Set(view.GetTransferEncoding());
		ScanRelatedParts(view, related, ref plainPart, ref htmlPart);
		GetAttachmentParts().Add(related);
	}

	/// <summary>
	/// IMailMessage: the message encoding (UTF-8 unless one was set).
	/// </summary>
	public Encoding GetEncoding()
	{
		return MessageEncoding();
	}

	/// <summary>
	/// The save options used when the caller gives none.
	/// </summary>
	internal AccessFlags3 BuildOptions()
	{
		return AccessFlags3.None;
	}

	/// <summary>
	/// The message as written in the MHT format (Write's Mht branch; the other rendering's BuildMhtMessage): a copy,
	/// with the header block rendered into its HTML body (MailHtmlRenderer) when the options ask for it (Option1 =
	/// WriteHeaderToMht), without the attachments that are not shown inline unless the options keep them (Option2 =
	/// WriteOutlineAttachmentsToMht), and with MIME-Version 1.0. This message is left unchanged.
	/// </summary>
	internal MailMessage2 CreateEntity(AccessFlags3 options)
	{
		MailMessage2 message = Clone();
		if ((options & AccessFlags3.Option1) == AccessFlags3.Option1)
		{
			new MailHtmlRenderer().__n5feceb66ffc86f38d952786c(message);
		}
		if ((options & AccessFlags3.Option2) != AccessFlags3.Option2)
		{
			// Backwards, so RemoveAt does not shift the indexes still to be visited.
			for (int i = message.Attachments().Count - 1; i >= 0; i--)
			{
				if (!string.Equals(message.Attachments()[i].DispositionType, "inline", StringComparison.OrdinalIgnoreCase))
				{
					message.Attachments().RemoveAt(i);
				}
			}
		}
		message.GetContacts()[HeaderNames.GetName(ErrorCode4.MimeVersion)] = "1.0";
		return message;
	}

	// The alternate views (the Attachment3 views with their linked parts, Items(): PlainBody/SetDisplayName collect the
	// text/plain and text/html views there, AddCalendar the text/calendar one, Sign the pkcs7 part) under the names the
	// message-building, parsing and RTF-removal code uses for them. (AlternateViews2 is the other list: the body's own
	// linked resources, which BuildMessage puts in a related bundle beside the views.)
	internal ItemCollection3 GetAlternateViews()
	{
		return Items();
	}

	internal ItemCollection3 AlternateViewList()
	{
		return Items();
	}

	internal ItemCollection3 GetAttachmentParts()
	{
		return Items();
	}

	internal ItemCollection3 BodyParts()
	{
		return Items();
	}

	/// <summary>
	/// IMailbocydaRel: loads the message from a file.
	/// </summary>
	void IMailbocydaRel.Load(string path)
	{
		using (System.IO.FileStream stream = System.IO.File.OpenRead(path))
		{
			Load(stream);
		}
	}

    // The enumerator MailMessage2.SavingAndSigning.cs's GetEnumerator returns, as the MailMessage2.10 copy declares it.
    /// <summary>
    /// Yields exactly one item, the message itself. MoveNext returns true once and false afterwards
    /// until Reset is called.
    /// </summary>
    private class MailMessageEnumerator : System.Collections.Generic.IEnumerator<MailMessage2>
    {
        private MailMessage2 collection;
        private bool started;
        public MailMessageEnumerator(MailMessage2 message)
        {
            collection = message;
            started = false;
        }

        MailMessage2 System.Collections.Generic.IEnumerator<MailMessage2>.Current
        {
            get
            {
                return collection;
            }
        }

        object System.Collections.IEnumerator.Current
        {
            get
            {
                return collection;
            }
        }

        public bool MoveNext()
        {
            if (!started)
            {
                started = true;
                return true;
            }

            return false;
        }

        public void Reset()
        {
            started = false;
        }

        public void Dispose()
        {
        }
    }
}
