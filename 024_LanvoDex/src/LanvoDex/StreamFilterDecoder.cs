/*
 * Decodes LZW-compressed bytes, the variable-width code scheme used in PDF and TIFF, into a
 * destination stream. Decode resets the bit reader and the code table, then loops: ReadCode pulls
 * each code, the code's byte string is written out, and AddEntry or AddToTable grows the table. As
 * the table grows, the code width widens from 9 to 12 bits. All decoding state lives in instance
 * fields that every call to Decode shares and resets. The Compress-named helpers run Decode over
 * text, byte arrays or streams and collect its output in memory.
 */
using System;
using System.IO;
using LanvoDex.Annotations;

namespace LanvoDex
{
    internal class StreamFilterDecoder : StreamFilter
    {
        /// <summary>
        /// Reserved codes: 256 resets the table, 257 ends the data, and new strings start at 258.
        /// </summary>
        private const int EndOfDataCode = 257;
        private const int ClearTableCode = 256;
        private const int FirstFreeCode = 258;
        /// <summary>
        /// When nextCode reaches 511, 1023 or 2047, the code width moves to 10, 11 or 12 bits.
        /// </summary>
        private const int NineBitLimit = 511;
        private const int TenBitLimit = 1023;
        private const int ElevenBitLimit = 2047;

        /// <summary>
        /// Slot i holds the byte string that code i stands for; slots 256 and 257 stay null.
        /// </summary>
        private byte[][] table;
        private byte[] data;
        private Stream       output;
        private int          nextCode;
        private int          codeLength;
        private int          position;
        /// <summary>
        /// Unread bits sit in the low bitCount bits of bitBuffer. Older bits shifted above them are
        /// masked off when a code is extracted.
        /// </summary>
        private int          bitBuffer;
        private int          bitCount;
        private int[]        masks;

        public CompressionType Compression()
        {
            return CompressionType.LZW;
        }

        public StreamFilterDecoder()
        {
            // Indexed by codeLength - 9, so a 9-bit code uses 511 and a 12-bit code uses 4095.
            masks = new int[] {
                511,
                1023,
                2047,
                4095
            };
        }

        public virtual void Decode(byte[] input, Stream destination)
        {
            int code = 0;
            int previousCode = 0;
            byte[] entry = null;
            if (destination == null)
            {
                throw new ArgumentNullException(Pdf3DActivation.b("", 6));
            }
            if (input == null)
            {
                throw new ArgumentNullException(Pdf3DActivation.b("", 6));
            }
            // All state is reset on each call, so one instance can decode several inputs in turn.
            data = input;
            output = destination;
            position = 0;
            bitBuffer = 0;
            bitCount = 0;
            codeLength = 9;
            InitializeTable();
            code = 0;
            previousCode = 0;
            // Running out of input also ends the loop, because ReadCode returns the end code when
            // bytes run out.
            while ((code = ReadCode()) != EndOfDataCode)
            {
                if (code == ClearTableCode)
                {
                    // After a reset, the first code must name a string already in the table. It is
                    // written as is and adds no entry, since there is no previous string to
                    // extend.
                    InitializeTable();
                    code = ReadCode();
                    if (code == EndOfDataCode)
                    {
                        break;
                    }
                    // A code beyond the table or pointing at an empty slot stops decoding and
                    // keeps whatever was already written.
                    if (code >= nextCode || table[code] == null)
                    {
                        break;
                    }
                    WriteBytes(table[code]);
                    previousCode = code;
                }
                else if (code < nextCode)
                {
                    entry = table[code];
                    WriteBytes(entry);
                    // The new entry is the previous string followed by the first byte of the
                    // current one: previous "A" and current "BC" add "AB" at nextCode.
                    AddEntry(table[previousCode], entry[0]);
                    previousCode = code;
                }
                else
                {
                    // A code above nextCode has no string that can be derived for it, so decoding
                    // stops there.
                    if (code > nextCode || table[previousCode] == null)
                    {
                        break;
                    }
                    // Here the code equals nextCode, meaning the string was used in the same step
                    // it was defined. Its value is the previous string plus that string's own
                    // first byte, so previous "AB" yields "ABA".
                    entry = table[previousCode];
                    entry = Append(entry, entry[0]);
                    WriteBytes(entry);
                    AddToTable(entry);
                    previousCode = code;
                }
            }
            entry = null;
        }

        public virtual string FilterName()
        {
            return null;
        }

        public virtual byte[] Compress(byte[] input)
        {
            return null;
        }

