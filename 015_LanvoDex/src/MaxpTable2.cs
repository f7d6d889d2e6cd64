/*
 * Reads and writes a font maximum-profile table in big-endian order. The constructor reads a
 * 32-bit version and a 16-bit glyph count. Version 20480 (0x5000) stops there, version 65536
 * (0x10000) goes on to read thirteen more 16-bit fields in a fixed order, and any other version
 * throws NotSupportedException. Write emits the same fields in the same order, so a change to one
 * sequence must be made to both.
 */
using System;
using LanvoDex.Actions;

internal class MaxpTable2 : ContentSerializer
{
	internal ushort MaxComponentDepth;

	internal ushort MaxComponentElements;

	internal ushort MaxCompositeContours;

	internal ushort MaxCompositePoints;

	internal ushort MaxContours;

	internal ushort MaxFunctionDefs;

	internal ushort MaxInstructionDefs;

	internal ushort MaxPoints;

	internal ushort MaxSizeOfInstructions;

	internal ushort MaxStackElements;

	internal ushort MaxStorage;

	internal ushort MaxTwilightPoints;

	internal ushort MaxZones;

	internal ushort NumGlyphs;

	internal uint Version;

	internal MaxpTable2(BigEndianReader3 reader)
	{
		Version = reader.ReadBigEndianUInt32();
		NumGlyphs = reader.ReadBigEndianUInt16();
		// Version is tested before the 20480 and 65536 branches, so an unsupported table fails
		// after only six bytes have been consumed.
		if (Version != 20480)
		{
			if (Version != 65536)
			{
				throw new NotSupportedException(PdfNamedAction.b("Ժ֊Բ֓Զ։–Ւ֙Ֆ֍Ւ֐\u057c\u0559֛֙Գ\u0558֛֖֝֙Ւ֍\u0557\u0559֕և\u0559֔Ձ", 6));
			}
			MaxPoints = reader.ReadBigEndianUInt16();
			MaxContours = reader.ReadBigEndianUInt16();
			MaxCompositePoints = reader.ReadBigEndianUInt16();
			MaxCompositeContours = reader.ReadBigEndianUInt16();
			MaxZones = reader.ReadBigEndianUInt16();
			MaxTwilightPoints = reader.ReadBigEndianUInt16();
			MaxStorage = reader.ReadBigEndianUInt16();
			MaxFunctionDefs = reader.ReadBigEndianUInt16();
			MaxInstructionDefs = reader.ReadBigEndianUInt16();
			MaxStackElements = reader.ReadBigEndianUInt16();
			MaxSizeOfInstructions = reader.ReadBigEndianUInt16();
			MaxComponentElements = reader.ReadBigEndianUInt16();
			MaxComponentDepth = reader.ReadBigEndianUInt16();
		}
	}

	internal override void Write(BigEndianWriter2 writer)
	{
		writer.WriteBigEndianUInt32(Version);
		writer.WriteBigEndianInt16(NumGlyphs);
		// All thirteen fields are written for any version other than 20480. A table built by the
		// constructor writes back 6 bytes for version 20480 and 32 bytes for version 65536 (4 + 2
		// + 13 × 2).
		if (Version != 20480)
		{
			writer.WriteBigEndianInt16(MaxPoints);
			writer.WriteBigEndianInt16(MaxContours);
			writer.WriteBigEndianInt16(MaxCompositePoints);
			writer.WriteBigEndianInt16(MaxCompositeContours);
			writer.WriteBigEndianInt16(MaxZones);
			writer.WriteBigEndianInt16(MaxTwilightPoints);
			writer.WriteBigEndianInt16(MaxStorage);
			writer.WriteBigEndianInt16(MaxFunctionDefs);
			writer.WriteBigEndianInt16(MaxInstructionDefs);
			writer.WriteBigEndianInt16(MaxStackElements);
			writer.WriteBigEndianInt16(MaxSizeOfInstructions);
			writer.WriteBigEndianInt16(MaxComponentElements);
			writer.WriteBigEndianInt16(MaxComponentDepth);
		}
	}
}
