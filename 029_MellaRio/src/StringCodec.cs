/// <summary>
/// Converts between strings and a binary text form that is either one byte per character
/// (compressed) or two-byte little-endian UTF-16. The readers widen compressed bytes by putting a
/// zero high byte after each one, then decode as UTF-16. The writers put a flag byte before the
/// text: 0 means compressed, 1 means wide. A string counts as compressed when the encoder returns
/// exactly one byte per character.
/// </summary>
internal class StringCodec {
    /// <summary>
    /// The length is a character count, so a compressed string reads length bytes and a wide one
    /// reads 2 × length bytes from offset.
    /// </summary>
    internal static string ReadChunkedString(byte[] data, int offset, bool compressed, int length) {
        string result = null;
        if (compressed) {
            byte[] expanded = new byte[2 * length];
            for (int i = 0; i < length; i++) {
                expanded[2 * i] = data[offset + i];
            }
            result = System.Text.Encoding.Unicode.GetString(expanded, 0, expanded.Length);
        } else {
            result = System.Text.Encoding.Unicode.GetString(data, offset, length * 2);
        }
        return result;
    }

    /// <summary>
    /// Reads a 2-byte character count, then a flag byte where only 1 means wide text; any other
    /// value is read as compressed. The characters start at offset + 3.
    /// </summary>
    internal static string ReadPrefixedString(byte[] data, int offset) {
        int length = System.BitConverter.ToUInt16(data, offset);
        string result = null;
        if (data[offset + 2] != 1) {
            byte[] expanded = new byte[2 * length];
            for (int i = 0; i < length; i++) {
                expanded[2 * i] = data[offset + 3 + i];
            }
            result = System.Text.Encoding.Unicode.GetString(expanded, 0, expanded.Length);
        } else {
            result = System.Text.Encoding.Unicode.GetString(data, offset + 3, length * 2);
        }
        return result;
    }

    /// <summary>
    /// Returns the full UTF-16 bytes as soon as any character has a nonzero high byte. Otherwise it
    /// keeps only the low bytes, so "ab" becomes 2 bytes instead of 4.
    /// </summary>
    internal static byte[] GetCompactBytes(string text) {
        byte[] unicode = System.Text.Encoding.Unicode.GetBytes(text);
        int count = unicode.Length / 2;
        for (int i = 0; i < count; i++) {
            if (unicode[2 * i + 1] != 0) {
                return unicode;
            }
        }
        byte[] compact = new byte[count];
        for (int i = 0; i < count; i++) {
            compact[i] = unicode[2 * i];
        }
        return compact;
    }

    /// <summary>
    /// Always treats the input as compressed, with one byte per character.
    /// </summary>
    internal static string ReadUnicodeString(byte[] data, int offset, int length) {
        byte[] expanded = new byte[2 * length];
        for (int i = 0; i < length; i++) {
            expanded[2 * i] = data[offset + i];
        }
        return System.Text.Encoding.Unicode.GetString(expanded);
    }

    /// <summary>
    /// Writes only the flag and the text bytes, with no length field, and returns how many bytes
    /// were written. For example, compressed "abc" returns 4.
    /// </summary>
    internal static int WritePrefixedString(byte[] buffer, int offset, string text) {
        byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
        bool compressed = bytes.Length == text.Length;
        buffer[offset++] = compressed ? (byte)0 : (byte)1;
        System.Array.Copy(bytes, 0, buffer, offset, bytes.Length);
        return 1 + bytes.Length;
    }

    /// <summary>
    /// Advances the caller's offset through ref. A null string is written as the two bytes 255, 255
    /// in place of a length. Otherwise it writes a 2-byte character count and then the flagged
    /// text, so compressed "ab" writes 5 bytes.
    /// </summary>
    internal static int WriteNullableString(byte[] buffer, ref int offset, string text) {
        int written;
        if (text != null) {
            System.Array.Copy(System.BitConverter.GetBytes((short)text.Length), 0, buffer, offset, 2);
            offset = offset + 2;
            int length = WritePrefixedString(buffer, offset, text);
            offset = offset + length;
            written = 2 + length;
        } else {
            buffer[offset++] = 255;
            buffer[offset++] = 255;
            written = 2;
        }
        return written;
    }

    /// <summary>
    /// The length field holds the character count plus one, stored in 1 or 2 bytes; any other size
    /// throws. A flag byte and the options byte follow, then the text. Compressed text ends with
    /// one zero byte, and wide text ends with two only when lengthSize is 2. For example,
    /// compressed "abc" with lengthSize 1 writes 7 bytes.
    /// </summary>
    internal static int WriteRecord(byte[] buffer, int offset, string text, int lengthSize, byte options) {
        int position = offset;
        int length = text.Length + 1;
        if (lengthSize == 1) {
            buffer[position] = (byte)length;
        } else if (lengthSize == 2) {
            System.Array.Copy(System.BitConverter.GetBytes((short)length), 0, buffer, position, 2);
        } else {
            throw new System.ArgumentException();
        }
        position += lengthSize;
        byte[] bytes = SpreadsheetUtilities.EncodeAsSingleByteChars(text);
        bool compressed = bytes.Length == text.Length;
        buffer[position++] = compressed ? (byte)0 : (byte)1;
        buffer[position++] = options;
        System.Array.Copy(bytes, 0, buffer, position, bytes.Length);
        position += bytes.Length;
        if (compressed) {
            buffer[position++] = 0;
        } else if (lengthSize == 2) {
            System.Array.Copy(System.BitConverter.GetBytes((short)0), 0, buffer, position, 2);
            position += 2;
        }
        return position - offset;
    }
}
