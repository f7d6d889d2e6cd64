using System;
using System.Text.RegularExpressions;
using System.Text;
using System.Globalization;
using System.IO;


/// <summary>
/// Represents an email message.
/// </summary>
internal partial class MailMessage2 : IDisposable, IMailItem, IAttachmentHolder
{
	#region public methods

    #region Core methods

    /// <summary>
	/// Creates a message from the MIME content of an item.
	/// </summary>
	/// <param name="item">A MessageItem object.</param>
	/// <returns>A MailMessage2 object.</returns>
	internal static MailMessage2 FromItem(MessageItem item)
	{
		if (item == null)
		{
			throw new ArgumentNullException("item");
		}
        else if(item.GetSensitivity() == null)
        {
            throw new ArgumentException("The given item does not contain mime content");
        }

        // The item stores its MIME content as base64 text, which is decoded before parsing.
        byte[] mimeContent = System.Convert.FromBase64String(item.GetSensitivity().Value);
        
        using (System.IO.MemoryStream mstream = new System.IO.MemoryStream(mimeContent))
        {
            MailMessage2 message = CreateMimeMessageFromStream(mstream);

            if (item.InternetMessageHeaders != null && item.InternetMessageHeaders.Length > 0)
            {
                var headers = item.InternetMessageHeaders;
                foreach (InternetHeader header in headers)
                {
                    // Entries that are null or have no name are skipped, because they cannot be
                    // used as keys.
                    if (header == null || string.IsNullOrEmpty(header.HeaderName))
                    {
                        continue;
                    }

                    // Only add header if it is not already set
                    if (!message.OutlookHeaders().xy(header.HeaderName))
                    {
                        message.OutlookHeaders()[header.HeaderName] = header.Value;
                    }
                }
            }

            return message;
        }

    }


    /// <summary>
    /// Copies the given message into the body of this message.
    /// </summary>
    /// <param name="message">The message to copy from.</param>
    internal void SetBody(EmailMessage message)
    {
        Body3.CopyFrom(message);
    }


    /// <summary>
    /// Parses a MIME stream and loads its headers into this message.
    /// </summary>
    /// <param name="stream">The stream containing the MIME data.</param>
    internal void LoadFromStream(Stream stream)
    {
        MimeParser parser = new MimeParser(stream);
        MimeEntity returnedCollection = parser.ParseMessage();
        LoadHeaders(returnedCollection);
    }


    /// <summary>
    /// Returns the headers of the current message in MIME format.
    /// </summary>
    /// <returns>A string representation of the headers of the current message.</returns>
    internal string ToMimeString()
    {
        using (BufferStream stream = new BufferStream())
        {
            MimeWriter writer = new MimeWriter(stream);
            // write header
            writer.__n5feceb66ffc86f38d952786c(Body3.BuildHeaders());
            writer.pzm();
            writer.__n6b86b273ff34fce19d6b804e();
            return stream.ToString();
        }
    }


    internal void Prepare()
    {
    }


    internal void SetText(string text)
    {
        Body3.MessageId(text);
    }


