/*
 * Holds one fixed 8-byte mail merge data record and converts it to and from binary; Write emits
 * the fields in the same order and widths that the reading constructor consumes, so a read
 * followed by a write keeps the layout.
 */
using System.IO;
using WelriTec.Documents;

namespace WelriTec.Fields
{
	internal class MailMergeDataRecord
	{
		internal MailMergeDataType DataType;

		internal bool Flag1;

		internal bool Flag2;

		internal bool Flag4;

		internal bool Flag8;

		internal MailMergeLegacySeparator PrimarySeparator;

		internal MailMergeLegacySeparator SecondarySeparator;

		internal int Value;

		internal MailMergeDataRecord()
		{
		}

		internal MailMergeDataRecord(BinaryReader reader)
		{
			DataType = (MailMergeDataType)reader.ReadByte();
			// Only the low four bits of this byte are kept; any higher bits are dropped, and Write
			// emits them as zero.
			int flags = reader.ReadByte();
			Flag1 = (flags & 1) != 0;
			Flag2 = (flags & 2) != 0;
			Flag4 = (flags & 4) != 0;
			Flag8 = (flags & 8) != 0;
			PrimarySeparator = (MailMergeLegacySeparator)reader.ReadInt16();
			SecondarySeparator = (MailMergeLegacySeparator)reader.ReadInt16();
			Value = reader.ReadInt16();
		}

		internal void Write(BinaryWriter writer)
		{
			writer.Write((byte)DataType);
			int flags = 0;
			flags |= Flag1 ? 1 : 0;
			flags |= Flag2 ? 2 : 0;
			flags |= Flag4 ? 4 : 0;
			flags |= Flag8 ? 8 : 0;
			writer.Write((byte)flags);
			writer.Write((short)PrimarySeparator);
			writer.Write((short)SecondarySeparator);
			// Value is written as a 16-bit short, so only its low 16 bits survive.
			writer.Write((short)Value);
		}
	}
}
