partial class BitFlags 
{
      /// <summary>
      /// Sixteen flag bits, numbered from the most significant end: bit 0 is 0x8000 and bit 15 is
      /// 0x0001.
      /// </summary>
      private ushort bits;
      // Properties
      public bool Flag3 
      { 
         get { return (this.IsBitSet(3)); }
      }
      public bool Flag4 
      { 
         get { return (this.IsBitSet(4)); }
      }
      public bool Flag1 
      { 
         get { return (this.IsBitSet(1)); }
      }
      public int Value 
      {  
         get { return this.bits; }
      }

      // Constructors
      public BitFlags() 
      {
      }

      internal BitFlags(ushort bits) 
      {
            this.bits = bits;
      }

      // Methods
      public int GetLowByte() 
      {
            // With that numbering, positions 8 through 15 are the low eight bits.
            return this.GetBitRange(8, 15);
      }
      public bool IsBitSet(int bit) 
      { 
         // The mask for bit n is 1 << (15 - n). For example, Flag3 tests 0x1000.
         return BitUtilities.AnyBitSet(bits, (ushort)(1 << (15 - bit))); 
      }

      public int GetBitRange(int first, int last) 
      {
         // The left shift and mask drop the bits before first, and the right shift keeps
         // last-first+1 bits. For example, bits=0x12AB and range 8..15 gives (0x12AB00 & 0xFFFF)
         // >> 8 = 0xAB.
         return ((bits << first) & 0xffff) >> (15 - (last - first));
      }

      public void Read(MetafileReader reader) 
      { 
         // Replaces all sixteen bits with the next unsigned 16-bit value from the reader.
         bits = reader.ReadUInt16();
      }
}
