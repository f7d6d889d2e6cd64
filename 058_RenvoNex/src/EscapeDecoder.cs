/*
 * Decodes a byte array, split into a run of FileStat segments, into a char buffer, then hands the
 * chars out as whitespace/text tokens or as raw character reads. FillCharBuffer does the decoding.
 * It walks segments from segmentIndex up to segmentLimit: plain ranges are decoded straight from
 * input with a cached System.Text.Decoder, special-file segments are first staged as bytes in
 * pendingBytes, and FIFO segments' code points are written directly. NextToken, WriteTokens,
 * TextConverter.Read and FlushTo all consume charBuffer from charOffset and refill it only once
 * charCount reaches zero. Initialize or ResetState must run before reading, because they set
 * segmentIndex to -1 and segmentBase to inputOffset; the nested structs only forward to this
 * shared instance state.
 */
using System;
using System.Collections.Generic;
using System.Text;

internal class EscapeDecoder
{
    /// <summary>
    /// Staging buffer of 256 bytes for special-file segments; pendingOffset and pendingCount mark
    /// the bytes in it not yet decoded.
    /// </summary>
    private byte[] pendingBytes;
    private int pendingCount;
    private int pendingOffset;
    /// <summary>
    /// Holds 1025 chars: 1024 for decoded text plus one slot for the '\0' written after the last
    /// char, which stops the scanning loops in NextToken and WriteTokens.
    /// </summary>
    private char[] charBuffer;
    private int charCount;
    private int charOffset;
    /// <summary>
    /// Index of the current segment; it is -1 before the first Advance and equals segmentLimit once
    /// all segments are used.
    /// </summary>
    private int segmentIndex;
    private int segmentConsumed;
    /// <summary>
    /// Offset in input where the current segment starts; segmentConsumed counts the bytes of that
    /// segment already taken.
    /// </summary>
    private int segmentBase;
    private byte[] input;
    /// <summary>
    /// Holds decoders pushed out of recentDecoders, so their partial-character state is kept for
    /// later reuse.
    /// </summary>
    private Dictionary<int, Decoder> decoderCache;
    private TokenFlags category;
    private int tokenLength;
    private int tokenStart;
    private ushort fallbackChar;
    private int segmentCount;
    /// <summary>
    /// The four most recently used code page/decoder pairs; recentIndex marks the one returned
    /// last.
    /// </summary>
    private DecoderEntry[] recentDecoders;
    private int recentIndex;
    private int inputOffset;
    private FileStat[] segments;
    private int segmentLimit;
    private bool flushPending;
    private int codePage;
    private CharsetKind fallback;

    internal EscapeDecoder(byte[] input, FileStat[] segments)
    {
        this.input = input;
        this.segments = segments;
    }

    /// <summary>
    /// Appends bytes for the current special-file segment to pendingBytes. Returns true when that
    /// segment is fully taken, and false when it is only partly taken or the buffer was already
    /// full. Kind 28672 copies from input at segmentBase + segmentConsumed, limited by both the
    /// segment's remaining Device length and the free room; e.g. Device 300 with 200 bytes already
    /// staged and nothing consumed copies 56 bytes and returns false. Kind 32768 adds one byte from
    /// the low eight bits of Position. Kind 40960 adds spaces, or with FlushPending set only skips
    /// the bytes. Any other kind adds nothing.
    /// </summary>
    private bool FillPendingBytes()
    {
        if (pendingBytes == null)
        {
            pendingBytes = new byte[256];
        }
        if (pendingBytes.Length == pendingCount)
        {
            return false;
        }
        ushort kind = segments[segmentIndex].FileType;
        if (kind == 28672)
        {
            int count = Math.Min(segments[segmentIndex].Device - segmentConsumed, pendingBytes.Length - pendingCount);
            Buffer.BlockCopy(input, segmentBase + segmentConsumed, pendingBytes, pendingOffset + pendingCount, count);
            pendingCount += count;
            segmentConsumed += count;
            return segmentConsumed == segments[segmentIndex].Device;
        }
        if (kind == 32768)
        {
            pendingBytes[pendingOffset + pendingCount] = (byte)segments[segmentIndex].Position;
            pendingCount++;
            return true;
        }
        if (kind == 40960)
        {
            int count = Math.Min(segments[segmentIndex].Device - segmentConsumed, pendingBytes.Length - pendingCount);
            if (!flushPending)
            {
                for (int i = 0; i < count; i++)
                {
                    pendingBytes[pendingOffset + pendingCount] = 32;
                    pendingCount++;
                }
            }
            segmentConsumed += count;
            return segmentConsumed == segments[segmentIndex].Device;
        }
        return segmentConsumed == segments[segmentIndex].Device;
    }

