/*
 * Parses a fixed header field by field from the reader, so the order of reads must match the
 * stream layout exactly. The marker must equal 65536 and the tag must equal 1594834165; otherwise
 * NotSupportedException is thrown before the later fields are read.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookHeader
{
	internal uint Marker;

	internal uint Offset;

	internal uint Size;

	internal uint Tag;

	internal ushort Version;

	internal ushort Revision;

	internal short MinX;

	internal short MinY;

	internal short MaxX;

	internal short MaxY;

	internal ushort Advance;

	internal ushort LineHeight;

	internal short Ascent;

	internal short Descent;

	internal short LineGap;

	internal WorkbookHeader(EndianReader A_0)
	{
		Marker = A_0.ReadUInt();
		if (Marker != 65536)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("#b٨\u0623٩", 5));
		}
		Offset = A_0.ReadUInt();
		Size = A_0.ReadUInt();
		Tag = A_0.ReadUInt();
		if (Tag != 1594834165u)
		{
			throw new NotSupportedException(RecordTableEnumerator.b("#b٨\u0623٩", 5));
		}
		Version = A_0.ReadUShort();
		Revision = A_0.ReadUShort();
		// Four int values between Revision and MinX are read only to advance past them and are not
		// kept.
		A_0.ReadInt();
		A_0.ReadInt();
		A_0.ReadInt();
		A_0.ReadInt();
		MinX = A_0.ReadShort();
		MinY = A_0.ReadShort();
		MaxX = A_0.ReadShort();
		MaxY = A_0.ReadShort();
		Advance = A_0.ReadUShort();
		LineHeight = A_0.ReadUShort();
		Ascent = A_0.ReadShort();
		Descent = A_0.ReadShort();
		LineGap = A_0.ReadShort();
	}
}
