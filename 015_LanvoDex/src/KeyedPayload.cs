/*
 * Reads and writes a record made of a marker byte 2, a 64-bit key and a PayloadBlock built for
 * that key, with Write mirroring Read's order.
 */
using System.IO;

internal class KeyedPayload : RecordBase
{
	private long key;

	private PayloadBlock payload;

	[System.Runtime.CompilerServices.SpecialName]
    internal long Key()
	{
		return this.key;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Key(long value)
	{
		this.key = value;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal PayloadBlock Payload()
	{
		return this.payload;
	}

	[System.Runtime.CompilerServices.SpecialName]
    internal void Payload(PayloadBlock value)
	{
		this.payload = value;
	}

	public KeyedPayload()
	{
		this.payload = new PayloadBlock();
	}

	protected override void Read(BinaryReader reader)
	{
        // Any other marker throws before the key is read.
        if (2 != reader.ReadByte())
		{
			throw new System.Exception("");
		}
		this.Key(BinaryHelper.ReadInt64(reader));
        // The block made by the constructor is replaced by one created from the key just read,
        // before that block loads the rest of the stream.
        this.Payload(new PayloadBlock(this.Key()));
        this.Payload().Load(reader);
	}

	protected override void Write(BinaryWriter writer)
	{
        if (this.Payload() == null)
		{
			throw new System.Exception("");
		}
		writer.Write((byte)2);
		BinaryHelper.WriteValue(writer, this.Key());
        this.Payload().Save(writer);
	}
}
