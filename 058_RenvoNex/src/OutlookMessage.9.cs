internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl {
	/// <summary>
	/// Writes the message's header, sender, recipient-display, body, flag, importance and
	/// sensitivity properties, storing most of them in both rootTable and this object's own
	/// records. typeOffset is added to the text property tags: it is 0 for the code-page encoding
	/// and 1 when the Unicode format is requested.
	/// </summary>
	private void WriteHeaders(MailMessage2 message, AttachmentKind format) {
		int typeOffset = 0;
		System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(currentCodePage);
		// Multi-byte code pages fall back to ASCII, so text written with this encoding uses one
		// byte per character unless the Unicode branch below replaces it.
		if (!encoding.IsSingleByte) {
			encoding = System.Text.Encoding.ASCII;
		}
		if (format == AttachmentKind.Unicode) {
			encoding = System.Text.Encoding.Unicode;
			typeOffset = 1;
		}

		// When IsEncrypted is true the message's own Date is used, otherwise the current time. A
		// MinValue result removes the four time properties from both tables instead of setting
		// them.
		System.DateTime submitTime = message.IsEncrypted() ? message.Date() : System.DateTime.Now;
		if (submitTime != System.DateTime.MinValue) {
			rootTable.GetRecords().Set(Constants.ClientSubmitTime, PropertyItem.CreateFromDate(Constants.ClientSubmitTime, submitTime));
			GetRecords().Set(Constants.ClientSubmitTime, PropertyItem.CreateFromDate(Constants.ClientSubmitTime, submitTime));
			rootTable.GetRecords().Set(Constants.MessageDeliveryTime, PropertyItem.CreateFromDate(Constants.MessageDeliveryTime, submitTime));
			GetRecords().Set(Constants.MessageDeliveryTime, PropertyItem.CreateFromDate(Constants.MessageDeliveryTime, submitTime));
		} else {
			rootTable.GetRecords().Remove(Constants.ClientSubmitTime);
			GetRecords().Remove(Constants.ClientSubmitTime);
			rootTable.GetRecords().Remove(Constants.MessageDeliveryTime);
			GetRecords().Remove(Constants.MessageDeliveryTime);
		}

		// Creation and modification times use the message Date, or submitTime when Date is
		// MinValue. They are still written only when submitTime is set.
		System.DateTime creationTime = message.Date();
		if (creationTime == System.DateTime.MinValue) {
			creationTime = submitTime;
		}

		if (message.OutlookHeaders().Contains(AttributeKeys.GetName(SearchScope.ThreadTopic))) {
			string threadTopic = message.OutlookHeaders()[AttributeKeys.GetName(SearchScope.ThreadTopic)];
			// The thread topic is always encoded as UTF-16, whatever encoding and typeOffset were
			// chosen above.
			byte[] threadTopicBytes = System.Text.Encoding.Unicode.GetBytes(threadTopic);
			PropertyItem threadTopicItem = PropertyItem.CreateFromBytes(Constants.ThreadTopic, threadTopicBytes);
			Process(threadTopicItem);
		}

		if (submitTime != System.DateTime.MinValue) {
			rootTable.GetRecords().Set(Constants.CreationTime, PropertyItem.CreateFromDate(Constants.CreationTime, creationTime));
			GetRecords().Set(Constants.CreationTime, PropertyItem.CreateFromDate(Constants.CreationTime, creationTime));
			rootTable.GetRecords().Set(Constants.LastModificationTime, PropertyItem.CreateFromDate(Constants.LastModificationTime, creationTime));
			GetRecords().Set(Constants.LastModificationTime, PropertyItem.CreateFromDate(Constants.LastModificationTime, creationTime));
		} else {
			rootTable.GetRecords().Remove(Constants.CreationTime);
			GetRecords().Remove(Constants.CreationTime);
			rootTable.GetRecords().Remove(Constants.LastModificationTime);
			GetRecords().Remove(Constants.LastModificationTime);
		}

		rootTable.GetRecords().Set(Constants.InternetCodePage, PropertyItem.CreateFromLong(Constants.InternetCodePage, CodePage));
		GetRecords().Set(Constants.InternetCodePage, PropertyItem.CreateFromLong(Constants.InternetCodePage, CodePage));

		string subject = message.Comments();
		// The same text is stored as subject, normalized subject and conversation topic.
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.Subject + typeOffset, subject, encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.NormalizedSubject + typeOffset, subject, encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.ConversationTopic + typeOffset, subject, encoding);

		// ReplyTo takes precedence over From as the sender. With neither, the address and name
		// stay empty strings.
		RenvoNex.MailAddress sender = message.ReplyTo();
		if (sender == null && message.From() != null) {
			sender = message.From();
		}
		string senderAddress = string.Empty;
		string senderName = string.Empty;
		if (sender != null) {
			senderAddress = sender.Address;
			// An empty display name falls back to the address, so the name property is never empty
			// when an address exists.
			senderName = sender.DisplayName.Length > 0 ? sender.DisplayName : sender.Address;
		}

		string searchKey = string.Format("SMTP:{0}\0", senderAddress.ToUpper());
		byte[] searchKeyBytes = System.Text.Encoding.ASCII.GetBytes(searchKey);
		SaveBytes(storageWriter, (PropertyBag)rootTable, Constants.SentRepresentingSearchKey, searchKeyBytes, 50391559L);
		SaveBytes(storageWriter, (PropertyBag)rootTable, Constants.SenderSearchKey, searchKeyBytes, 50391559L);
		byte[] entryId = RtfCompressionHelper.BuildUnicodeBlob(senderAddress, "SMTP");
		SaveBytes(storageWriter, (PropertyBag)rootTable, Constants.SentRepresentingEntryId, entryId, 50391559L);
		SaveBytes(storageWriter, (PropertyBag)rootTable, Constants.SenderEntryId, entryId, 50391559L);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.SentRepresentingName + typeOffset, senderName, encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.SenderName + typeOffset, senderName, encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.SentRepresentingEmailAddress + typeOffset, senderAddress, encoding);

		// The sender email property is kept only when the address is empty or passes
		// IsEmailAddress. Otherwise it is removed from both tables.
		if (string.IsNullOrEmpty(senderAddress) || RtfCompressionHelper.IsEmailAddress(senderAddress)) {
			SaveText(storageWriter, (PropertyBag)rootTable, Constants.SenderEmailAddress + typeOffset, senderAddress, encoding);
		} else {
			rootTable.GetRecords().Remove(Constants.SenderEmailAddress);
			GetRecords().Remove(Constants.SenderEmailAddress);
		}

		SaveText(storageWriter, (PropertyBag)rootTable, Constants.DisplayCc + typeOffset, JoinAddresses(message.Cc()), encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.DisplayTo + typeOffset, JoinAddresses(message.To()), encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.DisplayBcc + typeOffset, JoinAddresses(message.Bcc()), encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.TransportMessageHeaders + typeOffset, message.ToMimeString(), encoding);

		string plainBody = GetPlainTextBody(message);
		string htmlBody = GetHtmlBody(message);
		byte[] rtfBytes = GetRtfBytes(message);
		// When there is only an HTML body, the plain body is derived from it before both bodies
		// are normalized.
		if (string.IsNullOrEmpty(plainBody) && !string.IsNullOrEmpty(htmlBody)) {
			plainBody = TextTransforms.TryCompressUtf16(htmlBody);
		}
		plainBody = message.NormalizeBody(plainBody);
		if (!string.IsNullOrEmpty(htmlBody)) {
			htmlBody = message.NormalizeBody(htmlBody);
		}
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.Body + typeOffset, plainBody, encoding);
		SaveText(storageWriter, (PropertyBag)rootTable, Constants.InReplyToId + typeOffset, message.InReplyTo(), encoding);

		try {
			byte[] rtf = rtfBytes;
			// A ready RTF body from GetRtfBytes is used as is. Otherwise RTF text is built and
			// encoded with the code page that CharsetResolver picks for that text.
			if (rtf == null) {
				string rtfText;
				if (string.IsNullOrEmpty(htmlBody)) {
					rtfText = ResolveRtfBody(htmlBody, plainBody);
				} else {
					// Relative Content-Location references in the HTML are rewritten to cid: form,
					// e.g. src="logo.png" becomes src="cid:logo.png", before the HTML is converted
					// to RTF.
					foreach (Attachment2 resource in message.LinkedResources()) {
						if (resource.get_ContentLocation() != null && !resource.get_ContentLocation().IsAbsoluteUri) {
							string location = resource.get_ContentLocation().OriginalString;
							string original = string.Format("src=\"{0}\"", location);
							string replacement = string.Format("src=\"cid:{0}\"", location);
							htmlBody = htmlBody.Replace(original, replacement);
						}
					}
					rtfText = TextTransforms.ToRtfText(htmlBody);
				}
				CharsetResolver resolver = new CharsetResolver();
				resolver.Analyze(rtfText);
				System.Text.Encoding rtfEncoding = System.Text.Encoding.GetEncoding(resolver.GetCodePage());
				resolver.Release();
				rtf = rtfEncoding.GetBytes(rtfText);
				// The raw RTF property is removed before it is set again, so only the newly
				// encoded bytes remain.
				GetRecords().Remove(Constants.RtfText);
				GetRecords().Set(Constants.RtfText, new PropertyItem(Constants.RtfText, rtf));
			}
			// Any exception while building or compressing the RTF is swallowed, so a failure here
			// leaves the message without the compressed RTF property but lets the rest of the
			// headers be written.
			Process(new PropertyItem(Constants.RtfCompressed, RtfCompressionHelper.WrapWithHeader(rtf)));
		} catch {
		}

		// Read is always set. Attachments or linked resources add HasAttachment, and an X-Unsent
		// header of exactly "1" adds Unsent.
		RenvoNex.Outlook.OutlookMessageFlags flags = RenvoNex.Outlook.OutlookMessageFlags.Read;
		if (message.Attachments().Count > 0 || message.LinkedResources().Count > 0) {
			flags |= RenvoNex.Outlook.OutlookMessageFlags.HasAttachment;
		}
		if (message.OutlookHeaders().Contains("X-Unsent") && message.OutlookHeaders()["X-Unsent"] == "1") {
			flags |= RenvoNex.Outlook.OutlookMessageFlags.Unsent;
		}
		SetMessageFlags(flags);

		// Only Low (0) and High (2) set an importance value. Any other result leaves the existing
		// importance property untouched.
		switch (message.CustomHeaders()) {
		case BodyPart2.Low:
			rootTable.GetRecords().Set(Constants.Importance, PropertyItem.CreateFromLong(Constants.Importance, 0L));
			break;
		case BodyPart2.High:
			rootTable.GetRecords().Set(Constants.Importance, PropertyItem.CreateFromLong(Constants.Importance, 2L));
			break;
		}

		AnnotationCollection sensitivity = message.Annotations();
		switch (sensitivity) {
		case AnnotationCollection.None:
			Process(PropertyItem.CreateFromLong(Constants.Sensitivity, 0L));
			break;
		case AnnotationCollection.Normal:
		case AnnotationCollection.Personal:
		case AnnotationCollection.Private:
		case AnnotationCollection.CompanyConfidential:
			// Each of these cases stores its enum value minus one. A value outside the listed
			// cases throws ArgumentOutOfRangeException.
			Process(PropertyItem.CreateFromLong(Constants.Sensitivity, (long)((int)sensitivity - 1)));
			break;
		default:
			throw new System.ArgumentOutOfRangeException();
		}

		// The mere presence of these headers, whatever their values, sets the matching property to
		// 1.
		if (message.OutlookHeaders().Contains("Disposition-Notification-To")) {
			Process(PropertyItem.CreateFromLong(2293771L, 1L));
		}
		if (message.OutlookHeaders().Contains("Return-Receipt-To")) {
			Process(PropertyItem.CreateFromLong(Constants.ReturnReceiptRequested, 1L));
		}
	}

	/// <summary>
	/// Returns the entry ID bytes of the first recipient whose EmailAddress exactly equals the
	/// trimmed address, with a case-sensitive comparison, or null when none matches.
	/// </summary>
	private byte[] FindRecipientEntryId(string address) {
		// The cast reaches Recipients through the IOutlookMessageImpl interface.
		foreach (MapiRecipient recipient in ((RenvoNex.Outlook.IOutlookMessageImpl)this).Recipients) {
			if (recipient.EmailAddress() == address.Trim()) {
				return recipient.records.Get(Constants.EntryId).Bytes();
			}
		}
		return null;
	}

	/// <summary>
	/// Replaces the inline-image placeholder for this resource in rtf with a hex-encoded picture.
	/// Non-image resources and image types other than JPEG, PNG, GIF and BMP return rtf unchanged.
	/// </summary>
	internal string BuildInlineImageRtf(string rtf, Attachment2 resource) {
		if (!resource.ContentType().MediaType.StartsWith("image/")) {
			return rtf;
		}
		string source = string.Concat("cid:", resource.ContentId());
		// The Content-Location string replaces the cid: form only when it is absolute or the
		// Content-ID passes IsBracedGuid. This must match how the placeholder was written into the
		// RTF.
		if (resource.get_ContentLocation() != null && (resource.get_ContentLocation().IsAbsoluteUri || RtfCompressionHelper.IsBracedGuid(resource.ContentId()))) {
			source = resource.get_ContentLocation().OriginalString;
		}
		// The doubled braces are literal braces in string.Format, so a ContentId of "img1" gives
		// the placeholder {\*\InlineImg cid:img1;}.
		string placeholder = string.Format("{{\\*\\InlineImg {0};}}", source);
		System.Text.StringBuilder picture = new System.Text.StringBuilder();
		System.IO.Stream imageStream = resource.ContentStream();
		using (System.IO.MemoryStream converted = new System.IO.MemoryStream()) {
			switch (resource.ContentType().MediaType) {
			case "image/jpeg":
				picture.Append("\\jpegblip\\hex ");
				break;
			case "image/png":
				picture.Append("\\pngblip\\hex ");
				break;
			case "image/gif":
			case "image/bmp":
				picture.Append("\\jpegblip\\hex ");
				// GIF and BMP are re-encoded as JPEG into the memory stream, which is then rewound
				// so the whole converted image is read below.
				using (System.Drawing.Image image = System.Drawing.Image.FromStream(imageStream)) {
					image.Save(converted, System.Drawing.Imaging.ImageFormat.Jpeg);
				}
				imageStream = converted;
				imageStream.Position = 0L;
				break;
			}
			if (picture.Length <= 0) {
				return rtf;
			}
			// The entire stream is read into a buffer of its full length, then each byte is
			// written as two uppercase hex digits, e.g. 10 becomes "0A".
			byte[] data = new byte[imageStream.Length];
			imageStream.Read(data, 0, (int)imageStream.Length);
			for (int i = 0; i < data.Length; i++) {
				picture.Append(string.Format("{0:X2}", data[i]));
			}
			return rtf.Replace(placeholder, picture.ToString());
		}
	}
}
