using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Security;
using System.Security.Permissions;
using System.Data;
using System.Text;
using System.Net.Mail;
using System.IO;
using System.Runtime.CompilerServices;
/// <summary>
/// The collection of mail messages which offers an object to lock on.
/// </summary>
internal class LockedCollection : Collection<MailMessage2>
{
	private object secret;

	/// <summary>
	/// The constructor of the LockedCollection
	/// </summary>
	public LockedCollection()
	{
		// A private object is used for locking so that code outside this class cannot take the
		// same lock by locking the collection itself.
		secret = new object();
	}
	
	/// <summary>
	/// copy the messages in the give collection and add them to the corrent collction.
	/// </summary>
	/// <param name="collection">Give the collection which store the messages.</param>
	internal void AddRange(LockedCollection collection)
	{
		foreach (MailMessage2 item in collection)
		{
			// The items are added one by one through Add, so the same message objects end up
			// shared by both collections.
			this.Add(item);
		}
	}
	
	/// <summary>
	/// The property to get the object to lock on.     
	/// </summary>
	/// <returns>Return the lock object.</returns>
	internal object LockObject
	{
		get { return secret; }
	}
}

/// <summary>
/// The class which stores a text together with its bytes and its encoding.
/// </summary>
internal class EncodedText
{	
	//define the member which will be used in the class.
	private byte[] content;
	private string toUTF16;
	private Encoding encoding = null;
	
	/// <summary>
	/// The constructor of the EncodedText.
	/// </summary>
	public EncodedText()
	{}

	/// <summary>
	/// The constructor of the EncodedText.
	/// </summary>
	/// <param name="input">The input string for the EncodedText.</param>
	internal EncodedText(string input)
	{
		this.SetBytes(MimeReader.GetEncoding().GetBytes(input));
	}

	
	/// <summary>
	/// The constructor of the EncodedText.
	/// </summary>
	/// <param name="input">The input byte array for the EncodedText.</param>
	/// <param name="encoding">The encoding of the bytes.</param>
	internal EncodedText(byte[] input, Encoding encoding)
	{
		this.encoding = encoding;
		this.SetBytes(input);
	}

	/// <summary>
	/// The property to get the bytes of the text.
	/// </summary>
	/// <returns>Return the bytes of the text.</returns>
	public byte[] Bytes
	{
		get { return this.content; }
	}
	
	/// <summary>
	/// The function to set the bytes and decode the text from them.
	/// </summary>
	/// <param name="content">Give the byte array which will be decoded to the text.</param>
	public void SetBytes(byte[] content)
	{
		this.content = content;

		// Null or empty bytes give an empty text rather than null.
		if ((content != null) && (content.Length != 0))
		{
			if (this.encoding == null)
			{
				this.toUTF16 = AsciiValidator.Convert(this.content, MimeReader.GetEncoding());
			}
			else
			{
				this.toUTF16 = AsciiValidator.Convert(this.content, this.encoding);
			}
		}
		else
		{
			this.toUTF16 = string.Empty;
		}
	}

	/// <summary>
	/// The property to get the decoded text.
	/// </summary>
	/// <returns>Return the decoded text.</returns>
	public string Text
	{
		get { return this.toUTF16; }
	}
	
	/// <summary>
	/// The member which override the function ToString.
	/// </summary>
	/// <returns>The text of the EncodedText.</returns>
	public override string ToString()
	{
		// The text is returned as-is only when decoding the stored bytes with the stored encoding
		// gives the same text back; otherwise the bytes are decoded again with the reader's
		// default encoding.
		if (this.content == null)
		{
			return string.Empty;
		}
		if (this.encoding != null && this.encoding.GetString(this.content).Equals(this.toUTF16))
		{ 
			return this.toUTF16; 
		}
		else
		{
			return MimeReader.GetEncoding().GetString(this.content);
		}
	}
	
	/// <summary>
	/// The function which store the text to the EncodedText.
	/// </summary>
	/// <param name="input">The string that you want to store to the EncodedText.</param>
	public void SetText(string input)
	{
		this.toUTF16 = input;
		if (string.IsNullOrEmpty(input))
		{
			this.content = null;
		}
		else
		{
			// The stored bytes are always produced with the reader's default encoding, even when
			// another encoding is set.
			this.content = MimeReader.GetEncoding().GetBytes(AsciiValidator.Convert(input, this.Encoding, AsciiValidator.Convert(this.Encoding)));
		}
	}
	
	/// <summary>
	/// The property to get encoding of the EncodedText.
	/// </summary>
	/// <returns>Return the encoding of the EncodedText.</returns>
	public Encoding Encoding
	{
		get { return this.encoding; }
	}

