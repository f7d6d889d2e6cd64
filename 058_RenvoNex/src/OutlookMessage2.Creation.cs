/*
 * Serializes an Outlook-style message into a compound document and rebuilds messages from raw
 * property bags. SaveToStream adds an evaluation notice when the license requires one. It then
 * puts the attachment collection, headers, pending properties, recipient storages, attachment
 * storages and the property store under one root storage. Clone uses that save path: it writes the
 * message to memory and reads it back through FromStream. FromPropertyBag chooses how to write
 * each entry by its name prefix and its Id. Its writes go into pendingProperties and cachedData on
 * the new message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.ComponentModel;
using System.Runtime.CompilerServices;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl
{

	#region Interface methods

	#region IOutlookMessageImpl Members

	void RenvoNex.Outlook.IOutlookMessageImpl.SaveToStream(System.IO.Stream stream)
	{
		this.ThrowIfDisposed();
		if (stream == null)
			throw new System.ArgumentNullException("stream");
		// This runs before anything is written, so an inserted evaluation notice appears in the
		// saved body. It also changes this instance, not only the output.
		this.AddEvaluationWarning();
		CompoundDocument document = new CompoundDocument(new System.Guid("{00020d0b-0000-0000-c000-000000000046}"));
		if (GetAttachmentCollection() != null)
			document.Root().Add(GetAttachmentCollection().GetName(), GetAttachmentCollection().GetStorage());
		if (((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookHeaders != null
		    && ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookHeaders.Count != 0)
		{
			// Headers are stored as UTF-16 text, whatever the message code page is.
			SaveEntry(new PropertyValue(ConstantTable.HeadersProperty, Encoding.Unicode.GetBytes(headers.FormatHeaders())));
		}

		// And all other Properties
		foreach (object key in pendingProperties.Keys())
		{
			long propertyTag = (long)key;
			// The tag becomes an eight-digit hex suffix, for example 0x12340102 gives
			// "__substg1.0_12340102". Its low 16 bits select the case below, 0x0102 here.
			string streamName = string.Format("__substg1.0_{0:X8}", propertyTag);
			ContactKind2 propertyType = (ContactKind2)(int)(propertyTag & 0xFFFF);
			switch (propertyType)
			{
				case ContactKind2.MultiValueString:
				case ContactKind2.MultiValueUnicode:
				{
					PropertyValue value = pendingProperties.GetEntry(propertyTag);
					int sourceCount = GetEntries().GetEntry(propertyTag).Values().Count;
					// An empty pending list is filled from the same tag in GetEntries, so
					// untouched multi-value properties keep their original items.
					if (value.Values().Count == 0)
					{
						for (int index = 0; index < sourceCount; index++)
							value.Values().Add(GetEntries().GetEntry(propertyTag).Values()[index]);
					}
					Encoding encoding = propertyType == ContactKind2.MultiValueUnicode
						? Encoding.Unicode
						: Encoding.GetEncoding(CodePage);
					using (MemoryStream lengths = new System.IO.MemoryStream())
					{
						int itemIndex = 0;
						foreach (object item in value.Values())
						{
							string text = item as string;
							if (!(item is string))
								text = string.Empty;
							// Each item gets a terminator before encoding, so "ab" in Unicode is 6
							// bytes and 6 is the length recorded.
							byte[] bytes = encoding.GetBytes(text + "\0");
							// The lengths stream collects one 4-byte length per item, in the same
							// order as the numbered item streams.
							lengths.Write(System.BitConverter.GetBytes(bytes.Length), 0, 4);
							// Item streams are named after the base stream plus a dash and the
							// item index in hex, for example "-00000001".
							document.Root().AddStream(string.Format("{0}-{1:X8}", streamName, itemIndex), new System.IO.MemoryStream(bytes));
							itemIndex++;
						}
						document.Root().AddStream(streamName, new System.IO.MemoryStream(lengths.ToArray()));
					}
					break;
				}

				case ContactKind2.MultiValueBinary:
				{
					PropertyValue value = pendingProperties.GetEntry(propertyTag);
					int sourceCount = GetEntries().GetEntry(propertyTag).Values().Count;
					if (value.Values().Count == 0)
					{
						for (int index = 0; index < sourceCount; index++)
							value.Values().Add(GetEntries().GetEntry(propertyTag).Values()[index]);
					}
					using (MemoryStream lengths = new System.IO.MemoryStream())
					{
						int itemIndex = 0;
						foreach (object item in value.Values())
						{
							byte[] bytes = item as byte[];
							// Non-byte-array items are skipped without advancing itemIndex, so the
							// item streams stay numbered without gaps.
							if (bytes == null)
								continue;
							// Binary lengths are written as 8-byte values, unlike the 4-byte
							// lengths used for strings.
							lengths.Write(System.BitConverter.GetBytes((long)bytes.Length), 0, 8);
							document.Root().AddStream(string.Format("{0}-{1:X8}", streamName, itemIndex), new System.IO.MemoryStream(bytes));
							itemIndex++;
						}
						document.Root().AddStream(streamName, new System.IO.MemoryStream(lengths.ToArray()));
					}
					break;
				}

				default:
					document.Root().AddStream(streamName, new System.IO.MemoryStream(pendingProperties.GetEntry(propertyTag).Data()));
					break;
			}
		}

		for (int recipientIndex = 0; recipientIndex < recipients.Count; recipientIndex++)
		{
			object recipientItem = recipients[recipientIndex];
			OutlookRecipient recipient = recipientItem as OutlookRecipient;
			// Recipient storages are numbered by their position in the recipients list.
			document.Root().Add(string.Format("__recip_version1.0_#{0:X8}", recipientIndex), recipient.GetPropertyCollection());
		}

		for (int attachmentIndex = 0; attachmentIndex < attachments.Count; attachmentIndex++)
		{
			object attachmentItem = attachments[attachmentIndex];
			OutlookAttachment attachment = attachmentItem as OutlookAttachment;
			int attachmentId = attachmentIndex;
			// An attachment's own id property, when present, overrides its list position in the
			// storage name. This keeps the name stable after the list is reordered.
			if (attachment.GetEntries().ContainsKey(ConstantTable.AttachmentIdProperty))
				attachmentId = attachment.GetEntries().GetEntry(ConstantTable.AttachmentIdProperty).ReadInt32();
			string storageName = string.Format("__attach_version1.0_#{0:X8}", attachmentId);
			document.Root().Add(storageName, attachments[attachmentIndex].Content);
			if (attachment.GetEmbeddedMessage() != null)
			{
				((CompoundStorage)document.Root()[storageName]).Remove("__substg1.0_3701000D");
				if (attachment.GetEmbeddedMessage().IsPropertyBased())
					this.WriteMessageProperties(document.Root()[storageName] as CompoundStorage, attachment.GetEmbeddedMessage());
				else
					this.WriteRecipients(document.Root()[storageName] as CompoundStorage, attachment.GetEmbeddedMessage());
			}
		}

		// The property store goes in last, under a name taken from its format version.
		document.Root().Add(GetPropertyStore().FormatVersion(), GetPropertyStore().GetState());
		document.Save(stream); // Save constructed object in the stream.
	}

	/// <summary>
	/// Puts a fixed notice into the body once, and only when IsEvaluation reports true after
	/// license validation.
	/// </summary>
	private void AddEvaluationWarning()
	{
		this.ValidateLicense();
		if (!this.IsEvaluation())
			return;
		string warning = "Evaluation Warning: This message was created and sent with RenvoNex for .NET.";
		string body = GetBodyText();
		body = !string.IsNullOrEmpty(body) ? body : string.Empty;
		// Without this check, every save or Clone would add another notice.
		if (body.Contains(warning))
			return;
		RenvoNex.Outlook.OutlookContentType contentType = ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType;
		if (contentType == RenvoNex.Outlook.OutlookContentType.Html
		    || contentType == RenvoNex.Outlook.OutlookContentType.Rtf)
		{
			string html = ((RenvoNex.Outlook.IOutlookMessageImpl)this).BodyHtml;
			// The search runs on a lowercased copy, so "<BODY" also matches. The index is then
			// used on the original string, whose length is the same.
			int position = html.ToLower().LastIndexOf("<body");
			if (position > -1)
				position = html.IndexOf(">", position);
			// With no body tag, position becomes -1 and the notice is inserted at index 0. For
			// "<html><body>x", "<body" is at 6 and ">" is at 11, so the insertion point is 12.
			if (position < 0)
				position = -1;
			html = html.Insert(position + 1, String.Format("\r\n<p style=\"color:red;font-size:12pt;\">{0}</p>\r\n", warning));
			this.SetBodyContent(html, ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType);
			// The changed HTML is encoded in the message code page and copied into each of these
			// entries that already exists.
			byte[] htmlBytes = Encoding.GetEncoding(CodePage).GetBytes(html);
			if (GetEntries().ContainsKey(0x10130102L))
				GetEntries().GetEntry(0x10130102L).CopyDataFrom(htmlBytes);
			if (GetPropertySet().ContainsKey(0x10130102L))
				GetPropertySet().GetEntry(0x10130102L).CopyDataFrom(htmlBytes);
			if (GetEntries().ContainsKey(0x1013001EL))
				GetEntries().GetEntry(0x1013001EL).CopyDataFrom(htmlBytes);
		}
		else
		{
			// For other content types the notice becomes the first line of the plain body.
			body = string.Concat(warning, "\r\n", body);
			SetBodyContent(body, ((RenvoNex.Outlook.IOutlookMessageImpl)this).OutlookType);
		}
	}
	#endregion

	#region ILookupService Members
	IRemoteEntity ILookupService.Lookup(string name)
	{
		this.ThrowIfDisposed();
		// Name resolution goes to a shared factory instance, not to this message's data.
		return MsgNodeFactory.GetInstance().Lookup(name);
	}

	#endregion

	#region ICloneable Members

	public object Clone()
	{
		this.ThrowIfDisposed();
		OutlookMessage2 result;
		using (System.IO.MemoryStream stream = new MemoryStream())
		{
			((RenvoNex.Outlook.IOutlookMessageImpl)this).SaveToStream(stream);
			result = FromStream(stream);
			stream.Close();
		}
		return result;
	}
	#endregion

	#endregion

	/// <summary>
	/// Builds a message from a property bag. When removeNamedProperties is set, it first deletes
	/// every key whose upper 16 bits fall in 0x8000..0xFFFE.
	/// </summary>
	internal static OutlookMessage2 FromPropertyBag(LongKeyDictionary properties, bool removeNamedProperties)
	{
		if (properties == null)
			throw new System.ArgumentNullException("properties");
		int codePage = properties.ContainsKey(ConstantTable.CodePageProperty)
			? properties.GetEntry(ConstantTable.CodePageProperty).ReadInt32()
			: Encoding.ASCII.CodePage;
		if (properties.Count == 0)
			throw new System.ArgumentException("properties should not be empty.");

		if (removeNamedProperties)
		{
			long[] keys = new long[properties.Count];
			properties.Keys().CopyTo(keys, 0);
			for (int index = 0; index < keys.Length; index++)
			{
				long key = keys[index];
				// For example, 0x80010003 >> 16 is 0x8001, so that key is removed, while
				// 0x00370003 gives 0x0037 and stays. The key array is a copy, so removing entries
				// does not disturb the loop.
				if (key >> 16 < 0x8000 || key >> 16 > 0xFFFE)
					continue;
				properties.Remove(key);
			}
		}

		OutlookMessage2 message = new OutlookMessage2(properties);
		foreach (System.Collections.DictionaryEntry entry in properties)
		{
			PropertyValue value = (PropertyValue)entry.Value;
			// Entries with no data are skipped entirely.
			if (value.Data() == null)
				continue;
			if (value.Name().StartsWith("__substg1.0_"))
			{
				switch (value.Id())
				{
					case 30:
					{
						Encoding encoding;
						try
						{
							encoding = Encoding.GetEncoding(codePage);
						}
						catch (System.NotSupportedException)
						{
							// If the declared code page is not supported, the fallback property is
							// used, or ASCII when that property is absent. The new codePage value
							// then stays in effect for later entries.
							codePage = properties.ContainsKey(ConstantTable.FallbackCodePageProperty)
								? properties.GetEntry(ConstantTable.FallbackCodePageProperty).ReadInt32()
								: Encoding.ASCII.CodePage;
							encoding = Encoding.GetEncoding(codePage);
						}
						// A null decoded string is stored as empty.
						message.WriteText(message.pendingProperties, (VersionedPropertyStore)message.cachedData, (long)entry.Key, value.ReadString(codePage) ?? string.Empty, encoding);
						break;
					}
					case 31:
						message.WriteText(message.pendingProperties, (VersionedPropertyStore)message.cachedData, (long)entry.Key, value.ReadMultiValueText() ?? string.Empty, Encoding.Unicode);
						break;
					default:
						message.WriteBytes(message.pendingProperties, (VersionedPropertyStore)message.cachedData, (long)entry.Key, value.Data(), 50391559L);
						break;
				}
			}
			else if (value.Name() == string.Empty)
			{
				// Entries with an empty name are kept in only two cases: Id 258 or 4354 is written
				// as bytes, and any other entry with exactly 8 bytes of data goes into cachedData
				// as it is.
				if (value.Id() == 258 || value.Id() == 4354)
					message.WriteBytes(message.pendingProperties, (VersionedPropertyStore)message.cachedData, (long)entry.Key, value.Data(), 50391559L);
				else if (value.Data().Length == 8)
					message.cachedData.GetEntries().Add(entry.Key, entry.Value);
			}
		}
		// Called after all entries are written, so the property table can reflect them.
		message.EnsurePropertyTable();
		return message;
	}

	internal static OutlookMessage2 FromSourceWithRecipients(MailMessage2 source, VariantTypeInfo[] recipientInfo)
	{
		// The source is converted first, and only then are the recipient properties written onto
		// the result.
		OutlookMessage2 message = FromMessageData(source);
		message.WriteMessageProperties(recipientInfo);
		return message;
	}
}
