/*
 * Encodes a byte stream into uuencoded text in resumable steps, keeping a partial line in a
 * 63-byte buffer between calls. Encode gathers input into 3-byte groups and turns each group into
 * four printable characters. It closes a line at 45 data bytes or on flush, setting the line's
 * byte-count character and appending CRLF. A finished line waits in the buffer until the output
 * array has room, so a small output makes Encode return early and resume later. When a file name
 * is set, the stream gets a begin header and an end trailer, and a flushing call that drains
 * everything clears linesStarted so the next call starts a new stream.
 */
using System;
using System.Text;

internal class UuEncoder : EncoderBase {
    private static readonly byte[] endLine;
    private static readonly byte[] beginPrefix;

    /// <summary>
    /// Holds one line: a length character, up to 60 encoded characters and CRLF, hence 63 bytes. It
    /// also holds the header and trailer lines.
    /// </summary>
    private byte[] lineBuffer;
    private byte[] group;
    private byte[] fileName;
    /// <summary>
    /// lineLength counts the bytes in lineBuffer that are not yet written, and linePosition marks
    /// where the next copy out of lineBuffer begins.
    /// </summary>
    private int lineLength;
    private int linePosition;
    private int groupLength;
    private int lineByteCount;
    /// <summary>
    /// Zero means the next Encode starts a new stream and rebuilds the header.
    /// </summary>
    private int linesStarted;
    private bool hasPendingOutput;

    public UuEncoder() {
        lineBuffer = new byte[63];
        group = new byte[3];
    }

    public UuEncoder(string fileName) {
        lineBuffer = new byte[63];
        group = new byte[3];
        FileName = fileName;
    }

    public string FileName {
        get {
            if (this.fileName != null) {
                return Encoding.ASCII.GetString(this.fileName);
            }
            return "";
        }
        set {
            // Null and empty both clear the name, which drops the begin and end lines, and names
            // longer than 48 characters are refused.
            int length = value == null ? 0 : value.Length;
            if (length > 48) {
                throw new ArgumentOutOfRangeException("FileName");
            }
            if (length == 0) {
                this.fileName = null;
                return;
            }
            this.fileName = Encoding.ASCII.GetBytes(value);
        }
    }

    internal sealed override EncoderBase Clone() {
        // MemberwiseClone shares arrays, so all three buffers are copied to keep the clone's
        // in-progress line separate.
        UuEncoder clone = this.MemberwiseClone() as UuEncoder;
        clone.lineBuffer = this.lineBuffer.Clone() as byte[];
        clone.group = this.group.Clone() as byte[];
        if (this.fileName != null) {
            clone.fileName = this.fileName.Clone() as byte[];
        }
        return clone;
    }

