/*
 * Builds a 66-byte record 0x217 from an entry: a two-byte checksum at the start, then one byte per
 * flag set to 1 when that flag holds; all other bytes stay zero.
 */
using System;

internal class PrintOptionsRecord : BiffRecord
{
	internal PrintOptionsRecord(EntryRecord entry)
	{
		this.recordId = 0x217;
		this.data = new byte[0x42];
		Array.Copy(BitConverter.GetBytes(entry.GetChecksum()), 0, this.data, 0, 2);
		// This flag is inverted: byte 2 marks an entry that is not visible.
		if (!entry.GetIsVisible())
		{
			this.data[2] = 1;
		}
		if (entry.GetIsPinned())
		{
			this.data[10] = 1;
		}
		if (entry.GetIsSealed())
		{
			this.data[14] = 1;
		}
		if (entry.GetIsLocked())
		{
			this.data[0x12] = 1;
		}
		if (entry.GetIsArchived())
		{
			this.data[0x1a] = 1;
		}
		if (entry.GetIsSystem())
		{
			this.data[30] = 1;
		}
		if (entry.GetIsDeleted())
		{
			this.data[50] = 1;
		}
		if (entry.GetIsSigned())
		{
			this.data[0x36] = 1;
		}
		if (entry.GetIsCompressed())
		{
			this.data[0x26] = 1;
		}
		if (entry.GetIsEncrypted())
		{
			this.data[0x2a] = 1;
		}
		if (entry.GetIsEnabled())
		{
			this.data[6] = 1;
		}
		if (entry.GetHasExtra())
		{
			this.data[0x3a] = 1;
		}
		if (entry.GetIsFavorite())
		{
			this.data[0x2e] = 1;
		}
		if (entry.GetIsHidden())
		{
			this.data[0x16] = 1;
		}
		if (entry.GetIsMarked())
		{
			this.data[0x3e] = 1;
		}
		if (entry.GetIsTemporary())
		{
			this.data[0x22] = 1;
		}
	}
}
