using System;

/// <summary>
/// Record that holds its data as a byte array.
/// </summary>
[CLSCompliant(false)]
internal class BinaryDataRecord : sprᴘ
{
	/// <summary>
	/// Creates a new instance of BinaryDataRecord class.
	/// </summary>
	internal BinaryDataRecord() : base()
	{
	}

	internal BinaryDataRecord(byte[] data, int offset, int recordId) : base(data, offset, recordId)
	{
	}

	/// <summary>
	/// Gets the array.
	/// </summary>
	internal byte[] Data
	{
		get{ return bytes;}
	}

	private byte[] bytes = null;

	/// <summary>
	/// Read only.Gets array length.
	/// </summary>
	internal override int DataSize
	{
		get
		{
			return bytes.Length;
		}
	}

	/// <summary>
	/// This function is used to decode byte arrays
	/// </summary>
	/// <param name="data">Byte stream to copy from.</param>
	/// <param name="offset">Offset in the byte stream to copy from.</param>
	/// <param name="size">Size of the byte stream segment to copy.</param>
	internal override void CopyFrom(byte[] data, int offset, int size)
	{
		if(data == null)
			throw new ArgumentNullException("data");
		if(offset < 0)
			throw new ArgumentOutOfRangeException("offset", "Incorrect offset");
		if(offset > data.Length)
			throw new ArgumentOutOfRangeException("offset", "Incorrect offset");
		if(size < 0)
			throw new ArgumentOutOfRangeException("size");
		if(offset + size > data.Length)
			throw new ArgumentOutOfRangeException("offset");
		if(bytes == null)
			bytes = new Byte[size];
		else if(bytes.Length != size)
			bytes = new Byte[size];
		Array.Copy(data, offset, bytes, 0, size);
	}
}
