/// <summary>
/// Splits the low sixteen bits of an int into four nibbles, maps each through a 16-entry lookup
/// table, and packs the results in reverse nibble order into a short.
/// </summary>
internal class BitReversal
    {
        private static readonly byte[] NibbleReverseTable = 
        {0,8,4,12,2,10,6,14,1,9,5,13,3,11,7,15
        };

        public static readonly int[] ReversePermutation = 
        {16,17,18,
            0,8,7,9,6,10,5,11,4,12,3,13,2,14,1,15
        };

        public static short ReverseNibbles(int val) {
            return (short)(NibbleReverseTable[val & 15] << 12 | NibbleReverseTable[val >> 4 & 15] << 8 | NibbleReverseTable[val >> 8 & 15] << 4 | NibbleReverseTable[val >> 12]);
        }
    }
