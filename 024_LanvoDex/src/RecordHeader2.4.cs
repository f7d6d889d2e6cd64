/*
 * Reads and writes a binary header in fixed order: the Payload's two values, then Version, a
 * discarded value, the size and another discarded value. Writing emits the same order, with zeros
 * in the two discarded slots.
 */
using System;
using System.IO;

internal class RecordHeader2 : RecordBase2
{
	internal int Version;

	private long size;

	internal RecordHeader2.Payload Body = new RecordHeader2.Payload();

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
	{
		this.Body.__n5feceb66ffc86f38d952786c(reader);
		this.Version = (int)BinaryHelper.ddd(reader);
		BinaryHelper.ddc(reader);
		// The value read is cast to int and then to uint, so a negative int such as -1 is stored
		// as 4294967295.
		this.size = (uint)((int)BinaryHelper.ddc(reader));
		BinaryHelper.ddc(reader);
	}

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
	{
		this.Body.__n353767b239099863e13ca954(writer);
		BinaryHelper.ddb(writer, this.Version);
		BinaryHelper.ddb(writer, 0L);
		BinaryHelper.ddb(writer, (uint)this.size);
		BinaryHelper.ddb(writer, 0L);
	}

	public RecordHeader2()
	{
	}

	internal class Payload : RecordBase2
	{
		private long firstValue;

		private long secondValue;

		protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader reader)
		{
			this.firstValue = BinaryHelper.ddc(reader);
			this.secondValue = BinaryHelper.ddc(reader);
		}

		protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter writer)
		{
			BinaryHelper.ddb(writer, this.firstValue);
			BinaryHelper.ddb(writer, this.secondValue);
		}
	}
}
