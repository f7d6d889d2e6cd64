/*
 * Defines an abstract base for binary records whose bytes live in a DataSource that a derived
 * class supplies through GetSource, together with static helpers for bits, integers and UTF-16
 * strings in byte arrays and streams. Input flows in through the constructors, which call
 * WriteFrom or CopyFrom; these validate the range and hand the bytes and the source to
 * ArrayHelper. Output runs the other way: WriteTo sizes a buffer with GetLength, fills it with
 * ReadInto and writes it to the stream. Integers are converted with BitConverter, so they use the
 * platform's byte order.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Derived types must override GetSource, because the base version throws and every instance read
/// or write path goes through it.
/// </summary>
[CLSCompliant(false), StructLayout(LayoutKind.Sequential)]
internal abstract class BinaryRecord
{
    // Fields
    private const int ByteBitCount = 8;
    private const int Int16BitCount = 16;
    private const int Int32BitCount = 32;
    /// <summary>
    /// A color's position in this table is the index GetColorIndex returns, so reordering entries
    /// changes stored indexes; -256 appears at both 7 and 14, and lookups return 7.
    /// </summary>
    internal static readonly int[] NamedColorArgbs;

    // Methods
    static BinaryRecord()
    {
        NamedColorArgbs = new int[]
        {
            0, -16777216, -16776961, -16711681, -16744448, -65281, -65536, -256, -1,
            -16777077, -16741493, -16751616, -7667573, -7667712, -256, -5658199, -2894893
        };
    }

    internal BinaryRecord()
    {
    }

    /// <summary>
    /// WriteFrom is virtual and runs inside the base constructor, so a derived GetSource runs
    /// before the derived constructor body and can only rely on state set by field initializers.
    /// </summary>
    internal BinaryRecord(byte[] data)
    {
        this.WriteFrom(data);
    }

    internal BinaryRecord(byte[] data, int offset)
    {
        this.WriteFrom(data, offset);
    }

    internal BinaryRecord(byte[] data, int offset, int count)
    {
        this.WriteFrom(data, offset, count);
    }

    internal BinaryRecord(Stream stream, int count)
    {
        this.CopyFrom(stream, count);
    }

    /// <summary>
    /// Returns 0 only if an override of GetSource returns null, because the base GetSource throws
    /// instead.
    /// </summary>
    internal virtual int GetLength()
    {
        DataSource source = this.GetSource();
        if (source != null)
        {
            return source.__n5feceb66ffc86f38d952786c();
        }
        return 0;
    }

    protected virtual DataSource GetSource()
    {
        throw new Exception("");
    }

    /// <summary>
    /// Linear search that returns the first matching index; when nothing matches it also returns 0,
    /// which cannot be told apart from a match on entry 0. System.Drawing color equality also
    /// compares known-color and name state, so a named color does not equal the FromArgb entry with
    /// the same ARGB value.
    /// </summary>
    internal static int GetColorIndex(Color color)
    {
        int index = 0;
        int length = NamedColorArgbs.Length;
        for (int i = 0; i < length; i++)
        {
            if (Color.FromArgb(NamedColorArgbs[i]) == color)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    internal static bool GetBit(byte value, int bit)
    {
        if (bit < 0 || bit >= ByteBitCount)
        {
            throw new ArgumentOutOfRangeException("", bit, "");
        }
        // The byte widens to a non-negative int, so bits 0 to 7 are tested directly.
        return GetBit((int)value, bit);
    }

    internal static bool GetBit(short value, int bit)
    {
        if (bit < 0 || bit >= Int16BitCount)
        {
            throw new ArgumentOutOfRangeException("", bit, "");
        }
        // Bit 15 is the sign bit; lower bits go to the int overload after sign extension, so
        // (short)-1 gives true for bit 3.
        if (bit == 15)
        {
            return (value < 0);
        }
        return GetBit((int)value, bit);
    }

    internal static bool GetBit(int value, int bit)
    {
        if (bit < 0 || bit >= Int32BitCount)
        {
            throw new ArgumentOutOfRangeException("", bit, "");
        }
        // Bit 31 is read as the sign of the value instead of by masking.
        if (bit == 31)
        {
            return (value < 0);
        }
        return ((value & (1 << bit)) != 0);
    }

    /// <summary>
    /// Masks first and then shifts arithmetically, e.g. value 0x1234, mask 0xF0, shift 4 gives 3; a
    /// mask that includes bit 31 on a negative value fills the result with ones.
    /// </summary>
    internal static int ExtractBits(int value, int mask, int shift)
    {
        return ((value & mask) >> shift);
    }

    internal static uint ExtractBits(uint value, int mask, int shift)
    {
        // The value is widened to long, so the shift works on a non-negative number and no sign
        // bits come in, e.g. 0x80000000 with mask int.MinValue and shift 31 gives 1.
        return (uint)((((long)value) & mask) >> shift);
    }

    internal static int SetBit(int value, int bit, bool set)
    {
        if (bit < 0 || bit >= Int32BitCount)
        {
            throw new ArgumentOutOfRangeException("", bit, "");
        }
        if (bit == 31)
        {
            value = Math.Abs(value);
            if (!set)
            {
                value = -value;
            }
            return value;
        }
        // Bits 0 to 30 are set with OR and cleared with AND of the inverted one-bit mask, e.g. 5
        // with bit 1 set gives 7.
        if (set)
        {
            value |= 1 << bit;
        }
        else
        {
            value &= ~(1 << bit);
        }
        return value;
    }

    /// <summary>
    /// After the masked bits are cleared, adding bits &amp; mask works the same as OR, e.g. value
    /// 0xFF, mask 0x0F, bits 0x3 gives 0xF3.
    /// </summary>
    internal static int SetBits(int value, int mask, int bits)
    {
        value &= ~mask;
        value += bits & mask;
        return value;
    }

    /// <summary>
    /// The field value is shifted into place before masking, e.g. value 0, mask 0xF0, shift 4, bits
    /// 3 gives 0x30.
    /// </summary>
    internal static int SetBits(int value, int mask, int shift, int bits)
    {
        value &= ~mask;
        value += (bits << shift) & mask;
        return value;
    }

    internal static uint SetBits(uint value, int mask, int bits)
    {
        value &= (uint)~mask;
        value += (uint)(bits & mask);
        return value;
    }

    internal static bool GetBit(uint value, int bit)
    {
        if (bit < 0 || bit > Int32BitCount)
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        return ((value & (1u << bit)) != 0);
    }

    /// <summary>
    /// Unsigned shifts let bit 31 be handled like any other bit.
    /// </summary>
    internal static uint SetBit(uint value, int bit, bool set)
    {
        if (bit < 0 || bit >= Int32BitCount)
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        if (set)
        {
            value |= 1u << bit;
        }
        else
        {
            value &= ~(1u << bit);
        }
        return value;
    }

    internal static ushort ReadUInt16(Stream stream)
    {
        byte[] buffer = new byte[2];
        // A single Read call must return both bytes; a short read throws EndOfDataException even
        // if the stream has more data.
        if (stream.Read(buffer, 0, 2) != 2)
        {
            throw new EndOfDataException();
        }
        return BitConverter.ToUInt16(buffer, 0);
    }

    internal static uint ReadUInt32(Stream stream)
    {
        byte[] buffer = new byte[4];
        if (stream.Read(buffer, 0, 4) != 4)
        {
            throw new EndOfDataException();
        }
        return BitConverter.ToUInt32(buffer, 0);
    }

    internal static short ReadInt16(Stream stream)
    {
        byte[] buffer = new byte[2];
        if (stream.Read(buffer, 0, 2) != 2)
        {
            throw new EndOfDataException();
        }
        return BitConverter.ToInt16(buffer, 0);
    }

    internal static int ReadInt32(Stream stream)
    {
        byte[] buffer = new byte[4];
        if (stream.Read(buffer, 0, 4) != 4)
        {
            throw new EndOfDataException();
        }
        return BitConverter.ToInt32(buffer, 0);
    }

    internal static ushort ReadUInt16At(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        // Requires two readable bytes at offset, so offset may be at most Length - 2.
        if (offset < 0 || offset > (data.Length - 2))
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        return BitConverter.ToUInt16(data, offset);
    }

    internal static ushort ReadUInt16(byte[] data, ref int offset)
    {
        ushort num = ReadUInt16At(data, offset);
        // Moves the cursor past the field so that successive calls read consecutive values.
        offset += 2;
        return num;
    }

    internal static string ReadString(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        // The prefix counts UTF-16 code units, so a count of 3 means 6 bytes; this needs a
        // seekable stream because Position and Length are read.
        ushort charCount = ReadUInt16(stream);
        int length = charCount * 2;
        if ((length + stream.Position) > stream.Length)
        {
            // When the declared text runs past the end, only the two prefix bytes have been
            // consumed and an empty string is returned.
            return string.Empty;
        }
        byte[] bytes = new byte[length];
        int count = stream.Read(bytes, 0, length);
        if (count != length)
        {
            throw new Exception("");
        }
        return Encoding.Unicode.GetString(bytes);
    }

    internal static void WriteString(Stream stream, string value)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        // The prefix is the byte count divided by 2, which matches what ReadString(Stream)
        // expects; the ushort cast wraps lengths above 65535 code units.
        WriteUInt16(stream, (ushort)(Encoding.Unicode.GetByteCount(value) / 2));
        byte[] bytes = Encoding.Unicode.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static string ReadString(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        if (offset < 0 || offset > (data.Length - 2))
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        ushort num = ReadUInt16At(data, offset);
        offset += 2;
        // This overload passes the prefix to GetString as a byte count, so a prefix of 6 decodes 3
        // characters.
        return Encoding.Unicode.GetString(data, offset, num);
    }

    internal static string ReadString(byte[] data, int offset, ushort count)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        if (offset < 0 || offset > (data.Length - 2))
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        // count is a byte count and no prefix is read; the check above only guards the first two
        // bytes, and GetString rejects a range past the end.
        return Encoding.Unicode.GetString(data, offset, count);
    }

    internal static string ReadString(byte[] data, int offset, out int end)
    {
        // The character count is the single byte at offset; the text starts two bytes later.
        byte charCount = data[offset];
        offset += 2;
        string result = string.Empty;
        // For charCount 3 at offset 10, the text spans bytes 12 to 17 and end starts at 18.
        end = offset + (charCount * 2);
        if (charCount != 0)
        {
            result = Encoding.Unicode.GetString(data, offset, charCount * 2);
        }
        int position = end;
        // Scans forward from the end of the text for a pair of zero bytes and throws if it reaches
        // the last byte without finding one.
        while (true)
        {
            if (position >= (data.Length - 1))
            {
                throw new Exception("");
            }
            if (data[position] == 0 && data[position + 1] == 0)
            {
                break;
            }
            position++;
        }
        // end moves past a two-byte terminator that is assumed to follow the text directly, so the
        // example returns end 20.
        end += 2;
        return result;
    }

    internal static byte[] GetStringBytes(string value)
    {
        // The layout matches ReadString(byte[], int, out int): the length is in byte 0, byte 1 is
        // zero, the text starts at 2 and the zero-initialised last two bytes act as the
        // terminator, so "ab" gives 2,0,a,0,b,0,0,0; lengths above 255 wrap in the byte cast.
        byte[] buffer = new byte[(value.Length * 2) + 4];
        buffer[0] = (byte)value.Length;
        Encoding.Unicode.GetBytes(value.ToCharArray(), 0, value.Length, buffer, 2);
        return buffer;
    }

    internal static void WriteUInt16(byte[] data, ushort value, ref int offset)
    {
        // offset is advanced past the bytes that were written.
        offset = WriteBytes(data, BitConverter.GetBytes(value), offset);
    }

    internal static void WriteUInt32(byte[] data, uint value, ref int offset)
    {
        offset = WriteBytes(data, BitConverter.GetBytes(value), offset);
    }

    internal static void WriteUInt32(Stream stream, uint value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteInt32(Stream stream, int value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteInt16(Stream stream, short value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteUInt16(Stream stream, ushort value)
    {
        byte[] bytes = BitConverter.GetBytes(value);
        stream.Write(bytes, 0, bytes.Length);
    }

    internal static void WriteString(byte[] data, string value, ref int offset)
    {
        // Writes only the UTF-16 bytes, with no length prefix and no terminator.
        offset = WriteBytes(data, Encoding.Unicode.GetBytes(value), offset);
    }

    internal static int WriteBytes(byte[] data, byte[] bytes, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        // Only the start offset is checked; if the bytes do not fit, CopyTo throws
        // ArgumentException.
        if (offset < 0 || offset > (data.Length - 2))
        {
            throw new ArgumentOutOfRangeException("", "");
        }
        bytes.CopyTo(data, offset);
        return (offset + bytes.Length);
    }

    internal byte[] ReadBytes(Stream stream, int count)
    {
        byte[] buffer = new byte[count];
        // As with the integer readers, one short Read raises EndOfDataException.
        if (stream.Read(buffer, 0, count) != count)
        {
            throw new EndOfDataException();
        }
        return buffer;
    }

    internal virtual void WriteFrom(byte[] data)
    {
        this.WriteFrom(data, 0);
    }

    internal virtual void WriteFrom(byte[] data, int offset)
    {
        // The count is everything from offset to the end of the array.
        this.WriteFrom(data, offset, data.Length - offset);
    }

    internal virtual void WriteFrom(byte[] data, int offset, int count)
    {
        DataSource source = this.GetSource();
        if (source == null)
        {
            throw new ArgumentNullException("");
        }
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        if (offset < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        if ((offset + count) > data.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }
        // The arguments are validated before the source is touched, so a bad range never reaches
        // ArrayHelper.
        ArrayHelper.fun().fun(data, offset, count, source);
    }

    internal virtual void CopyFrom(Stream stream, int count)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        if (count < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        byte[] buffer = new byte[count];
        // A single Read must deliver all count bytes, or the method throws before any data reaches
        // the source.
        int read = stream.Read(buffer, 0, count);
        if (read != count)
        {
            throw new Exception("");
        }
        this.WriteFrom(buffer, 0, count);
    }

    internal virtual int ReadInto(byte[] data, int offset)
    {
        if (data == null)
        {
            throw new ArgumentNullException("");
        }
        if (offset < 0 || offset > data.Length)
        {
            throw new ArgumentOutOfRangeException("");
        }
        // Fills from offset to the end of the array and returns that count, not the record length;
        // offset equal to Length gives 0.
        int count = data.Length - offset;
        DataSource source = this.GetSource();
        if (source == null)
        {
            throw new ArgumentNullException("");
        }
        ArrayHelper.fun().fun(source, data, offset, count);
        return count;
    }

    internal virtual int WriteTo(Stream stream)
    {
        if (stream == null)
        {
            throw new ArgumentNullException("");
        }
        int length = this.GetLength();
        if (length < 0)
        {
            throw new ArgumentOutOfRangeException("");
        }
        // The buffer is exactly GetLength bytes long, so ReadInto fills all of it; a length of 0
        // writes nothing and returns 0.
        byte[] buffer = new byte[length];
        this.ReadInto(buffer, 0);
        stream.Write(buffer, 0, length);
        return length;
    }

    /// <summary>
    /// No-op hook that derived records can override.
    /// </summary>
    internal virtual void Flush()
    {
    }
}
