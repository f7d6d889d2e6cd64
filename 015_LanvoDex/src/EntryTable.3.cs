/*
 * Reads and writes a record made of an optional 65535 marker that switches lengths to wide form,
 * an entry count, a value kind, then lengths, payloads and values. Subclasses supply ReadValue,
 * which parses a value according to the kind.
 */
using System.Collections;
using System.IO;

internal abstract class EntryTable : RecordBase2
{
	private ArrayList lengths;

	private ArrayList payloads;

	private ArrayList values;

	private int entryCount;

	private int valueKind;

	private bool wideLengths;

	protected abstract object ReadValue(BinaryReader A_0, int A_1);

	protected EntryTable()
	{
		lengths = new ArrayList();
		payloads = new ArrayList();
		values = new ArrayList();
	}

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryReader A_0)
	{
		if (ByteUtils.ReadUInt16(A_0) == 65535)
		{
			wideLengths = true;
		}
		else
		{
			// Without the marker, those two bytes belong to the count, so the stream is rewound.
			A_0.BaseStream.Position -= 2L;
		}
		entryCount = ByteUtils.ReadUInt16(A_0);
		if (entryCount == 65535)
		{
			// A count of 65535 is reread from the same position as an Int32, so those two bytes
			// become its low half.
			A_0.BaseStream.Position -= 2L;
			entryCount = A_0.ReadInt32();
		}
		valueKind = ByteUtils.ReadUInt16(A_0);
		int length = wideLengths ? A_0.ReadUInt16() : A_0.ReadByte();
		lengths.Add(length);
		// Wide lengths count 2-byte units: a length of 3 reads 6 bytes.
		byte[] data = A_0.ReadBytes(wideLengths ? 2 * length : length);
		payloads.Add(data);
		values.Add(ReadValue(A_0, valueKind));
	}

	protected override void __na4ecdd704d258aa841bb3f9a(BinaryWriter A_0)
	{
		if (wideLengths)
		{
			ByteUtils.WriteUInt16(A_0, 65535);
		}
		// Counts of 65535 or more go out as Int32, matching the escape on the read path.
		if (entryCount >= 65535)
		{
			A_0.Write(entryCount);
		}
		else
		{
			ByteUtils.WriteUInt16(A_0, entryCount);
		}
		ByteUtils.WriteUInt16(A_0, valueKind);
		// All lengths are written first, then all payloads, then each value.
		for (int i = 0; i < lengths.Count; i++)
		{
			if (wideLengths)
			{
				ByteUtils.WriteUInt16(A_0, (int)lengths[i]);
			}
			else
			{
				A_0.Write((byte)(int)lengths[i]);
			}
		}
		foreach (byte[] data in payloads)
		{
			A_0.Write(data);
		}
		foreach (object value in values)
		{
			RecordBase2 record = value as RecordBase2;
			record.__n353767b239099863e13ca954(A_0);
		}
	}
}
