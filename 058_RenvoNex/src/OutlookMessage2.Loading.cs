using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using RenvoNex;
using Outlook = RenvoNex.Outlook;

internal sealed partial class OutlookMessage2 : CodePageStore, ILookupService, IMailAddressInfo, Outlook.IOutlookMessageImpl, ICloneable, IDisposable
{
	#region IOutlookMessageImpl Members

	string RenvoNex.Outlook.IOutlookMessageImpl.Subject
	{
		get { return this.Subject; }
		set
		{
			// Accepting a value reads the existing subject prefix and rewrites the stored subject,
			// prefix and normalized subject, so it fails once the message is disposed.
			ThrowIfDisposed();
			if (value == null)
			{
				value = string.Empty;
			}
			// The unicode flag decides between the wide and narrow property tags for all three
			// subject entries. The narrow form goes through ASCII, so non-ASCII characters do not
			// keep their value.
			bool unicode = HasUnicodeFlag();
			string tags = string.Empty;
			string normalSubject = value;
			// A leading word, a colon and one whitespace character count as a prefix. For "RE:
			// Hello" the prefix is "RE: " and the normalized subject is "Hello". "Hello" alone
			// stores an empty prefix.
			if (Regex.IsMatch(value, @"^\w+:\s"))
			{
				Match match = Regex.Match(value, @"^\w+:\s");
				tags = match.Value;
				normalSubject = value.Substring(tags.Length, value.Length - tags.Length);
				// The prefix is rewritten only when it differs from the stored one. The normalized
				// subject and the full subject are always rewritten.
				if (tags != ((Outlook.IOutlookMessageImpl)this).SubjectPrefix)
				{
					PropertyValue subjectPrefixItem = unicode
						? new PropertyValue(ConstantTable.SubjectPrefixW, Encoding.Unicode.GetBytes(tags))
						: new PropertyValue(ConstantTable.SubjectPrefixA, Encoding.ASCII.GetBytes(tags));
					SaveEntry(subjectPrefixItem);
				}
			}
			else
			{
				PropertyValue emptyPrefixItem = unicode
					? new PropertyValue(ConstantTable.SubjectPrefixW, Encoding.Unicode.GetBytes(string.Empty))
					: new PropertyValue(ConstantTable.SubjectPrefixA, Encoding.ASCII.GetBytes(string.Empty));
				SaveEntry(emptyPrefixItem);
			}
			PropertyValue normalSubjectItem = unicode
				? new PropertyValue(ConstantTable.NormalizedSubjectW, Encoding.Unicode.GetBytes(normalSubject))
				: new PropertyValue(ConstantTable.NormalizedSubjectA, Encoding.ASCII.GetBytes(normalSubject));
			SaveEntry(normalSubjectItem);
			PropertyValue subjectItem = unicode
				? new PropertyValue(ConstantTable.SubjectW, Encoding.Unicode.GetBytes(value))
				: new PropertyValue(ConstantTable.SubjectA, Encoding.ASCII.GetBytes(value));
			SaveEntry(subjectItem);
		}
	}

	public string GetMessageClass()
	{
		ThrowIfDisposed();
		return ReadTextByKey(ConstantTable.MessageClass);
	}


	Outlook.OutlookAttachmentCollection Outlook.IOutlookMessageImpl.Attachments
	{
		get
		{
			ThrowIfDisposed();
			return attachments;
		}
	}

	public VersionedPropertyStore GetPropertyStore()
	{
		ThrowIfDisposed();
		return cachedData;
	}

