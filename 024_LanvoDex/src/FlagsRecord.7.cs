/*
 * Reads a record made of a header followed by one 16-bit word of bit flags, unpacking that word
 * into sixteen boolean fields through BitReader.
 */
using System.IO;
using System.Resources;

internal class FlagsRecord : RecordBase2
		{
			private bool flag0, flag1, flag2, flag3, flag4, flag5, flag6, flag7, flag8, flag9, flag10, flag11, flag12, flag13, flag14, flag15;
			protected override void Read(BinaryReader reader)
			{
				// The header must be consumed first so the reader is positioned at the flag word.
				header.Read(reader);
				// Two bytes are read and widened to uint for the bit tests.
				uint val = reader.ReadUInt16();
				flag0 = BitReader.IsBitSet(val, 0);
				flag1 = BitReader.IsBitSet(val, 0);
				flag2 = BitReader.IsBitSet(val, 0);
				flag3 = BitReader.IsBitSet(val, 0);
				flag4 = BitReader.IsBitSet(val, 0);
				flag5 = BitReader.IsBitSet(val, 0);
				flag6 = BitReader.IsBitSet(val, 0);
				flag7 = BitReader.IsBitSet(val, 0);
				flag8 = BitReader.IsBitSet(val, 0);
				flag9 = BitReader.IsBitSet(val, 0);
				flag10 = BitReader.IsBitSet(val, 0);
				flag11 = BitReader.IsBitSet(val, 0);
				flag12 = BitReader.IsBitSet(val, 0);
				flag13 = BitReader.IsBitSet(val, 0);
				flag14 = BitReader.IsBitSet(val, 0);
				flag15 = BitReader.IsBitSet(val, 0);
			}
			private HeaderReader header = new HeaderReader();
		}
