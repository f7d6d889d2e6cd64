/*
 * Buffers the start of a stream, picks a text encoding from a leading byte signature, decodes the
 * buffered bytes and hands out characters one at a time, at most 512 between budget resets. The
 * constructor reads the first 512 bytes and runs signature detection. A caller then sets the text
 * through ReadTextWithoutEncoding, ReadTextFirstEncoding or TryNextEncoding before calling HasNext
 * or ReadChar, since those read the text field. Each of these calls Restart, which rewinds the
 * stream and resets reading but keeps the buffer, detected index and fallback index. The factory
 * methods also restart and hand the rewound stream to another reader after checking the buffer's
 * leading bytes.
 */
using System;
using System.Text;

internal class EncodingSniffingReader
{
    private const int NoFallback = -1;

    private const int StartOffset = 0;

    private const int StartIndex = 0;

    private const int HeadLength = 512;

    /// <summary>
    /// Parallel to Encodings: entry i is the byte prefix that selects Encodings[i]. Entry 0 is
    /// empty, so it matches any buffer.
    /// </summary>
    private static readonly byte[][] Signatures;

    private static readonly Encoding[] Encodings;

    /// <summary>
    /// Indexes into Encodings that TryNextEncoding tries, in this order; index 6 is not listed.
    /// </summary>
    private static readonly int[] FallbackOrder;

    private static readonly int LastEncodingIndex;

    private static readonly int SecondLastEncodingIndex;

    private readonly System.IO.Stream stream;

    private readonly long startPosition;

    /// <summary>
    /// Index of the matched signature; stays 0 when the buffer is shorter than the index-5
    /// signature.
    /// </summary>
    private int detectedIndex;

    private int signatureLength;

    private int bufferLength;

    /// <summary>
    /// -1 selects detectedIndex; any other value selects FallbackOrder[fallbackIndex]. Restart
    /// leaves it unchanged.
    /// </summary>
    private int fallbackIndex = -1;

    private byte[] buffer = ArrayHelpers.EmptyBytes;

    /// <summary>
    /// Character budget: ReadChar spends one unit, UnreadChar returns one, and HasNext reports
    /// false once it reaches zero.
    /// </summary>
    private int remainingHead;

    private string text;

    private int textPosition;

    private bool detectionEnabled = true;

    /// <summary>
    /// Bytes past startPosition that RewindToMark skips; nonzero only when the index-5 signature
    /// matched.
    /// </summary>
    private int signatureOffset;

    private int EncodingIndex
    {
        get
        {
            if (fallbackIndex != -1)
            {
                return FallbackOrder[fallbackIndex];
            }
            return detectedIndex;
        }
    }

    public EncodingSniffingReader(System.IO.Stream stream)
    {
        InitializeState();
        this.stream = stream;
        startPosition = stream.Position;
        GrowBuffer();
        DetectSignature();
    }

    public void RewindToMark()
    {
        stream.Position = startPosition + signatureOffset;
    }

    private void Restart()
    {
        stream.Position = startPosition;
        text = null;
        textPosition = 0;
        detectionEnabled = true;
        InitializeState();
    }

    /// <summary>
    /// Returns false without reading when the last fill stopped short of capacity, which means the
    /// stream ended inside the buffer. Otherwise capacity goes 512, 2048, 8192 and so on, and the
    /// whole buffer is refilled from startPosition. The result is true only if more bytes arrived.
    /// For a 2000-byte stream the first fill gets 512 bytes and the next grows to 2048 and gets all
    /// 2000.
    /// </summary>
    private bool GrowBuffer()
    {
        if (HasBufferedData())
        {
            return false;
        }
        int previousLength = bufferLength;
        buffer = new byte[buffer.Length == 0 ? 512 : (buffer.Length * 4)];
        FillBuffer();
        return bufferLength > previousLength;
    }

    private void FillBuffer()
    {
        stream.Position = startPosition;
        bufferLength = 0;
        int read;
        // Read returns 0 at end of stream, and also once the buffer is full and the requested
        // count is 0, which ends the loop.
        while ((read = stream.Read(buffer, bufferLength, buffer.Length - bufferLength)) > 0)
        {
            bufferLength += read;
        }
    }

    private void DetectSignature()
    {
        // Too few bytes to test the signatures, so detectedIndex and signatureLength keep their
        // current values.
        if (bufferLength < CodePageMapper.abqk.Length)
        {
            return;
        }
        // Higher indexes are tested first, so a later entry wins over an earlier one that also
        // matches. Empty entry 0 always matches, so the loop ends with detectedIndex at least 0.
        for (detectedIndex = Signatures.Length - 1; detectedIndex >= 0; detectedIndex--)
        {
            byte[] signature = Signatures[detectedIndex];
            signatureLength = signature.Length;
            int i = 0;
            while (i < signatureLength && signature[i] == buffer[i])
            {
                i++;
            }
            if (i == signatureLength)
            {
                break;
            }
        }
        // Only an index-5 match moves the mark past the signature; every other match makes
        // RewindToMark return to the stream start.
        signatureOffset = detectedIndex == SecondLastEncodingIndex ? signatureLength : 0;
    }

