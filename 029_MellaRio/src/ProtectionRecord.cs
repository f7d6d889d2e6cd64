using System;

internal class ProtectionRecord : RecordBase
{
	/// <summary>
	/// Holds the data.
	/// </summary>
	private Byte[] data;

	/// <summary>
	/// Size of the record including the record header.
	/// </summary>
	private const int RecordSize = 0x06;

	/// <summary>
	/// Constructor
	/// </summary>
	internal ProtectionRecord()
	{
	}

	/// <summary>
	/// Reads the record from the stream.
	/// </summary>
	/// <param name="stream">Stream holding the record.</param>
	internal ProtectionRecord(BufferStream stream)
	{
		Byte[] record = new Byte[stream.Length];
		stream.Read(record, 0, record.Length);
		Serialize(record, 0);
	}

	/// <summary>
	/// Keeps the record data.
	/// </summary>
	/// <param name="record">Record read from the stream.</param>
	/// <param name="offset">Defines the record start inside the data array.</param>
	internal override void Serialize(byte[] record, int offset)
	{
		data = record;
	}

	/// <summary>
	/// Writes the record.
	/// </summary>
	/// <param name="driver">Stream the record is written to.</param>
	internal void WriteTo(OutputStream driver)
	{
		data = new byte[]{0x80,0, 3, 0, 4, 0 };

		driver.Write(data, 0, data.Length);

	}

	/// <summary>
	/// Gets the value of 'Size'.
	/// </summary>
	internal override int Size
	{
		get
		{
			return RecordSize;
		}
	}
}
