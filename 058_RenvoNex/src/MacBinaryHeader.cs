/*
 * Reads and writes a header of 128 bytes: the byte constructor parses fields at fixed offsets, and
 * ToBytes writes them back at the same offsets. Multi-byte values go through the big-endian
 * helpers on Crc16, and the two Finder flag bytes at 73 and 101 are joined into one flags int.
 * ToBytes also computes a CRC over the first 124 bytes and caches it in the checksum field, which
 * GetChecksum reads after calling ToBytes. The setters for name, version and positions keep values
 * within the ranges that ToBytes' narrowing casts assume.
 */
using System;
using System.Text;

internal class MacBinaryHeader
{
	#region Fields

	int commentLength;
	DateTime creationTime;
	long dataForkLength;
	int creatorCode;
	int unusedValue;
	string fileName;
	int fileNameLength;
	bool isProtected;
	int fileType;
	int flags;
	ushort checksum;
	int verticalPosition;
	int horizontalPosition;
	int minimumVersion;
	DateTime modificationTime;
	long resourceForkLength;
	int secondaryHeaderLength;
	int auxiliaryValue;
	int version;

	#endregion

	#region constants

	/// <summary>
	/// default version number
	/// </summary>
	const int defaultVersion = 130;

	/// <summary>
	/// default minimum version number
	/// </summary>
	const int defaultMinimumVersion = 129;

	#endregion

	/// <summary>
	/// fileName is left null here, so a name has to be set with SetFileName before ToBytes or
	/// GetChecksum is called.
	/// </summary>
	public MacBinaryHeader()
	{
		version = defaultVersion;
		minimumVersion = defaultMinimumVersion;
	}

	/// <summary>
	/// Only the fields assigned below are taken from the array; creation and modification times,
	/// comment length and secondary header length keep their defaults.
	/// </summary>
	public MacBinaryHeader(byte[] bytes)
	{
		if (bytes == null) throw new System.ArgumentNullException("bytes");
		if (bytes.Length != 128) throw new ArgumentException("MacBinHeaderMustBe128Long");
		// Bytes 0, 74 and 82 must be zero for the data to be accepted.
		if (bytes[0] != 0) throw new BinHexException("Invalid Data");
		if (bytes[74] != 0) throw new BinHexException("Invalid Data");
		if (bytes[82] != 0) throw new BinHexException("Invalid Data");
		// The name field spans bytes 2 to 64, so its length byte may be at most 63.
		if (bytes[1] > 63) throw new BinHexException("Invalid Data");

		fileNameLength = bytes[1];
		fileName = System.Text.Encoding.ASCII.GetString(bytes, 2, fileNameLength);
		fileType = Crc16.ReadInt32BigEndian(bytes, 65);
		creatorCode = Crc16.ReadInt32BigEndian(bytes, 69);
		// Byte 73 is the high byte and byte 101 the low byte of flags; for example 0x21 and 0x04
		// give 0x2104.
		flags = (bytes[73] << 8) | bytes[101];
		verticalPosition = Crc16.ReadUInt16BigEndian(bytes, 75);
		horizontalPosition = Crc16.ReadUInt16BigEndian(bytes, 77);
		isProtected = bytes[81] == 1;
		dataForkLength = Crc16.ReadInt32BigEndian(bytes, 83);
		resourceForkLength = Crc16.ReadInt32BigEndian(bytes, 87);
		version = bytes[122];
		minimumVersion = bytes[123];
	}

	/// <summary>
	/// converts the Filename to byte. It assumes a filename length of at most 63,
	/// which is checked during filename assignment
	/// </summary>
	/// <returns>filename in bytes</returns>
	private byte[] GetFileNameInBytes()
	{
		return System.Text.Encoding.ASCII.GetBytes(fileName);
	}

