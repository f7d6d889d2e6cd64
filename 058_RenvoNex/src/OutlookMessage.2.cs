/*
 * Loads Outlook messages from files or streams through TnefDocument, checks a stream's header, and
 * writes messages back as TNEF or to a file. Property writes keep two record sets in step: the
 * root storage's records and this object's own records. String tags are retyped to match the
 * message's Unicode flag. The message class string picks the wrapper type that CreateMessageImpl
 * and CreateOutlookItem return.
 */
using System;
using System.IO;
using System.Text;
using System.ComponentModel;

using RenvoNex.Outlook;

internal sealed partial class OutlookMessage : RecordTableBase, IPathResolver, IAttachmentHost, ICloneable, IDisposable, IOutlookMessageImpl
{
	/// <summary>
	/// Loads the message at A_0 and re-serializes the properties of the message, each recipient and
	/// each attachment. It then sets the store support mask and saves the result beside the source,
	/// so "a.msg" becomes "a.msg.unicode.msg".
	/// </summary>
	internal static void SaveUnicodeCopy(string A_0)
	{
		using (OutlookMessage @object = OutlookMessage.LoadFromPath(A_0))
		{
			OutlookMessage.SerializeUnicodeProperties(@object.RecipientProperties(), @object.PropertyStore());
			foreach (MapiRecipient current in @object.GetRecipients())
			{
				OutlookMessage.SerializeUnicodeProperties(current.GetPropertyList(), current.GetPropertyHolder());
			}
			foreach (MsgAttachment current2 in @object.GetAttachments())
			{
				OutlookMessage.SerializeUnicodeProperties(current2.GetNamedProperties(), current2.GetPropertyList());
			}
			// The mask is built as a long property and put straight into the property store's
			// records, replacing any existing value.
			PropertyItem value = PropertyItem.CreateFromLong(Constants.StoreSupportMask, 265849L);
			@object.PropertyStore().GetRecords().Set(Constants.StoreSupportMask, value);
			@object.SaveToStream(A_0 + ".unicode.msg");
		}
	}
	public static OutlookMessage LoadFromStream(Stream stream)
	{
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		if (!stream.CanRead)
		{
			throw new NotSupportedException("stream does not support reading");
		}
		TnefDocument document = new TnefDocument(stream);
		return document.ToMessage();
	}
	public static OutlookMessage LoadFromFile(string A_0)
	{
		// Only null or empty names are rejected here; File.OpenRead raises its own exceptions for
		// paths that are missing or cannot be opened.
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentException("The file name is not specified");
		}
		OutlookMessage result;
		// The file is closed before the loaded message is returned.
		using (FileStream fileStream = File.OpenRead(A_0))
		{
			result = OutlookMessage.LoadFromStream(fileStream);
		}
		return result;
	}
	public static bool IsTnefFile(string A_0)
	{
		if (string.IsNullOrEmpty(A_0))
		{
			throw new ArgumentNullException("fileName", "The file name can't be null or empty");
		}
		bool result;
		using (FileStream fileStream = File.OpenRead(A_0))
		{
			result = OutlookMessage.IsTnefStream(fileStream);
		}
		return result;
	}
	public static bool IsTnefStream(Stream A_0)
	{
		if (A_0 == null)
		{
			throw new ArgumentNullException("stream", "The stream can't be null");
		}
		// Any stream shorter than 1536 bytes is rejected before it is read. Reading Length and
		// calling Seek need a seekable stream.
		if (A_0.Length < 1536L)
		{
			return false;
		}
		// The caller's position is saved and restored, so the check leaves the stream where it
		// found it.
		long position = A_0.Position;
		byte[] array = new byte[28];
		A_0.Seek(0L, SeekOrigin.Begin);
		A_0.Read(array, 0, array.Length);
		A_0.Seek(position, SeekOrigin.Begin);
		// The first 8 bytes must equal this fixed signature, read in BitConverter's byte order.
		ulong value = BitConverter.ToUInt64(array, 0);
		if (value != 16220472316735377360uL)
		{
			return false;
		}
		// The 16-bit value at offset 26 of the header must be 3 or 4; any other value returns
		// false.
		ushort value2 = BitConverter.ToUInt16(array, 26);
		return value2 == 3 || value2 == 4;
	}
	public bool HasUnicodeFlag()
	{
		this.ThrowIfDisposed();
		long flags = 0L;
		// Returns false when the property is absent, and otherwise tests a single bit of the mask.
		return this.TryReadLong(Constants.StoreSupportMask, ref flags) && (flags & 262144L) == 262144L;
	}
	public void SetStringProperty(long A_0, string A_1)
	{
		this.ThrowIfDisposed();
		if (A_1 == null)
		{
			throw new ArgumentNullException("value");
		}
		// Only the low byte of the tag is checked, so tag 0x00370003 has type 3 and is rejected.
		long num = A_0 & 255L;
		if (num != 31L)
		{
			if (num != 30L)
			{
				throw new ArgumentException("Tag tye is not a string.");
			}
		}
		Encoding encoding = Encoding.ASCII;
		// The stored type follows the message's Unicode flag, not the caller's tag. For example,
		// tag 0x0037001F on a non-Unicode message is written as 0x0037001E in the message code
		// page, with UTF-8 written as code page 1252 as PropertyItem reads it.
		if (!this.HasUnicodeFlag())
		{
			encoding = Encoding.GetEncoding(this.CodePage);
			if (encoding == Encoding.UTF8)
				encoding = Encoding.GetEncoding(1252);
			A_0 = ((A_0 & 4294901760L) | 30L);
		}
		else
		{
			encoding = Encoding.Unicode;
			A_0 = ((A_0 & 4294901760L) | 31L);
		}
		this.SaveText(this.storage, this.rootStorage, A_0, A_1, encoding);
	}
	public override void WriteProperty(PropertyItem A_0)
	{
		this.ThrowIfDisposed();
		if (A_0 == null)
		{
			throw new ArgumentNullException("property", "The OutlookProperty could not be null.");
		}
		if (A_0.Bytes() == null)
		{
			throw new ArgumentException("The property data could not be null.", "property");
		}
		// The kind decides how the value is stored; any kind not listed here falls through to the
		// exception at the end.
		int num2 = A_0.Kind();
		switch (num2)
		{
		case 2:
		case 3:
		case 5:
		case 10:
		case 11:
		case 20:
		case 64:
		case 72:
		case 253:
		case 254:
			// Fixed-size values go into the root storage records. An existing local record has its
			// data updated in place, so references to that record see the new bytes.
			this.rootStorage.records.Set(A_0.RawId(), A_0);
			if (this.records.Contains(A_0.RawId()))
			{
				this.records.Get(A_0.RawId()).SetData(A_0.Bytes());
				return;
			}
			this.records.Set(A_0.RawId(), A_0);
			return;
		case 13:
		case 258:
			// Binary kinds are written through SaveBytes, and a local record is added only when
			// the tag is new.
			this.SaveBytes(this.storage, this.rootStorage, A_0.RawId(), A_0.Bytes(), 50391559L);
			if (!this.records.Contains(A_0.RawId()))
			{
				this.records.Set(A_0.RawId(), A_0);
			}
			return;
		case 30:
		case 31:
		{
			long num = A_0.RawId();
			Encoding encoding = Encoding.GetEncoding(this.CodePage);
			// The low 16 bits are retyped to match the Unicode flag, so tag 0x0E1D001E on a
			// Unicode message is stored as 0x0E1D001F.
			if (this.HasUnicodeFlag())
			{
				encoding = Encoding.Unicode;
				if ((num & 65535L) != 31L)
				{
					num = ((num & 4294901760L) | 31L);
				}
			}
			else if ((num & 65535L) != 30L)
			{
				num = ((num & 4294901760L) | 30L);
			}
			// The bytes are decoded with the target encoding and the text is then saved in that
			// same encoding.
			this.SaveText(this.storage, this.rootStorage, num, encoding.GetString(A_0.Bytes()), encoding);
			if (!this.records.Contains(num))
			{
				this.records.Set(num, new PropertyItem(num, A_0.Bytes()));
			}
			return;
		}
		case 4099:
			return;
		case 4126:
		case 4127:
		{
			// Multi-valued strings are written to both storages. An existing record then has its
			// data and child list replaced, not merged.
			this.WriteValueTree(this.storage, A_0);
			this.WriteValueTreeToStorage(this.rootStorage, A_0);
			if (!this.records.Contains(A_0.RawId()))
			{
				this.records.Set(A_0.RawId(), A_0);
				return;
			}
			PropertyItem @object = this.records.Get(A_0.RawId());
			@object.SetData(A_0.Bytes());
			@object.ChildList().Clear();
			foreach (object current in A_0.ChildList())
			{
				@object.ChildList().Add(current);
			}
			return;
		}
		}
		throw new InvalidOperationException("Non supported data type is specified in property tag.");
	}
	public IAttachmentHost CreateMessageImpl()
	{
		this.ThrowIfDisposed();
		string messageClass = this.GetMessageClass();
		// Checks run in order and match on prefixes, so "IPM.Appointment." with a trailing dot
		// does not catch plain "IPM.Appointment", which only the exact check below handles.
		if (messageClass.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase))
		{
			return this.Clone() as OutlookMessage;
		}
		if (messageClass.StartsWith("IPM.Schedule.meeting.", StringComparison.OrdinalIgnoreCase))
		{
			return new AppointmentItem(this);
		}
		if (messageClass.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
		{
			return new TaskItem(this);
		}
		if (messageClass.StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase))
		{
			return new StickyNoteMessageImpl(this);
		}
		if (messageClass.StartsWith("IPM.Appointment.", StringComparison.OrdinalIgnoreCase))
		{
			return new AppointmentItem(this);
		}
		if (messageClass.StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase))
		{
			return new PageCache(this);
		}
		if (messageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
		{
			return new ContactMessage(this);
		}
		if (messageClass.Equals("IPM.Appointment", StringComparison.OrdinalIgnoreCase))
		{
			return new AppointmentItem(this);
		}
		// Unlike CreateOutlookItem, a message class with no match throws here instead of falling
		// back to a generic item.
		throw new NotSupportedException(string.Format("The {0} messageImpl class is not supported by now", this.GetMessageClass()));
	}
	public OutlookItem CreateOutlookItem()
	{
		this.ThrowIfDisposed();
		string messageClass = this.GetMessageClass();
		if (messageClass.StartsWith("IPM.Note", StringComparison.OrdinalIgnoreCase))
		{
			return new RenvoNex.Outlook.OutlookMessage(this);
		}
		if (messageClass.StartsWith("IPM.Schedule.meeting.", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookAppointment(this);
		}
		if (messageClass.StartsWith("IPM.Task", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookTask(this);
		}
		if (messageClass.StartsWith("IPM.StickyNote", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookNote(this);
		}
		if (messageClass.StartsWith("IPM.Appointment.", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookAppointment(this);
		}
		if (messageClass.StartsWith("IPM.Activity", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookJournal(this);
		}
		if (messageClass.StartsWith("IPM.Contact", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookContact(this);
		}
		if (messageClass.Equals("IPM.Appointment", StringComparison.OrdinalIgnoreCase))
		{
			return new OutlookAppointment(this);
		}
		// Any unmatched class still gets a plain OutlookItem.
		return new OutlookItem(this);
	}
	public void SetMessageFlags(OutlookMessageFlags A_0)
	{
		this.ThrowIfDisposed();
		// The flags enum is stored as a long property through Process.
		this.Process(PropertyItem.CreateFromLong(Constants.MessageFlags, (long)A_0));
	}
	public void SaveAsTnef(Stream stream)
	{
		this.ThrowIfDisposed();
		// An evaluation warning is added to the message before the TNEF document is built from it.
		this.AddEvaluationWarning();
		if (stream == null)
		{
			throw new ArgumentNullException("stream");
		}
		TnefDocument document = new TnefDocument(this);
		document.WriteTnef(stream);
	}
	void IOutlookMessageImpl.SaveAsTnef(string A_0)
	{
		this.ThrowIfDisposed();
		if (A_0 == null)
		{
			throw new ArgumentNullException("fileName");
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException("filelName should not be empty.");
		}
		// FileMode.Create overwrites an existing file and creates a new one otherwise.
		using (FileStream fileStream = new FileStream(A_0, FileMode.Create))
		{
			this.SaveAsTnef(fileStream);
		}
	}
	public void SaveToStream(string A_0)
	{
		this.ThrowIfDisposed();
		if (A_0 == null)
		{
			throw new ArgumentNullException("fileName");
		}
		if (A_0.Length == 0)
		{
			throw new ArgumentException("filelName should not be empty.");
		}
		// Writing goes through the interface's stream overload, and the file is closed when it
		// returns.
		using (FileStream fileStream = new FileStream(A_0, FileMode.Create))
		{
			((IOutlookMessageImpl)this).SaveToStream(fileStream);
		}
	}
}