    private bool CurrentIsValid()
    {
        return segments[segmentIndex].IsValid;
    }

    private bool CurrentIsSpecialFile()
    {
        return segments[segmentIndex].IsSpecialFile();
    }

    private bool CurrentIsFifo()
    {
        return segments[segmentIndex].IsFifo();
    }

    /// <summary>
    /// Refills charBuffer from offset 0 and returns false only when nothing was decoded. Any chars
    /// still buffered would be overwritten, so callers call it only once charCount is zero. It
    /// keeps converting while at least 32 slots are free. Each pass first drains pendingBytes, then
    /// skips valid segments, then handles one run of special-file, FIFO or plain segments. When
    /// Convert reports completed false, not all input was converted, so the loop stops and the
    /// saved offsets resume it on the next refill.
    /// </summary>
    private bool FillCharBuffer()
    {
        if (charBuffer == null)
        {
            charBuffer = new char[1025];
        }
        int space = charBuffer.Length - 1;
        int filled = 0;
        charOffset = 0;
        while (space >= 32)
        {
            int bytesUsed;
            int charsUsed;
            bool completed;
            if (pendingCount != 0 || pendingOffset != 0)
            {
                Decoder pendingDecoder = GetDecoder();
                // Staged bytes are flushed through the decoder when the current segment is of the
                // flush kind or is the limit, so a trailing partial character is not kept in the
                // decoder's state.
                bool flushPendingBytes = IsFlushSegment(segmentIndex);
                pendingDecoder.Convert(pendingBytes, pendingOffset, pendingCount, charBuffer, filled, space, flushPendingBytes, out bytesUsed, out charsUsed, out completed);
                filled += charsUsed;
                space -= charsUsed;
                pendingOffset += bytesUsed;
                pendingCount -= bytesUsed;
                if (!completed)
                {
                    break;
                }
                // The staging buffer is fully drained here, so the next fill writes from offset
                // zero again.
                pendingOffset = 0;
                if (space < 32)
                {
                    break;
                }
            }
            if (segmentIndex == segmentLimit)
            {
                break;
            }
            // segmentIndex is -1 on the first call, so at least one Advance runs to reach segment
            // 0; valid segments are passed over without producing any output.
            if (segmentIndex == -1 || CurrentIsValid())
            {
                do
                {
                    Advance();
                }
                while (segmentIndex != segmentLimit && CurrentIsValid());
                if (segmentIndex == segmentLimit)
                {
                    break;
                }
            }
            // Gathers consecutive special-file segments into pendingBytes, stepping over valid
            // ones. When FillPendingBytes leaves a segment partly taken, the loop stops without
            // advancing, so the next pass decodes the staged bytes and then continues the same
            // segment.
            if (CurrentIsSpecialFile())
            {
                while (true)
                {
                    if (!CurrentIsValid())
                    {
                        if (!CurrentIsSpecialFile() || !FillPendingBytes())
                        {
                            break;
                        }
                    }
                    Advance();
                    if (segmentIndex == segmentLimit)
                    {
                        break;
                    }
                }
            }
            else if (CurrentIsFifo())
            {
                while (true)
                {
                    if (!CurrentIsValid())
                    {
                        if (!CurrentIsFifo())
                        {
                            break;
                        }
                        // Position holds a code point here. Values above 0xFFFF need two chars, so
                        // two free slots are required before writing either case; e.g. 0x1F600
                        // becomes a high and a low surrogate, and space drops by 2.
                        int codePoint = segments[segmentIndex].Position;
                        if (space < 2)
                        {
                            break;
                        }
                        if (codePoint <= 65535)
                        {
                            charBuffer[filled++] = (char)codePoint;
                            space--;
                        }
                        else
                        {
                            charBuffer[filled++] = CharClassifier.GetHighSurrogate(codePoint);
                            charBuffer[filled++] = CharClassifier.GetLowSurrogate(codePoint);
                            space -= 2;
                        }
                    }
                    Advance();
                    if (segmentIndex == segmentLimit)
                    {
                        break;
                    }
                }
            }
            else
            {
                Decoder decoder = GetDecoder();
                // Whether to flush depends on the segment after this one, so a character split
                // across adjacent plain segments is not cut; IsFlushSegment returns true at the
                // range limit before reading segments[index].
                bool flush = IsFlushSegment(segmentIndex + 1);
                // The segment is decoded straight from input starting at segmentBase +
                // segmentConsumed. When the output fills, segmentConsumed records how far decoding
                // got, and the break leaves this segment current for the next refill.
                decoder.Convert(input, segmentBase + segmentConsumed, segments[segmentIndex].Device - segmentConsumed, charBuffer, filled, space, flush, out bytesUsed, out charsUsed, out completed);
                filled += charsUsed;
                space -= charsUsed;
                segmentConsumed += bytesUsed;
                if (!completed)
                {
                    break;
                }
                Advance();
            }
        }
        // Writes the '\0' sentinel after the last char; slot 1024 is always free because space
        // started at Length - 1.
        charCount = filled;
        charBuffer[charCount] = '\0';
        return filled != 0;
    }

