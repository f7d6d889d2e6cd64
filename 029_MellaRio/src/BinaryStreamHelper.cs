/*
 * Reads and writes little binary records on a stream: 16-bit and 32-bit integers, doubles, and
 * strings that carry a 32-bit count prefix. The byte order is whatever BitConverter uses on the
 * machine. Strings are read either as single-byte text in the default encoding or as UTF-16, and
 * both loses one trailing null when read back. UTF-16 strings and written strings can be padded
 * with zero bytes up to a 4-byte boundary.
 */
using System;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal static class BinaryStreamHelper
{
    /// <summary>
    /// This matches the 4-byte boundary that the padding code below uses as a literal.
    /// </summary>
    public const int Alignment = 4;

    #region Basic operations with stream

    /// <summary>
    /// The caller passes in a scratch buffer so that one array can be reused across reads. It must
    /// hold at least 2 bytes here, 4 for ReadInt32 and 8 for ReadDouble.
    /// </summary>
    public static short ReadInt16(Stream A_0, byte[] A_1)
    {
        // If a single Read returns fewer bytes than asked for, this throws InvalidDataException.
        if (A_0.Read(A_1, 0, 2) != 2)
        {
            throw new InvalidDataException();
        }
        return BitConverter.ToInt16(A_1, 0);
    }

    public static int ReadInt32(Stream A_0, byte[] A_1)
    {
        if (A_0.Read(A_1, 0, 4) != 4)
        {
            throw new InvalidDataException();
        }
        return BitConverter.ToInt32(A_1, 0);
    }

    public static double ReadDouble(Stream A_0, byte[] A_1)
    {
        if (A_0.Read(A_1, 0, 8) != 8)
        {
            throw new InvalidDataException();
        }
        return BitConverter.ToDouble(A_1, 0);
    }

    /// <summary>
    /// Returns the number of bytes written, so callers can add it to a running offset.
    /// </summary>
    public static int WriteInt16(Stream A_0, short A_1)
    {
        byte[] a = BitConverter.GetBytes(A_1);
        A_0.Write(a, 0, 2);
        return 2;
    }

    public static int WriteInt32(Stream A_0, int A_1)
    {
        byte[] a = BitConverter.GetBytes(A_1);
        A_0.Write(a, 0, 4);
        return 4;
    }

    public static int WriteDouble(Stream A_0, double A_1)
    {
        byte[] a = BitConverter.GetBytes(A_1);
        A_0.Write(a, 0, 8);
        return 8;
    }

    /// <summary>
    /// A_1 is the character count used only when the buffer has no zero byte. Otherwise it is
    /// replaced by the index of the first zero. For example, a count of 6 with bytes "abc\0\0\0"
    /// gives A_1 = 3 and returns "abc".
    /// </summary>
    public static string ReadAnsiString(Stream A_0, int A_1)
    {
        byte[] a = new byte[4];
        int b = ReadInt32(A_0, a);
        CheckStringLength(A_0, b);
        byte[] buffer = new byte[b];
        if (A_0.Read(buffer, 0, b) == b)
        {
            int c = 0;
            while (c < b)
            {
                if (buffer[c] == 0)
                {
                    A_1 = c;
                    break;
                }
                c++;
            }
            Encoding ascii = Encoding.Default;
            string result = ascii.GetString(buffer, 0, A_1);
            return RemoveNullTerminator(result);
        }
        else
        {
            throw new IOException();
        }
    }

    /// <summary>
    /// The prefix counts UTF-16 characters, not bytes, so it is doubled. The upper bound check
    /// keeps that doubling from overflowing.
    /// </summary>
    public static string ReadUnicodeString(Stream A_0, int A_1)
    {
        byte[] a = new byte[4];
        int count = ReadInt32(A_0, a);
        if (count < 0 || count > int.MaxValue / 2)
        {
            throw new InvalidDataException();
        }
        int b = count * 2;
        CheckStringLength(A_0, b);
        byte[] buffer = new byte[b];
        if (A_0.Read(buffer, 0, b) == b)
        {
            Encoding unicode = Encoding.Unicode;
            string result = unicode.GetString(buffer, 0, b);
            result = RemoveNullTerminator(result);
            // The 4-byte prefix is already aligned, so only the payload decides the padding. With
            // 3 characters, b is 6, pad is 2, and the stream skips 2 bytes.
            int pad = b % 4;
            if (pad != 0)
            {
                A_0.Position += 4 - pad;
            }
            return result;
        }

        throw new IOException();
    }

    public static int WriteAnsiString(Stream A_0, string A_1, bool A_2)
    {
        Encoding ascii = Encoding.Default;
        return WriteEncodedString(A_0, A_1, ascii, A_2);
    }

    public static int WriteUnicodeString(Stream A_0, string A_1)
    {
        return WriteEncodedString(A_0, A_1, Encoding.Unicode, true);
    }

    /// <summary>
    /// writing to length
    /// </summary>
    public static int WriteEncodedString(Stream A_0, string A_1, Encoding A_2, bool A_3)
    {
        // Put a null termination on the string before copying
        if (string.IsNullOrEmpty(A_1))
        {
            A_1 = RecordTableEnumerator.b("", 15);
        }
        else if (A_1[A_1.Length - 1] != 0)
        {
            A_1 += RecordTableEnumerator.b("", 15);
        }

        byte[] buffer = A_2.GetBytes(A_1);
        int maxsb = buffer.Length;
        // The prefix records the character count, not the byte count, which matches what
        // ReadUnicodeString expects.
        int cnt = A_1.Length;
        byte[] len = BitConverter.GetBytes(cnt);
        A_0.Write(len, 0, len.Length);
        A_0.Write(buffer, 0, maxsb);

        // The total includes the 4-byte prefix. With 3 UTF-16 characters, end is 10, 2 zero bytes
        // are written, and 12 is returned.
        int end = 4 + maxsb;
        if (A_3)
        {
            int pad = end % 4;
            if (pad != 0)
            {
                int i;
                for (i = 0; i < 4 - pad; i++)
                {
                    A_0.WriteByte(0);
                }
                end += 4 - pad;
            }
        }
        return end;
    }

    /// <summary>
    /// Moves the running offset A_1 forward to the next multiple of 4, writing zeros as it goes.
    /// For example, 10 writes 2 bytes and becomes 12.
    /// </summary>
    public static void WritePadding(Stream A_0, ref int A_1)
    {
        int pad = A_1 % 4;
        if (pad == 0)
        {
            return;
        }
        int i;
        for (i = 0; i < 4 - pad; i++)
        {
            A_0.WriteByte(0);
            A_1 = A_1 + 1;
        }
    }
    #endregion

    # region Private static assistant functions

    /// <summary>Check a byte count read from the stream against the data left in it</summary>
    private static void CheckStringLength(Stream A_0, int A_1)
    {
        // A non-seekable stream cannot report what is left, so for it only negative counts are
        // rejected.
        if (A_1 < 0 || (A_0.CanSeek && A_1 > A_0.Length - A_0.Position))
        {
            throw new InvalidDataException();
        }
    }

    /// <summary>Remove the null terminated string</summary>
    private static string RemoveNullTerminator(string A_0)
    {
        int a = A_0 != null ? A_0.Length : 0;
        // Only one trailing null is removed. Earlier nulls stay in the string.
        if (a > 0 && A_0[a - 1] == 0)
        {
            A_0 = A_0.Substring(0, a - 1);
        }
        return A_0;
    }

    #endregion
}