	/// <summary>
	/// The function to set the encoding and encode the text again.
	/// </summary>
	/// <param name="value">The new encoding.</param>
	public void SetEncoding(Encoding value)
	{
		// Setting the same encoding again is skipped, so the bytes are not rebuilt.
		if (this.encoding == value)
		{
			return;
		}
		this.encoding = value;
		// With no text, the bytes are left unchanged.
		if (string.IsNullOrEmpty(this.toUTF16) == false)
		{
			this.content = MimeReader.GetEncoding().GetBytes(AsciiValidator.Convert(this.toUTF16, this.Encoding, AsciiValidator.Convert(this.Encoding)));
		}
	}

    /// <summary>
    /// The function to create a copy of the EncodedText.
    /// </summary>
    /// <returns>Return the copy.</returns>
    internal EncodedText Clone()
    {
        EncodedText clon = new EncodedText();
        clon.toUTF16 = this.toUTF16;
        clon.encoding = this.encoding;
        if (this.content != null)
        {
            // The byte array is copied so that changes to the clone's bytes do not reach this
            // instance.
            clon.content = new byte[this.content.Length];
            //Copy the elements form the bytes array.
            Buffer.BlockCopy(this.content, 0, clon.content, 0, clon.content.Length);
        }
        return clon;
    }
}

/// <summary>
/// The collection of the contact entries.
/// </summary>
internal sealed class ContactEntryCollection : Collection<ContactEntry>
{
	/// <summary>
	/// The constructor of the ContactEntryCollection.
	/// </summary>
	public ContactEntryCollection()
	{}
}

/// <summary>
/// The class which stores a web address of a contact and its kind.
/// </summary>
internal sealed class ContactEntry
{
	//define the member which will be used in the class.
	private string content;
	private string typeText;
	private ContactKind kind = (ContactKind)(-1);

	/// <summary>
	/// The constructor of the ContactEntry.
	/// </summary>
	public ContactEntry()
	{}

    /// <summary>
    /// The constructor which reads the entry from a card property.
    /// </summary>
    /// <param name="item">The card property which holds the address.</param>
    internal ContactEntry(VCardProperty item)
    {
        if (item == null)
        {
            throw new ArgumentNullException("url");
        }
        content = item.GetEncodedValue();
        if (item.GetValues() == null)
        {
            return;
        }
        foreach (string value in item.GetValues())
        {
            if (value == null)
            {
                continue;
            }
            string type = string.Empty;
            // A "TYPE=" value keeps the text after '=' so that a kind other than HOME or WORK can
            // still be written back by ToRecord.
            if (value.StartsWith("TYPE", StringComparison.OrdinalIgnoreCase))
            {
                int index = value.IndexOf('=');
                if (index >= 0)
                {
                    typeText = value.Substring(index + 1);
                    type = typeText;
                }
            }
            else
            {
                type = value;
            }
            switch (type.ToUpper())
            {
                // The first HOME or WORK stops the scan and clears typeText, so ToRecord writes
                // the recognised kind rather than the raw text.
                case "HOME":
                    kind = ContactKind.HOME;
                    typeText = null;
                    return;
                case "WORK":
                    kind = ContactKind.WORK;
                    typeText = null;
                    return;
            }
        }
        // Kind stays Undefined only when the property has no values; an unrecognised TYPE keeps
        // its text and leaves kind Undefined.
        if (string.IsNullOrEmpty(typeText))
        {
            kind = ContactKind.None;
        }
    }

	/// <summary>
	/// The property to get the kind of the entry.
	/// </summary>
	/// <returns>The kind of the entry.</returns>
	public ContactKind Kind
	{
		get { return this.kind; }
	}

	/// <summary>
	/// The function to set the kind of the entry.
	/// </summary>
	/// <param name="value">The new kind.</param>
	public void SetKind(ContactKind value)
	{
		this.kind = value;
	}
	
	/// <summary>
	/// The property to get the address of the entry.
	/// </summary>
	/// <returns>Return the address.</returns>
	public string Value
	{
		get { return this.content; }
	}

	/// <summary>
	/// The function to set the address of the entry.
	/// </summary>
	/// <param name="value">The new address.</param>
	public void SetValue(string value)
	{
		this.content = value;
	}
	
	/// <summary>
	/// The function to get the name of the kind.
	/// </summary>
	/// <param name="input"> The kind of the entry.</param>
	/// <returns>The name of the kind.</returns>
	internal string KindToName(ContactKind input)
	{
		switch (input)
		{
			case ContactKind.None:
				return "None";
			case ContactKind.HOME:
				return "HOME";
			case ContactKind.WORK:
				return "WORK";
			default:
                return string.Empty;
		}
	}

