/*
 * Encodes a byte stream of header text in a named charset as a run of encoded words, each
 * "=?charset?Q?...?=" or "=?charset?B?...?=", with every word after the first preceded by a space.
 * EncodeCore is resumable. It builds one word at a time in outputBuffer, drains that word into the
 * caller's output, and keeps word, mode and lead-byte state in fields between calls, so input may
 * arrive in pieces. Q encoding is used unless the code page forces Base64. Too many escapes in one
 * word switch that word to Base64, and when this happens on the first word, every later word
 * switches too. Reset, or a completed flush, makes the next call start fresh.
 */
using System;

internal class HeaderEncoder : TransformBase
{
    private static readonly byte[] Base64Marker;
    private static readonly byte[] EncodedWordEnd;
    private static readonly byte[] EncodedWordStart;
    private static readonly byte[] QuotedPrintableMarker;
    private static readonly byte[] FoldingWhitespace;

    /// <summary>
    /// Raw input bytes of the current Q word, kept so the whole word can be re-encoded as Base64 if
    /// it switches mode.
    /// </summary>
    private byte[] pending = new byte[75];
    /// <summary>
    /// While true, the next EncodeCore call reinitialises its per-stream state and rebuilds
    /// linePrefix. SetDoubleByte is allowed only in this state.
    /// </summary>
    private bool needsReset = true;
    private byte[] triplet = new byte[3];
    private string charsetName;
    private byte[] outputBuffer;
    private int codePage;
    private bool forceBase64;
    private bool lineComplete;
    private int outputLength;
    private int outputPosition;
    private bool firstLine;
    /// <summary>
    /// Set when the first word switched from Q to Base64, so every later word starts in Base64.
    /// </summary>
    private bool switchToBase64;
    /// <summary>
    /// A lead byte of a double-byte character that is held back so that the character is not split
    /// across two encoded words.
    /// </summary>
    private bool hasLeadByte;
    private byte leadByte;
    /// <summary>
    /// Holds "\r\n =?" followed by the charset name. The first word copies it from offset 3,
    /// without the fold, and later words copy it from offset 2, keeping only the space.
    /// </summary>
    private byte[] linePrefix;
    /// <summary>
    /// The byte count the current word may reach before it is closed.
    /// </summary>
    private int lineLimit;
    /// <summary>
    /// Offset just after "=?charset", used to rewrite the mode marker when a word switches to
    /// Base64.
    /// </summary>
    private int encodedTextStart;
    private bool inBase64;
    private int tripletCount;
    private int pendingCount;
    private int escapeCount;

    static HeaderEncoder()
    {
        Base64Marker = TextCodec.cdw("?B?");
        EncodedWordEnd = TextCodec.cdw("?=");
        EncodedWordStart = TextCodec.cdw("=?");
        QuotedPrintableMarker = TextCodec.cdw("?Q?");
        FoldingWhitespace = TextCodec.cdw("\r\n ");
    }

    internal HeaderEncoder(string charsetName)
        : base()
    {
        // Names longer than 46 bytes are rejected, so the prefix, the markers and at least some
        // encoded text still fit in the 78-byte outputBuffer.
        if (charsetName.Length > 46)
        {
            throw new ArgumentException();
        }
        this.charsetName = charsetName;
        outputBuffer = new byte[78];
        CodePageLookup charset;
        CodePageLookup.TryGetByName(charsetName, out charset);
        codePage = charset.CodePage;
        // For this fixed set of code pages, Base64 is always used. SetDoubleByte can override this
        // before encoding starts.
        forceBase64 = (932 == codePage || 936 == codePage || 950 == codePage || 949 == codePage || 874 == codePage || 10001 == codePage);
    }

