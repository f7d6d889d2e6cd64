/*
 * Static helpers that set or clear bit masks and count set bits. Others read and write unsigned
 * and small integers through BinaryReader and BinaryWriter, or convert values to little-endian
 * byte arrays.
 */
using System.IO; 


    class ByteUtils 
    { 
        
        internal enum ByteOrder 
        { 
            
            LittleEndian = 1, 
            
            BigEndian 
        } 

        
        private ByteUtils() 
        { 
        } 

        
        /// <summary>
        /// Sets the mask bits when set is true and clears them otherwise: value 0b0101 with mask
        /// 0b0011 gives 0b0111 or 0b0100.
        /// </summary>
        public static int ApplyMask(int value, int mask, bool set) 
        { 
            if (set) 
            { 
                return value | mask; 
            } 
            return value & ~mask; 
        } 

        
        /// <summary>
        /// Counts set bits by adding neighbouring bit fields in parallel, widening the partial sums
        /// from 1-bit to 32-bit fields; for 0b1011 the result is 3.
        /// </summary>
        public static int CountBits(long value) 
        { 
            value = ((value & 6148914691236517205L) + ((value >> 1) & 6148914691236517205L)); 
            value = ((value & 3689348814741910323L) + ((value >> 2) & 3689348814741910323L)); 
            value = ((value & 1085102592571150095L) + ((value >> 4) & 1085102592571150095L)); 
            value = ((value & 71777214294589695L) + ((value >> 8) & 71777214294589695L)); 
            value = ((value & 281470681808895L) + ((value >> 16) & 281470681808895L)); 
            value = ((value & 4294967295L) + ((value >> 32) & 4294967295L)); 
            return (int)value; 
        } 

        
        public static long ReadUInt32(BinaryReader reader) 
        { 
            // Masking the signed read to its low 32 bits yields the unsigned value, so -1 becomes
            // 4294967295.
            return reader.ReadInt32() & 4294967295L; 
        } 

        
        public static int ReadUInt16(BinaryReader reader) 
        { 
            return reader.ReadInt16() & 65535; 
        } 

        
        public static short ReadByte(BinaryReader reader) 
        { 
            return reader.ReadByte(); 
        } 

        
        public static void WriteUInt32(BinaryWriter writer, long value) 
        { 
            // The cast keeps only the low 32 bits of value.
            writer.Write((int)value); 
        } 

        
        public static void WriteUInt16(BinaryWriter writer, int value) 
        { 
            writer.Write((short)value); 
        } 

        
        public static void WriteByte(BinaryWriter writer, short value) 
        { 
            writer.Write((byte)value); 
        } 

        
        public static byte[] UInt32ToBytes(uint value) 
        { 
            // Lowest byte first (little-endian): 0x01020304 gives {4, 3, 2, 1}.
            return new byte[] 
            { 
                (byte)(value & 255u), 
                (byte)(value >> 8 & 255u), 
                (byte)(value >> 16 & 255u), 
                (byte)(value >> 24 & 255u) 
            }; 
        } 

        
        public static byte[] Int16ToBytes(short value) 
        { 
            return new byte[] 
            { 
                (byte)(value & 255), 
                (byte)(value >> 8 & 255) 
            }; 
        } 

        
        public static byte[] SingleToBytes(float value) 
        { 
            // The cast converts the numeric value and drops any fraction; it does not take the
            // float's bit pattern. So 3.7f is written as {3, 0, 0, 0}.
            uint intValue = (uint)value; 
            return ByteUtils.UInt32ToBytes(intValue); 
        } 
    } 
