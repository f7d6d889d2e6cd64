[System.ComponentModel.LicenseProviderAttribute(typeof(Spire.License.LicenseProvider))]
internal sealed partial class OutlookMessage : StringTableBase, IMessageComponent, IMessageSource, System.ICloneable, System.IDisposable, RenvoNex.Outlook.IOutlookMessageImpl {
	/// <summary>
	/// Creates a new MAPI substorage from an embedded storage,
	/// recursing for nested attachments and for embeded messages
	/// </summary>
	/// <param name="storage">
	/// storage that receives the substorage
	/// </param>
	/// <param name="embedded">
	/// embedded storage to take the substorage informations from
	/// </param>
	private void WriteMessageStorage(StreamStorage storage, EmbeddedStorage embedded)
	{
		OutlookMessage    message;
		int    recipientIndex;
		int    attachmentIndex;

		// The sub-storage is added first because every later step looks it up again by this name
		// on the passed storage and casts it to StreamStorage.
		storage.AddStorage("__substg1.0_3701000D", new StreamStorage());

		PropertyBag2    properties;
		properties = embedded.kqg();

		//
		// copy binary contents of the property bag over
		//
		foreach (object key in properties.__n4e07408562bedb8b60ce05c1())
		{
		    // Each key of the bag is a long tag written as eight uppercase hex digits, so tag
		    // 0x1234ABCD gives the stream name __substg1.0_1234ABCD, and that property's data
		    // becomes the stream's contents.
		    long    tag;
		    tag = (long)key;

		    string    name;
		    name = string.Format("__substg1.0_{0:X8}", tag);

		    System.IO.MemoryStream    stream;
		    stream = new System.IO.MemoryStream(properties.__n6b86b273ff34fce19d6b804e(tag).Data());
		    ((StreamStorage)storage[(object)"__substg1.0_3701000D"]).AddStream(name, stream);
		}

		// The loaded message's recipient and attachment lists drive the two loops below, and the
		// message itself is passed to kqh at the end.
		message = Load(embedded);

		//
		// save recipients
		//
		for (recipientIndex = 0; recipientIndex < message.recipientList.Count; ++recipientIndex)
		{
		    ((StreamStorage)storage[(object)"__substg1.0_3701000D"]).Add((object)string.Format("__recip_version1.0_#{0:X8}", recipientIndex), ((object)message.recipientList[recipientIndex] as Recipient).__n6b86b273ff34fce19d6b804e());
		}

		// Each attachment is added under its eight-digit hex index, e.g. index 10 gives
		// __attach_version1.0_#0000000A; when it has embedded storage, the nested sub-storage is
		// removed and rebuilt, recursively if kqf() is true and through WriteAttachmentBody
		// otherwise.
		for (attachmentIndex = 0; attachmentIndex < message.attachmentList.Count; ++attachmentIndex)
		{
		    ((StreamStorage)storage[(object)"__substg1.0_3701000D"]).Add((object)string.Format("__attach_version1.0_#{0:X8}", attachmentIndex), message.attachmentList[attachmentIndex].Content);

		    if (((object)message.attachmentList[attachmentIndex] as OutlookAttachment).GetEmbeddedStorage() == null)
		    {
		        continue;
		    }

		    if (((object)message.attachmentList[attachmentIndex] as OutlookAttachment).GetEmbeddedStorage().kqf())
		    {
		        //
		        // nested messages need to be added recursively
		        //
		        ((StreamStorage)((StreamStorage)storage[(object)"__substg1.0_3701000D"])[(object)string.Format("__attach_version1.0_#{0:X8}", attachmentIndex)]).Remove((object)"__substg1.0_3701000D");
		        this.WriteMessageStorage(((StreamStorage)storage[(object)"__substg1.0_3701000D"])[(object)string.Format("__attach_version1.0_#{0:X8}", attachmentIndex)] as StreamStorage, ((object)message.attachmentList[attachmentIndex] as OutlookAttachment).GetEmbeddedStorage());
		    }
		    else
		    {
		        ((StreamStorage)((StreamStorage)storage[(object)"__substg1.0_3701000D"])[(object)string.Format("__attach_version1.0_#{0:X8}", attachmentIndex)]).Remove((object)"__substg1.0_3701000D");
		        this.WriteAttachmentBody(((StreamStorage)storage[(object)"__substg1.0_3701000D"])[(object)string.Format("__attach_version1.0_#{0:X8}", attachmentIndex)] as StreamStorage, ((object)message.attachmentList[attachmentIndex] as OutlookAttachment).GetEmbeddedStorage());
		    }
		}

		{
		    System.IO.MemoryStream    stream;
		    // The stream from kqh is added last, under the name given by fdy() on the loaded
		    // message's MAPI properties.
		    stream = embedded.kqh(message);
		    ((StreamStorage)storage[(object)"__substg1.0_3701000D"]).AddStream(message.GetMapiProperties().fdy(), stream);
		}
	}