	public LongKeyDictionary BuildPropertySet()
	{
		ThrowIfDisposed();
		LongKeyDictionary mapiPro = new LongKeyDictionary();
		foreach (PropertyValue item in cachedStream.GetItems())
		{
			// The upper 16 bits of a tag are the property id. Only ids from 0x8000 to 0xFFFE are
			// named properties, so every other id is passed over.
			long tag = item.Tag() >> 16;
			if (tag < 0x8000 ||
				tag > 0xFFFE)
			{
				continue;
			}
			NamedPropertyEntry namedProperty = cachedHeaders.ReadPropertyEntry(item);
			if (namedProperty == null)
			{
				// A named id that has no entry in the header store is skipped instead of being
				// added as null.
				continue;
			}
			mapiPro.Add(namedProperty.Tag(), namedProperty);
		}
		return mapiPro;
	}

	Outlook.OutlookRecipientCollection Outlook.IOutlookMessageImpl.Recipients
	{
		get
		{
			ThrowIfDisposed();
			return recipients;
		}
	}

	public LongKeyDictionary GetPropertySet()
	{
		ThrowIfDisposed();
		return pendingProperties;
	}

	public NamedPropertyStore GetAttachmentCollection()
	{
		ThrowIfDisposed();
		return cachedHeaders;
	}

	Outlook.OutlookMessageFlags Outlook.IOutlookMessageImpl.Flags
	{
		get
		{
			ThrowIfDisposed();
			// Every missing step in the chain yields no flags at all. This covers an absent store,
			// an absent entry, no data, and data shorter than the 4 bytes needed for a UInt32.
			if (cachedData == null)
			{
				return 0;
			}
			if (cachedData.GetEntries() == null)
			{
				return 0;
			}
			if (!cachedData.GetEntries().ContainsKey(ConstantTable.MessageFlags))
			{
				return 0;
			}
			byte[] flagBuffer = cachedData.GetEntries().GetEntry(ConstantTable.MessageFlags).Data();
			if (flagBuffer == null)
			{
				return 0;
			}
			if (flagBuffer.Length < 4)
			{
				return 0;
			}
			return (Outlook.OutlookMessageFlags)BitConverter.ToUInt32(flagBuffer, 0);
		}
	}

	DateTime Outlook.IOutlookMessageImpl.ClientSubmitTime
	{
		get
		{
			ThrowIfDisposed();
			DateTime dateTime = DateTime.MinValue;
			// The getter returns DateTime.MinValue when no submit time is stored. Both branches
			// return the same variable.
			if (TryGetDateTime(ConstantTable.ClientSubmitTime, ref dateTime))
			{
				return dateTime;
			}
			return dateTime;
		}
		set
		{
			ThrowIfDisposed();
			// The time is written to the cached store and also to this object's own entries, so
			// both stay in step. Add on a key that already exists depends on how that dictionary
			// handles duplicates.
			cachedData.GetEntries().Add(
				ConstantTable.ClientSubmitTime,
				PropertyValue.CreateWithFileTime(ConstantTable.ClientSubmitTime, value));
			GetEntries().Add(
				ConstantTable.ClientSubmitTime,
				PropertyValue.CreateWithFileTime(ConstantTable.ClientSubmitTime, value));
		}
	}

	DateTime Outlook.IOutlookMessageImpl.DeliveryTime
	{
		get
		{
			ThrowIfDisposed();
			DateTime dateTime = DateTime.MinValue;
			if (TryGetDateTime(0x0E060040, ref dateTime))
			{
				return dateTime;
			}
			return dateTime;
		}
		set
		{
			ThrowIfDisposed();
			// The raw tag used here is shared by the getter and both writes, so all three must
			// change together.
			cachedData.GetEntries().Add(
				0x0E060040,
				PropertyValue.CreateWithFileTime(0x0E060040, value));
			GetEntries().Add(
				0x0E060040,
				PropertyValue.CreateWithFileTime(0x0E060040, value));
		}
	}

