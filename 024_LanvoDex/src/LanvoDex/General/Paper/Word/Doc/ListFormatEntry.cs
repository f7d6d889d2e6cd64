/*
 * Reads and writes one fixed-layout 28-byte record. It holds a 4-byte code, a kind byte, a packed
 * descriptor byte, nine opaque bytes, a category byte, a 4-byte data value, a skipped 4-byte field
 * and four trailing bytes. Read and Write walk the fields in the same order, so any change to one
 * must be mirrored in the other.
 */
using System.IO;

namespace LanvoDex.General.Paper.Word.Doc
{
	internal class ListFormatEntry : RecordBase
	{

		#region Attributes

		int code;
		byte kind;
		byte mode;
		bool flag4;								// 4
		bool flag8;								// 8
		bool flag16;							// 16
		bool flag32;							// 32
		bool flag64;							// 64
		byte[] extraBytes = new byte[9];
		byte category;
		int data;
		byte tag;
		byte priority;
		byte extra1;
		byte extra2;

		#endregion



		#region Properties

		public int GetCode()
		{
			return code;
		}

		public void SetCode(int value)
		{
			code = value;
		}

		public byte GetKind()
		{
			return kind;
		}

		public void SetKind(byte value)
		{
			kind = value;
		}

		public byte GetMode()
		{
			return mode;
		}

		public void SetMode(byte value)
		{
			mode = value;
		}

		public byte GetCategory()
		{
			return category;
		}

		public void SetCategory(byte value)
		{
			category = value;
		}

		public byte GetTag()
		{
			return tag;
		}

		public void SetTag(byte value)
		{
			tag = value;
		}

		public byte GetPriority()
		{
			return priority;
		}

		public void SetPriority(byte value)
		{
			priority = value;
		}

		#endregion



		protected override void Read(BinaryReader reader)
		{
			int descriptor1;

			code = reader.ReadInt32();
			kind = reader.ReadByte();
			descriptor1 = reader.ReadByte();
			// Mode takes the low two bits (0–3) and the flags take bits 4–64. For example,
			// descriptor 77 (64+8+4+1) gives mode 1 with flag4, flag8 and flag64 set, while bit
			// 128 is dropped.
			mode = (byte)(descriptor1 & 3);
			flag4 = (descriptor1 & 4) == 4;											// Bit 3.
			flag8 = (descriptor1 & 8) == 8;											// Bit 4.
			flag16 = (descriptor1 & 16) == 16;										// Bit 5.
			flag32 = (descriptor1 & 32) == 32;										// Bit 6.
			flag64 = (descriptor1 & 64) == 64;
			// Each Read replaces the array with a fresh nine-byte buffer.
			extraBytes = new byte[9];

			for (int i = 0; i < extraBytes.Length; i++)
				extraBytes[i] = reader.ReadByte();

			category = reader.ReadByte();
			data = reader.ReadInt32();
			// This int is discarded, and Write emits zero in its place.
			reader.ReadInt32();													// ? Not defined.
			tag = reader.ReadByte();
			priority = reader.ReadByte();
			extra1 = reader.ReadByte();
			extra2 = reader.ReadByte();
		}

		protected override void Write(BinaryWriter writer)
		{
			byte[] outerBytes;

			writer.Write(code);
			writer.Write(kind);
			// Mode is ORed in without masking, so it only keeps the flag bits intact while it
			// stays within 0–3.
			writer.Write((byte)(mode | (flag4 ? 4 : 0) | (flag8 ? 8 : 0) | (flag16 ? 16 : 0) | (flag32 ? 32 : 0) |
				 (flag64 ? 64 : 0)));

			outerBytes = extraBytes;

			for (int i = 0; i < outerBytes.Length; i++)
			{
				byte value = outerBytes[i];
				writer.Write(value);
			}

			writer.Write(category);
			writer.Write(data);
			writer.Write((int)0);
			writer.Write(tag);
			writer.Write(priority);
			writer.Write(extra1);
			writer.Write(extra2);
		}
	}
}
