/*
 * Holds text encoded by TextHelper.EncodeString and writes it as one record, or as a first record
 * plus continuation records when it is too long. The encoding counts as compressed when its byte
 * count equals the character count, which means one byte per character.
 */
using System;

internal class StringRecord2 : RecordBase
{
    private int textLength;
    private bool isCompressed = true;

    internal StringRecord2(string text)
    {
        this.SetRecordType(519);
        this.buffer = TextHelper.EncodeString(text);
        this.textLength = text.Length;
        if (this.buffer != null)
        {
            this.isCompressed = this.buffer.Length == text.Length;
        }
    }

    internal override void Serialize(BinaryStreamWriter stream)
    {
        // When there are no encoded bytes, only a 7-byte header with its third byte set and the
        // rest zero is written.
        if (this.buffer == null)
        {
            this.buffer = new byte[7];
            this.buffer[0] = 7;
            this.buffer[1] = 2;
            this.buffer[2] = 3;
            stream.Write(this.buffer);
            return;
        }

        int total = 3 + this.buffer.Length;
        byte[] header = new byte[7];
        header[0] = 7;
        header[1] = 2;
        Array.Copy(BitConverter.GetBytes(this.textLength), 0, header, 4, 2);
        if (!this.isCompressed)
        {
            header[6] = 1;
        }

        // If 3 plus the data length stays under 8224, a single record carries everything. Its
        // length field covers the two-byte character count, the flag byte and the data.
        if (total < 8224)
        {
            Array.Copy(BitConverter.GetBytes(3 + this.buffer.Length), 0, header, 2, 2);
            stream.Write(header);
            stream.Write(this.buffer);
            return;
        }

        // Otherwise the first record takes 8221 compressed bytes or 8220 uncompressed bytes. The
        // uncompressed count is even, so no two-byte character is split.
        int count = this.isCompressed ? 8221 : 8220;
        Array.Copy(BitConverter.GetBytes(3 + count), 0, header, 2, 2);
        stream.Write(header);
        stream.Write(this.buffer, 0, count);
        int offset = count;

        // Each continuation chunk holds up to 8223 compressed or 8222 uncompressed bytes. It goes
        // after a 5-byte header whose byte 0 is 60 and whose last byte repeats the flag. That
        // header's length field is 1 plus the chunk size.
        count = this.isCompressed ? 8223 : 8222;
        header = new byte[5];
        header[0] = 60;
        if (!this.isCompressed)
        {
            header[4] = 1;
        }

        while (offset < this.buffer.Length)
        {
            // The final chunk is cut to what remains; for example, 10000 compressed bytes go out
            // as 8221 and then 1779.
            if (count > this.buffer.Length - offset)
            {
                count = this.buffer.Length - offset;
            }

            Array.Copy(BitConverter.GetBytes(1 + count), 0, header, 2, 2);
            stream.Write(header);
            stream.Write(this.buffer, offset, count);
            offset += count;
        }
    }
}