	private string ParseRecipientNames(byte[] data)
	{
		string    names;
		int    offset;
		int    count;
		int    index;
		string[]    parts;

		// A null or empty buffer yields an empty string instead of a read past the end.
		if (data == null)
		{
		    return string.Empty;
		}

		if (data.Length == 0)
		{
		    return string.Empty;
		}

		names = string.Empty;
		// A 32-bit entry count is read from offset 0, and the entries start at offset 8.
		offset = 8;
		count = System.BitConverter.ToInt32(data, 0);

		for (index = 0; index < count; index++)
		{
		    if (index != 0)
		    {
		        names += "; ";
		    }
		    try
		    {
		        int    length;
		        length = System.BitConverter.ToInt32(data, offset);

		        // A length outside 1 to 1000 makes the reader move forward 2 bytes and read the
		        // length again from there.
		        if (length <= 0 || length > 1000)
		        {
		            length = System.BitConverter.ToInt32(data, offset += 2);
		        }

		        offset += 4;
		        byte[]    entry;
		        // The first 24 bytes after the length field are skipped, so a length of 60 leaves
		        // 36 bytes, or 18 UTF-16 characters.
		        entry = new byte[length - 24];
		        System.Buffer.BlockCopy(data, offset + 24, entry, 0, entry.Length);
		        string    text;
		        text = System.Text.Encoding.Unicode.GetString(entry);
		        char[]    separators;
		        separators = new char[1];
		        // The single-element array holds the NUL character, so the text is split on NULs
		        // and empty pieces are dropped; pieces A, B, C become "A <C>", or just "A" when A
		        // equals C.
		        parts = text.Split(separators, System.StringSplitOptions.RemoveEmptyEntries);
		        names += parts[0] == parts[2] ? parts[0] : string.Format("{0} <{1}>", parts[0], parts[2]);
		        offset += length;
		    }
		    catch (System.Exception)
		    {
		        // On any failure the names gathered so far are returned, and the "; " that was
		        // already appended for this entry is removed first.
		        if (index != 0)
		        {
		            names = names.Substring(0, names.Length - 2);
		        }
		        return names;
		    }
		}

		return names;
	}

	private void WriteAttachmentBody(StreamStorage storage, EmbeddedStorage embedded)
	{
		StreamStorage    target;
		string    name;
		target = storage;
		name = "__substg1.0_3701000D";

		StreamStorage    substorage;
		// The identifier for the new sub-storage comes from kqi().mxz() unless kqi() is the very
		// object that ClockSource returns, in which case the fixed GUID is used.
		if ((object)embedded.kqi() != (object)ClockSource.__n5feceb66ffc86f38d952786c())
		{
		    substorage = new StreamStorage(embedded.kqi().mxz());
		}
		else
		{
		    substorage = new StreamStorage(new System.Guid("{00000316-0000-0000-c000-000000000046}"));
		}

		target.AddStorage(name, substorage);

		// Each property of the bag becomes a stream named by its label; the lookup goes through
		// storage, which is the same object as target.
		foreach (MapiProperty property in embedded.kqh().__n4b227777d4dd1fc61c6f884f())
		{
		    ((StreamStorage)storage[(object)"__substg1.0_3701000D"]).AddStream(property.Label(), new System.IO.MemoryStream(property.Data()));
		}
	}

	/// <summary>
	/// Releases all resources used by this Message
	/// </summary>
	public void ResetMessage()
	{
		// oqy is set only at the end of this method, so a second call returns at once and
		// EnsureNotDisposed throws from then on.
		if (oqy)
		{
		    return;
		}

		AttachmentStorage = null;
		PropertyStoreHolder = null;
		store = null;

		if (this.recipientList != null)
		{
		    recipientList.Clear();
		}

		if (this.attachmentList != null)
		{
		    attachmentList.Clear();
		}

		if (this.MessageStorage != null)
		{
		    MessageStorage.Clear();
		}

		oqy = true;
	}

	/// <summary>
	/// Throws Exception if the Message has allready been disposed of.
	/// </summary>
	private void EnsureNotDisposed() {
		if (oqy)
		{
		    throw new System.ObjectDisposedException("OutlookMessageImpl", "Disposed");
		}
	}

	/// <summary>
	/// Runs once before the type is first used, setting the static flag oqm and the static byte
	/// array oqr.
	/// </summary>
	static OutlookMessage() {
		oqm =  true;
		oqr = new byte[]{1, 0, 111, 0, 110, 0, 116, 0};
	}
}
