/*
 * Keeps an array of 32-bit integers, with BinaryStreamHelper overrides that fill it from a byte
 * buffer and copy it back out, and uses those integers as start positions for cutting a string
 * into segments. ByteLength reports four bytes per integer. GetSegment reads entry index as the
 * start and the next entry as the end, and the last entry runs to the end of the text.
 * Buffer.BlockCopy moves raw bytes, so the integers keep the machine's native byte order.
 */
namespace WelriTec.Collections
{
    using System;
    using System.IO;

    [CLSCompliant(false)]
    internal class IntegerBlock : BinaryStreamHelper
    {
        private int[] values;

        internal IntegerBlock()
        {
        }

        internal IntegerBlock(byte[] data) : base(data)
        {
        }

        internal IntegerBlock(byte[] data, int offset) : base(data, offset)
        {
        }

        internal IntegerBlock(byte[] data, int offset, int length) : base(data, offset, length)
        {
        }

        internal IntegerBlock(Stream stream, int length) : base(stream, length)
        {
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal int[] Values()
        {
            return this.values;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal void SetValues(int[] newValues)
        {
            this.values = newValues;
        }

        [System.Runtime.CompilerServices.SpecialName]
        internal override int ByteLength()
        {
            return (this.values.Length * 4);
        }

        /// <summary>
        /// Values must already be set before calling this. The entries should be ascending and lie
        /// within the text, or Substring throws ArgumentOutOfRangeException.
        /// </summary>
        internal string GetSegment(string text, int index)
        {
            int num2 = 7;
            if (text == null)
            {
                throw new ArgumentNullException(ColumnCollection.b("", num2));
            }
            if (text.Length == 0)
            {
                throw new ArgumentException(ColumnCollection.b("", num2));
            }
            // num3 is the highest valid index, so an index equal to the array length is rejected.
            int num3 = this.Values().Length - 1;
            if (index < 0 || index > num3)
            {
                throw new ArgumentOutOfRangeException(ColumnCollection.b("", num2), ColumnCollection.b("", num2) + num3.ToString());
            }
            int num = this.Values()[index];
            int num4;
            // Example: values {0,3,7} and a 10-character text. Index 1 gives start 3 and length
            // 7-3=4, and index 2, the last entry, gives start 7 and length 10-7=3.
            if (index + 1 >= this.Values().Length)
            {
                num4 = text.Length - num;
            }
            else
            {
                num4 = this.Values()[index + 1] - num;
            }
            return text.Substring(num, num4);
        }

        internal override void ReadFrom(byte[] data, int offset, int length)
        {
            int num2 = 0x12;
            if (data == null)
            {
                throw new ArgumentNullException(ColumnCollection.b("", num2));
            }
            if (offset < 0 || offset > (data.Length - 1))
            {
                throw new ArgumentOutOfRangeException(ColumnCollection.b("", num2), ColumnCollection.b("", num2));
            }
            if (length < 0 || (offset + length) > data.Length)
            {
                throw new ArgumentOutOfRangeException(ColumnCollection.b("", num2));
            }
            // Integer division drops any trailing partial value. For example, length 10 yields 2
            // integers, and the last 2 bytes are not copied.
            int num = (length / 4);
            this.values = new int[num];
            Buffer.BlockCopy(data, 0, this.values, 0, (num * 4));
        }

        internal override int WriteTo(byte[] data, int offset)
        {
            int num = 11;
            if (data == null)
            {
                throw new ArgumentNullException(ColumnCollection.b("", num));
            }
            if (offset < 0 || offset > (data.Length - 1))
            {
                throw new ArgumentOutOfRangeException(ColumnCollection.b("", num), ColumnCollection.b("", num));
            }
            // Copies exactly ByteLength bytes, which is four per stored integer.
            Buffer.BlockCopy(this.values, 0, data, 0, this.ByteLength());
            return data.Length;
        }
    }
}
