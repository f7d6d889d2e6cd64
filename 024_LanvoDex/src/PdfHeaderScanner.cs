/// <summary>
/// Sniffs the start of a stream to choose a text encoding, then hands out decoded characters or
/// readers that wrap the stream from its starting position. The constructor buffers the start of
/// the stream, matches it against the mark table to set the detected encoding, and records how far
/// RestoreSource must skip. Callers decode the buffer with StartEncodingProbe, step through other
/// encodings with TryAdvanceEncodingProbe and settle with FinishEncodingProbe. They read through
/// ReadChar within a 512-character budget. Every Reset rewinds the stream and drops the decoded
/// text until a probe method decodes the buffer again.
/// </summary>
internal class PdfHeaderScanner
{
    private const int NoProbe = -1;
    private const int DefaultEncodingIndex = 0;
    private const int ZeroOffset = 0;
    private const int BufferChunkSize = 512;

    /// <summary>
    /// Parallel to encodings: a match on the mark at index i selects encodings[i].
    /// </summary>
    private static readonly byte[][] byteOrderMarks;

    private static readonly System.Text.Encoding[] encodings;

    /// <summary>
    /// Encoding indexes tried in turn while probing, so index 2 (Unicode, UTF-16 little-endian) is
    /// tried second.
    /// </summary>
    private static readonly int[] probeOrder;

    private static readonly int lastEncodingIndex;

    /// <summary>
    /// Slot 5 (6 minus 1) holds UTF7; a match on that slot's mark makes RestoreSource skip past the
    /// mark.
    /// </summary>
    private static readonly int utf7EncodingIndex;

    private readonly System.IO.Stream source;

    private readonly long startPosition;

    private int detectedIndex;

    private int markLength;

    private int bufferLength;

    /// <summary>
    /// Characters ReadChar may still return in this pass; InitializeBuffer refills it to 512 while
    /// autoDetect is set.
    /// </summary>
    private int charBudget;

    private string text;

    private int textPosition;

    private int restoreOffset;

    /// <summary>
    /// Minus one means no probe is running, so GetEncodingIndex falls back to detectedIndex.
    /// </summary>
    private int probeIndex = -1;

    private byte[] buffer = ArrayUtilities.EmptyBytes;

    private bool autoDetect = true;

    public PdfHeaderScanner(System.IO.Stream stream)
    {
        InitializeBuffer();
        source = stream;
        // Reset, ReadBuffer and RestoreSource all measure from here rather than from byte 0.
        startPosition = stream.Position;
        FillBuffer();
        DetectEncoding();
    }

    [System.Runtime.CompilerServices.SpecialName]
    private int GetEncodingIndex()
    {
        if (probeIndex != -1)
        {
            return probeOrder[probeIndex];
        }

        return detectedIndex;
    }

    public void RestoreSource()
    {
        // restoreOffset is nonzero only when DetectEncoding matched the UTF7 slot; otherwise this
        // rewinds to the start.
        source.Position = startPosition + restoreOffset;
    }

    /// <summary>
    /// Keeps the buffered bytes, probeIndex and markLength but clears text, so a probe method must
    /// decode again before ReadChar or ContainsText.
    /// </summary>
    private void Reset()
    {
        source.Position = startPosition;
        text = null;
        textPosition = 0;
        autoDetect = true;
        InitializeBuffer();
    }

    private bool FillBuffer()
    {
        if (HasRoomInBuffer())
        {
            return false;
        }

        int previousLength = bufferLength;
        // Sizes grow 512, 2048, 8192; ReadBuffer refills from the start rather than appending, so
        // the new array holds the whole prefix.
        buffer = new byte[buffer.Length == 0 ? 512 : buffer.Length * 4];
        ReadBuffer();
        // False when the stream yielded no extra bytes, which stops HasMoreText from decoding
        // again.
        return bufferLength > previousLength;
    }

    private void ReadBuffer()
    {
        source.Position = startPosition;
        bufferLength = 0;
        int read;
        // Loops because Stream.Read may return fewer bytes than asked; it ends at end of stream or
        // when a full buffer leaves a count of zero.
        while ((read = source.Read(buffer, bufferLength, buffer.Length - bufferLength)) > 0)
        {
            bufferLength += read;
        }
    }

    private void DetectEncoding()
    {
        // When too few bytes are buffered, detection is skipped, leaving detectedIndex and
        // markLength at 0 and thus encodings[0].
        if (bufferLength < ByteMarkers.zqa.Length)
        {
            return;
        }

        // Scans from the last entry down; on a match, markLength keeps that mark's length as the
        // decoding offset.
        for (detectedIndex = byteOrderMarks.Length - 1; detectedIndex >= 0; detectedIndex--)
        {
            byte[] mark = byteOrderMarks[detectedIndex];
            markLength = mark.Length;
            int i = 0;
            while (i < markLength && mark[i] == buffer[i])
            {
                i++;
            }

            if (i == markLength)
            {
                break;
            }
        }

        restoreOffset = detectedIndex == utf7EncodingIndex ? markLength : 0;
    }

