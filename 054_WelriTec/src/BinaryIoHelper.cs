/*
 * Reads and writes binary data: static helpers move 16- and 32-bit integers and length-prefixed
 * UTF-16 strings between streams, byte arrays and values, in the byte order BitConverter uses, and
 * test or change single bits and masked bit fields. Loading an instance goes through the
 * constructors or LoadFromBytes, LoadFromBytesAt and LoadFromStream into WriteRange, which checks
 * the range and hands the buffer to the ByteBlock from CreateBlock for Parse. Saving goes through
 * WriteTo, which sizes a buffer with ComputeSize, fills it with CopyToBuffer and writes it out.
 * Derived types must override CreateBlock, because the base version throws on every path that
 * needs a block. FindPaletteIndex maps a Color to its position in a fixed ARGB table.
 */
using System;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using System.Drawing;

[CLSCompliant(false)]
[StructLayout(LayoutKind.Sequential)]
internal abstract partial class BinaryIoHelper
{
    private const int high = 32, mid = 16, low = 8;

    /// <summary>
    /// Filled once by the static constructor; each entry is a signed ARGB value as taken by
    /// Color.FromArgb.
    /// </summary>
    internal static readonly int[] PaletteArgb;

	internal BinaryIoHelper ()
	{
	}

    /// <summary>
    /// Calls a virtual load method, so a derived CreateBlock override runs before the derived
    /// constructor body and must not depend on state set there.
    /// </summary>
    internal BinaryIoHelper (byte[] data)
	{
        LoadFromBytes (data);
	}

    internal BinaryIoHelper (byte[] data, int offset)
	{
        LoadFromBytesAt (data, offset);
	}

    internal BinaryIoHelper(byte[] data, int offset, int count)
    {
        WriteRange(data, offset, count);
    }

    internal BinaryIoHelper(Stream stream, int count)
    {
        LoadFromStream(stream, count);
    }

    /// <summary>
    /// Builds a fresh block on each call and asks it for its size; a null block gives 0 instead of
    /// an exception.
    /// </summary>
    internal virtual int ComputeSize()
    {
        ByteBlock block = CreateBlock();
        if (block != null)
        {
            return block.GetSize();
        }
        
        return 0;
	}

    protected virtual ByteBlock CreateBlock()
	{
		throw new Exception(string.Empty);
	}

    /// <summary>
    /// Linear search using Color equality; the lowest matching index wins, and when nothing matches
    /// the result is 0, the same as a match on the first entry.
    /// </summary>
    internal static int FindPaletteIndex(Color clrIn)
    {            
        int paletteIndex = 0;
		for (int i = 0; i < PaletteArgb.Length; i++)
        {
            if (Color.FromArgb(PaletteArgb[i]) == clrIn)
			{
                paletteIndex = i;
                break;
            }
        }
        return paletteIndex;
    }

    internal static bool TestByteBit(byte value, int index)
    {
        if (index < 0 || index >= 8)
            throw new ArgumentOutOfRangeException("index", index, "index");
        return TestIntBit(value, index);
    }

    /// <summary>
    /// Bit 15 is the sign bit of a short, so a negative value means it is set; for example
    /// (short)-32768 returns true at index 15.
    /// </summary>
    internal static bool TestShortBit(short flags, int index)
    {
        if (index < 0 || index >= 16)
            throw new ArgumentOutOfRangeException("index", index, "index");
        if (index == 15)
            return flags < 0;
        return TestIntBit(flags, index);
    }

    /// <summary>
    /// Bit 31 is read from the sign; other bits use a mask, e.g. flags 5 (binary 101) at index 2
    /// gives 5 &amp; 4 = 4, so true.
    /// </summary>
    internal static bool TestIntBit(int flags, int index)
    {
        if (index < 0 || index >= 32)
            throw new ArgumentOutOfRangeException("index", index, "index");
        if (index == 31)
            return flags < 0;
        return ((flags) & (1 << index)) != 0;
	}

	/// <summary>
	/// Masks first, then shifts right arithmetically; e.g. value 0x1234, mask 0x0F00, startBit 8
	/// gives 0x0200 &gt;&gt; 8 = 2.
	/// </summary>
	internal static int ExtractIntBits(int value, int mask, int startBit)
	{
		return ((value) & (mask)) >> (startBit);
    }

    /// <summary>
    /// A uint ANDed with an int widens both to long, so the mask is sign-extended before the shift
    /// and the cast back to uint.
    /// </summary>
    internal static uint ExtractUIntBits(uint value, int mask, int startBit)
    {
        return (uint)(((value) & (mask)) >> (startBit));
    }

