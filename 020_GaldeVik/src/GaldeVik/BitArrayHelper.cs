using System.Collections;
using GaldeVik.WebUI;

namespace GaldeVik
{
    public static class BitArrayHelper
    {
        /// <summary>
        /// Removes the first element of an array and shifts the rest down.
        /// </summary>
        /// <param name="bits">The array to pop from.</param>
        /// <returns>The first element of the array.</returns>
        public static BitArray PopFront(ref BitArray[] bits)
        {
            BitArray first = bits[0];
            BitArray[] newBits = new BitArray[bits.Length - 1];
            for (int i = 1; i < bits.Length; i++)
            {
                newBits[i - 1] = bits[i];
            }
            bits = newBits;
            return first;
        }

        /// <summary>
        /// Removes the last element of an array.
        /// </summary>
        /// <param name="bits">The array to pop from.</param>
        /// <returns>The last element of bits.</returns>
        public static BitArray PopBack(ref BitArray[] bits)
        {
            BitArray last = bits[bits.Length - 1];
            BitArray[] newBits = new BitArray[bits.Length - 1];
            for (int i = 0; i < bits.Length - 1; i++)
            {
                newBits[i] = bits[i];
            }
            bits = newBits;
            return last;
        }

        public static BitArray ToBitArray(string data)
        {
            BitArray bits = new BitArray(data.Length);
            for (int i = 0; i < data.Length; i++)
            {
                char c = data[i];
                switch (c)
                {
                    case '0':
                        bits[i] = false;
                        break;
                    case '1':
                        bits[i] = true;
                        break;
                    default:
                        throw new System.ArgumentException(BarCodeHtmlHelper.DecodeString("", 0xa));
                }
            }
            return bits;
        }

        public static BitArray[] ToBitMatrix(params string[] data)
        {
            BitArray[] bits = new BitArray[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                bits[i] = ToBitArray(data[i]);
            }
            return bits;
        }
    }
}