	Outlook.OutlookHeaderCollection Outlook.IOutlookMessageImpl.OutlookHeaders
	{
		get
		{
			ThrowIfDisposed();
			// Parsed headers are cached after the first read and never re-read, so later changes
			// to the transport header property do not appear here.
			if (headers != null)
			{
				return headers;
			}
			string rawTransportHeader = ReadTextByKey(ConstantTable.TransportMessageHeaders);
			// An empty header string yields an empty collection. The null check that follows still
			// lets an empty string reach the parser, and the parser's result replaces that empty
			// collection.
			if (string.IsNullOrEmpty(rawTransportHeader))
			{
				headers = new Outlook.OutlookHeaderCollection();
			}
			if (rawTransportHeader == null)
			{
				return headers;
			}
			using (MemoryStream readerStream = new MemoryStream(
				Encoding.ASCII.GetBytes(rawTransportHeader)))
			{
				MimeReader reader = new MimeReader(readerStream);
				headers = reader.ReadHeaders();
			}
			return headers;
		}
	}
	#endregion

	/// <summary>
	/// Loads a message from the file.
	/// </summary>
	/// <param name="inputFolder"></param>
	/// <returns></returns>
	public static OutlookMessage2 OpenMessage(string inputFolder)
	{
		using (MsgReader reader = new MsgReader(inputFolder))
		{
			OutlookMessage2 message = reader.ReadProperties();
			// The property table is prepared before the reader is disposed and before the message
			// is returned.
			message.EnsurePropertyTable();
			return message;
		}
	}

	/// <summary>
	/// Loads a message from the stream. 
	/// </summary>
	/// <param name="stream"></param>
	/// <returns></returns>
	public static OutlookMessage2 FromStream(Stream stream)
	{
		using (MsgReader reader = new MsgReader(stream))
		{
			OutlookMessage2 message = reader.ReadProperties();
			message.EnsurePropertyTable();
			return message;
		}
	}


	/// <summary>
	/// Loads a message from mapi properties.
	/// </summary>
	/// <param name="properties"></param>
	/// <returns></returns>
	public static OutlookMessage2 FromPropertySet(LongKeyDictionary properties)
	{
		return FromPropertyBag(properties, true);
	}

	/// <summary>
	/// Loads a message from a file.
	/// </summary>
	/// <param name="fileName"></param>
	/// <returns></returns>
	public static OutlookMessage2 LoadFromFile2(string fileName)
	{
		if (fileName == null)
		{
			throw new ArgumentNullException("fileName");
		}
		if (fileName.Length == 0)
		{
			throw new ArgumentException("fileName should not be empty.");
		}
		MailMessage2 msgImpl = MailMessage2.LoadFromFile(fileName);
		return FromMessageData(msgImpl);
	}