	/// <summary>
	/// The function to build the card property of the entry.
	/// </summary>
	/// <returns>Return the card property.</returns>
	internal VCardProperty ToRecord()
	{
		VCardProperty record = new VCardProperty();
		record.SetName("URL");
		string name = KindToName(kind);
		// None is excluded here so that an entry without a kind is written without any TYPE
		// parameter.
		if (!string.IsNullOrEmpty(name) && kind != ContactKind.None)
		{
			record.SetValues(new string[] { string.Format("TYPE={0}", name) });
		}
		else if (!string.IsNullOrEmpty(typeText))
		{
			record.SetValues(new string[] { string.Format("TYPE={0}", typeText) });
		}
		record.SetEncodedValue(Value);
		return record;
	}
}

/// <summary>
/// The class which stores integers inside a given range.
/// </summary>
internal class IntRangeCollection : CollectionBase
{
	//define the member which will be used in the class.
	int lowerlimit;
	int upperlimit;
	bool canNegative;
	
	/// <summary>
	/// The constructor of the IntRangeCollection.
	/// </summary>
	/// <param name="lower">The value of the lower limit.</param>
	/// <param name="upper">The value of the upper limit.</param>
	/// <param name="negative">The boolean value which indicate if can be negative.</param>
	internal IntRangeCollection(int lower, int upper, bool negative)
	{
		this.lowerlimit = lower;
		this.upperlimit = upper;
		this.canNegative = negative;
	}

	/// <summary>
	/// The constructor of the IntRangeCollection.
	/// </summary>
	/// <param name="instance">The object of the IntRangeCollection.</param>
	internal IntRangeCollection(IntRangeCollection instance)
		: this(instance.lowerlimit, instance.upperlimit, instance.canNegative)
	{
		// Values are copied directly into List without AddValue, since they already passed the
		// same limits.
		foreach (object variant in instance)
		{
			this.List.Add(variant);
		}
	}
	
	/// <summary>
	/// The function which adds a value after checking its range.
	/// </summary>
	/// <param name="value">The value to add.</param>
	/// <returns>Return the index of the added value.</returns>
	public int AddValue(int value)
	{
		if(canNegative == true)
		{
			int absolute = Math.Abs(value);
			// With negatives allowed, the magnitude is checked, so the valid set is two ranges
			// mirrored around zero; for limits 1 and 7, both -3 and 3 pass, but 0 does not.
			if(absolute < lowerlimit || absolute > upperlimit)
			{
				throw new ArgumentOutOfRangeException("The value should be from " + (-upperlimit ) + " to " +(-lowerlimit) + " or from " + lowerlimit + " to " + upperlimit);
			}
		}
		else
		{
			if(value < lowerlimit || value > upperlimit)
			{
				throw new ArgumentOutOfRangeException("The value should be from " + (lowerlimit) + " to " + (upperlimit));
			}
		}
		// Returns the index at which the value was stored; duplicates are stored again.
		return List.Add(value);
	}
	
	/// <summary>
	/// The function which adds all values of the array.
	/// </summary>
	/// <param name="value">The values to add.</param>
	public void AddRange(int[] value)
    {
		foreach (int local in value)
		{
			this.AddValue(local);
		}
	}

	/// <summary>
	/// The function which checks if the value is stored.
	/// </summary>
	/// <param name="value">The value to look for.</param>
	public bool ContainsValue(int value)
	{
		return List.Contains(value);
	}
	
	/// <summary>
	/// The function which sorts the values.
	/// </summary>
	public void SortValues()
	{
		// Sorts the inner list directly; all stored items are ints, so the default comparer orders
		// them numerically.
		InnerList.Sort();
	}
	
	/// <summary>
	/// The indexer to get or set the value at the index.
	/// </summary>
	/// <param name="index">The index of the value.</param>
	public int this[int index]
	{
		get { return (int)List[index];}
		set
		{
			if (canNegative ? (Math.Abs(value) < lowerlimit || Math.Abs(value) > upperlimit) : (value < lowerlimit || value > upperlimit))
			{
				throw new ArgumentOutOfRangeException("value");
			}
			List[index] = value;
		}
	}
}