        public virtual byte[] Compress(string input)
        {
            return null;
        }

        public virtual Stream Compress(Stream input)
        {
            return null;
        }

        /// <summary>
        /// Encodes the text as UTF-8, runs those bytes through Decode, and returns what it wrote as
        /// a new array.
        /// </summary>
        public byte[] CompressText(string text)
        {
            byte[] array = System.Text.Encoding.UTF8.GetBytes(text);
            MemoryStream memoryStream = new MemoryStream();
            byte[] result;
            try
            {
                Decode(array, memoryStream);
                result = new byte[memoryStream.Length];
                memoryStream.Position = 0L;
                memoryStream.Read(result, 0, (int)memoryStream.Length);
            }
            finally
            {
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
            }
            array = null;
            return result;
        }

        public byte[] CompressBytes(byte[] input)
        {
            byte[] result;
            MemoryStream memoryStream = new MemoryStream();
            try
            {
                Decode(input, memoryStream);
                byte[] array = new byte[memoryStream.Length];
                memoryStream.Position = 0L;
                // For empty output the copy is skipped, leaving a zero-length array.
                if (memoryStream.Length > 0L)
                {
                    memoryStream.Read(array, 0, (int)memoryStream.Length);
                }
                result = array;
            }
            finally
            {
                if (memoryStream != null)
                {
                    memoryStream.Dispose();
                }
            }
            return result;
        }

        public Stream CompressStream(Stream input)
        {
            MemoryStream memoryStream = new MemoryStream();
            byte[] array = new byte[input.Length];
            // The whole input is read from position 0, whatever its position was, and that
            // position is changed.
            input.Position = 0L;
            input.Read(array, 0, (int)input.Length);
            Decode(array, memoryStream);
            array = null;
            // After Decode's writes, the returned stream's position is at its end, so a reader
            // must rewind it first.
            return memoryStream;
        }

        private void InitializeTable()
        {
            // Each reset builds a fresh table holding only the 256 single-byte strings and returns
            // to 9-bit codes.
            table = new byte[8192][];
            for (int i = 0; i < 256; i++)
            {
                table[i] = new byte[1];
                table[i][0] = (byte)i;
            }
            nextCode = FirstFreeCode;
            codeLength = 9;
        }

        private void WriteBytes(byte[] bytes)
        {
            output.Write(bytes, 0, bytes.Length);
        }

        private void AddEntry(byte[] prefix, byte value)
        {
            int num = prefix.Length;
            byte[] array = new byte[num + 1];
            Array.Copy(prefix, 0, array, 0, num);
            array[num] = value;
            AddToTable(array);
            array = null;
        }

        private void AddToTable(byte[] entry)
        {
            // Once the table is full, new strings are dropped while decoding goes on with the
            // existing entries.
            if (nextCode >= table.Length)
            {
                return;
            }
            table[nextCode++] = entry;
            // Widening is checked after the increment, so storing code 510 makes nextCode 511 and
            // the very next code read is 10 bits wide.
            if (nextCode == NineBitLimit)
            {
                codeLength = 10;
            }
            else if (nextCode == TenBitLimit)
            {
                codeLength = 11;
            }
            else if (nextCode == ElevenBitLimit)
            {
                codeLength = 12;
            }
        }

        private byte[] Append(byte[] prefix, byte value)
        {
            int num = prefix.Length;
            byte[] array = new byte[num + 1];
            Array.Copy(prefix, 0, array, 0, num);
            array[num] = value;
            return array;
        }

        private int ReadCode()
        {
            if (position >= data.Length)
            {
                return EndOfDataCode;
            }
            // Fewer than codeLength bits remain from the previous call, so one byte is always
            // added and a second only when still short. Two bytes always suffice, even for 12
            // bits.
            bitBuffer = (bitBuffer << 8) | data[position++];
            bitCount += 8;
            if (bitCount < codeLength)
            {
                if (position >= data.Length)
                {
                    // If input ends partway through a code, the leftover bits are dropped and the
                    // end code is returned.
                    return EndOfDataCode;
                }
                bitBuffer = (bitBuffer << 8) | data[position++];
                bitCount += 8;
            }
            // Codes are read most significant bit first. With first bytes 0x80 0x0B, bitBuffer is
            // 0x800B with 16 bits; shifting right by 7 and masking with 511 gives 256, the clear
            // code, and leaves 7 bits for the next call.
            int result = (bitBuffer >> (bitCount - codeLength)) & masks[codeLength - 9];
            bitCount -= codeLength;
            return result;
        }
    }
}