	/// <summary>
	/// Load a message from the specified message implement object.
	/// </summary>
	/// <param name="msgImpl">The message implement object which includes the message content.</param>
	/// <returns>The loaded message.</returns>
	public static OutlookMessage2 FromMessageData(MailMessage2 msgImpl)
	{
		if (msgImpl == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		return ParseMessageWithOptions(msgImpl, ResultOrder.Default);
	}

	private static OutlookMessage2 ParseMessage2(MailMessage2 msgImpl, ResultOrder decodeType)
	{
		string contentType = msgImpl.GetContacts()["Content-Type"];
		ContentType type = new ContentType(contentType);
		// In the Decrypt mode text tags shift by one to their wide form, and string bytes are
		// produced in the matching encoding.
		int unicodeOffset = decodeType == ResultOrder.Decrypt ? 1 : 0;
		string msgClass = "IPM.Note.SMIME";
		OutlookMessage2 iteratedMessage = new OutlookMessage2("me@mail.example", "me@mail.example", string.Empty, string.Empty, decodeType);
		OutlookMessage2 message = BuildRecipients(msgImpl, iteratedMessage, decodeType);

		// Only signed or PKCS#7 messages go on to be wrapped. Any other type returns the plainly
		// built message.
		if (type.MediaType != "multipart/signed" &&
			type.MediaType != "application/pkcs7-mime" &&
			type.MediaType != "application/x-pkcs7-mime")
		{
			return message;
		}

		if (type.MediaType == "multipart/signed")
		{
			msgClass += ".MultipartSigned";
		}
		else
		{
			// For a PKCS#7 body the plain body is dropped from both stores, because the content is
			// held in the attachment.
			message.pendingProperties.Remove(ConstantTable.BodyA + unicodeOffset);
			message.GetEntries().Remove(ConstantTable.BodyA + unicodeOffset);
		}

		message.SaveEntry(PropertyValue.CreateWithBytes(ConstantTable.MessageClass + unicodeOffset,
			RtfCompression.GetBytes(msgClass, decodeType)));
		// Existing attachments are cleared so that the single wrapped attachment added below is
		// the only one.
		message.GetAttachmentList().Clear();
		message.SetNamedPropertyByName(ContactKind2.String8 + unicodeOffset,
			RtfCompression.GetBytes(contentType, decodeType),
			"content-type",
			new Guid("00020386-0000-0000-C000-000000000046"));

		using (MemoryStream contentStream = new MemoryStream())
		{
			OutlookAttachment signedOutput = new OutlookAttachment();
			signedOutput.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.AttachMethod, 1L));
			signedOutput.SaveEntry(new PropertyValue(ConstantTable.AttachMimeTag + unicodeOffset,
				RtfCompression.GetBytes(type.MediaType, decodeType)));
			signedOutput.SaveEntry(PropertyValue.CreateWithTag(ConstantTable.AttachFlags, 0L));
			if (type.MediaType == "multipart/signed")
			{
				// A clone is used so that clearing its headers does not change the caller's
				// message. Only Content-Type is kept in front of the signed body.
				MailMessage2 signedMessage = msgImpl.Clone();
				signedMessage.GetContacts().Clear();
				signedMessage.GetContacts().Add("Content-Type", contentType);
				signedMessage.WriteTo(contentStream);
			}
			else
			{
				signedOutput.SaveEntry(new PropertyValue(ConstantTable.AttachFileName + unicodeOffset,
					RtfCompression.GetBytes("smime.p7m", decodeType)));
				// This assumes the encrypted payload is the first attachment. A message with no
				// attachments fails here.
				msgImpl.Attachments()[0].GetStore().WriteTo(contentStream);
			}
			signedOutput.SaveEntry(new PropertyValue(ConstantTable.AttachDataBinary, contentStream.ToArray()));
			message.GetAttachmentList().Add(signedOutput);
		}

