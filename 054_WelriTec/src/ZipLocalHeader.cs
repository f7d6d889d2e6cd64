/*
 * Reads and writes a flat record of length-prefixed text fields. ReadHeader walks a byte array
 * field by field, keeps nine strings and steps over the fields it does not store. Serialize writes
 * the same sequence back, writing a zero count where a string is empty and for every skipped
 * field. The properties only get and set the stored strings, so whatever is set before Serialize
 * is what it writes.
 */
using System;
using System.IO;

internal class ZipLocalHeader
{
	internal ZipLocalHeader()
	{
	}

	internal string FileName
	{
		get
		{
			return this.fileName;
		}
		set
		{
			this.fileName = value;
		}
	}

	internal string ExtraData
	{
		get
		{
			return this.extraData;
		}
		set
		{
			this.extraData = value;
		}
	}

	internal string Comment
	{
		get
		{
			return this.comment;
		}
		set
		{
			this.comment = value;
		}
	}

	internal string ModifiedName
	{
		get
		{
			return this.modifiedName;
		}
		set
		{
			this.modifiedName = value;
		}
	}

	internal string ArchiveComment
	{
		get
		{
			return this.archiveComment;
		}
		set
		{
			this.archiveComment = value;
		}
	}

	internal string ExtraFieldLocal
	{
		get
		{
			return this.extraFieldLocal;
		}
		set
		{
			this.extraFieldLocal = value;
		}
	}

	internal string Password
	{
		get
		{
			return this.password;
		}
		set
		{
			this.password = value;
		}
	}

	internal string LinkTarget
	{
		get
		{
			return this.linkTarget;
		}
		set
		{
			this.linkTarget = value;
		}
	}

	internal string ShortName
	{
		get
		{
			return this.shortName;
		}
		set
		{
			this.shortName = value;
		}
	}

	internal void ReadHeader(byte[] data)
	{
		// With fewer than 42 bytes, every field keeps its current value.
		if (data.Length < 42)
		{
			return;
		}
		// Each counted field is a ushort count followed by that many two-byte characters, so the
		// offset moves by 2 + count * 2. For a five-character name that is 2 + 10 = 12 bytes. The
		// first three ushorts are fixed values read before any counted field starts.
		int offset = 0;
		this.marker = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.version = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.flags = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		// This first counted field is stepped over, not stored, so when its count is zero the file
		// name count sits at offset 8.
		ushort length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.fileName = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.extraData = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.comment = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.modifiedName = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		// The counted field between the modified name and the archive comment is also skipped.
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.archiveComment = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.extraFieldLocal = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.password = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		this.linkTarget = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		offset += length * 2;
		// Seven more counted fields are skipped in turn, and their text is never kept.
		for (int i = 0; i < 7; i++)
		{
			length = BinaryIoHelper.ReadUInt16At(data, offset);
			offset += 2;
			offset += length * 2;
		}
		length = BinaryIoHelper.ReadUInt16At(data, offset);
		offset += 2;
		// A zero count keeps any short name already set instead of clearing it.
		if (length > 0)
		{
			this.shortName = BinaryIoHelper.ReadUnicodeStringWithLength(data, offset, (ushort)(length * 2));
		}
	}

	internal byte[] Serialize()
	{
		// Writes the fields in the order ReadHeader expects, with a zero count in the slot of the
		// skipped field after flags.
		MemoryStream memoryStream = new MemoryStream();
		BinaryIoHelper.WriteUInt16(memoryStream, this.marker);
		BinaryIoHelper.WriteUInt16(memoryStream, this.version);
		BinaryIoHelper.WriteUInt16(memoryStream, this.flags);
		BinaryIoHelper.WriteUInt16(memoryStream, 0);
		if (!string.IsNullOrEmpty(this.fileName))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.fileName);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.extraData))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.extraData);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.comment))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.comment);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.modifiedName))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.modifiedName);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		// Zero count for the field that ReadHeader skips after the modified name.
		BinaryIoHelper.WriteUInt16(memoryStream, 0);
		if (!string.IsNullOrEmpty(this.archiveComment))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.archiveComment);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.extraFieldLocal))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.extraFieldLocal);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.password))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.password);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.linkTarget))
		{
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.linkTarget);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		// Seven zero counts fill the seven skipped fields.
		for (int i = 0; i < 7; i++)
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		if (!string.IsNullOrEmpty(this.shortName))
		{
			// Cuts the short name to 15 characters and stores the shorter value back in the field,
			// so the property returns the cut name afterwards.
			if (this.shortName.Length > 15)
			{
				this.shortName = this.shortName.Substring(0, 15);
			}
			BinaryIoHelper.WriteUnicodeString(memoryStream, this.shortName);
		}
		else
		{
			BinaryIoHelper.WriteUInt16(memoryStream, 0);
		}
		// GetBuffer can return an array longer than the written data, so only Length bytes are
		// copied into the result.
		byte[] array = new byte[memoryStream.Length];
		Buffer.BlockCopy(memoryStream.GetBuffer(), 0, array, 0, (int)memoryStream.Length);
		return array;
	}

	/// <summary>
	/// Defaults that Serialize writes unless ReadHeader has replaced them.
	/// </summary>
	private ushort marker = ushort.MaxValue;

	private ushort version = 18;

	private ushort flags;

	private string fileName;

	private string extraData;

	private string comment;

	private string modifiedName;

	private string archiveComment;

	private string extraFieldLocal;

	private string password;

	private string linkTarget;

	private string shortName;
}