/// <summary>
/// The class which reads and writes the sector chain in the compound file.
/// </summary>
internal class SectorChainReader
{
	/// <summary>
	/// The function to read the sector chain into a table.
	/// </summary>
	/// <param name="sourceStream">The source stream object.</param>
	/// <param name="sheetOffset">The count of the entries in the header.</param>
	/// <param name="startIndex">The index of the first sector.</param>
	/// <param name="blockCount">The count of the sectors.</param>
	/// <returns>Return the table of the entries.</returns>
	internal static UInt32Table ReadSectorChain(System.IO.Stream sourceStream, int sheetOffset, uint startIndex, int blockCount)
	{
		//Memory stream will be return.
		MemoryStream newStream = new MemoryStream();

		//Buffer which will be stored temporary
		byte[] buffer = new byte[SectorLayout.SectorSize];

		//Length of buffer stream.
		int len;

		//Read the entries of the header.
		sourceStream.Position = 76;
		// The header holds at most 109 entries starting at byte 76; a negative count reads
		// nothing, so len is in 0..436 and always fits the buffer.
		len = Math.Max(0, Math.Min(sheetOffset, 109)) * 4;
		sourceStream.Read(buffer, 0, len);

		//Write the buffer stream to memory stream temporary.
		newStream.Write(buffer, 0, len);

		//Index of the current sector.
		uint curindex = startIndex;

		//The chain cannot hold more sectors than the file does.
		if (blockCount > sourceStream.Length / SectorLayout.SectorSize)
		{
			throw new InvalidDataException("The count of the sectors exceeds the size of the file.");
		}
            
		// The loop is bounded by blockCount rather than by an end marker, so a looping chain
		// cannot run forever; the check above also caps blockCount by the file's sector count.
		while (blockCount > 0)
		{
			// Regular sector index n starts at (n + 1) * SectorSize because the first sector-sized
			// block is the header; with 512-byte sectors, index 3 starts at 2048.
			long sectorOffset = SectorLayout.ToOffset(curindex, true);
			// Checking the end of the sector before seeking stops a chain link that points past
			// the file from reading a short or stale buffer.
			if (sectorOffset + SectorLayout.SectorSize > sourceStream.Length)
			{
				throw new InvalidDataException("The sector index is outside of the file.");
			}
			sourceStream.Position = sectorOffset;

			//Read the whole sector.
			sourceStream.Read(buffer, 0, SectorLayout.SectorSize);

			//Calculate the length of the entries without the last one.
			len = SectorLayout.LastEntryIndex * 4;

			//Write the entries of the sector.
			newStream.Write(buffer, 0, len);

			//Get the index of the next sector.
			curindex = (uint)(buffer[len] | buffer[len + 1] << 8 | buffer[len + 2] << 16 | buffer[len + 3] << 24);
			blockCount--;
		}

		return new UInt32Table(newStream);
	}
	
	/// <summary>
	/// The function to write the sector chain.
	/// </summary>
	/// <param name="stream">The target stream object.</param>
	/// <param name="startIndex">The value of start index.</param>
	/// <param name="blockCount">The count of the entries.</param>
	/// <param name="chainIndex">The index of the first extra sector.</param>
	/// <param name="chainCount">The count of the extra sectors.</param>
	public static void WriteSectorChain(System.IO.Stream stream, uint startIndex, int blockCount, out uint chainIndex, out int chainCount)
	{
		uint returnIndex = startIndex;
		BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
		long tempLen = stream.Position;

		//Write the entries of the header.
		stream.Position = 76;
		int count = Math.Min(blockCount, 109);
		for (int i = 0; i < count; i++)
		{
			writer.Write(returnIndex);
			// Entries are numbered one after another from startIndex, so the sectors they name
			// must be laid out contiguously.
			returnIndex++;
		}
		// Padding with 0xFFFFFFFF fills the rest of the header's sector, so when the header
		// entries reach a sector boundary no padding is written.
		SectorLayout.AlignWriter(writer);
		// The header entries are written in place at byte 76; the stream then returns to its
		// earlier position so the extra sectors are appended there.
		stream.Position = tempLen;

		int remaining = blockCount - count;
		if (remaining <= 0)
		{
			// With at most 109 entries, everything fits in the header, so no extra sector is
			// written and the chain start is the end-of-chain marker.
			chainIndex = 0xFFFFFFFE;
			chainCount = 0;
			return;
		}

		// Extra sectors begin at the current position, which must lie on a sector boundary for
		// this index to match ToOffset.
		chainIndex = SectorLayout.ToIndex(stream.Position, true);
		chainCount = 0;
		while (remaining > 0)
		{
			// Each extra sector carries LastEntryIndex entries plus one link; with 512-byte
			// sectors that is 127 entries, so 300 remaining entries take 3 sectors (127, 127, 46).
			int sectorCount = Math.Min(remaining, SectorLayout.LastEntryIndex);
			for (int j = 0; j < sectorCount; j++)
			{
				writer.Write(returnIndex);
				returnIndex++;
			}
			SectorLayout.AlignWriter(writer);
			remaining -= sectorCount;
			chainCount++;

			//Write the link in the last entry of the sector.
			stream.Position -= 4;
			if (remaining > 0)
			{
				// The next extra sector always follows directly after this one, so its index is
				// the current sector's index plus one; Position still lies inside the current
				// sector after stepping back 4 bytes.
				writer.Write(SectorLayout.ToIndex(stream.Position, true) + 1u);
			}
			else
			{
				writer.Write(0xFFFFFFFE);
			}
		}
	}
}

