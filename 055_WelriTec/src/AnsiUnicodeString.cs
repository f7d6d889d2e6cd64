/// <summary>
/// Holds one string as both ASCII bytes and UTF-16 little-endian bytes, laid out as the ASCII part,
/// the four-byte Separator value, then the Unicode part. An instance built from text encodes both
/// forms at once. An instance built from a stream reads the whole stream and lets Parse split it at
/// the separator, and Write puts the two parts back into one buffer of Size bytes.
/// </summary>
internal class AnsiUnicodeString : dl
{
    private const int Empty = 0;
    private const int Separator = -858997829;
    private const int SeparatorLength = 4;
    private byte[] asciiBytes;
    private byte[] unicodeBytes;
    private string text;

    internal override int Size
    {
        get
        {
            // Size is zero until both byte forms exist. Otherwise it counts the two parts, the
            // 4-byte separator and 8 more bytes.
            if (asciiBytes == null || unicodeBytes == null)
            {
                return 0;
            }
            return asciiBytes.Length + unicodeBytes.Length + 4 + 8;
        }
    }

    internal AnsiUnicodeString(sprἸ stream)
    {
        byte[] data = new byte[stream.Length];
        stream.Read(data, 0, data.Length);
        Parse(data, 0);
    }

    internal AnsiUnicodeString(string text)
    {
        this.text = text;
        System.Text.ASCIIEncoding
        ascii = new System.Text.ASCIIEncoding();
        System.Text.UnicodeEncoding
        unicode = new System.Text.UnicodeEncoding();
        asciiBytes = ascii.GetBytes(this.text);
        unicodeBytes = unicode.GetBytes(this.text);
    }

    internal override void Parse(byte[] data, int offset)
    {
        int position = 0;
        // Each read after the first steps back 3 bytes, so the 4-byte window moves one byte at a
        // time until it matches Separator. The position then rests just past the separator, which
        // is why SeparatorLength is subtracted to get the ASCII length.
        for (int i = 0; i < data.Length; i++)
        {
            if (position > 0)
            {
                position -= 3;
            }
            int value = dl.ᜃ(data, ref position);
            if (value == Separator)
            {
                break;
            }
        }
        int asciiLength = position - SeparatorLength;
        int readPosition = 0;
        asciiBytes = dl.ᜀ(data, asciiLength, ref readPosition);
        readPosition += SeparatorLength;
        // The Unicode part is every byte after the separator. For example, 13 bytes holding 3
        // ASCII bytes leave 13 - 3 - 4 = 6 Unicode bytes.
        int unicodeLength = data.Length - asciiLength - SeparatorLength;
        unicodeBytes = dl.ᜀ(data, unicodeLength, ref readPosition);
    }

    internal void Write(tr writer)
    {
        byte[]
        buffer = new byte[Size];
        int position = 0;
        buffer[position] = (byte)asciiBytes.Length;
        position += 2;
        dl.ᜀ(buffer, ref position, asciiBytes);
        position += 2;
        dl.ᜀ(buffer, ref position, System.BitConverter.GetBytes(Separator));
        buffer[position] = (byte)asciiBytes.Length;
        position += 2;
        dl.ᜀ(buffer, ref position, unicodeBytes);
        writer.Write(buffer, 0, buffer.Length);
    }
}