    /// <summary>
    /// Returns the decoder for codePage. It checks the last-used entry, then the other slots of
    /// recentDecoders, then decoderCache, and only then creates a decoder through CodePageLookup. A
    /// new decoder goes into the next slot in round-robin order. A decoder already in that slot is
    /// moved to decoderCache, unless one for its code page is already there. Reusing one instance
    /// per code page keeps a character that is split across Convert calls intact.
    /// </summary>
    private Decoder GetDecoder()
    {
        if (recentDecoders == null)
        {
            recentDecoders = new DecoderEntry[4];
            // Starting at the last slot makes the first insert wrap around to slot 0.
            recentIndex = recentDecoders.Length - 1;
        }
        // Empty slots hold code page 0, so turning 0 into 1252 here keeps them from ever matching.
        if (codePage == 0)
        {
            codePage = 1252;
        }
        if (recentDecoders[recentIndex].CodePage == codePage)
        {
            return recentDecoders[recentIndex].Decoder;
        }
        for (int i = 0; i < recentDecoders.Length; i++)
        {
            if (recentDecoders[i].CodePage == codePage)
            {
                recentIndex = i;
                return recentDecoders[i].Decoder;
            }
        }
        Decoder decoder = null;
        if (decoderCache != null && decoderCache.ContainsKey(codePage))
        {
            decoder = decoderCache[codePage];
        }
        if (decoder == null)
        {
            int pageToLoad = codePage;
            // Code page 42 is loaded as 28591, but the entry is still stored under 42, so later
            // lookups for 42 hit it.
            if (pageToLoad == 42)
            {
                pageToLoad = 28591;
            }
            decoder = CodePageLookup.GetEncodingByCodePage(pageToLoad).GetDecoder();
        }
        recentIndex = (recentIndex + 1) % recentDecoders.Length;
        if (recentDecoders[recentIndex].Decoder != null)
        {
            if (decoderCache == null)
            {
                decoderCache = new Dictionary<int, Decoder>();
            }
            if (!decoderCache.ContainsKey(recentDecoders[recentIndex].CodePage))
            {
                decoderCache[recentDecoders[recentIndex].CodePage] = recentDecoders[recentIndex].Decoder;
            }
        }
        recentDecoders[recentIndex].Decoder = decoder;
        recentDecoders[recentIndex].CodePage = codePage;
        return decoder;
    }

    /// <summary>
    /// Sets the segment range and fallback character, then rewinds. inputOffset must be stored
    /// before ResetState, which copies it into segmentBase.
    /// </summary>
    internal void Initialize(ushort fallbackChar, int segmentLimit, int inputOffset, int segmentCount)
    {
        this.fallbackChar = fallbackChar;
        this.inputOffset = inputOffset;
        this.segmentCount = segmentCount;
        this.segmentLimit = segmentLimit;
        ResetState();
    }

    /// <summary>
    /// Moves to the next segment, adding the finished segment's Device length to segmentBase; at -1
    /// there is no finished segment. E.g. inputOffset 10 with lengths 5 and 3 gives base 10 at
    /// segment 0 and 15 at segment 1.
    /// </summary>
    private void Advance()
    {
        if (segmentIndex >= 0)
        {
            segmentBase += segments[segmentIndex].Device;
        }
        segmentConsumed = 0;
        segmentIndex++;
    }