/// <summary>
/// The class which will worked on some calculate.
/// </summary>
internal class SectorLayout
{
	/// <summary>
	/// The const value of the mini sector which is 64.
	/// </summary>
	internal const int MiniSectorSize = 64;
	internal const int EntryByteSize = 4;
	//private static field of size.
	static int size;

	/// <summary>
	/// The function to get the offset of the sector.
	/// </summary>
	/// <param name="blockIndex">The value of the block index.</param>
	/// <param name="isSIAT">The value indicate if the index is of a normal sector.</param>
	/// <returns>The offset of the sector.</returns>
	internal static long ToOffset(uint blockIndex, bool isSIAT)
	{
		if (isSIAT)
		{
			// A regular index skips the header block; a mini index is a plain multiple of the
			// 64-byte mini sector.
			return (blockIndex + 1u) * SectorSize;
		}
        return blockIndex * 64u;
	}
	
	/// <summary>
	/// The function to get blockindex from the offset.
	/// </summary>
	/// <param name="offset">The value of the offset.</param>
	/// <param name="isSIAT">The value indicate if the index is of a normal sector.</param>
	/// <returns>The value of the block index.</returns>
	internal static uint ToIndex(long offset, bool isSIAT)
	{
		if (isSIAT)
		{
			// ToIndex inverts ToOffset; an offset inside the header block gives (uint)(-1),
			// 0xFFFFFFFF.
			return (uint)((offset / SectorSize) - 1);
		}
        return (uint)(offset / 64);
	}
	
	/// <summary>
	/// The function to fill the sector up to its end.
	/// </summary>
	/// <param name="writer">The binaryWriter.</param>
	internal static void AlignWriter(BinaryWriter writer)
	{
		// The padding is written in 4-byte steps, so it ends on a boundary only when Position is
		// already a multiple of 4.
		while (writer.BaseStream.Position % SectorSize != 0)
		{
			writer.Write(0xFFFFFFFF);
		}
	}
	
	/// <summary>
	/// The function which will change the sector size.
	/// </summary>
	/// <param name="newType">The type that you want to change to.</param>
	internal static void SetSectorSize(SectorSizeKind newType)
	{
		// The size is static and shared by every caller, so changing it affects all later offset
		// and index math.
		size = (int)newType;
	}
	
	/// <summary>
	/// The property to get the sector size.
	/// </summary>
	/// <returns>The value of the sector size.</returns>
	internal static int SectorSize
    {
        get
        {
            return size;
        }
    }
	
	/// <summary>
	/// The property to get the count of the entries in a sector.
	/// </summary>
	/// <returns>Get the count of the entries.</returns>
	internal static int EntriesPerSector
	{
		get
		{
			// With 512-byte sectors this is 128 entries, and with 4096-byte sectors it is 1024.
			return SectorSize / EntryByteSize;
		}
	}

	/// <summary>
	/// The property to get the index of the last entry in a sector.
	/// </summary>
	/// <returns>Get the index of the last entry.</returns>
	internal static int LastEntryIndex
	{
		get
		{
			return EntriesPerSector - 1;
		}
	}

	/// <summary>
	/// The constructor of the SectorLayout.
	/// </summary>
	public SectorLayout()
	{}

	/// <summary>
	/// The static constructor of the SectorLayout.
	/// </summary>
	static SectorLayout()
	{
		// 512 is the default until SetSectorSize is called.
		size = 512;
	}
	
	/// <summary>
	/// The enum value which indicate the sector size of the file.
	/// </summary>
	internal enum SectorSizeKind
	{
		/// <summary>
		/// The sector size of 512 bytes.
		/// </summary>
		Size512=512,
		
		/// <summary>
		/// The sector size of 4096 bytes.
		/// </summary>
		Size4096=4096
    }
}
