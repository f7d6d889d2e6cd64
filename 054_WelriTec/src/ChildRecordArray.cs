/*
 * Parses and rebuilds a record made of a ushort count, a reserved ushort and that many
 * PrefixedTextRecord entries laid end to end. Read fills the levels array, ComputeSize sums a
 * four-byte header and each entry's encoded length, and Write emits the count, the reserved value
 * and each entry in order.
 */
using System;
using System.IO;

[CLSCompliant(false)]
internal class ChildRecordArray:RecordBase3
{
	private ushort headerValue;
	private ushort levelCount;
	private ushort reserved;
	private PrefixedTextRecord[] levels;
	private ushort extendedMarker = 0xFFFF;
	internal ChildRecordArray()
	{
	}
	internal override void Read(byte[] arr, int offset, int count)
	{
		if(arr.Length < 2)
			return;
		// If the first ushort equals 0xFFFF it is a marker and the real count follows in the next
		// two bytes; otherwise it is the count itself.
		headerValue = levelCount = cji(arr, offset);
		offset += 2;
		if(headerValue == extendedMarker)
		{
			levelCount = cjf(arr, ref offset);
		}
		reserved = cjf(arr, ref offset);
		// The remaining bytes are measured from the array end, so each level needs at least one
		// byte; for example, 5 levels with 3 bytes left throws.
		count = arr.Length - offset;
		if(levelCount > count)
			throw new InvalidDataException("Level count exceeds the record data.");
		levels = new PrefixedTextRecord[levelCount];
		for(int num = 0;num < levelCount;++num)
		{
			PrefixedTextRecord level = levels[num] = new PrefixedTextRecord();
			level.cjf(arr, offset, count);
			// Offset and remaining count both advance by the entry's encoded length, so the next
			// entry starts right after it.
			offset += level.GetEncodedLength();
			count -= level.GetEncodedLength();
		}
	}
	internal override int Write(byte[] arr, int offset)
	{
		// The written count comes from the current array length, not from what Read parsed.
		levelCount = (ushort)levels.Length;
		cjf(arr, levelCount, ref offset);
		cjf(arr, reserved, ref offset);
		for(int num = 0;num < levels.Length;++num)
		{
			offset = levels[num].cjf(arr, offset);
		}
		return 0;
	}
	internal override int ComputeSize()
	{
		// Four bytes cover the count and reserved ushorts; null entries add nothing.
		int v = 4;
		if(levels != null)
		{
			for(int num = 0;num < levels.Length;++num)
			{
				if(levels[num] != null)
				{
					v += levels[num].GetEncodedLength();
				}
			}
		}
		return v;
	}
	internal int LevelCount()
	{
		if(levels != null)
		{
			return levels.Length;
		}
		return 0;
	}
	internal void LevelCount(int value)
	{
		// Replaces the array with a new one of null entries, so existing levels are dropped.
		levels = new PrefixedTextRecord[value];
	}
	internal PrefixedTextRecord[] Levels()
	{
		return levels;
	}
}