    /// <summary>
    /// Reads one token at charOffset, sets category, tokenStart and tokenLength, and moves
    /// charOffset past the token. Returns false only when no more chars can be decoded. Text, space
    /// and NBSP runs stop at the '\0' sentinel after the last char, so they do not cross a refill.
    /// </summary>
    private bool NextToken()
    {
        if (charCount == 0 && !FillCharBuffer())
        {
            return false;
        }
        int position = charOffset;
        tokenStart = position;
        char ch = charBuffer[position];
        // Chars above space other than NBSP form a Text run that ends at the next space, NBSP or
        // control char.
        if (ch > ' ' && ch != '\u00A0')
        {
            category = TokenFlags.Text;
            do
            {
                ch = charBuffer[++position];
            }
            while (ch > ' ' && ch != '\u00A0');
        }
        else
        {
            switch (ch)
            {
                case '\t':
                case '\n':
                case '\v':
                case '\f':
                case '\r':
                    // A line-break token also takes the following chars for which IsFlagValue4
                    // holds, but never a plain space.
                    category = TokenFlags.LineBreak;
                    do
                    {
                        ch = charBuffer[++position];
                    }
                    while (CharClassifier.IsFlagValue4(CharClassifier.GetCharFlags(ch)) && ch != ' ');
                    break;
                case ' ':
                    category = TokenFlags.Space;
                    do
                    {
                        position++;
                    }
                    while (charBuffer[position] == ' ');
                    break;
                case '\u00A0':
                    // With the default fallback, NBSPs form their own run; otherwise an NBSP
                    // starts a Text run.
                    if (fallback == default(CharsetKind))
                    {
                        category = TokenFlags.NonBreakingSpace;
                        do
                        {
                            position++;
                        }
                        while (charBuffer[position] == '\u00A0');
                    }
                    else
                    {
                        category = TokenFlags.Text;
                        do
                        {
                            ch = charBuffer[++position];
                        }
                        while (ch > ' ' && ch != '\u00A0');
                    }
                    break;
                default:
                    // Any other char below space starts a Text run that extends while HasFlagTwo
                    // holds.
                    category = TokenFlags.Text;
                    do
                    {
                        position++;
                    }
                    while (CharClassifier.HasFlagTwo(CharClassifier.GetCharFlags(charBuffer[position])));
                    break;
            }
        }
        tokenLength = position - tokenStart;
        charOffset = position;
        charCount -= tokenLength;
        return true;
    }

    /// <summary>
    /// Returns true for the limit itself, without reading segments, or for a segment whose FileType
    /// is 36864. Callers pass the result to Decoder.Convert as its flush argument.
    /// </summary>
    private bool IsFlushSegment(int index)
    {
        if (index != segmentLimit)
        {
            return segments[index].FileType == 36864;
        }
        return true;
    }

    /// <summary>
    /// Streams every remaining char to writer, classified the same way as in NextToken, until no
    /// more can be decoded. Text runs go to WriteChars with fallback, space runs become ReflowLine
    /// with the run length, and NBSP runs become ReflowLine or AddSpaces depending on reflow.
    /// </summary>
    private void WriteTokens(ElementWriter writer, bool reflow)
    {
        while (true)
        {
            if (charCount == 0 && !FillCharBuffer())
            {
                return;
            }
            int position = charOffset;
            int start = position;
            char ch = charBuffer[position];
            if (ch > ' ' && ch != '\u00A0')
            {
                do
                {
                    ch = charBuffer[++position];
                }
                while (ch > ' ' && ch != '\u00A0');
                writer.WriteChars(charBuffer, start, position - start, fallback);
            }
            else if (ch == ' ')
            {
                do
                {
                    position++;
                }
                while (charBuffer[position] == ' ');
                writer.ReflowLine(position - start);
            }
            else if (ch == '\u00A0')
            {
                if (fallback == default(CharsetKind))
                {
                    do
                    {
                        position++;
                    }
                    while (charBuffer[position] == '\u00A0');
                    if (reflow)
                    {
                        writer.ReflowLine(position - start);
                    }
                    else
                    {
                        writer.AddSpaces(position - start);
                    }
                }
                else
                {
                    // With a non-default fallback, the run continues over any char above space,
                    // NBSPs included, and is written as text.
                    do
                    {
                        position++;
                    }
                    while (charBuffer[position] > ' ');
                    writer.WriteChars(charBuffer, start, position - start, fallback);
                }
            }
            else if (ch >= '\t' && ch <= '\r')
            {
                do
                {
                    ch = charBuffer[++position];
                }
                while (CharClassifier.IsFlagValue4(CharClassifier.GetCharFlags(ch)) && ch != ' ');
                // A run of control chars counts as one line break, whatever its length.
                writer.ReflowLine(1);
            }
            else if (ch != '\0')
            {
                do
                {
                    position++;
                }
                while (CharClassifier.HasFlagTwo(CharClassifier.GetCharFlags(charBuffer[position])));
                writer.WriteChars(charBuffer, start, position - start, fallback);
            }
            else
            {
                // A '\0' is dropped by stepping over it, so the loop still makes progress.
                position++;
            }
            charOffset = position;
            charCount -= position - start;
        }
    }