    /// <summary>
    /// Encodes in 3-byte groups, padding with '=' (61) when fewer than 3 bytes remain, and returns
    /// the number of characters written. For example, 4 input bytes give 8 characters, and the last
    /// group ends in "==". It reads only inputCount bytes and does no bounds check on output.
    /// </summary>
    internal static int EncodeBase64(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset)
    {
        int num = 0;
        while (inputCount > 0)
        {
            output[outputOffset++] = Base64Tables.frp[input[inputOffset] >> 2 & 0x3F];
            output[outputOffset++] = ((inputCount < 2) ? Base64Tables.frp[(input[inputOffset] << 4) & 0x3F] : Base64Tables.frp[((input[inputOffset] << 4) | (input[inputOffset + 1] >> 4)) & 0x3F]);
            output[outputOffset++] = ((inputCount < 2) ? ((byte)61) : Base64Tables.frp[((input[inputOffset + 1] << 2) | ((inputCount < 3) ? 0 : (input[inputOffset + 2] >> 6))) & 0x3F]);
            output[outputOffset++] = ((inputCount < 3) ? ((byte)61) : Base64Tables.frp[input[inputOffset + 2] & 0x3F]);
            inputCount -= 3;
            inputOffset += 3;
            num += 4;
        }
        return num;
    }

