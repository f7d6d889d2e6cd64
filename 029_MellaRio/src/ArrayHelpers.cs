/// <summary>
/// Provides two static helpers over byte data. CopyBytesToWords writes count bytes into a uint
/// array in little-endian order, starting at a byte offset. Each byte's 8-bit lane is cleared, then
/// set. For example, byteOffset 6 targets bits 16–23 of words[1]. ArraysEqual compares only the
/// first count bytes of both arrays.
/// </summary>
internal class ArrayHelpers
    {

        private ArrayHelpers() { }

        public static void CopyBytesToWords(uint[] words, uint byteOffset, byte[] source, uint sourceOffset, uint count)
            {
            uint index = byteOffset / 4;
            int shift = (int)byteOffset % 4;
            uint i = 0;

            while (true)
                {
                if (i >= count)
                    return;

                words[index] &= ~(((uint)0xff) << (shift << 3));
                words[index] |= ((uint)source[sourceOffset + i]) << (shift << 3);

                i++;
                shift++;
                if (shift == 4) { shift = 0; index++; }
                }
            }

        public static bool ArraysEqual(byte[] first, byte[] second, uint count)
            {
            uint i = 0;

            while (true)
                {
                if (i >= count)
                    return true;

                if (first[i] != second[i])
                    return false;

                i++;
                }
            }
    }