    /// <summary>
    /// Clears the whole configuration, including the code page, before rewinding; cached decoders
    /// are kept.
    /// </summary>
    internal void Reset()
    {
        fallbackChar = 0;
        inputOffset = 0;
        segmentCount = 0;
        segmentLimit = 0;
        codePage = 0;
        ResetState();
    }

    /// <summary>
    /// Rewinds to before the first segment and discards buffered chars and staged bytes. Code page,
    /// fallback, FlushPending and the decoder caches are kept.
    /// </summary>
    internal void ResetState()
    {
        charOffset = (charCount = 0);
        pendingOffset = (pendingCount = 0);
        segmentIndex = -1;
        segmentBase = inputOffset;
        segmentConsumed = 0;
        tokenStart = (tokenLength = 0);
    }

    internal void SetCodePage(int codePage, CharsetKind fallback)
    {
        this.codePage = codePage;
        this.fallback = fallback;
    }

    /// <summary>
    /// Takes the top four bits of value, capped at 7: e.g. 20480 gives 5, while 28672 and anything
    /// above it give 7.
    /// </summary>
    internal static ushort GetSegmentKind(ushort value)
    {
        if (value >= 28672)
        {
            return 7;
        }
        return (ushort)(value >> 12);
    }

    /// <summary>
    /// Hands the buffered chars, and then each refilled buffer, to sink in full, and returns the
    /// total number of chars written.
    /// </summary>
    private int FlushTo(ITextSink sink)
    {
        int written = 0;
        while (charCount != 0 || FillCharBuffer())
        {
            sink.Write(charBuffer, charOffset, charCount);
            written += charCount;
            charOffset = 0;
            charCount = 0;
        }
        return written;
    }

    internal byte[] InputBytes
    {
        get
        {
            return input;
        }
    }

    internal char[] CharBuffer
    {
        get
        {
            return charBuffer;
        }
    }

    internal int SegmentIndex
    {
        get
        {
            return segmentIndex;
        }
    }

    internal int SegmentBase
    {
        get
        {
            return segmentBase;
        }
    }

    internal TokenFlags Category
    {
        get
        {
            return category;
        }
    }

    /// <summary>
    /// Returns tokenLength, the char count of the last token read by NextToken.
    /// </summary>
    internal int ConsumedBytes
    {
        get
        {
            return tokenLength;
        }
    }

    /// <summary>
    /// Returns tokenStart, the offset in CharBuffer where the last token begins.
    /// </summary>
    internal int ConsumedChars
    {
        get
        {
            return tokenStart;
        }
    }

    internal ushort FallbackChar
    {
        get
        {
            return fallbackChar;
        }
    }

    /// <summary>
    /// True when the configured segment limit is zero.
    /// </summary>
    internal bool AtStart
    {
        get
        {
            return segmentLimit == 0;
        }
    }

    /// <summary>
    /// True only when no decoded chars or staged bytes remain and every segment up to the limit has
    /// been passed.
    /// </summary>
    internal bool AtEnd
    {
        get
        {
            if (charCount != 0 || pendingCount != 0)
            {
                return false;
            }
            return segmentIndex == segmentLimit;
        }
    }

    internal PositionEnumerator Positions
    {
        get
        {
            return new PositionEnumerator(this);
        }
    }

    internal int SegmentCount
    {
        get
        {
            return segmentCount;
        }
    }

    internal int InputOffset
    {
        get
        {
            return inputOffset;
        }
    }

    internal FileStat[] Segments
    {
        get
        {
            return segments;
        }
    }

    internal SegmentEnumerator SegmentCursor
    {
        get
        {
            return new SegmentEnumerator(this);
        }
    }

    internal bool FlushPending
    {
        get
        {
            return flushPending;
        }
        set
        {
            flushPending = value;
        }
    }

    internal TextConverter Converter
    {
        get
        {
            return new TextConverter(this);
        }
    }

    internal int CodePage
    {
        get
        {
            return codePage;
        }
    }

