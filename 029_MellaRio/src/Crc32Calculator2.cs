/// <summary>
/// Keeps a running 32-bit checksum that starts at zero and has no reset. For each byte, Update XORs
/// it with the top byte of the checksum to choose a table entry, shifts the checksum left 8 bits,
/// and XORs that entry in. Table entries keep only their low 16 bits.
/// </summary>
internal class Crc32Calculator2
{
   private uint[] table;
   private uint crc;

   internal uint Checksum()
   {
      return this.crc;
   }

   internal Crc32Calculator2()
   {
      this.table = new uint[256];
      this.BuildTable();
   }

   internal void BuildTable()
   {
      for (int i = 0; i < 256; i++)
      {
         uint x = (uint)i;
         x <<= 24;
         for (int j = 0; j < 8; j++)
         {
            if ((x & 2147483648u) != 0u)
            {
               x <<= 1;
               x ^= 175u;
            }
            else
            {
               x <<= 1;
            }
         }
         this.table[i] = (x & 65535u);
      }
   }

   internal void Update(byte[] data)
   {
      for (int i = 0; i < data.Length; i++)
      {
         byte index = data[i];
         uint y = this.crc;
         y >>= 24;
         y ^= index;
         this.crc <<= 8;
         this.crc ^= this.table[y];
      }
   }
}
