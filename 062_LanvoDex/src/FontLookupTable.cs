/*
 * Reads and writes a header of a 16-bit checksum, a 16-bit record count and a 32-bit record size,
 * then that many records read and written with that size; Write emits fields in the order Read
 * consumes them.
 */
using System;

internal class FontLookupTable : sprᷬ
{
	internal int EntryFormat;
	internal PaddedRecord[] Entries;
	internal int Offset;
	internal ushort Checksum;
	internal static FontLookupTable Read(BigEndianReader2 A_0, int A_1)
	{
		FontLookupTable fontLookupTable = new FontLookupTable();
		fontLookupTable.Offset = A_1;
		fontLookupTable.Checksum = A_0.ReadUInt16();
		int num = A_0.ReadInt16();
		fontLookupTable.EntryFormat = A_0.ReadInt32();
		// Fails on a negative count, or on a record size below the padded length reported for this
		// offset.
		if (num < 0 || fontLookupTable.EntryFormat < PaddedRecord.PaddedLength(A_1))
		{
			throw new InvalidOperationException();
		}
		fontLookupTable.Entries = new PaddedRecord[num];
		for (int i = 0; i < num; i++)
		{
			fontLookupTable.Entries[i] = PaddedRecord.ReadFrom(A_0, A_1, fontLookupTable.EntryFormat);
		}
		return fontLookupTable;
	}
	internal override void Write(sprṮ A_0)
	{
		A_0.WriteUInt16((int)Checksum);
		A_0.WriteInt16(Entries.Length);
		A_0.WriteInt32(EntryFormat);
		for (int i = 0; i < Entries.Length; i++)
		{
			Entries[i].WriteTo(A_0, EntryFormat);
		}
	}
	internal void ComputeEntryFormat()
	{
		// Example: a padded length of 10 becomes 12, and rounding up never drops below the minimum
		// that Read checks.
		EntryFormat = sprᾘ.RoundUpToMultiple(PaddedRecord.PaddedLength(Offset), 4);
	}
}
