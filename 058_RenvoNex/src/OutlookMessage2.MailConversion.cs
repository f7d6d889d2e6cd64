internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
    {
        private void WriteMessage(MailMessage2 message, ResultOrder options)
        {
            int unicodeOffset = 0;
            // The message's code page is used for text only if it is single-byte; a multi-byte
            // code page falls back to ASCII, so every text written below with `encoding` uses one
            // byte per character unless the mode below replaces it.
            System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(CodePageValue);
            if (!encoding.IsSingleByte)
            {
                encoding = System.Text.Encoding.ASCII;
            }
            // ResultOrder value 1 switches all text to UTF-16 and sets `unicodeOffset` to 1. That
            // offset is added to every text tag passed to WriteText, so in this mode each text
            // property goes under a tag one higher than in the byte-encoded mode.
            if (options == (ResultOrder)1)
            {
                encoding = System.Text.Encoding.Unicode;
                unicodeOffset = 1;
            }

            // When IsReceiptRequested() is false this is the current local time, which is never
            // MinValue. So the else branch below runs only when IsReceiptRequested() is true and
            // Date() returns MinValue.
            System.DateTime submitTime = message.IsReceiptRequested() ? message.Date() : System.DateTime.Now;
            if (submitTime != System.DateTime.MinValue)
            {
                // Each value is handed to both `cachedData` and this object's own entries, with
                // the same tag and the same value. Any new property added here should keep that
                // pairing.
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zak, PropertyValue.CreateWithFileTime(ConstantTable.zak, submitTime));
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zak, PropertyValue.CreateWithFileTime(ConstantTable.zak, submitTime));
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zhs, PropertyValue.CreateWithFileTime(ConstantTable.zhs, submitTime));
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zhs, PropertyValue.CreateWithFileTime(ConstantTable.zhs, submitTime));
            }
            else
            {
                // The one-argument form passes only the tag, with no value, to both entry
                // collections.
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zak);
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zak);
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zhs);
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zhs);
            }

            System.DateTime deliveryTime = message.Date();
            if (deliveryTime == System.DateTime.MinValue)
            {
                // A missing date falls back to the submit time. If the submit time is also
                // MinValue, both stay MinValue, which is why the block below can test `submitTime`
                // alone.
                deliveryTime = submitTime;
            }

            if (message.GetContacts().ContainsHeader(HeaderNames.ilm((ErrorCode4)37)))
            {
                string headerValue = message.GetContacts()[HeaderNames.ilm((ErrorCode4)37)];
                // The header value is stored as UTF-16 bytes through SaveEntry, whatever mode was
                // chosen above.
                byte[] headerBytes = System.Text.Encoding.Unicode.GetBytes(headerValue);
                PropertyValue headerProperty = PropertyValue.CreateWithBytes(ConstantTable.zik, headerBytes);
                SaveEntry(headerProperty);
            }

            if (submitTime != System.DateTime.MinValue)
            {
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.yyg, PropertyValue.CreateWithFileTime(ConstantTable.yyg, deliveryTime));
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.yyg, PropertyValue.CreateWithFileTime(ConstantTable.yyg, deliveryTime));
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zim, PropertyValue.CreateWithFileTime(ConstantTable.zim, deliveryTime));
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zim, PropertyValue.CreateWithFileTime(ConstantTable.zim, deliveryTime));
            }
            else
            {
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.yyg);
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.yyg);
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zim);
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zim);
            }

            cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.abiw, PropertyValue.CreateWithTag(ConstantTable.abiw, (long)CodePage));
            GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.abiw, PropertyValue.CreateWithTag(ConstantTable.abiw, (long)CodePage));
            // The string from GetTasks is written under three separate tags, each shifted by
            // `unicodeOffset`.
            string subject = message.GetTasks();
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zws + unicodeOffset, subject, encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.yzx + unicodeOffset, subject, encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zjv + unicodeOffset, subject, encoding);

            // The address from To() is preferred, and From() is used only when To() is null. If
            // both are null, the address and name below stay empty strings rather than null.
            RenvoNex.MailAddress sender = message.To();
            if (sender == null && message.From() != null)
            {
                sender = message.From();
            }

            string senderAddress = string.Empty;
            string senderName = string.Empty;
            if (sender != null)
            {
                senderAddress = sender.Address;
                // An empty display name is replaced by the address, so the name written below is
                // never empty when an address exists.
                senderName = sender.DisplayName.Length > 0 ? sender.DisplayName : sender.Address;
            }

            string searchKey = string.Format("SMTP:{0}\0", senderAddress.ToUpper());
            byte[] searchKeyBytes = System.Text.Encoding.ASCII.GetBytes(searchKey);
            // The same key bytes go under two tags, both with the same numeric argument to
            // WriteBytes.
            WriteBytes(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zvg, searchKeyBytes, 50391559L);
            WriteBytes(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zuu, searchKeyBytes, 50391559L);
            byte[] entryId = RtfCompression.BuildPropertyBlock(senderAddress, "SMTP");
            WriteBytes(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zvc, entryId, 50391559L);
            WriteBytes(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zuq, entryId, 50391559L);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zvd + unicodeOffset, senderName, encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zur + unicodeOffset, senderName, encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zuz + unicodeOffset, senderAddress, encoding);

            // A non-empty address that IsEmailAddress rejects gets the tag-only call on both
            // collections. Any other address, including an empty one, is written as text.
            if (!string.IsNullOrEmpty(senderAddress) && !RtfCompression.IsEmailAddress(senderAddress))
            {
                cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zun);
                GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zun);
            }
            else
            {
                WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zun + unicodeOffset, senderAddress, encoding);
            }

            // The Bcc, Cc and To lists are each joined by JoinAddresses into a single string per
            // tag.
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zby + unicodeOffset, JoinAddresses(message.BccAddresses()), encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zbp + unicodeOffset, JoinAddresses(message.CarbonCopyAddresses()), encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zbm + unicodeOffset, JoinAddresses(message.ToAddresses()), encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zxv + unicodeOffset, message.ToMimeString(), encoding);

            string plainBody = GetPlainTextBody(message);
            string htmlBody = GetHtmlBody(message);
            byte[] rtfBody = GetRtfBody(message);
            // A plain body is derived from the HTML only when the plain body is empty and HTML
            // exists.
            if (string.IsNullOrEmpty(plainBody) && !string.IsNullOrEmpty(htmlBody))
            {
                plainBody = RtfTextConverter.TryTransformUnicode(htmlBody);
            }
            // The plain body always passes through AppendEvaluationWarning, while the HTML body
            // does so only when it is non-empty.
            plainBody = message.AppendEvaluationWarning(plainBody);
            if (!string.IsNullOrEmpty(htmlBody))
            {
                htmlBody = message.AppendEvaluationWarning(htmlBody);
            }
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.ywo + unicodeOffset, plainBody, encoding);
            WriteText(pendingProperties, (VersionedPropertyStore)cachedData, ConstantTable.zge + unicodeOffset, message.MessageId(), encoding);

            try
            {
                byte[] rtfBytes = rtfBody;
                if (rtfBytes == null)
                {
                    string rtfText;
                    // This branch runs only when there is no HTML, so ChooseBody always receives
                    // an empty or null HTML argument here.
                    if (string.IsNullOrEmpty(htmlBody))
                    {
                        rtfText = ChooseBody(htmlBody, plainBody);
                    }
                    else
                    {
                        using (System.Collections.Generic.IEnumerator<MimeEntity2> views = message.AlternateViews2().GetEnumerator())
                        {
                            while (views.MoveNext())
                            {
                                // The list holds the alternate views (Attachment3) beside the linked resources; only the
                                // resources are rewritten.
                                ContentEntry view = views.Current as ContentEntry;
                                // Items that are not ContentEntry, have no content link, or have
                                // an absolute link are left alone.
                                if (view == null || view.GetContentLink() == null || view.GetContentLink().IsAbsoluteUri)
                                {
                                    continue;
                                }
                                string location = view.GetContentLink().OriginalString;
                                string oldSource = string.Format("src=\"{0}\"", location);
                                string newSource = string.Format("src=\"cid:{0}\"", location);
                                // Each relative link in an src attribute becomes a cid reference.
                                // For example, a location of "logo.png" turns src="logo.png" into
                                // src="cid:logo.png". Every occurrence is replaced.
                                htmlBody = htmlBody.Replace(oldSource, newSource);
                            }
                        }
                        rtfText = RtfTextConverter.ToRtf(htmlBody);
                    }

                    TextEncodingHelper detector = new TextEncodingHelper();
                    detector.Append(rtfText);
                    // The detector chooses a code page by scanning the generated RTF text, and
                    // that encoding produces the bytes. So generated RTF is not encoded with the
                    // message's code page.
                    System.Text.Encoding rtfEncoding = System.Text.Encoding.GetEncoding(detector.ScanCurrent());
                    detector.Reset();
                    rtfBytes = rtfEncoding.GetBytes(rtfText);
                    // These two calls go only to this object's own entries, not to `cachedData`,
                    // and run only when the RTF was generated here rather than supplied by
                    // GetRtfBody.
                    GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zyn);
                    GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zyn, new PropertyValue(ConstantTable.zyn, rtfBytes));
                }
                // CreateContainer wraps either the supplied RTF bytes or the bytes generated
                // above.
                SaveEntry(new PropertyValue(ConstantTable.ztv, RtfCompression.CreateContainer(rtfBytes)));
            }
            catch
            {
            }

            RenvoNex.Outlook.OutlookMessageFlags flags = RenvoNex.Outlook.OutlookMessageFlags.Read;
            // Alternate views count toward HasAttachment just like attachments do.
            if (message.Attachments().Count > 0 || message.AlternateViews2().Count > 0)
            {
                flags |= RenvoNex.Outlook.OutlookMessageFlags.HasAttachment;
            }
            string unsentHeader = "X-Unsent";
            // Unsent is set only when the header value is exactly "1". A value such as "true"
            // leaves the flag clear.
            if (message.GetContacts().ContainsHeader(unsentHeader) && message.GetContacts()[unsentHeader] == "1")
            {
                flags |= RenvoNex.Outlook.OutlookMessageFlags.Unsent;
            }
            SetMessageFlags(flags);

            // Only the values 1 and 2 write a value, mapping to 0 and 2. Any other value writes
            // nothing, and the value goes only to `cachedData`.
            switch (message.ExtraHeaders())
            {
                case (PriorityLevel3)1:
                    cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zfj, PropertyValue.CreateWithTag(ConstantTable.zfj, 0L));
                    break;
                case (PriorityLevel3)2:
                    cachedData.GetEntries().__n5feceb66ffc86f38d952786c(ConstantTable.zfj, PropertyValue.CreateWithTag(ConstantTable.zfj, 2L));
                    break;
            }

            switch (message.MimeHeaders())
            {
                case (ExpandMode)0:
                    SaveEntry(PropertyValue.CreateWithTag(ConstantTable.zuv, 0L));
                    break;
                case (ExpandMode)1:
                case (ExpandMode)2:
                case (ExpandMode)3:
                case (ExpandMode)4:
                    // Values 1 to 4 are stored as one less: 1→0, 2→1, 3→2 and 4→3. Value 0 is also
                    // stored as 0.
                    SaveEntry(PropertyValue.CreateWithTag(ConstantTable.zuv, (long)((int)message.MimeHeaders() - 1)));
                    break;
                default:
                    // This throws after all the earlier entries have been written, so they stay in
                    // place.
                    throw new System.ArgumentOutOfRangeException();
            }

            // Only whether the header is present matters here; its value is never read.
            if (message.GetContacts().ContainsHeader("Disposition-Notification-To"))
            {
                SaveEntry(PropertyValue.CreateWithTag(2293771L, 1L));
            }
            if (message.GetContacts().ContainsHeader("Return-Receipt-To"))
            {
                SaveEntry(PropertyValue.CreateWithTag(ConstantTable.zri, 1L));
            }
        }

        private byte[] GetRecipientEntryId(string name)
        {
            // Recipients are enumerated through the interface and each one is cast to
            // OutlookRecipient, so any other implementation in the list throws
            // InvalidCastException.
            using (System.Collections.Generic.IEnumerator<RenvoNex.Outlook.IOutlookRecipient> recipients = ((RenvoNex.Outlook.IOutlookMessageImpl)this).Recipients.GetEnumerator())
            {
                while (recipients.MoveNext())
                {
                    OutlookRecipient recipient = (OutlookRecipient)recipients.Current;
                    // The comparison uses the trimmed `name` with `==`, so it is exact and
                    // case-sensitive. A null `name` throws only once there is at least one
                    // recipient.
                    if (recipient.__n4b227777d4dd1fc61c6f884f() == name.Trim())
                    {
                        // The first match wins. If no recipient matches, the method returns null.
                        return recipient.Entries.__n6b86b273ff34fce19d6b804e(ConstantTable.zci).Data();
                    }
                }
            }
            return null;
        }

        internal string EmbedImageAsRtf(string rtf, ContentEntry entry)
        {
            // Entries whose media type does not start with "image/" leave the RTF unchanged.
            if (!entry.GetContentType().MediaType.StartsWith("image/"))
            {
                return rtf;
            }

            string reference = string.Concat("cid:", entry.GetContentId());
            // The cid reference is replaced by the link text when the link is absolute, or when
            // IsGuidString accepts the content id.
            if (entry.GetContentLink() != null && (entry.GetContentLink().IsAbsoluteUri || RtfCompression.IsGuidString(entry.GetContentId())))
            {
                reference = entry.GetContentLink().OriginalString;
            }

            // The doubled braces are format escapes. For content id "img1" with no link, the
            // placeholder text is {\*\InlineImg cid:img1;}.
            string placeholder = string.Format("{{\\*\\InlineImg {0};}}", reference);
            System.Text.StringBuilder picture = new System.Text.StringBuilder();
            System.IO.Stream imageStream = entry.GetContentStream();
            using (System.IO.MemoryStream converted = new System.IO.MemoryStream())
            {
                switch (entry.GetContentType().MediaType)
                {
                    case "image/jpeg":
                        picture.Append("\\jpegblip\\hex ");
                        break;
                    case "image/png":
                        picture.Append("\\pngblip\\hex ");
                        break;
                    case "image/gif":
                    // GIF and BMP are decoded with System.Drawing and re-encoded as JPEG into
                    // `converted`. That stream is then rewound so the read below starts at its
                    // first byte.
                    case "image/bmp":
                        picture.Append("\\jpegblip\\hex ");
                        using (System.Drawing.Image image = System.Drawing.Image.FromStream(imageStream))
                        {
                            image.Save(converted, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        imageStream = converted;
                        imageStream.Position = 0L;
                        break;
                }

                // Any other image type, such as image/tiff, leaves the picture builder empty, and
                // the RTF is returned unchanged.
                if (picture.Length <= 0)
                {
                    return rtf;
                }

                byte[] data = new byte[imageStream.Length];
                imageStream.Read(data, 0, (int)imageStream.Length);
                foreach (byte value in data)
                {
                    // Each byte becomes two upper-case hex digits. For example, byte 10 becomes
                    // "0A", so the hex text is twice the stream length.
                    picture.Append(string.Format("{0:X2}", value));
                }
                // Every occurrence of the placeholder is replaced. If the RTF lacks the
                // placeholder, it is returned unchanged.
                return rtf.Replace(placeholder, picture.ToString());
            }
        }
    }
