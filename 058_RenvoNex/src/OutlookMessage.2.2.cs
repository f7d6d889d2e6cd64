[System.ComponentModel.LicenseProviderAttribute(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl {

	/// <summary>
	/// Builds a stripped copy of the message in fileName for use as a template. Attachments and
	/// recipients are removed, the subject properties get the text "subject", the body gets "body",
	/// and the compressed RTF stream is overwritten. The unicode flag picks either the 8-bit tags
	/// written through WriteNamedProperty and saved as ".template.msg", or the W tags written as
	/// UTF-16 and saved as ".template.unicode.msg".
	/// </summary>
	internal static void SaveTemplates(string fileName, bool unicode) {
		OutlookMessage message = OutlookMessage.FromString(fileName);
		// The lists are cleared before any property writes, so the saved template carries no
		// recipient or attachment entries.
		message.GetAttachments().Clear();
		message.GetRecipients().Clear();

		if (!unicode)
		{
			message.WriteNamedProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.Subject, "subject");
			message.WriteNamedProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.ConversationTopic, "subject");
			message.WriteNamedProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.NormalizedSubject, "subject");
			message.WriteNamedProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.Body, "body");
			// A single zero byte replaces whatever RTF data the source held.
			message.WriteStreamProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.RtfCompressed, new byte[1]);
			message.SaveToStream(fileName + ".template.msg");
		}
		else
		{
			message.WriteText(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.SubjectW, "subject", System.Text.Encoding.Unicode);
			message.WriteText(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.ConversationTopicW, "subject", System.Text.Encoding.Unicode);
			message.WriteText(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.NormalizedSubjectW, "subject", System.Text.Encoding.Unicode);
			message.WriteText(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.BodyW, "body", System.Text.Encoding.Unicode);
			message.WriteStreamProperty(message.GetTransportHeaders(), message.GetMapiProperties(), ConstantHolder.RtfCompressed, new byte[1]);
			message.SaveToStream(fileName + ".template.unicode.msg");
		}
	}

	/// <summary>
	/// Loads the message and rewrites the property storage through WriteStorageTree, first for the
	/// message, then for each recipient and each attachment. It then sets the store support mask
	/// and saves the result beside the source with a ".unicode.msg" suffix. The using block
	/// disposes the message after the save.
	/// </summary>
	internal static void SaveWithRecipients(string fileName)
	{
		using (OutlookMessage message = OutlookMessage.FromString(fileName))
		{
			OutlookMessage.WriteStorageTree(message.GetTransportHeaders(), message.GetMapiProperties());

			foreach (Recipient recipient in message.GetRecipients())
			{
				OutlookMessage.WriteStorageTree(recipient.PropertyStoreAccessor(), recipient.ExtendedProperties());
			}

			foreach (OutlookAttachment attachment in message.GetAttachments())
			{
				OutlookMessage.WriteStorageTree(attachment.GetAttachmentProperties(), attachment.GetProperties());
			}

			// HasAttachmentFlag reads this same property. Because 265849 is 0x40E79, bit 0x40000
			// is set, so later string writes on this message choose UTF-16.
			MapiProperty supportMask = MapiProperty.CreateFromLong(ConstantHolder.StoreSupportMask, 265849);
			message.GetMapiProperties().GetStore().Set(ConstantHolder.StoreSupportMask, supportMask);
			message.SaveToStream(fileName + ".unicode.msg");
		}
	}

	/// <summary>
	/// Parses the stream as TNEF and converts it into an OutlookMessage. A null stream throws
	/// ArgumentNullException and an unreadable one throws NotSupportedException, both before any
	/// bytes are read.
	/// </summary>
	public static OutlookMessage FromStream(System.IO.Stream stream)
	{
		if (stream == null)
			throw new System.ArgumentNullException("stream");
		if (!stream.CanRead)
			throw new System.NotSupportedException("stream does not support reading");
		TnefMessage tnef = new TnefMessage(stream);
		return tnef.ToMailMessage();
	}

	/// <summary>
	/// Opens the file read-only and parses it through FromStream. The finally block disposes the
	/// file stream whether parsing succeeds or throws, so the message is fully built before the
	/// file closes. A null or empty name throws ArgumentException.
	/// </summary>
	public static OutlookMessage FromFile(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
			throw new System.ArgumentException("The file name is not specified");
		System.IO.FileStream fileStream = System.IO.File.OpenRead(fileName);
		OutlookMessage message;

		try
		{
			message = OutlookMessage.FromStream(fileStream);
		}
		finally
		{
			if (fileStream != null)
				((System.IDisposable)fileStream).Dispose();
		}

		return message;
	}

	/// <summary>
	/// Uses the same open-and-dispose pattern as FromFile but only probes the header. Here a null
	/// or empty name throws ArgumentNullException.
	/// </summary>
	public static bool IsTnefFile(string fileName)
	{
		if (string.IsNullOrEmpty(fileName))
			throw new System.ArgumentNullException("fileName", "The file name can't be null or empty");
		System.IO.FileStream fileStream = System.IO.File.OpenRead(fileName);
		bool result;

		try
		{
			result = OutlookMessage.IsTnefStream(fileStream);
		}
		finally
		{
			if (fileStream != null)
				((System.IDisposable)fileStream).Dispose();
		}

		return result;
	}

	/// <summary>
	/// Streams shorter than 1536 bytes return false without any reading. Otherwise the first 28
	/// bytes are read from offset 0 and the first 8 are compared through BitConverter. The ushort
	/// at offset 26 must then be 3 or 4. Because Length and Seek are used, the stream must support
	/// seeking.
	/// </summary>
	public static bool IsTnefStream(System.IO.Stream stream)
	{
		if (stream == null)
			throw new System.ArgumentNullException("stream", "The stream can't be null");

		if (stream.Length < 1536)
			return false;

		long position = stream.Position;
		byte[] header = new byte[28];
		stream.Seek(0, System.IO.SeekOrigin.Begin);
		stream.Read(header, 0, header.Length);
		// The position is restored before any comparison, so the caller's stream is left where it
		// was whether the result is true or false.
		stream.Seek(position, System.IO.SeekOrigin.Begin);
		ulong signature = System.BitConverter.ToUInt64(header, 0);

		if (signature != 16220472316735377360UL)
			return false;

		ushort majorVersion = System.BitConverter.ToUInt16(header, 26);
		return majorVersion == 4 || majorVersion == 3;
	}

	/// <summary>
	/// Returns true only when StoreSupportMask can be read and has bit 0x40000 set; a missing
	/// property gives false. For example, 0x40E79 gives true and 0x0E79 gives false.
	/// SetStringProperty and SetProperty use the result to choose between 8-bit and UTF-16 strings.
	/// </summary>
	public bool HasAttachmentFlag()
	{
		this.EnsureNotDisposed();
		long supportMask = 0;

		if (TryReadLong(ConstantHolder.StoreSupportMask, ref supportMask))
			return ((supportMask & 0x40000) == 0x40000);
		else
			return false;
	}

	/// <summary>
	/// Only tags whose low byte is 0x1E or 0x1F are accepted; any other type throws
	/// ArgumentException. The upper 16 bits of the tag are kept and the low word is replaced to
	/// match the chosen width. For example, tag 0x0037001F on a message without the mask bit is
	/// written as 0x0037001E.
	/// </summary>
	public void SetStringProperty(long tag, string value)
	{
		this.EnsureNotDisposed();

		if (value == null)
			throw new System.ArgumentNullException("value");

		long propertyType = tag & 0xff;
		System.Text.Encoding encoding;

		if (propertyType != 0x1F && propertyType != 0x1E)
			throw new System.ArgumentException("Tag tye is not a string.");

		// The store support mask decides the string width: without bit 0x40000 the value is
		// written as an 8-bit string in the message code page (UTF-8 as code page 1252, as it is
		// read), with it as UTF-16.
		if (!this.HasAttachmentFlag())
		{
			encoding = System.Text.Encoding.GetEncoding(CodePage);
			if (encoding == System.Text.Encoding.UTF8)
				encoding = System.Text.Encoding.GetEncoding(1252);
			tag = (tag & 0xFFFF0000L) | 0x1E;
		}
		else
		{
			encoding = System.Text.Encoding.Unicode;
			tag = (tag & 0xFFFF0000L) | 0x1F;
		}

		WriteText(MessageStorage, (PropertyStreamBase)AttachmentStorage, tag, value, encoding);
	}

	/// <summary>
	/// Writes the property to the storage and to the in-memory store, routing on the type code. A
	/// null property or null data throws, as does any type not listed. Type 0x1003 is accepted but
	/// ignored.
	/// </summary>
	public override void SetProperty(MapiProperty property)
	{
		this.EnsureNotDisposed();
		if (property == null)
			throw new System.ArgumentNullException("property", "The OutlookProperty could not be null.");

		if (property.Data() == null)
			throw new System.ArgumentException("The property data could not be null.", "property");

		switch (property.Type())
		{
			// For these fixed-size types, an entry already in store keeps its object and only its
			// data is replaced; otherwise the property object itself is added.
			case 0x0002:
			case 0x0003:
			case 0x0005:
			case 0x000A:
			case 0x000B:
			case 0x0014:
			case 0x0040:
			case 0x0048:
			case 0x00FD:
			case 0x00FE:
				AttachmentStorage.store.Set(property.Tag(), property);

				if (store.Contains(property.Tag()))
					store.Get(property.Tag()).SetData(property.Data());
				else
					store.Set(property.Tag(), property);
				break;

			// These types are written as byte streams. They are added to store only when the tag
			// is absent, so an existing entry keeps its current object and data.
			case 0x000D:
			case 0x0102:
				WriteBytes(MessageStorage, (PropertyStreamBase)AttachmentStorage, property.Tag(), property.Data(), 50391559);

				if (!store.Contains(property.Tag()))
					store.Set(property.Tag(), property);
				break;

			case 0x001E:
			case 0x001F:
				// The string type is forced to the mask-selected width, as in SetStringProperty.
				// The incoming bytes are decoded with the same encoding that then writes them, and
				// unlike SetStringProperty, UTF-8 is not swapped for 1252 here. For example, with
				// the mask bit set, a 0x1E property becomes 0x1F and its bytes are read as UTF-16.
				long tag = property.Tag();
				System.Text.Encoding encoding = System.Text.Encoding.GetEncoding(CodePage);

				if (!this.HasAttachmentFlag())
				{
					if ((tag & 0xFFFF) != 0x1E)
						tag = (tag & 0xFFFF0000L) | 0x1E;
				}
				else
				{
					encoding = System.Text.Encoding.Unicode;
					if ((tag & 0xFFFF) != 0x1F)
						tag = (tag & 0xFFFF0000L) | 0x1F;
				}

				WriteText(MessageStorage, (PropertyStreamBase)AttachmentStorage, tag, encoding.GetString(property.Data()), encoding);

				// The store is keyed by the adjusted tag, so a property passed in as 0x1E may end
				// up under its 0x1F tag.
				if (!store.Contains(tag))
					store.Set(tag, new MapiProperty(tag, property.Data()));
				break;

			case 0x1003:
				break;

			// The property is written to both storages. An existing store entry has its data
			// replaced and its Values list cleared and refilled in the same order, so no earlier
			// values remain.
			case 0x101E:
			case 0x101F:
				WriteStorageEntry(MessageStorage, property);
				WriteStorageEntry(AttachmentStorage, property);

				if (store.Contains(property.Tag()))
				{
					MapiProperty existing = store.Get(property.Tag());
					existing.SetData(property.Data());
					existing.Values().Clear();

					foreach (object value in property.Values())
					{
						existing.Values().Add(value);
					}
				}
				else
					store.Set(property.Tag(), property);
				break;

			default:
				throw new System.InvalidOperationException("Non supported data type is specified in property tag.");
		}
	}

	/// <summary>
	/// Message classes are matched case-insensitively by prefix, top to bottom. "IPM.Appointment"
	/// must match exactly or be followed by a dot, so "IPM.AppointmentX" falls through to the
	/// exception. For notes, the result of Clone is returned rather than this instance. Classes
	/// that match no check throw NotSupportedException.
	/// </summary>
	public IMessageSource GetMessageImpl()
	{
		this.EnsureNotDisposed();

		if (this.GetMessageClass().StartsWith("IPM.Note", System.StringComparison.OrdinalIgnoreCase))
			return this.Clone() as OutlookMessage;

		if (this.GetMessageClass().StartsWith("IPM.Appointment.", System.StringComparison.OrdinalIgnoreCase)
			|| this.GetMessageClass().Equals("IPM.Appointment", System.StringComparison.OrdinalIgnoreCase))
			return new MapiAppointment(this);

		if (this.GetMessageClass().StartsWith("IPM.Schedule.meeting.", System.StringComparison.OrdinalIgnoreCase))
			return new MapiAppointment(this);

		if (this.GetMessageClass().StartsWith("IPM.Contact", System.StringComparison.OrdinalIgnoreCase))
			return new ContactItem(this);

		if (this.GetMessageClass().StartsWith("IPM.StickyNote", System.StringComparison.OrdinalIgnoreCase))
			return new NoteImpl(this);

		if (this.GetMessageClass().StartsWith("IPM.Task", System.StringComparison.OrdinalIgnoreCase))
			return new TaskImpl(this);

		if (this.GetMessageClass().StartsWith("IPM.Activity", System.StringComparison.OrdinalIgnoreCase))
			return new JournalItem(this);

		throw new System.NotSupportedException(string.Format("The {0} messageImpl class is not supported by now", this.GetMessageClass()));
	}

	/// <summary>
	/// Uses the same class mapping as GetMessageImpl, but produces the public wrapper types. Here
	/// the note case wraps this instance directly, and unmatched classes get a plain OutlookItem
	/// instead of an exception.
	/// </summary>
	public RenvoNex.Outlook.OutlookItem GetOutlookItem()
	{
		this.EnsureNotDisposed();

		if (this.GetMessageClass().StartsWith("IPM.Note", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookMessage(this);

		if (this.GetMessageClass().StartsWith("IPM.Appointment.", System.StringComparison.OrdinalIgnoreCase)
			|| this.GetMessageClass().Equals("IPM.Appointment", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookAppointment(this);

		if (this.GetMessageClass().StartsWith("IPM.Schedule.meeting.", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookAppointment(this);

		if (this.GetMessageClass().StartsWith("IPM.Contact", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookContact(this);

		if (this.GetMessageClass().StartsWith("IPM.Activity", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookJournal(this);

		if (this.GetMessageClass().StartsWith("IPM.StickyNote", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookNote(this);

		if (this.GetMessageClass().StartsWith("IPM.Task", System.StringComparison.OrdinalIgnoreCase))
			return new RenvoNex.Outlook.OutlookTask(this);

		return new RenvoNex.Outlook.OutlookItem(this);
	}

	/// <summary>
	/// The enum value is cast to long and committed as the MessageFlags property.
	/// </summary>
	public void SetMessageFlags(RenvoNex.Outlook.OutlookMessageFlags flags)
	{
		this.EnsureNotDisposed();
		Commit(MapiProperty.CreateFromLong(ConstantHolder.MessageFlags, (long)flags));
	}

	/// <summary>
	/// A TnefMessage built from this instance writes itself to the stream. The stream is left open
	/// for the caller.
	/// </summary>
	public void SaveAsTnef(System.IO.Stream stream)
	{
		this.EnsureNotDisposed();
		this.AppendEvaluationWarning();

		if (stream == null)
			throw new System.ArgumentNullException("stream");

		TnefMessage tnef = new TnefMessage(this);
		tnef.WriteTo(stream);
		return;
	}

	/// <summary>
	/// Can be reached only through IOutlookMessageImpl. A null name throws ArgumentNullException
	/// and an empty one throws ArgumentException. FileMode.Create truncates any existing file, and
	/// the stream is disposed in finally even when the write throws.
	/// </summary>
	void RenvoNex.Outlook.IOutlookMessageImpl.SaveAsTnef(string fileName)
	{
		this.EnsureNotDisposed();

		if (fileName == null)
			throw new System.ArgumentNullException("fileName");

		if (fileName.Length == 0)
			throw new System.ArgumentException("filelName should not be empty.");

		System.IO.FileStream fileStream = new System.IO.FileStream(fileName, System.IO.FileMode.Create);

		try
		{
			this.SaveAsTnef(fileStream);
		}
		finally
		{
			if (fileStream != null)
				((System.IDisposable)fileStream).Dispose();
		}

		return;
	}
}