    public bool MatchesPrefix(string prefix)
    {
        if (bufferLength < prefix.Length)
        {
            return false;
        }

        // Each character is compared with one byte by numeric value, starting at byte 0 even when
        // a mark was detected.
        for (int i = 0; i < prefix.Length; i++)
        {
            if (buffer[i] != prefix[i])
            {
                return false;
            }
        }

        return true;
    }

    public ByteReader3 GetReader()
    {
        Reset();
        return new ByteReader3(source);
    }

    public KeywordToken MatchKeyword()
    {
        // Rewinding first makes KeywordToken read from startPosition.
        Reset();
        if (!MatchesPrefix(LanvoDex.Actions.PdfNamedAction.b("", 11)))
        {
            return null;
        }

        return new KeywordToken(source);
    }

    public HeaderSignature ReadSignature()
    {
        Reset();
        if (!HeaderSignature.akdt(buffer, bufferLength))
        {
            return null;
        }

        return new HeaderSignature(source);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasMoreText()
    {
        if (charBudget <= 0)
        {
            return false;
        }

        if (textPosition < text.Length)
        {
            return true;
        }

        // A full buffer means more bytes may follow: it grows, the whole buffer is decoded again
        // from after the mark, and textPosition carries over.
        if (!HasRoomInBuffer() && FillBuffer())
        {
            text = CurrentEncoding().GetString(buffer, markLength, bufferLength - markLength);
        }

        return textPosition < text.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasRoomInBuffer()
    {
        return bufferLength != buffer.Length;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public System.Text.Encoding CurrentEncoding()
    {
        return encodings[GetEncodingIndex()];
    }

    public void StartEncodingProbe()
    {
        Reset();
        probeIndex = 0;
        text = CurrentEncoding().GetString(buffer, markLength, bufferLength - markLength);
    }

    public void FinishEncodingProbe()
    {
        Reset();
        probeIndex = -1;
        text = CurrentEncoding().GetString(buffer, markLength, bufferLength - markLength);
    }

    public bool TryAdvanceEncodingProbe()
    {
        Reset();
        probeIndex++;
        if (probeIndex == probeOrder.Length)
        {
            return false;
        }

        // Passes over the detected encoding: with detectedIndex 2, advancing from probe 0 lands on
        // probe 2 (UTF7).
        if (probeOrder[probeIndex] == detectedIndex)
        {
            probeIndex++;
        }

        if (probeIndex == probeOrder.Length)
        {
            return false;
        }

        text = CurrentEncoding().GetString(buffer, markLength, bufferLength - markLength);
        return true;
    }

    public void InitializeBuffer()
    {
        // Reset and RestartDecoding set autoDetect first, so only a direct call after
        // DisableAutoDetect leaves the budget unchanged.
        if (autoDetect)
        {
            charBudget = 512;
        }
    }

    public bool ContainsText(string value)
    {
        // Searches only the first 512 characters from position 0, regardless of textPosition.
        return text.IndexOf(value, 0, System.Math.Min(text.Length, 512)) != -1;
    }

    public void DisableAutoDetect()
    {
        autoDetect = false;
    }

    public char ReadChar()
    {
        if (!HasMoreText())
        {
            return '\0';
        }

        charBudget--;
        return text[textPosition++];
    }

    public void UnreadChar()
    {
        // Undoes exactly one ReadChar, restoring both its budget and its position.
        charBudget++;
        textPosition--;
    }

    public void RestartDecoding()
    {
        textPosition = 0;
        autoDetect = true;
        InitializeBuffer();
    }

    static PdfHeaderScanner()
    {
        byteOrderMarks = new byte[7][]
        {
        ArrayUtilities.EmptyBytes,
        ByteMarkers.zqd,
        ByteMarkers.zqc,
        ByteMarkers.zqf,
        ByteMarkers.zqe,
        ByteMarkers.zqa,
        ByteMarkers.zqb
    };
        // Index 0, code page 1252, pairs with the first mark entry and is used when detection is
        // skipped.
        encodings = new System.Text.Encoding[7]
        {
        System.Text.Encoding.GetEncoding(1252),
        System.Text.Encoding.BigEndianUnicode,
        System.Text.Encoding.Unicode,
        System.Text.Encoding.GetEncoding(12001),
        System.Text.Encoding.UTF32,
        System.Text.Encoding.UTF7,
        System.Text.Encoding.UTF8
    };
        probeOrder = new int[6] { 0, 2, 5, 1, 4, 3 };
        lastEncodingIndex = encodings.Length - 1;
        utf7EncodingIndex = lastEncodingIndex - 1;
    }
}
