using System.IO;

/// <summary>
/// A record that holds a raw block of bytes.
/// </summary>
internal class ByteBlockRecord : RecordBase
{
	/// <summary>
	/// The raw data buffer.
	/// </summary>
	private byte[] data;

	/// <summary>
	/// Initializes a new instance of the <see cref="ByteBlockRecord"/> class.
	/// </summary>
	internal ByteBlockRecord(int kind, int size) : base(kind, size) { }

	/// <summary>
	/// Initializes this instance by the specified reader.
	/// </summary>
	/// <param name="reader">The binary reader.</param>
	internal override void __n5feceb66ffc86f38d952786c(BinaryReader reader)
	{
		// The block length comes from the record size given to the base class, so the record is
		// read whole.
		this.data = reader.ReadBytes(this.iys());
	}

	/// <summary>
	/// Saves this instance to the specified writer.
	/// </summary>
	/// <param name="writer">The binary writer.</param>
	internal override void __n5feceb66ffc86f38d952786c(BinaryWriter writer)
	{
		// The block is written as it is, with no length prefix, so its length must still match the
		// record size.
		writer.Write(this.data);
	}
}