    /// <summary>
    /// Bits 0 to 30 are set with OR or cleared with AND of the inverted mask; e.g. value 8, index
    /// 1, bit true gives 10.
    /// </summary>
    internal static int SetIntBit(int value, int index, bool bit)
    {
        if (index < 0 || index >= 32)
            throw new ArgumentOutOfRangeException("index", index, "index");
        if (index == 31)
        {
            value = Math.Abs(value);
            if (!bit)
                value = -value;
        }
		else if (bit)
			value |= 1 << index;
        else
            value &= ~(1 << index);
		return value;
	}

	/// <summary>
	/// The mask bits are cleared first, so the addition acts like OR; value must already be in
	/// position, e.g. variable 0xFF, mask 0x0F, value 0x35 gives 0xF0 + 0x05 = 0xF5.
	/// </summary>
	internal static int ReplaceIntBits(int variable, int mask, int value)
	{
		variable &= ~(mask);
		variable += (value & (mask));
		return variable;
	}

	/// <summary>
	/// Like ReplaceIntBits, but shifts value left by end first; e.g. variable 0, mask 0xF0, end 4,
	/// value 3 gives 0x30.
	/// </summary>
	internal static int InsertIntBits(int variable, int mask, int end, int value)
	{
		variable &= ~(mask);
		variable += ((value << end) & (mask));
		return variable;
	}

    internal static uint ReplaceUIntBits(uint variable, int mask, int value)
    {
		variable &= (uint)~(mask);
		variable += (uint)(value & (mask));
        return variable;
    }

    /// <summary>
    /// 1 &lt;&lt; index is an int widened to long for the AND; at index 31 it sign-extends, but the
    /// zero-extended uint has no high bits, so only bit 31 can remain.
    /// </summary>
    internal static bool TestUIntBit(uint value, int index)
    {
        if (index < 0 || index > 32)
            throw new ArgumentOutOfRangeException("index", "index");
        return (value & (1 << index)) != 0L;
    }

    /// <summary>
    /// Uses 1u, so bit 31 needs no sign handling here.
    /// </summary>
    internal static uint SetUIntBit(uint value, int index, bool bit)
    {
        if (index < 0 || index >= 32)
            throw new ArgumentOutOfRangeException("index", "index");
        if (bit)
        {
            value |= 1u << index;
        }
        else
        {
            value &= ~(1u << index);
        }
        return value;
    }

    /// <summary>
    /// Each fixed-width reader makes a single Read call; any shorter read, including end of stream,
    /// throws EndOfDataException.
    /// </summary>
    internal static ushort ReadUInt16(Stream stream)
    {
        byte[] data = new byte[2];
        int read = stream.Read(data, 0, 2);
        if (read != 2)			
            throw new EndOfDataException();
        return BitConverter.ToUInt16(data, 0);
    }

    internal static uint ReadUInt32(Stream stream)
    {
        byte[] data = new byte[4];
        int read = stream.Read(data, 0, 4);
        if (read != 4)
            throw new EndOfDataException();
        return BitConverter.ToUInt32(data, 0);
    }

    internal static short ReadInt16(Stream stream)
    {
        byte[] data = new byte[2];
        int read = stream.Read(data, 0, 2);
        if (read != 2)
            throw new EndOfDataException();
        return BitConverter.ToInt16(data, 0);
    }

    internal static int ReadInt32(Stream stream)
    {
        byte[] data = new byte[4];
        int read = stream.Read(data, 0, 4);
        if (read != 4)
            throw new EndOfDataException();
        return BitConverter.ToInt32(data, 0);
    }