    internal sealed override void EncodeCore(byte[] input, int inputOffset, int inputCount, byte[] output, int outputOffset, int outputCount, bool flush, ParseOptions result)
    {
        if (inputCount != 0)
        {
            if (inputOffset < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (inputCount < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (input.Length - inputOffset < inputCount)
            {
                throw new ArgumentOutOfRangeException("sizeIn");
            }
        }
        // With no output buffer the call only measures. Every byte counts as produced, but nothing
        // is copied.
        if (output == null)
        {
            outputOffset = 0;
            outputCount = int.MaxValue;
        }
        else
        {
            if (outputOffset < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (outputCount < 0)
            {
                throw new IndexOutOfRangeException();
            }
            if (output.Length - outputOffset < outputCount)
            {
                throw new ArgumentOutOfRangeException("sizeOut");
            }
        }
        // These hold the starting offsets for now, and each return turns them into bytes consumed
        // and bytes produced by subtraction.
        result.StartOffset = inputOffset;
        result.EndOffset = outputOffset;
        if (needsReset)
        {
            lineComplete = false;
            outputLength = 0;
            outputPosition = 0;
            firstLine = true;
            switchToBase64 = false;
            hasLeadByte = false;
            needsReset = false;
            byte[] array = TextCodec.cdw(charsetName);
            // For example, with a 5-byte charset name the prefix is 3 + 2 + 5 = 10 bytes long.
            linePrefix = new byte[FoldingWhitespace.Length + EncodedWordStart.Length + array.Length];
            Buffer.BlockCopy(FoldingWhitespace, 0, linePrefix, 0, FoldingWhitespace.Length);
            Buffer.BlockCopy(EncodedWordStart, 0, linePrefix, FoldingWhitespace.Length, EncodedWordStart.Length);
            Buffer.BlockCopy(array, 0, linePrefix, FoldingWhitespace.Length + EncodedWordStart.Length, array.Length);
        }
        while (true)
        {
            // A finished word is drained first. If the output fills before the word is fully
            // copied, the call returns and the next call resumes from outputPosition.
            if (lineComplete)
            {
                int num = Math.Min(outputLength, outputCount);
                if (output != null)
                {
                    Buffer.BlockCopy(outputBuffer, outputPosition, output, outputOffset, num);
                    outputCount -= num;
                }
                outputOffset += num;
                outputLength -= num;
                if (outputLength != 0)
                {
                    outputPosition += num;
                    result.StartOffset = inputOffset - result.StartOffset;
                    result.EndOffset = outputOffset - result.EndOffset;
                    // Closed only when all input is used and, if flushing, the word has fully
                    // drained. A closed flush arms a reset for the next stream.
                    result.IsClosed = inputCount == 0 && (!flush || 0 == outputLength);
                    if (flush && result.IsClosed)
                    {
                        needsReset = true;
                    }
                    return;
                }
                outputPosition = 0;
                lineComplete = false;
                firstLine = false;
            }
            if (outputLength == 0)
            {
                // Nothing is started when no input is left, unless a flush still has a held lead
                // byte to write.
                if (inputCount == 0 && (!flush || !hasLeadByte))
                {
                    result.StartOffset = inputOffset - result.StartOffset;
                    result.EndOffset = outputOffset - result.EndOffset;
                    result.IsClosed = inputCount == 0 && (!flush || 0 == outputLength);
                    if (flush && result.IsClosed)
                    {
                        needsReset = true;
                    }
                    return;
                }
                lineLimit = 75;
                int skip;
                if (firstLine)
                {
                    skip = 3;
                }
                else
                {
                    skip = 2;
                    // Continuation words begin with a space, so they get one extra byte of room.
                    lineLimit++;
                }
                Buffer.BlockCopy(linePrefix, skip, outputBuffer, outputLength, linePrefix.Length - skip);
                outputLength += linePrefix.Length - skip;
                // Two bytes are reserved so that the closing "?=" still fits. For example, the
                // first word with "utf-8" starts at 7 bytes with a limit of 73, and reaches 10
                // after "?Q?".
                lineLimit -= EncodedWordStart.Length;
                encodedTextStart = outputLength;
                if (forceBase64 || switchToBase64)
                {
                    Buffer.BlockCopy(Base64Marker, 0, outputBuffer, outputLength, Base64Marker.Length);
                    outputLength += Base64Marker.Length;
                    tripletCount = 0;
                    inBase64 = true;
                }
                else
                {
                    Buffer.BlockCopy(QuotedPrintableMarker, 0, outputBuffer, outputLength, QuotedPrintableMarker.Length);
                    outputLength += QuotedPrintableMarker.Length;
                    inBase64 = false;
                    pendingCount = 0;
                    escapeCount = 0;
                }
            }
            int value;
            if (inputCount == 0)
            {
                if (!flush)
                {
                    result.StartOffset = inputOffset - result.StartOffset;
                    result.EndOffset = outputOffset - result.EndOffset;
                    result.IsClosed = inputCount == 0 && (!flush || 0 == outputLength);
                    if (flush && result.IsClosed)
                    {
                        needsReset = true;
                    }
                    return;
                }
                // 256 is a sentinel above every byte value. It is never written as data, and it
                // makes the steps below close the current word.
                value = 256;
                if (hasLeadByte)
                {
                    hasLeadByte = false;
                    value = leadByte;
                }
            }
            else if (hasLeadByte)
            {
                value = leadByte;
                hasLeadByte = false;
            }
            else
            {
                value = input[inputOffset++];
                inputCount--;
                // A lead byte is held and then reprocessed on the next pass. If the whole
                // character can't fit in this word (8 more bytes in Base64 once a group is partly
                // filled, or two 3-byte escapes in Q), the word is closed instead, and the byte
                // stays held for the next word.
                if (codePage != 0 && CharsetValidator.tla(codePage, (byte)value))
                {
                    hasLeadByte = true;
                    leadByte = (byte)value;
                    if (inBase64 ? (tripletCount < 2 || outputLength + 4 + 4 <= lineLimit) : (outputLength + 3 + 3 <= lineLimit))
                    {
                        continue;
                    }
                    value = 256;
                }
            }
            if (inBase64)
            {
                if (value <= 255)
                {
                    triplet[tripletCount++] = (byte)value;
                }
                // A partial group is written only when the word is closing, and it is padded with
                // '='.
                if (tripletCount == 3 || (tripletCount > 0 && value > 255))
                {
                    outputBuffer[outputLength++] = Base64Tables.frp[(triplet[0] >> 2) & 0x3F];
                    outputBuffer[outputLength++] = ((tripletCount < 2) ? Base64Tables.frp[(triplet[0] << 4) & 0x3F] : Base64Tables.frp[((triplet[0] << 4) | (triplet[1] >> 4)) & 0x3F]);
                    outputBuffer[outputLength++] = ((tripletCount < 2) ? ((byte)61) : Base64Tables.frp[((triplet[1] << 2) | ((tripletCount < 3) ? 0 : (triplet[2] >> 6))) & 0x3F]);
                    outputBuffer[outputLength++] = ((tripletCount < 3) ? ((byte)61) : Base64Tables.frp[triplet[2] & 0x3F]);
                    tripletCount = 0;
                }
                // The word is closed once another 4-character group would pass the limit, or on
                // the sentinel.
                if (outputLength + 4 > lineLimit || value > 255)
                {
                    Buffer.BlockCopy(EncodedWordEnd, 0, outputBuffer, outputLength, EncodedWordEnd.Length);
                    outputLength += EncodedWordEnd.Length;
                    lineComplete = true;
                }
                continue;
            }
            if (value <= 255)
            {
                pending[pendingCount++] = (byte)value;
                if (!NeedsEscape((byte)value))
                {
                    // An unescaped space is written as '_' (95).
                    if (value == 32)
                    {
                        value = 95;
                    }
                    outputBuffer[outputLength++] = (byte)value;
                }
                else
                {
                    escapeCount++;
                    // On the 16th escape in a word, the text written so far is discarded from
                    // encodedTextStart and every pending byte is re-encoded as Base64. Up to two
                    // leftover bytes stay in triplet for the next group.
                    if (escapeCount > 15)
                    {
                        if (firstLine)
                        {
                            switchToBase64 = true;
                        }
                        outputLength = encodedTextStart;
                        Buffer.BlockCopy(Base64Marker, 0, outputBuffer, outputLength, Base64Marker.Length);
                        outputLength += Base64Marker.Length;
                        inBase64 = true;
                        tripletCount = 0;
                        for (int i = 0; i < pendingCount; i++)
                        {
                            triplet[tripletCount++] = pending[i];
                            if (tripletCount == 3)
                            {
                                outputBuffer[outputLength++] = Base64Tables.frp[(triplet[0] >> 2) & 0x3F];
                                outputBuffer[outputLength++] = Base64Tables.frp[((triplet[0] << 4) | (triplet[1] >> 4)) & 0x3F];
                                outputBuffer[outputLength++] = Base64Tables.frp[((triplet[1] << 2) | (triplet[2] >> 6)) & 0x3F];
                                outputBuffer[outputLength++] = Base64Tables.frp[triplet[2] & 0x3F];
                                tripletCount = 0;
                            }
                        }
                        continue;
                    }
                    // If the 3-byte escape won't fit, the byte is pushed back onto the input and
                    // the word is closed, so the byte is read again for the next word.
                    if (outputLength + 3 > lineLimit)
                    {
                        inputCount++;
                        inputOffset--;
                        value = 256;
                    }
                    else
                    {
                        outputBuffer[outputLength++] = 61;
                        outputBuffer[outputLength++] = TransformBase.frm[value >> 4];
                        outputBuffer[outputLength++] = TransformBase.frm[value & 0xF];
                    }
                }
            }
            // In Q mode the word closes on reaching the limit exactly or on the sentinel.
            if (outputLength == lineLimit || value > 255)
            {
                Buffer.BlockCopy(EncodedWordEnd, 0, outputBuffer, outputLength, EncodedWordEnd.Length);
                outputLength += EncodedWordEnd.Length;
                outputPosition = 0;
                lineComplete = true;
            }
        }
    }

    protected override void Finish(bool flag)
    {
        base.frn(flag);
    }

    /// <summary>
    /// Every byte of 128 or above is escaped. Lower bytes are escaped when their entry in the
    /// shared table has bit 0x10 set.
    /// </summary>
    private static bool NeedsEscape(byte value)
    {
        if (value >= 128)
        {
            return true;
        }
        return !(0 == (Base64Tables.frs[(int)value] & 0x10));
    }

    internal sealed override void Reset()
    {
        // The state is cleared lazily, at the start of the next EncodeCore call.
        needsReset = true;
    }

    internal void SetDoubleByte(bool value)
    {
        // Only allowed before encoding starts or after a reset, so the mode can't change partway
        // through a stream.
        if (!needsReset)
        {
            throw new MimeParserException();
        }
        forceBase64 = value;
    }
}