		return message;
	}

	/// <summary>
	/// Load a message from a specified message implement object.
	/// </summary>
	/// <param name="msgImpl">The message implement object which includes the message content.</param>
	/// <param name="decodeType">Indicates how text properties are encoded.</param>
	/// <returns>The loaded message.</returns>
	public static OutlookMessage2 ParseMessageWithOptions(MailMessage2 msgImpl, ResultOrder decodeType)
	{
		return ConvertMessage(msgImpl, decodeType, false);
	}

	public static OutlookMessage2 ConvertMessage(MailMessage2 msgImpl, ResultOrder decodeType, bool parseSecure)
	{
		if (msgImpl == null)
		{
			throw new ArgumentNullException("messageImpl");
		}
		// The secure path is taken only when the caller asks for it and the message reports a
		// notification request.
		if (msgImpl.IsNotificationRequested() && parseSecure)
		{
			return ParseMessage2(msgImpl, decodeType);
		}
		bool creatingTextInMsg = decodeType == ResultOrder.Decrypt;
#if RENVONEX_UNKNOWN_TAGS
		// ConstantTable.AlternateBodyW/AlternateBodyA: the string property (W/A pair) emptied at the end;
		// no copy gives its tag number and its use does not name the property, so it is left out of the build.
		long msgBodyTag = creatingTextInMsg ? ConstantTable.AlternateBodyW : ConstantTable.AlternateBodyA;
#endif
		OutlookMessage2 iteratedMessage = new OutlookMessage2("me@mail.example", "me@mail.example",
			string.Empty, string.Empty, decodeType);
		using (IEnumerator<Attachment3>
			enumerator = msgImpl.GetParts().GetEnumerator())
		{
			// For handling messages involving with calendar
			while (enumerator.MoveNext())
			{
				Attachment3 block = enumerator.Current;
				if (block.GetContentType().MediaType == "text/calendar")
				{
					return ParseMessage(msgImpl, decodeType);
				}
			}
		}
		OutlookMessage2 message = BuildRecipients(msgImpl, iteratedMessage, decodeType);
		// Calendar flags are removed from both the pending set and the property store so that
		// neither one keeps a stale value.
#if RENVONEX_UNKNOWN_TAGS
		// ConstantTable.CalendarFlagsPrimary/CalendarFlagsSecondary: two tags no copy gives a number for
		// (twins RemovedTag1/2, ConversionExcludedA/B); left out of the build until the properties are known.
		message.GetPropertySet().Remove(ConstantTable.CalendarFlagsPrimary);
		message.GetPropertyStore().GetEntries().Remove(ConstantTable.CalendarFlagsPrimary);
		message.GetPropertySet().Remove(ConstantTable.CalendarFlagsSecondary);
		message.GetPropertyStore().GetEntries().Remove(ConstantTable.CalendarFlagsSecondary);
		// The alternate body is set to an empty string, using the wide tag in Decrypt mode and the
		// narrow tag otherwise.
		message.SetStringProperty(msgBodyTag, string.Empty);
#endif
		return message;
	}

	/// <summary>
	/// Loads attachments from the specified path of directory.
	/// </summary>
	/// <param name="path">The directory that attachments are resided.</param>
	/// <returns>The loaded attachments.</returns>
	public static Outlook.OutlookAttachmentCollection LoadAttachments(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (path.Length == 0)
		{
			throw new ArgumentException("path should not be empty.");
		}
		return MsgFileHelper.ReadAttachments(path);
	}

	/// <summary>
	/// Save message to a new file.
	/// </summary>
	/// <param name="path">Name of the output.</param>
	/// <returns>No return value.</returns>
	public static void DeleteFile(string path)
	{
		if (path == null)
		{
			throw new ArgumentNullException("path");
		}
		if (path.Length == 0)
		{
			throw new ArgumentException("path should not be empty.");
		}
		// Despite the name, this calls the helper that saves without an attachment version. It
		// does not delete the file.
		MsgFileHelper.SaveWithoutAttachmentVersion(path);
	}

	internal static void SaveTemplate(string fileName, bool unicode)
	{
		// The template is built from an existing message with its attachments and recipients
		// cleared. Text properties are then set to placeholder words, and the result is written
		// next to the source under a new suffix.
		using (OutlookMessage2 msg = OpenMessage(fileName))
		{
			msg.GetAttachmentList().Clear();
			msg.GetRecipientList().Clear();
			if (unicode) // Unicode
			{
				msg.WriteText(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.SubjectW, "subject", Encoding.Unicode);
				msg.WriteText(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.ConversationTopicW, "subject", Encoding.Unicode);
				msg.WriteText(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.NormalizedSubjectW, "subject", Encoding.Unicode);
				msg.WriteText(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.BodyW, "body", Encoding.Unicode);
				msg.WriteStreamProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.BinaryPlaceholder, new byte[] { 0 });
				msg.SaveToStream(fileName + ".template.unicode.msg");
			}
			else // ASCII
			{
				msg.WriteNamedProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.SubjectA, "subject");
				msg.WriteNamedProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.ConversationTopicA, "subject");
				msg.WriteNamedProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.NormalizedSubjectA, "subject");
				msg.WriteNamedProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.BodyA, "body");
				msg.WriteStreamProperty(msg.GetPropertySet(), msg.GetPropertyStore(), ConstantTable.BinaryPlaceholder, new byte[] { 0 });
				msg.SaveToStream(fileName + ".template.msg");
			}
		}
	}
}