    internal sealed override void Encode(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, WindowSettings progress) {
        EncoderBase.fqt(input, inputOffset, inputCount, output, outputOffset, outputCount);
        // At the start of a stream, the header (beginPrefix, the name and fqr) is placed in
        // lineBuffer and marked pending, so it is written before any data.
        if (this.linesStarted == 0) {
            this.hasPendingOutput = false;
            this.lineLength = 0;
            Array.Clear(this.group, 0, this.group.Length);
            this.groupLength = 0;
            if (this.fileName != null) {
                EncoderBase.fqt(beginPrefix, 0, this.lineBuffer, 0, beginPrefix.Length);
                this.lineLength = beginPrefix.Length;
                EncoderBase.fqt(this.fileName, 0, this.lineBuffer, this.lineLength, this.fileName.Length);
                this.lineLength += this.fileName.Length;
                EncoderBase.fqt(EncoderBase.fqr, 0, this.lineBuffer, this.lineLength, EncoderBase.fqr.Length);
                this.lineLength += EncoderBase.fqr.Length;
                this.linePosition = 0;
                this.hasPendingOutput = true;
                this.linesStarted++;
            }
        }
        progress.SetWidth(inputOffset);
        progress.SetHeight(outputOffset);
        while (true) {
            if (this.hasPendingOutput) {
                // Copies as much of the pending line as fits, and if some remains, returns so the
                // next call continues from linePosition.
                int copied = Math.Min(this.lineLength, outputCount);
                EncoderBase.fqt(this.lineBuffer, this.linePosition, output, outputOffset, copied);
                outputCount -= copied;
                outputOffset += copied;
                this.lineLength -= copied;
                this.linePosition += copied;
                if (this.lineLength != 0) {
                    this.UpdateProgress(inputOffset, inputCount, outputOffset, flush, progress);
                    return;
                }
                this.hasPendingOutput = false;
                // A drained line of exactly 3 bytes is the empty closing line (length character
                // plus CRLF), which means the data is done. With a file name, the end trailer is
                // queued next.
                if (this.linePosition == 3) {
                    if (this.fileName == null) {
                        this.UpdateProgress(inputOffset, inputCount, outputOffset, flush, progress);
                        return;
                    }
                    EncoderBase.fqt(endLine, 0, this.lineBuffer, 0, endLine.Length);
                    this.lineLength = endLine.Length;
                    this.linePosition = 0;
                    this.hasPendingOutput = true;
                    continue;
                }
                // Five bytes starting with 'e' are the end trailer just written, so the stream is
                // finished.
                if (this.linePosition == 5 && this.fileName != null && this.lineBuffer[0] == 101) {
                    this.UpdateProgress(inputOffset, inputCount, outputOffset, flush, progress);
                    return;
                }
                this.linePosition = 0;
            }
            if (this.lineLength == 0) {
                // Slot 0 is kept for the length character, which is filled in when the line
                // closes.
                this.lineBuffer[this.lineLength++] = 0;
                this.linePosition = 0;
                this.lineByteCount = 0;
                this.linesStarted++;
            }
            while (inputCount != 0 || flush) {
                if (inputCount != 0) {
                    // Tops the group up to 3 bytes. Taken is 1, 2 or 3, and its bits select the
                    // two-byte and one-byte copies.
                    int taken = Math.Min(3 - this.groupLength, inputCount);
                    if ((taken & 2) != 0) {
                        this.group[this.groupLength++] = input[inputOffset++];
                        this.group[this.groupLength++] = input[inputOffset++];
                    }
                    if ((taken & 1) != 0) {
                        this.group[this.groupLength++] = input[inputOffset++];
                    }
                    inputCount -= taken;
                    // An incomplete group waits for more input. Without flush, the loop exits and
                    // the bytes stay in group for the next call.
                    if (this.groupLength != 3) {
                        continue;
                    }
                }
                if (this.groupLength != 0) {
                    if (this.groupLength != 3) {
                        // A short final group is zero-padded. A single byte 0x41 gives 16, 16, 0,
                        // 0, which encode as 48, 48, 96, 96, and it counts as one byte.
                        Array.Clear(this.group, this.groupLength, 3 - this.groupLength);
                    }
                    this.lineBuffer[this.lineLength++] = EncodeChar(this.group[0] >> 2);
                    this.lineBuffer[this.lineLength++] = EncodeChar(this.group[0] << 4 | this.group[1] >> 4);
                    this.lineBuffer[this.lineLength++] = EncodeChar(this.group[1] << 2 | this.group[2] >> 6);
                    this.lineBuffer[this.lineLength++] = EncodeChar(this.group[2]);
                    this.lineByteCount += this.groupLength;
                    this.groupLength = 0;
                }
                // 61 is the length slot plus 15 groups of 4, which is 45 input bytes. On flush a
                // shorter line closes too, and the line opened after the last data line closes at
                // once as the empty terminator.
                if (this.lineLength == 61 || (flush && inputCount == 0)) {
                    this.lineBuffer[0] = EncodeChar(this.lineByteCount);
                    this.lineBuffer[this.lineLength++] = 13;
                    this.lineBuffer[this.lineLength++] = 10;
                    this.hasPendingOutput = true;
                    break;
                }
            }
            if (!this.hasPendingOutput) {
                this.UpdateProgress(inputOffset, inputCount, outputOffset, flush, progress);
                return;
            }
        }
    }

    private void UpdateProgress(int inputOffset, int inputCount, int outputOffset, bool flush, WindowSettings progress) {
        progress.SetWidth(inputOffset - progress.Width);
        progress.SetHeight(outputOffset - progress.Height);
        // Reports completion only when all input is used and, when flushing, nothing is left to
        // write. Only then is linesStarted cleared.
        progress.SetVisible(inputCount == 0 && (!flush || 0 == this.lineLength));
        if (flush && progress.Visible) {
            this.linesStarted = 0;
        }
    }

    internal sealed override void Reset()
    {
        this.linesStarted = 0;
        this.linePosition = 0;
        this.lineLength = 0;
        this.lineByteCount = 0;
        this.groupLength = 0;
    }

    private static byte EncodeChar(int value)
    {
        // Zero maps to 96 rather than space, and other 6-bit values add 32, so 45 becomes 77 and
        // 63 becomes 95.
        if ((value & 63) == 0)
        {
            return 96;
        }
        return (byte)((value & 63) + 32);
    }

    internal sealed override int GetMaxEncodedLength(int inputLength)
    {
        int num = 0;
        // Rounds up with one spare group. 45 bytes give 64 characters, so 2 lines of 63 make 126
        // bytes before any header and trailer.
        int num2 = (inputLength + 3) / 3 * 4;
        int num3 = (num2 + 60) / 60;
        num = num3 * 63;
        if (this.fileName != null)
        {
            num += beginPrefix.Length + EncoderBase.fqr.Length;
            num += this.fileName.Length;
            num += endLine.Length;
        }
        return num;
    }

    protected override void Dispose(bool disposing)
    {
        base.fqt(disposing);
    }

    static UuEncoder()
    {
        endLine = Encoding.ASCII.GetBytes("end\r\n");
        beginPrefix = Encoding.ASCII.GetBytes("begin 600 ");
    }
}
