/// <summary>
/// Builds an output byte array from content bytes handed to SetFirst one index at a time, passing
/// each kept byte through an spr᳠ decryptor created in Eexec mode. When the action reports
/// IsCompressed, each pair of hex digits becomes one byte and other bytes are skipped; otherwise
/// bytes come in segments, each led by a six-byte header giving its length. GetSecond replaces the
/// decryptor and clears the count and buffer before the base runs, and NotifyOwner trims the buffer
/// into Output before the base notifies.
/// </summary>
internal class EexecHexDecoder : sprὖ {
    private spr᳠ decryptor;
    private ByteBuffer3 buffer;
    private byte[] output;
    private int remaining;
    private System.Collections.ArrayList segmentHeader;
    /// <summary>
    /// How many digits of the current hex pair are held in hexDigits, 0 or 1 between calls.
    /// </summary>
    private int digitCount;
    private byte[] hexDigits = new byte[2];
    public EexecHexDecoder(BinaryPayload payload, sprὖ parent) : base(payload, parent) {
        int key = 12;
        endTokens = new byte[][] {
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)),
            System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key))
        };
        startTokens = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.DecryptString("", key)) };
        segmentHeader = new System.Collections.ArrayList(6);
    }
    [System.Runtime.CompilerServices.SpecialName]
    public byte[] Output() {
        return output;
    }
    public override void GetSecond() {
        decryptor = new spr᳠(spr᳠.Mode.Eexec);
        remaining = 0;
        buffer = null;
        base.GetSecond();
    }
    protected override void NotifyOwner() {
        output = new byte[buffer.Count()];
        System.Array.Copy(buffer.Buffer(), 0, output, 0, buffer.Count());
        buffer = null;
        base.NotifyOwner();
    }
    protected override void SetFirst(int index) {
        byte digit = default(byte);
        bool decoded;
        byte value;
        decoded = false;
        value = content[index];
        if (buffer == null) {
            if (!Action().IsCompressed()) {
                buffer = new ByteBuffer3(content.Length - index);
            } else {
                buffer = new ByteBuffer3(content.Length - index / 2);
            }
        }
        // A byte is written only when a second hex digit completes a pair, e.g. '4' then '1' give
        // 16*4+1 = 65; non-hex bytes leave a half pair waiting.
        if (Action().IsCompressed()) {
            if (HexValue(content[index], out digit)) {
                hexDigits[digitCount++] = digit;
                if (digitCount >= 2) {
                    value = (byte)(16 * hexDigits[0] + hexDigits[1]);
                    decoded = true;
                    digitCount = 0;
                }
            }
        } else if (remaining > 0) {
            decoded = true;
        } else {
            // Between segments, bytes fill a six-byte header: 128, then 1 or 2, then a
            // little-endian length, e.g. 128, 2, 16, 0, 0, 0 sets remaining to 16. A wrong first
            // or second byte sets remaining to int.MaxValue, so that byte and every later one is
            // decoded.
            bool malformed;
            if (segmentHeader.Count == 0) {
                malformed = content[index] != 128;
            } else if (segmentHeader.Count == 1) {
                malformed = content[index] != 2 && content[index] != 1;
            } else {
                malformed = false;
            }
            if (malformed) {
                remaining = int.MaxValue;
                decoded = true;
            }
            segmentHeader.Add(content[index]);
            if (segmentHeader.Count == 6) {
                remaining = (byte)segmentHeader[5] << 24;
                remaining += (byte)segmentHeader[4] << 16;
                remaining += (byte)segmentHeader[3] << 8;
                remaining += (byte)segmentHeader[2];
                segmentHeader.Clear();
            }
        }
        if (decoded) {
            buffer.Write(decryptor.ᜁ(value));
            if (!Action().IsCompressed()) {
                remaining--;
            }
        }
        base.SetFirst(index);
    }
    /// <summary>
    /// Maps ASCII 0-9, A-F and a-f to 0-15, e.g. 'c' (99) gives 12; other bytes return false.
    /// </summary>
    private bool HexValue(byte input, out byte digit) {
        digit = input;
        if (digit >= 48 && digit <= 57) {
            digit = (byte)(digit - 48);
            return true;
        }
        if (digit >= 65 && digit <= 70) {
            digit = (byte)(digit - 55);
            return true;
        }
        if (digit >= 97 && digit <= 102) {
            digit = (byte)(digit - 87);
            return true;
        }
        return false;
    }
}
