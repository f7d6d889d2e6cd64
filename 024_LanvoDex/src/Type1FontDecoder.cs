/// <summary>
/// Decrypts Type 1 font data with an eexec cipher as bytes stream through the filter, collecting
/// the plaintext for DecodedData. When the table data is enabled, input is read as hex text and
/// each pair of digits becomes one byte to decrypt. Otherwise it reads 6-byte segment headers,
/// which hold a marker, a type and a little-endian length, and decrypts that many following bytes.
/// Each input byte is also handed on through CopyByte. Initialize resets the cipher and output,
/// ProcessByte runs per byte, and Complete expects at least one ProcessByte call first, since
/// output is created there.
/// </summary>
internal class Type1FontDecoder : FilterStreamBase
{
    private Type1Cipher cipher;
    private ByteBuffer2 output;
    private byte[] decodedData;
    private int segmentRemaining;
    private System.Collections.ArrayList segmentHeader;
    private int hexDigitCount;

    private byte[] hexDigits = new byte[2];

    public Type1FontDecoder(TableData tableData, FilterStreamBase source)
        : base(tableData, source)
    {
        var key = 15;

        // Built from strings decoded with key 15; PrimaryKeywords holds the same bytes as the
        // first entry here.
        Keywords = new byte[][] {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ค", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ฐ", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€˜", key))
            };

        PrimaryKeywords = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecodeString("ใ€ค", key)) };
        // Capacity 6 matches the header length that triggers parsing below.
        segmentHeader = new System.Collections.ArrayList(6);
    }
    public byte[] DecodedData
    {
        get
        {
            return decodedData;
        }
    }
    public override void Initialize()
    {
        // A fresh cipher restarts decryption from its initial state, so a reused decoder does not
        // carry state over from earlier data.
        cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
        segmentRemaining = 0;
        output = null;
        base.ResetState();
    }
    protected override void Complete()
    {
        // Copies only the Count bytes written, not the whole backing array, then drops the buffer.
        decodedData = new byte[output.Count];
        System.Array.Copy(output.Data, 0, decodedData, 0, output.Count);
        output = null;
        base.FinishDecoding();
    }
    protected override void ProcessByte(int index)
    {
        byte digit;
        bool decode = false;
        byte value = Buffer[index];

        // The output buffer is created lazily on the first byte, sized from the buffer length and
        // the current index.
        if (output == null)
        {
            if (GetTableData().Enabled)
                output = new ByteBuffer2(Buffer.Length - index / 2);
            else
                output = new ByteBuffer2(Buffer.Length - index);
        }

        if (GetTableData().Enabled)
        {
            // Bytes that are not hex digits are skipped for decoding but still copied on; the
            // first digit is the high nibble, so '3' then 'F' gives 3*16+15 = 63.
            if (IsHexDigit(Buffer[index], out digit))
            {
                hexDigits[hexDigitCount++] = digit;
                if (hexDigitCount >= 2)
                {
                    value = (byte)(16 * hexDigits[0] + hexDigits[1]);
                    decode = true;
                    hexDigitCount = 0;
                }
            }
        }
        else if (segmentRemaining > 0)
        {
            decode = true;
        }
        else
        {
            // The first header byte must be 128 and the second 1 or 2; on a mismatch the data is
            // taken as unsegmented, and int.MaxValue keeps the rest of the stream decrypting.
            if ((segmentHeader.Count == 0 && Buffer[index] != 128)
                || (segmentHeader.Count == 1 && Buffer[index] != 2 && Buffer[index] != 1))
            {
                segmentRemaining = int.MaxValue;
                decode = true;
            }

            segmentHeader.Add(Buffer[index]);
            if (segmentHeader.Count == 6)
            {
                // Header bytes 2 to 5 form a little-endian length: bytes 0x10, 0x27, 0, 0 give
                // 0x2710 = 10000. The header bytes themselves are never decrypted.
                segmentRemaining = (byte)segmentHeader[5] << 24;
                segmentRemaining += (byte)segmentHeader[4] << 16;
                segmentRemaining += (byte)segmentHeader[3] << 8;
                segmentRemaining += (byte)segmentHeader[2];
                segmentHeader.Clear();
            }
        }

        if (decode)
        {
            // In hex mode the value is the combined byte, not the raw character; only binary
            // segments count down their remaining length.
            output.Write(cipher.Decrypt(value));
            if (!GetTableData().Enabled)
                segmentRemaining--;
        }

        // Every input byte reaches CopyByte, whether or not it was decrypted.
        base.CopyByte(index);
    }
    /// <summary>
    /// Maps '0'-'9' to 0-9 and 'a'-'f' or 'A'-'F' to 10-15; for example 'c' (99) minus 87 gives 12.
    /// On false, digit still holds the input byte.
    /// </summary>
    private bool IsHexDigit(byte value, out byte digit)
    {
        digit = value;
        if ((byte)48 <= digit && digit <= (byte)57)
        {
            digit = (byte)(digit - 48);
            return true;
        }
        if ((byte)97 <= digit && digit <= (byte)102)
        {
            digit = (byte)(digit - 87);
            return true;
        }
        if ((byte)65 <= digit && digit <= 70)
        {
            digit = (byte)(digit - 55);
            return true;
        }
        return false;
    }
}