    /// <summary>
    /// index may be at most Length - 2 so that two bytes exist; for a 4-byte buffer the valid range
    /// is 0 to 2.
    /// </summary>
    internal static ushort ReadUInt16At(byte[] buffer, int index)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (index < 0 || index > buffer.Length - 2)
            throw new ArgumentOutOfRangeException("index", "index");
        return BitConverter.ToUInt16(buffer, index);
    }

    /// <summary>
    /// Moves index past the two bytes read, so successive calls walk through the buffer.
    /// </summary>
    internal static ushort ReadUInt16AndAdvance(byte[] buffer, ref int index)
    {
        ushort value = ReadUInt16At(buffer, index);
        index += 2;
        return value;
    }

    /// <summary>
    /// Format is a 16-bit character count followed by count * 2 bytes, e.g. count 3 means 6 bytes.
    /// Position and Length must be supported. If too few bytes remain, the result is empty while
    /// the prefix stays consumed.
    /// </summary>
    internal static string ReadUnicodeString(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        ushort count = ReadUInt16(stream);
        int length = count * 2;
        if (length + stream.Position > stream.Length)
            return String.Empty;
        byte[] data = new byte[length];
        int read = stream.Read(data, 0, length);
        if (read != length)
            throw new Exception();
        return Encoding.Unicode.GetString(data);
    }

    /// <summary>
    /// The prefix counts UTF-16 code units, so a surrogate pair counts as two; this matches the
    /// layout ReadUnicodeString expects.
    /// </summary>
    internal static void WriteUnicodeString(Stream stream, string value)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        WriteUInt16(stream, (ushort)(Encoding.Unicode.GetByteCount(value) / 2));
        byte[] data = Encoding.Unicode.GetBytes(value);
        stream.Write(data, 0, data.Length);
    }
    
    /// <summary>
    /// Reads the 16-bit prefix at index and decodes the bytes after it; index is not passed back,
    /// so the caller advances past prefix and text.
    /// </summary>
    internal static string ReadUnicodeStringAt(byte[] buffer, int index)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (index < 0 || index > buffer.Length - 2)
            throw new ArgumentOutOfRangeException("index", "index");

        ushort count = ReadUInt16At(buffer, index);
        index += 2;
        return Encoding.Unicode.GetString(buffer, index, count);
    }

    /// <summary>
    /// No prefix is read here: value is passed straight to GetString as the byte count starting at
    /// index.
    /// </summary>
    internal static string ReadUnicodeStringWithLength(byte[] buffer, int index, ushort value)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (index < 0 || index > buffer.Length - 2)
            throw new ArgumentOutOfRangeException("index", "index");
        return Encoding.Unicode.GetString(buffer, index, value);
    }

    /// <summary>
    /// Layout matches EncodeUnicodeString: a count in the byte at index, one more header byte, the
    /// text, then a zero pair. The scan only checks that two consecutive zero bytes exist from end
    /// onward and throws if it reaches the last byte first; end is set by arithmetic. For index 0
    /// and count 3, the text is bytes 2 to 7 and end becomes 10.
    /// </summary>
    internal static string ReadUnicodeStringAndEnd(byte[] buffer, int index, out int end)
    {
        byte value = buffer[index];
        index += 2;
        string result = string.Empty;
        end = index + value * 2;
        if (value != 0)
            result = Encoding.Unicode.GetString(buffer, index, value * 2);
        int position = end;
        while (true)
        {
            if (position >= buffer.Length - 1)
                throw new Exception();
            if (buffer[position] == 0)
            {
                if (buffer[position + 1] == 0)
                    break;
            }
            position++;
        }
        end += 2;
        return result;
    }

    /// <summary>
    /// The count goes in byte 0, the text from byte 2, and the last two bytes stay zero from array
    /// creation as the terminator; "ab" gives 8 bytes.
    /// </summary>
    internal static byte[] EncodeUnicodeString(string text)
    {
        byte[] data = new byte[text.Length * 2 + 4];
        data[0] = (byte)text.Length;            
        Encoding.Unicode.GetBytes(text.ToCharArray(), 0, text.Length, data, 2);
        return data;
    }

    /// <summary>
    /// Stores the position after the written bytes back into index, so writes can be chained.
    /// </summary>
    internal static void WriteUInt16At(byte[] buffer, ushort value, ref int index)
    {
        index = WriteBytesAt(buffer, BitConverter.GetBytes(value), index);
    }

    internal static void WriteUInt32At(byte[] buffer, uint value, ref int index)
    {
        index = WriteBytesAt(buffer, BitConverter.GetBytes(value), index);
    }

    /// <summary>
    /// The stream writers use the same BitConverter byte order as the readers, so values round-trip
    /// on the same machine.
    /// </summary>
    internal static void WriteUInt32(Stream stream, uint value)
    {
        byte[] data = BitConverter.GetBytes(value);
        stream.Write(data, 0, data.Length);
    }

    internal static void WriteInt32(Stream stream, int value)
    {
        byte[] data = BitConverter.GetBytes(value);
        stream.Write(data, 0, data.Length);
    }

    internal static void WriteInt16(Stream stream, short value)
    {
        byte[] data = BitConverter.GetBytes(value);
        stream.Write(data, 0, data.Length);
    }

    internal static void WriteUInt16(Stream stream, ushort value)
    {
        byte[] data = BitConverter.GetBytes(value);
        stream.Write(data, 0, data.Length);
    }

    /// <summary>
    /// Writes raw UTF-16 bytes only, with no length prefix or terminator.
    /// </summary>
    internal static void WriteUnicodeStringAt(byte[] buffer, string text, ref int index)
    {
        Encoding unicode = System.Text.Encoding.Unicode;
        index = WriteBytesAt(buffer, unicode.GetBytes(text), index);
    }

    /// <summary>
    /// Only the start index is checked; if array does not fit, CopyTo throws. Returns the index
    /// just past the copied bytes.
    /// </summary>
    internal static int WriteBytesAt(byte[] buffer, byte[] array, int index)
    {
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (index < 0 || index > buffer.Length - 2)
            throw new ArgumentOutOfRangeException("index", "index");
        array.CopyTo(buffer, index);
        return index + array.Length;
    }

    internal byte[] ReadBytes(Stream stream, int length)
    {
        byte[] data = new byte[length];
        int read = stream.Read(data, 0, length);
        if (read != length)
            throw new EndOfDataException();
        return data;
    }

    internal virtual void LoadFromBytes(byte[] buffer)
    {
        LoadFromBytesAt(buffer, 0);
    }

    /// <summary>
    /// Treats everything from offset to the end of the buffer as the data.
    /// </summary>
    internal virtual void LoadFromBytesAt(byte[] buffer, int offset)
    {
        WriteRange(buffer, offset, buffer.Length - offset);
    }

    /// <summary>
    /// Despite the name, this parses. count only bounds the checks, and Parse receives just buffer
    /// and offset; e.g. offset 4 and count 10 on a 12-byte buffer give 14 &gt; 12 and throw.
    /// </summary>
    internal virtual void WriteRange(byte[] buffer, int offset, int count)
    {
        ByteBlock block = CreateBlock();
        if (block == null)
            throw new ArgumentNullException("buffer");
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (offset < 0)
            throw new ArgumentOutOfRangeException("offset", "offset");
        if (count < 0)
            throw new ArgumentOutOfRangeException("count", "count");
        if (offset + count > buffer.Length)
            throw new ArgumentOutOfRangeException("count", "count");
        block.Parse(buffer, offset);
    }

    /// <summary>
    /// Reads exactly count bytes with one Read call, throws on a shorter read, then parses the copy
    /// from position 0.
    /// </summary>
    internal virtual void LoadFromStream(Stream stream, int count)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        if (count < 0)
            throw new ArgumentOutOfRangeException("buffer_for_stream", "buffer_for_stream");
        byte[] buffer = new byte[count];
        int length = stream.Read(buffer, 0, count);
        if (length != count)
            throw new Exception();
        WriteRange(buffer, 0, count);
    }

    /// <summary>
    /// Returns the space from index to the end of buffer, not what the block wrote; in WriteTo the
    /// buffer is exactly ComputeSize bytes and index is 0, so the two agree.
    /// </summary>
    internal virtual int CopyToBuffer(byte[] buffer, int index)
	{
        if (buffer == null)
            throw new ArgumentNullException("buffer");
        if (index < 0 || index > buffer.Length)
            throw new ArgumentOutOfRangeException("index", "index");
        int count = buffer.Length - index;
        ByteBlock block = CreateBlock();
        if (block == null)
            throw new ArgumentNullException("buffer");
        block.WriteTo(buffer, index);
        return count;
    }

    /// <summary>
    /// ComputeSize and CopyToBuffer each call CreateBlock, so the two blocks must report and write
    /// the same size.
    /// </summary>
    internal virtual int WriteTo(Stream stream)
    {
        if (stream == null)
            throw new ArgumentNullException("stream");
        int count = ComputeSize();
		if (count < 0)
			throw new ArgumentOutOfRangeException(string.Empty);
        byte[] data = new byte[count];
        CopyToBuffer(data, 0);
        stream.Write(data, 0, count);
        return count;
    }

    /// <summary>
    /// Empty by default; derived types may override it.
    /// </summary>
    internal virtual void Reset2()
    {
    }

    /// <summary>
    /// Runs before the first use of any static member, so FindPaletteIndex always sees the filled
    /// table; an entry's position is the index it returns.
    /// </summary>
    static BinaryIoHelper()
    {
        PaletteArgb = new int[] { 
            0, -16777216, -16776961, -16711681, -16744448, -65281, -65536, -256, 
            -1, -16777077, -16741493, -16751616, -7667573, -7667712, -256, -5658199, 
            -2894893
		};
    }
}