	/// <summary>
	/// creates byte out of current values
	/// </summary>
	/// <returns>a valid 128 byte array representing the values</returns>
	internal byte[] ToBytes()
	{
		// A new array is all zeros, so ranges that are skipped, such as 102 to 119, are written as
		// zero.
		int idx=0;
		byte[] outputBytes = new byte[128];
		
		//byte 0 always 0
		outputBytes[idx++] = 0;
		
		//byte 1 - Length of the filename
		outputBytes[idx++] = (byte) fileNameLength;

		//byte 2 - 64 Filename
		Buffer.BlockCopy(GetFileNameInBytes(), 0, outputBytes, idx, fileNameLength);
		// The name field has a fixed width, so writing always resumes at 65 whatever the name
		// length is; a name of 5 bytes leaves bytes 7 to 64 zero.
		idx = 65;

		//byte 65 - 68 File Type
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, (long) fileType);

		//byte 69 - 72 File Creator
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, (long) creatorCode);

		//byte 73 Finder flags, high byte
		outputBytes[idx++] = (byte)((flags & 0xFF00) >> 8);

		//byte 74 Always 0
		outputBytes[idx++] = 0;

		//byte 75 - 76 vertical position
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, (UInt16) verticalPosition);
		
		//byte 77 - 78 horizontal position
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, (UInt16) horizontalPosition);

		//byte 79 - 80 window or folder ID -> 00 00
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, (UInt16) 0);

		//byte 81 protected flag
		outputBytes[idx++] = (byte) (isProtected == true ? 1 : 0);

		//byte 82 always 0
		outputBytes[idx++] = 0;

		//byte 83 - 86 data fork size
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, dataForkLength);

		//byte 87 - 90 resource fork size
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, resourceForkLength);

		//byte 91 - 94 creation date of the file
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, 0L);

		//byte 95 - 98 modification date of the file
		idx += Crc16.WriteInt32BigEndian(outputBytes, idx, 0L);

		//byte 99 - 100 length of comment
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, (UInt16) commentLength);

		//byte 101 Finder flags, low byte
		outputBytes[idx++] = (byte) (flags & 0x00FF);

		//byte 102 - 119 -- ignoring these fields
		idx += 18;

		//byte 120 - 121 length of the secondary header
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, (UInt16) secondaryHeaderLength);
		//byte 122 version, byte 123 minimum version
		outputBytes[idx++] = (byte) version;
		outputBytes[idx++] = (byte) minimumVersion;
		//crc information
		checksum = Crc16.ComputeCrc(outputBytes, 124);
		idx += Crc16.WriteUInt16BigEndian(outputBytes, idx, checksum);
		//last 2 bytes should be 0
		outputBytes[idx++] = 0;
		outputBytes[idx++] = 0;
		return outputBytes;
	}

	#region properties

	/// <summary>
	/// ToBytes is called only to refresh the cached checksum, and the array is discarded. The cast
	/// to short turns a CRC above 32767 negative, so 0xFFFF comes back as -1.
	/// </summary>
	public short GetChecksum()
	{
		ToBytes();
		return (short) checksum;
	}

	/// <summary>
	/// The creation time stays in memory only; ToBytes writes zeros to bytes 91 to 98 instead.
	/// </summary>
	public DateTime GetCreationTime()
	{
		return creationTime;
	}

	public void SetCreationTime(DateTime value)
	{
		creationTime = value;
	}

	public long GetDataForkLength()
	{
		return dataForkLength;
	}

	public void SetDataForkLength(long value)
	{
		dataForkLength = value;
	}

	public int GetCreatorCode()
	{
		return creatorCode;
	}

	public void SetCreatorCode(int value)
	{
		creatorCode = value;
	}

	public int GetUnusedValue()
	{
		return unusedValue;
	}

	public void SetUnusedValue(int value)
	{
		unusedValue = value;
	}

	public string GetFileName()
	{
		return fileName;
	}

	/// <summary>
	/// The limit is checked on the ASCII byte count, which is also the length ToBytes copies, so
	/// the name always fits the 63-byte field.
	/// </summary>
	public void SetFileName(string value)
	{
		byte[] data = System.Text.Encoding.ASCII.GetBytes(value);
		if (data.Length > 63)
			throw new ArgumentException("FileName too long");
		fileName = value;
		fileNameLength = data.Length;
	}

	public int GetNameLength()
	{
		return fileNameLength;
	}

	public int GetFileType()
	{
		return fileType;
	}

	public void SetFileType(int value)
	{
		fileType = value;
	}

	/// <summary>
	/// Returns the whole combined flags value, high and low byte together.
	/// </summary>
	public int GetFlagsHigh()
	{
		return flags;
	}

	/// <summary>
	/// The value is stored whole; ToBytes keeps only its low 16 bits, split across bytes 73 and
	/// 101.
	/// </summary>
	public void SetFlagsHigh(int value)
	{
		flags = value;
	}

	public int GetCommentLength()
	{
		return commentLength;
	}

	public void SetCommentLength(int value)
	{
		commentLength = value;
	}

	public int GetMinimumVersion()
	{
		return minimumVersion;
	}

	public void SetMinimumVersion(int value)
	{
		// Only 0, 129 and 130 are accepted, so the value always fits the single byte written at
		// 123.
		if(value != 0 && value != defaultVersion && value != defaultMinimumVersion)
			throw new ArgumentOutOfRangeException("value");
		minimumVersion = value;
	}

	public DateTime GetModificationTime()
	{
		return modificationTime;
	}

	public void SetModificationTime(DateTime value)
	{
		modificationTime = value;
	}

	public int GetReservedZero()
	{
		return 0;
	}

	public bool GetIsProtected()
	{
		return isProtected;
	}

	public void SetIsProtected(bool value)
	{
		isProtected = value;
	}

	public long GetResourceForkLength()
	{
		return resourceForkLength;
	}

	public void SetResourceForkLength(long value)
	{
		resourceForkLength = value;
	}

	public int GetSecondaryHeaderLength()
	{
		return secondaryHeaderLength;
	}

	public void SetSecondaryHeaderLength(int value)
	{
		secondaryHeaderLength = value;
	}

	public int GetAuxiliaryValue()
	{
		return auxiliaryValue;
	}

	public void SetAuxiliaryValue(int value)
	{
		auxiliaryValue = value;
	}

	public int GetVersion()
	{
		return version;
	}

	public void SetVersion(int value)
	{
		// The same three values as for the minimum version are allowed; the result is written to
		// byte 122.
		if(value != 0 && value != defaultVersion && value != defaultMinimumVersion)
			throw new ArgumentOutOfRangeException("value");
		version = value;
	}

	public int GetVerticalPosition()
	{
		return verticalPosition;
	}

	public void SetVerticalPosition(int value)
	{
		// Values up to 65535 pass the check and are written as two big-endian bytes at 75.
		if(value > UInt16.MaxValue) 
			throw new ArgumentOutOfRangeException("value");
		verticalPosition = value;
	}

	public int GetHorizontalPosition()
	{
		return horizontalPosition;
	}

	public void SetHorizontalPosition(int value)
	{
		if(value > UInt16.MaxValue) 
			throw new ArgumentOutOfRangeException("value");
		horizontalPosition = value;
	}

	#endregion

	#region Flags

	/// <summary>
	/// Each member is one bit of the 16-bit flags value, except FlagBits1To3, which is the mask 14
	/// (2 + 4 + 8) covering bits 1 to 3 together.
	/// </summary>
	[Flags]
	internal enum HeaderFlags{
		FlagBit15 = 32768,
		FlagBit13 = 8192,
		FlagBits1To3 = 14,
		FlagBit4 = 16,
		FlagBit10 = 1024,
		FlagBit8 = 256,
		FlagBit14 = 16384,
		FlagBit12 = 4096,
		FlagBit7 = 128,
		FlagBit0 = 1,
		FlagBit9 = 512,
		FlagBit6 = 64,
		FlagBit11 = 2048,
		FlagBit5 = 32,
	}
	#endregion
}