    internal CharReader Reader
    {
        get
        {
            return new CharReader(this);
        }
    }

    internal CharsetKind Fallback
    {
        get
        {
            return fallback;
        }
    }

    /// <summary>
    /// Steps the shared decoder one segment at a time. Copies returned by GetEnumerator share the
    /// same owner, so all of them move the same position.
    /// </summary>
    internal struct PositionEnumerator
    {
        private EscapeDecoder owner;

        internal PositionEnumerator(EscapeDecoder owner)
        {
            this.owner = owner;
        }

        internal int SegmentLimit
        {
            get
            {
                return owner.segmentLimit;
            }
        }

        internal Cursor Source
        {
            get
            {
                return new Cursor(owner);
            }
        }

        /// <summary>
        /// Advances one segment and returns false once the limit is reached, including when this
        /// step lands on it.
        /// </summary>
        internal bool MoveNext()
        {
            if (owner.segmentIndex == owner.segmentLimit)
            {
                return false;
            }
            owner.Advance();
            return owner.segmentIndex != owner.segmentLimit;
        }

        internal void Reset()
        {
            owner.ResetState();
        }

        internal PositionEnumerator GetEnumerator()
        {
            return this;
        }
    }

    /// <summary>
    /// Steps the owner the same way as PositionEnumerator, but exposes Limit and a RecordRef over
    /// the owner.
    /// </summary>
    internal struct SegmentEnumerator
    {
        private EscapeDecoder owner;

        internal SegmentEnumerator(EscapeDecoder owner)
        {
            this.owner = owner;
        }

        internal int Limit
        {
            get
            {
                return owner.segmentLimit;
            }
        }

        internal RecordRef Source
        {
            get
            {
                return new RecordRef(owner);
            }
        }

        internal bool MoveNext()
        {
            if (owner.segmentIndex == owner.segmentLimit)
            {
                return false;
            }
            owner.Advance();
            return owner.segmentIndex != owner.segmentLimit;
        }

        internal void Reset()
        {
            owner.ResetState();
        }

        internal SegmentEnumerator GetEnumerator()
        {
            return this;
        }
    }

    /// <summary>
    /// Exposes token reading on the owner. ReadTokenIf reads only when condition is true; otherwise
    /// it returns false without touching any state.
    /// </summary>
    internal struct CharReader
    {
        private EscapeDecoder owner;

        internal CharReader(EscapeDecoder owner)
        {
            this.owner = owner;
        }

        public TokenRef Tokens
        {
            get
            {
                return new TokenRef(owner);
            }
        }

        public bool ReadToken()
        {
            return owner.NextToken();
        }

        public bool ReadTokenIf(bool condition)
        {
            return condition && owner.NextToken();
        }

        public void Reset()
        {
            owner.ResetState();
        }

        public CharReader GetEnumerator()
        {
            return this;
        }

        public void WriteTo(ElementWriter writer, bool reflow)
        {
            owner.WriteTokens(writer, reflow);
        }
    }

    internal struct TextConverter
    {
        private EscapeDecoder owner;

        internal TextConverter(EscapeDecoder owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// Copies up to count decoded chars into buffer at offset and returns how many were copied,
        /// or 0 once AtEnd. Buffer.BlockCopy works in bytes, so offsets and lengths are doubled for
        /// two-byte chars. E.g. count 10 with 4 chars buffered copies 4, refills, then copies 6.
        /// </summary>
        public int Read(char[] buffer, int offset, int count)
        {
            int start = offset;
            if (!owner.AtEnd)
            {
                while (true)
                {
                    if (owner.charCount != 0)
                    {
                        int chunk = Math.Min(count, owner.charCount);
                        Buffer.BlockCopy(owner.charBuffer, owner.charOffset * 2, buffer, offset * 2, chunk * 2);
                        offset += chunk;
                        count -= chunk;
                        owner.charOffset += chunk;
                        owner.charCount -= chunk;
                        if (count == 0)
                        {
                            break;
                        }
                    }
                    if (!owner.FillCharBuffer())
                    {
                        break;
                    }
                }
            }
            return offset - start;
        }

        public void Reset()
        {
            owner.ResetState();
        }

        public int Flush(ITextSink sink)
        {
            return owner.FlushTo(sink);
        }
    }

    /// <summary>
    /// A slot of the recent-decoder list; a default entry has code page 0 and no decoder.
    /// </summary>
    private struct DecoderEntry
    {
        internal int CodePage;
        internal Decoder Decoder;
    }
}