    /// <summary>
    /// Saves this message as a MIME file.
    /// </summary>
    /// <param name="stream">A System.IO.Stream object to which you want to save this message.</param>
    internal void SaveTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("stream");
        }

        MimeWriter writer = new MimeWriter(stream);
        WriteBody(writer, true);
        writer.pzn(true);
    }


    /// <summary>
    /// </summary>
    internal void WriteBody(BodyStream writer, bool complete)
    {
        BuildMessage();

        // Only a body with no charset gets the current one; a charset that is already set is kept.
        if (Body3.Body().fbg() != null
            && Body3.Body().fbg().CharSet == null)
        {
            Body3.Body().fbg().CharSet = CurrentCharSet().BodyName;
        }

        Body3.WriteTo(writer, complete);
    }


    /// <summary>
    /// </summary>
    internal void Write(BodyStream writer, bool complete)
    {
        BuildMessage();
        Body3.WriteTo(writer, complete);
    }


    /// <summary>
    /// </summary>
    internal IAsyncResult BeginWrite(BodyStream writer, bool complete, AsyncCallback callback, object state)
    {
        BuildMessage();
        return Body3.BeginWriteTo(writer, complete, callback, state);

    }


    /// <summary>
    /// </summary>
    internal void EndWrite(IAsyncResult result)
    {
        Body3.EndWriteTo(result);
    }


    /// <summary>
    /// Formats a NOTIFY parameter for a recipient as defined in RFC 3461.
    /// </summary>
    /// <returns>A NOTIFY parameter for a recipient as defined in RFC 3461.</returns>
    internal string BuildNotifyParameter()
    {
        StringBuilder notifyString;
        bool requiresComma;

        // With no options the parameter is left out altogether, which is why the empty string is
        // returned instead of " NOTIFY=".
        if (NotifyOptions == OptionFlags.None)
            return String.Empty;

        notifyString = new StringBuilder(" NOTIFY=");
        requiresComma = false;

        // NEVER must stand alone, so it is checked as an exact value before the other flags are
        // combined.
        if (NotifyOptions == OptionFlags.Never)
        {
            notifyString.Append("NEVER");
            return notifyString.ToString();
        }
        
        // Each selected flag is appended in a fixed order, SUCCESS, FAILURE, DELAY, with commas
        // only between entries, e.g. OnSuccess|Delay gives " NOTIFY=SUCCESS,DELAY".
        if ((NotifyOptions & OptionFlags.OnSuccess) > 0)
        {
            notifyString.Append("SUCCESS");
            requiresComma = true;
        }
        
        if ((NotifyOptions & OptionFlags.OnFailure) > 0)
        {
            if (requiresComma)
                notifyString.Append(",");

            notifyString.Append("FAILURE");
            requiresComma = true;
        }

        if ((NotifyOptions & OptionFlags.Delay) > 0)
        {
            if (requiresComma)
                notifyString.Append(",");

            notifyString.Append("DELAY");
        }

        return notifyString.ToString();
    }


    
    /// <summary>
    /// </summary>
    internal void DispatchMultipart(VCardGroup group, ref ContentInfo2 primary, ref ContentInfo2 alternate)
    {
        string mediaType = group.cry().MediaType;
        switch (mediaType)
        {
            case "multipart/mixed":
            // An empty media type is handled like multipart/mixed, just as any type not listed
            // below is.
            case "":
                ResolveMultipartBody(group, ref primary, ref alternate);
                break;
            case "multipart/alternative":
                ExtractBodyParts(group, ref primary, ref alternate);
                break;
            case "multipart/related":
                ScanMultipart(group, ref primary, ref alternate);
                break;
            default:
                ResolveMultipartBody(group, ref primary, ref alternate);
                break;
        }
    }

    /// <summary>
    /// Builds an item holding the MIME content of this message.
    /// </summary>
    /// <param name="includeAddresses">Whether the sender and recipients are set on the item.</param>
    internal DraftMailItem BuildOutlookItem(bool includeAddresses)
    {
        DraftMailItem retMessage = new DraftMailItem();            
        retMessage.SetSensitivity(new OutlookBodyPart());
        MemoryStream outStream = new MemoryStream();

        // Create MIME stream writer
        MimeBoundaryStream writer = new MimeBoundaryStream(outStream);
        Write((BodyStream)writer, true);

        // The whole MIME output is stored as base64 on the item, mirroring how FromItem reads it
        // back.
        retMessage.GetSensitivity().Value = System.Convert.ToBase64String(outStream.ToArray());

        // Set the message class
        OutlookMessage messageData = OutlookMessage.FromMessageSource(this);
        retMessage.SetSubject(messageData.GetMessageClass());

        // Set the recipients
        if (includeAddresses)
        {
            // Initalize the ToRecipient array
            if (Cc() != null && Cc().Count > 0)
            {
                // The recipient array is sized to Cc(), and every address gets the SMTP routing
                // type.
                retMessage.ToRecipients = new Mailbox[Cc().Count];
                for (int i = 0; i < Cc().Count; i++)
                {
                    retMessage.ToRecipients[i] = new Mailbox();
                    retMessage.ToRecipients[i].EmailAddress(Cc()[i].Address);
                    retMessage.ToRecipients[i].RoutingType("SMTP");
                }
            }

            // Set the sender information
            if (From() != null)
            {
                retMessage.btp(new EmailAddress3());
                retMessage.bud().Item = new Mailbox();
                retMessage.bud().Item.EmailAddress(From().Address);

                // The second address is filled from the sender only when it has not been set yet.
                if (retMessage.btk() == null)
                {
                    retMessage.btl(new EmailAddress3());
                    retMessage.btk().Item = new Mailbox();
                    retMessage.btk().Item.EmailAddress(From().Address);
                }
            }
        } 
        
        return retMessage;
    }
    #endregion

    #endregion

    internal int CountParts()
    {
        int count = this.LinkedResources().Count;

        // Views with a null child list count as zero; the total is linked resources plus the
        // children of each view.
        for (int i = 0; i < AlternateViews().Count; i++)
        {
            if (this.AlternateViews()[i].Children() == null)
                continue;

            if (this.AlternateViews()[i].Children().Count > 0)
                count += this.AlternateViews()[i].Children().Count;
        }

        return count;
    }


    /// <summary>
    /// Deallocate all resource used by this message.
    /// </summary>
    /// <param name="disposing">bool value indicating whether to deallocate managed resource.</param>
    protected virtual void Dispose(bool disposing)
    {
        // Returns early on finalizer calls and on repeated calls, so each owned collection is
        // disposed at most once.
        if (!disposing || this.IsDisposed)
        {
            return;
        }

        this.IsDisposed = true;
        if (ExtraHeaders != null) { ExtraHeaders.Dispose(); }
        if (Attachments2 != null) { Attachments2.Dispose(); }
        if (contentHandle != null) { contentHandle.Dispose(); }
    }

	#region private methods

	private static void ApplyCodePage(OutlookMessage message)
	{
		byte[] rtfUNICODE = message.ReadRawBytes(Constants.zzh);
		if (rtfUNICODE == null)
		{
			return;
		}

		// A match at index 0 or no match at all leaves the code page as it is.
		int num = RtfCompressionHelper.FindAsciiIndex(rtfUNICODE, "\\deflang");
		if (num <= 0)
		{
			return;
		}

		int index;
		int num1;
		int languageId;
		index = num + 8;
		num1 = RtfCompressionHelper.FindAsciiIndexFrom(rtfUNICODE, "\\", index);
		// The language id runs from just after the 8-character "\deflang" keyword to the next
		// backslash, e.g. "\deflang1033\..." gives "1033". If the text is not a number, TryParse
		// leaves languageId at 0 and the code page is left unchanged.
		int.TryParse(RtfCompressionHelper.GetAsciiString(rtfUNICODE, index, (num1 - index)), out languageId);

		if (languageId != 0)
		{
			// A nonzero id that is not a known culture makes this constructor throw, so
			// ApplyCodePage fails rather than falling back.
			CultureInfo culture = new CultureInfo(languageId);
			message.currentCodePage = culture.TextInfo.ANSICodePage;
		}

		// Recipients and attachments are always given the message code page, even when the
		// language id was absent or zero.
		foreach (MapiRecipient recipient in message.GetRecipients())
		{
			recipient.currentCodePage = message.CodePage;
		}

		foreach (MsgAttachment bodyPart in message.GetAttachments())
		{
			bodyPart.currentCodePage = message.CodePage;
		}
	}


	private static void EmbedLinkedResources(ref MailMessage2 message)
	{
		// check if the body contains links to resources encapsulated in the message, 
		// if so update the content id and the HREF
		string body = message.HtmlBody();
		
		// find all src and href references
		MatchCollection idMatches = Regex.Matches(body, "(src=|href=)\".+?\"");
        
		string id;
		// check each attachment for a matching reference
        foreach (Attachment2 attachment in message.InlineParts)
        {
            if (attachment.ContentLocation != null && attachment.ContentLocation.IsAbsoluteUri
                && attachment.ContentLocation.AbsoluteUri.StartsWith("file:"))
            {
				// check each match and find the one that references the attachment's location
				id = string.Empty;
				foreach (Match match in idMatches)
				{
					if (string.IsNullOrEmpty(match.Value)) continue;

					// Each match starts with "src=\"" or "href=\"" and ends with a quote, so 5
					// characters are dropped from the front and 1 from the end. For href the
					// leftover leading quote is removed by TrimStart, e.g. href="a.png" becomes
					// a.png.
					id = match.Value.Substring(5, match.Value.Length - 6).TrimStart('"');
                             
					// The first reference found anywhere in the attachment's location wins; with
					// no match, id stays empty and the body is not rewritten.
					if (attachment.ContentLocation.OriginalString.IndexOf(id) != -1)	break;
					else id = string.Empty;
				}

				string guid = attachment.ContentId().ToUpper().Replace("-", string.Empty);
				attachment.SetContentId(attachment.ContentLocation.Segments[attachment.ContentLocation.Segments.Length - 1] + "@" + guid.Substring(0, 8) + "." + guid.Substring(9, 8));

				if (id != string.Empty)
				{
					body = message.ReplaceWithContentId(body, attachment, id);
				}

                // The location is cleared so the file path is not written out with the inline
                // part.
                attachment.ContentLocation = null;
            }
        }
        
		// Alternate views are dropped so the rewritten HTML body replaces them.
		message.AlternateViews().Clear();
        message.HtmlBody(body);
	}


	private static void CopyHeaders(MimePart part, RenvoNex.Outlook.OutlookHeaderCollection outlookHeaders)
	{
		if (part == null)
		{
			throw new ArgumentNullException("part");
		}
		if (outlookHeaders == null)
		{
			throw new ArgumentNullException("outlookHeaders");
		}

		string[] keys = part.fbf().AllKeys;
		for (int i = 0; i < keys.Length; i++)
		{
			string key = keys[i];

			string headerName = key.ToLower();

			// ignore the content type and transfer encoding headers
			if (headerName == "content-type" ||
				headerName == "content-transfer-encoding")
			{
				continue;
			}

			if (AttributeKeys.imj(key))
			{
				var values = part.fbf().xx(key);
				outlookHeaders.xu(key, values);

				continue;
			}

			var values1 = part.fbf().xx(key);
			outlookHeaders.xv(key, values1);
		}
	}


	private void BuildTnefAttachment()
	{
		if (this.encoder == null)
		{
			return;
		}

		// Once the encoder is complete, attachments and views are only cleared, so they are not
		// encoded a second time.
		if (!this.encoder.IsComplete)
		{
			this.encoder.EncodeAttachments(this.Attachments2);
			this.encoder.EncodeViews(this.ExtraHeaders);

			// The originals are cleared only after encoding, because the encoder reads them first;
			// afterwards the single TNEF part is the only attachment.
			this.Attachments2.Clear();
			this.ExtraHeaders.Clear();

			System.IO.MemoryStream stream = new MemoryStream();
			this.encoder.WriteTnef(stream);

			this.Attachments2.Add(new AttachmentPart(stream, this.encoder.FileName, "application/ms-tnef").ToAttachment());

		}
		else
		{
			this.Attachments2.Clear();
			this.ExtraHeaders.Clear();
		}
	}




	#endregion

}
