/*
 * Reads and writes a 4-byte record: four boolean flags and a 12-bit value packed into one 16-bit
 * word, then two bytes that are skipped on read and written as zeros.
 */
using System.IO;


    internal class FlagRecord : ActionBase
    {
		public bool IsActive
		{
			get
			{
				return acwd;
			}
			set
			{
				acwd = value;
			}
		}

		protected override void ReadFields(BinaryReader reader)
		{
			ushort flags = reader.ReadUInt16();

			acwd = ((flags & 1) == 1);
			acwe = ((flags & 2) == 2);
			acwf = ((flags & 4) == 4);
			acwg = ((flags & 8) == 8);
			// Bits 4 to 15 become acwh (0 to 4095); on write, any higher bits are dropped.
			acwh = (ushort)(flags >> 4);
			// Skipping these two bytes keeps the reader aligned.
			reader.ReadBytes(2);
		}

		protected override void WriteFields(BinaryWriter writer)
		{
			ushort flags = (ushort)((acwh << 4) | (acwd ? 1 : 0) | (acwe ? 2 : 0) | (acwf ? 4 : 0) | (acwg ? 8 : 0));
			writer.Write(flags);
			writer.Write((ushort)0);
		}
    }