    public bool MatchesAhead(string value)
    {
        // Compares each char's numeric value with the byte at the same offset from the buffer
        // start, so only characters below 256 can match.
        if (bufferLength < value.Length)
        {
            return false;
        }
        for (int i = 0; i < value.Length; i++)
        {
            if (buffer[i] != value[i])
            {
                return false;
            }
        }
        return true;
    }

    public FdfDocument CreateByteReader()
    {
        Restart();
        return new FdfDocument(stream);
    }

    public ZipReader ReadTokenObject()
    {
        Restart();
        // "xref" is checked against the first buffered bytes, which were read from startPosition.
        if (!MatchesAhead("xref"))
        {
            return null;
        }
        return new ZipReader(stream);
    }

    public OleCompoundFile ReadSignatureObject()
    {
        Restart();
        if (!OleCompoundFile.HasValidSignature(buffer, bufferLength))
        {
            return null;
        }
        return new OleCompoundFile(stream);
    }

    public bool HasNext()
    {
        if (remainingHead <= 0)
        {
            return false;
        }
        if (textPosition < text.Length)
        {
            return true;
        }
        // When the decoded text is used up and the buffer was full, the buffer grows and the whole
        // buffer is decoded again. textPosition is kept, so reading resumes with the newly decoded
        // characters.
        if (!HasBufferedData() && GrowBuffer())
        {
            text = CurrentEncoding().GetString(buffer, signatureLength, bufferLength - signatureLength);
        }
        return textPosition < text.Length;
    }

    public bool HasBufferedData()
    {
        return bufferLength != buffer.Length;
    }

    public Encoding CurrentEncoding()
    {
        return Encodings[EncodingIndex];
    }

    public void ReadTextFirstEncoding()
    {
        Restart();
        // FallbackOrder[0] is 0, so this always decodes with Encodings[0] (code page 1252),
        // whatever was detected.
        fallbackIndex = 0;
        text = CurrentEncoding().GetString(buffer, signatureLength, bufferLength - signatureLength);
    }

    public void ReadTextWithoutEncoding()
    {
        Restart();
        fallbackIndex = -1;
        // Decoding skips signatureLength bytes, the prefix matched at detection, whichever
        // encoding is selected.
        text = CurrentEncoding().GetString(buffer, signatureLength, bufferLength - signatureLength);
    }

    public bool TryNextEncoding()
    {
        Restart();
        // Steps through FallbackOrder and skips the entry equal to detectedIndex. With
        // detectedIndex 2 and starting from -1, the first call uses index 0. The second skips
        // FallbackOrder[1]=2 and uses index 5. The method returns false once the list is
        // exhausted.
        fallbackIndex++;
        if (fallbackIndex == FallbackOrder.Length)
        {
            return false;
        }
        if (FallbackOrder[fallbackIndex] == detectedIndex)
        {
            fallbackIndex++;
        }
        if (fallbackIndex == FallbackOrder.Length)
        {
            return false;
        }
        text = CurrentEncoding().GetString(buffer, signatureLength, bufferLength - signatureLength);
        return true;
    }

    public void InitializeState()
    {
        // After DisableDetection, a direct call leaves the budget unchanged. Restart and
        // ResetState re-enable detection first, so they always refill it to 512.
        if (detectionEnabled)
        {
            remainingHead = 512;
        }
    }

    public bool ContainsInHead(string value)
    {
        // Searches only the first 512 decoded characters, or fewer when the text is shorter.
        return text.IndexOf(value, 0, Math.Min(text.Length, 512)) != -1;
    }

    public void DisableDetection()
    {
        detectionEnabled = false;
    }

    public char ReadChar()
    {
        if (!HasNext())
        {
            // '\0' means the text is exhausted or the budget is spent.
            return '\0';
        }
        remainingHead--;
        return text[textPosition++];
    }

    public void UnreadChar()
    {
        // Undoes one ReadChar: steps back one character and returns its budget unit.
        remainingHead++;
        textPosition--;
    }

    public void ResetState()
    {
        // Unlike Restart, keeps the stream position, the decoded text and the encoding choice, and
        // only rewinds reading to the first character.
        textPosition = 0;
        detectionEnabled = true;
        InitializeState();
    }

    static EncodingSniffingReader()
    {
        Signatures = new byte[7][]
        {
            ArrayHelpers.EmptyBytes,
            CodePageMapper.abqn,
            CodePageMapper.abqm,
            CodePageMapper.abqp,
            CodePageMapper.abqo,
            CodePageMapper.abqk,
            CodePageMapper.abql
        };
        Encodings = new Encoding[7]
        {
            Encoding.GetEncoding(1252),
            Encoding.BigEndianUnicode,
            Encoding.Unicode,
            Encoding.GetEncoding(12001),
            Encoding.UTF32,
            Encoding.UTF7,
            Encoding.UTF8
        };
        FallbackOrder = new int[6] { 0, 2, 5, 1, 4, 3 };
        LastEncodingIndex = Encodings.Length - 1;
        // Index 5, the only entry whose signature RewindToMark skips.
        SecondLastEncodingIndex = LastEncodingIndex - 1;
    }
}
