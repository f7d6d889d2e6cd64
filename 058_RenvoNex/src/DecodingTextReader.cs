/*
 * Decodes bytes from either a plain Stream or a ContentDescriptor into a growable char array that
 * the BufferedReaderBase consumer reads through ReadIntoBuffer, SkipChars and SetCharCount. Bytes
 * are staged in the memory array between m_byteStart and m_byteEnd, and m_byteBase holds the
 * absolute stream offset of memory[0]. At stream offset zero, a byte order mark may replace the
 * encoding, and a matching preamble is skipped. While a ByteSource handler is attached, consumed
 * bytes up to m_restartLimit are copied into m_savedBytes. ChangeEncoding can then reset the
 * decoder and replay those bytes before reading on.
 */
using System;
using System.IO;
using System.Text;
using RenvoNex.Implementation.IO;

class DecodingTextReader : BufferedReaderBase
{
    private Decoder m_decoder;
    private bool m_detectEncoding;
    private Encoding m_encoding;
    private bool m_encodingDetected;
    /// <summary>
    /// Byte chunk size per decode step; m_escape holds the most chars such a chunk can yield and is
    /// the free space kept after m_last.
    /// </summary>
    private int m_max;
    private int m_escape;
    private char[] m_chars;
    /// <summary>
    /// End of decoded chars; m_chars[m_last] always gets a '\0' written after each decode.
    /// </summary>
    private int m_last;
    /// <summary>
    /// Consumer's read position; chars before it are discarded when MakeRoom compacts.
    /// </summary>
    private int m_cur;
    private byte[] m_preamble;
    private ContentHolder context;
    private Stream m_stream;
    private byte[] m_sourceBuffer;
    private int m_sourceCount;
    private int m_sourceOffset;
    private int m_sourceConsumed;
    private ContentDescriptor m_source;
    private bool m_endOfInput;
    private byte[] memory;
    private int m_byteStart;
    private int m_byteEnd;
    /// <summary>
    /// Absolute stream offset of memory[0], or of the saved bytes' read head while replaying.
    /// </summary>
    private int m_byteBase;
    private SegmentedBuffer2 m_savedBytes;
    private ByteSource m_restartSource;
    /// <summary>
    /// True while ReadIntoBuffer takes its input from m_savedBytes after a successful
    /// ChangeEncoding.
    /// </summary>
    private bool m_replaying;
    private int m_restartLimit;
    private IMessageOwner m_record;

    public DecodingTextReader(Stream stream, bool isContentDescriptor, Encoding encoding, bool detectEncodingFromByteOrderMarks, int bufferSize, int restartLimit, int minimumByteBufferSize, IMessageOwner record, ContentHolder scheduler)
    {
        context = scheduler;
        m_record = record;
        m_restartLimit = restartLimit;
        if (isContentDescriptor)
            m_source = (object)stream as ContentDescriptor;
        else
            m_stream = stream;
        m_encoding = encoding;
        if (m_record != null)
            m_record.SetParameter(ParameterNames.InputEncoding, encoding);
        m_decoder = m_encoding.GetDecoder();
        m_preamble = m_encoding.GetPreamble();
        m_detectEncoding = detectEncodingFromByteOrderMarks;
        m_max = 64;
        m_escape = GetMaxCharCount(m_max);
        // position is the cap that MakeRoom grows m_chars toward; it is rounded up to a multiple
        // of 1024, so 1500 becomes 2048, and int.MaxValue is left as is to avoid overflow.
        position = (bufferSize == int.MaxValue) ? bufferSize : (bufferSize + 1023) / 1024 * 1024;
        m_chars = new char[Math.Min(4096, position)];
        if (m_source != null)
        {
            // A descriptor supplies its own buffers, so memory only carries leftovers of at least
            // two chunks: Math.Max(128, 8) = 128 bytes.
            memory = new byte[Math.Max(m_max * 2, 8)];
            return;
        }
        // For a stream, memory is sized so one full read can decode into the char array, unless
        // the caller asks for more.
        int size = Math.Max(GetMaxByteCount(m_chars.Length), minimumByteBufferSize);
        memory = new byte[size];
    }

    /// <summary>
    /// Copies consumed bytes into m_savedBytes for a later replay; once the offset passes the
    /// restart limit, restarting is abandoned instead, unless force is set.
    /// </summary>
    void SaveBytes(byte[] buffer, int offset, int count, int streamOffset, bool force)
    {
        if (!force && streamOffset > m_restartLimit)
        {
            m_restartSource.Release();
            m_restartSource = null;
            m_preamble = null;
            return;
        }
        if (m_savedBytes == null)
            m_savedBytes = new SegmentedBuffer2();
        byte[] content;
        int contentOffset;
        m_savedBytes.GetWriteBuffer(count, out content, out contentOffset);
        Buffer.BlockCopy(buffer, offset, content, contentOffset, count);
        m_savedBytes.CommitWrite(count);
    }

    /// <summary>
    /// Inverse of GetMaxCharCount: finds a byte count whose worst-case char count does not exceed
    /// charCount, with fast paths for the +0, +1 and +3 bounds.
    /// </summary>
    int GetMaxByteCount(int charCount)
    {
        if (charCount == GetMaxCharCount(charCount))
            return charCount;
        if (charCount == GetMaxCharCount(charCount - 1))
            return charCount - 1;
        if (charCount == GetMaxCharCount(charCount - 3))
            return charCount - 3;
        // Other encodings: scale proportionally from charCount - 4, then step up until the bound
        // is reached and step down until it no longer exceeds charCount.
        int probe = charCount - 4;
        int probeChars = GetMaxCharCount(probe);
        int estimate = (int)((float)((long)probe * charCount) / (float)probeChars);
        while (GetMaxCharCount(estimate) < charCount)
            estimate++;
        do
        {
            estimate--;
        }
        while (GetMaxCharCount(estimate) > charCount);
        return estimate;
    }

    /// <summary>
    /// Decodes one bounded slice starting at offset, advances offset, and returns the bytes
    /// consumed, including any skipped preamble, so callers can advance m_byteBase.
    /// </summary>
    int DecodeBytes(byte[] bytes, ref int offset, int end, int streamOffset, bool endOfInput)
    {
        int skipped = 0;
        // Only the very first bytes of the stream may carry a byte order mark; after this check
        // the encoding counts as detected and the preamble is dropped.
        if (streamOffset == 0)
        {
            if (m_detectEncoding)
                DetectEncoding(bytes, offset, end);
            if (m_preamble.Length != 0 && end - offset >= m_preamble.Length)
            {
                int matched = 0;
                while (matched < m_preamble.Length && m_preamble[matched] == bytes[offset + matched])
                    matched++;
                if (matched == m_preamble.Length)
                {
                    offset += m_preamble.Length;
                    skipped = m_preamble.Length;
                    // A matched preamble fixes the encoding, so the restart handler is released
                    // and no replay can follow.
                    if (m_restartSource != null)
                    {
                        m_restartSource.Release();
                        m_restartSource = null;
                    }
                }
            }
            m_encodingDetected = true;
            m_preamble = null;
        }
        int count = end - offset;
        // Limits the slice so the decoded chars plus the '\0' terminator fit after m_last.
        if (GetMaxCharCount(count) >= m_chars.Length - m_last)
            count = GetMaxByteCount(m_chars.Length - m_last - 1);
        // The decoder is flushed only when the input ended and this slice takes every remaining
        // byte; otherwise partial sequences stay in the decoder state.
        int charCount = m_decoder.GetChars(bytes, offset, count, m_chars, m_last, endOfInput && count == end - offset);
        m_last += charCount;
        m_chars[m_last] = '\0';
        offset += count;
        return count + skipped;
    }

    /// <summary>
    /// Recognizes the FE FF, FF FE, FF FE 00 00, EF BB BF and 00 00 FE FF byte order marks; with
    /// fewer than two bytes or no match, the current encoding stays.
    /// </summary>
    void DetectEncoding(byte[] memory, int offset, int end)
    {
        if (end - offset < 2)
            return;
        Encoding encoding = null;
        if (memory[offset] == 0xFE && memory[offset + 1] == 0xFF)
        {
            encoding = Encoding.BigEndianUnicode;
        }
        else if (memory[offset] == 0xFF && memory[offset + 1] == 0xFE)
        {
            if (end - offset >= 4 && memory[offset + 2] == 0 && memory[offset + 3] == 0)
                encoding = Encoding.UTF32;
            else
                encoding = Encoding.Unicode;
        }
        else if (end - offset >= 3 && memory[offset] == 0xEF && memory[offset + 1] == 0xBB && memory[offset + 2] == 0xBF)
        {
            encoding = Encoding.UTF8;
        }
        else if (end - offset >= 4 && memory[offset] == 0 && memory[offset + 1] == 0 && memory[offset + 2] == 0xFE && memory[offset + 3] == 0xFF)
        {
            encoding = new UTF32Encoding(true, true);
        }
        if (encoding == null)
            return;
        // The new preamble is what DecodeBytes then strips, and m_escape is recomputed because the
        // chars per chunk change with the encoding.
        m_encoding = encoding;
        m_decoder = m_encoding.GetDecoder();
        m_preamble = m_encoding.GetPreamble();
        m_escape = GetMaxCharCount(m_max);
        if (m_restartSource != null)
        {
            m_restartSource.Release();
            m_restartSource = null;
        }
    }

    protected override void ReleaseResources()
    {
        if (m_savedBytes != null)
        {
            IDisposable disposable = (object)m_savedBytes as IDisposable;
            if (disposable != null)
                disposable.Dispose();
        }
        m_savedBytes = null;
        m_stream = null;
        m_source = null;
        m_chars = null;
        memory = null;
        m_sourceBuffer = null;
        m_preamble = null;
        if (m_restartSource != null)
            m_restartSource.Release();
        m_restartSource = null;
        base.ReleaseResources();
    }

    /// <summary>
    /// Ensures at least m_escape + 1 free slots after m_last, counting the terminator, and returns
    /// false if that is impossible.
    /// </summary>
    bool MakeRoom()
    {
        // Growth cap; with position 4096 and UTF-8 (m_escape 65), limit is 4162.
        long limit = (long)position + (m_escape + 1);
        if (m_chars.Length - (m_last - m_cur) >= m_escape + 1)
        {
            // Compacts in place only if this frees a worthwhile amount (m_cur >= m_escape) or the
            // array can no longer grow; the +1 in the copy moves the '\0' too.
            if (m_cur >= m_escape || m_chars.Length >= limit)
            {
                Buffer.BlockCopy(m_chars, m_cur * sizeof(char), m_chars, 0, (m_last - m_cur + 1) * sizeof(char));
                m_last = m_last - m_cur;
                m_cur = 0;
                return true;
            }
        }
        if (m_chars.Length >= limit)
            return false;
        // Doubles, but never past limit or int.MaxValue; e.g. 4096 doubles to 8192 and is cut back
        // to 4162.
        long array_size = m_chars.Length * 2L;
        if (array_size > limit)
            array_size = limit;
        if (array_size > int.MaxValue)
            array_size = int.MaxValue;
        if (array_size - (m_last - m_cur) < m_escape + 1)
            return false;
        char[] array;
        try { array = new char[(int)array_size]; }
        catch (OutOfMemoryException e) { throw new ParserException("Transform Failure.", e); }
        Buffer.BlockCopy(m_chars, m_cur * sizeof(char), array, 0, (m_last - m_cur + 1) * sizeof(char));
        m_chars = array;
        m_last = m_last - m_cur;
        m_cur = 0;
        return true;
    }

    /// <summary>
    /// Uses tighter bounds than the library for UTF-8 (65001) and GB18030 (54936) so chunk sizing
    /// stays small.
    /// </summary>
    int GetMaxCharCount(int amount)
    {
        if (m_encoding.CodePage == 65001)
            return amount + 1;
        if (m_encoding.CodePage == 54936)
            return amount + 3;
        return m_encoding.GetMaxCharCount(amount);
    }

    /// <summary>
    /// Yields the next contiguous saved segment; returns false once replay has drained everything.
    /// </summary>
    bool GetSavedBytes(out byte[] memory, out int start, out int end)
    {
        if (m_savedBytes.Length == 0)
        {
            memory = null;
            start = 0;
            end = 0;
            return false;
        }
        int count;
        m_savedBytes.GetReadBuffer(out memory, out start, out count);
        end = start + count;
        return true;
    }

    public override bool ReadIntoBuffer(ref char[] buffer, ref int start, ref int current, ref int end)
    {
        // If no room can be made, it returns true without decoding so the consumer first drains
        // what it has.
        if (m_chars.Length - m_last <= m_escape)
        {
            if (!MakeRoom())
                return true;
        }
        int total = 0;
        // Runs while input remains or a replay is pending, and there is room for one more chunk of
        // chars.
        while ((!m_endOfInput || m_byteEnd - m_byteStart != 0 || m_replaying) && m_chars.Length - m_last > m_escape)
        {
            int available = m_byteEnd - m_byteStart;
            // At the start of the stream at least 4 bytes are required, so DetectEncoding sees
            // full four-byte marks.
            int required = (m_byteBase == 0) ? Math.Max(4, m_max) : m_max;
            if (available >= required || (m_endOfInput && !m_replaying))
            {
                total += DecodeBytes(memory, ref m_byteStart, m_byteEnd, m_byteBase + m_byteStart, m_endOfInput);
                continue;
            }
            if (m_replaying)
            {
                byte[] saved;
                int savedStart;
                int savedEnd;
                if (!GetSavedBytes(out saved, out savedStart, out savedEnd))
                {
                    m_replaying = false;
                    continue;
                }
                int first = savedStart;
                // Replayed bytes decode at offset m_byteBase; the consumed count advances the base
                // and is dropped from m_savedBytes.
                total += DecodeBytes(saved, ref savedStart, savedEnd, m_byteBase, false);
                m_byteBase += savedStart - first;
                SkipSaved(savedStart - first);
            }
            else if (m_source == null)
            {
                // Less than one chunk of space is left at the tail: bytes before m_byteStart are
                // consumed, so they are saved for restart first, then the unread part moves to the
                // front.
                if (memory.Length - m_byteEnd < m_max)
                {
                    if (m_restartSource != null)
                        SaveBytes(memory, 0, m_byteStart, m_byteBase, false);
                    Buffer.BlockCopy(memory, m_byteStart, memory, 0, m_byteEnd - m_byteStart);
                    m_byteBase += m_byteStart;
                    m_byteEnd -= m_byteStart;
                    m_byteStart = 0;
                }
                int copied = m_stream.Read(memory, m_byteEnd, memory.Length - m_byteEnd);
                if (copied != 0)
                {
                    m_byteEnd += copied;
                    context.ReportProgress();
                }
                else
                    m_endOfInput = true;
                // Holds off decoding at the very start while fewer than 4 bytes are present and
                // more may come, so a byte order mark is not split.
                if (m_byteBase + m_byteStart != 0 || m_byteEnd - m_byteStart >= 4 || m_endOfInput)
                    total += DecodeBytes(memory, ref m_byteStart, m_byteEnd, m_byteBase + m_byteStart, m_endOfInput);
                continue;
            }
            else
            {
                // The descriptor buffer is used up: it is saved, reported read and added to the
                // base, and the loop ends so the caller gets the chars decoded so far.
                if (m_sourceCount != 0 && m_sourceCount - m_sourceConsumed == 0)
                {
                    if (m_restartSource != null)
                        SaveBytes(m_sourceBuffer, m_sourceOffset, m_sourceCount, m_byteBase, false);
                    m_source.ReportRead(m_sourceCount);
                    m_byteBase += m_sourceCount;
                    m_sourceCount = 0;
                    m_sourceConsumed = 0;
                    break;
                }
                if (m_sourceCount == 0 && !m_source.GetBuffer(out m_sourceBuffer, out m_sourceOffset, out m_sourceCount, out m_endOfInput))
                    break;
                int remaining = m_sourceCount - m_sourceConsumed;
                // Enough bytes for direct decoding, which happens below once memory is empty;
                // leftover bytes in memory are decoded first.
                if (remaining >= required)
                {
                    if (m_byteEnd - m_byteStart != 0)
                    {
                        // At stream start the leftover is topped up from the descriptor to
                        // Math.Max(4, m_max) bytes so the mark check sees a full prefix.
                        if (m_byteBase == 0 && m_byteStart == 0)
                        {
                            int needed = Math.Max(4, m_max) - (m_byteEnd - m_byteStart);
                            Buffer.BlockCopy(m_sourceBuffer, m_sourceOffset + m_sourceConsumed, memory, m_byteEnd, needed);
                            m_byteEnd += needed;
                            m_source.ReportRead(needed);
                            m_sourceCount -= needed;
                            m_sourceOffset += needed;
                        }
                        total += DecodeBytes(memory, ref m_byteStart, m_byteEnd, m_byteBase + m_byteStart, false);
                    }
                }
                else
                {
                    // Too few bytes to decode in place, so the tail is appended to memory; bytes
                    // taken earlier from this buffer are saved and counted into the base first.
                    if (remaining != 0)
                    {
                        if (memory.Length - m_byteEnd < remaining)
                        {
                            if (m_restartSource != null)
                                SaveBytes(memory, 0, m_byteStart, m_byteBase, false);
                            Buffer.BlockCopy(memory, m_byteStart, memory, 0, m_byteEnd - m_byteStart);
                            m_byteBase += m_byteStart;
                            m_byteEnd -= m_byteStart;
                            m_byteStart = 0;
                        }
                        if (m_sourceConsumed != 0)
                        {
                            if (m_restartSource != null)
                                SaveBytes(m_sourceBuffer, m_sourceOffset, m_sourceConsumed, m_byteBase + m_byteEnd, false);
                            m_byteBase += m_sourceConsumed;
                        }
                        Buffer.BlockCopy(m_sourceBuffer, m_sourceOffset + m_sourceConsumed, memory, m_byteEnd, m_sourceCount - m_sourceConsumed);
                        m_byteEnd += m_sourceCount - m_sourceConsumed;
                        m_source.ReportRead(m_sourceCount);
                        m_sourceCount = 0;
                        m_sourceConsumed = 0;
                        int minimum = (m_byteBase == 0) ? Math.Max(4, m_max) : m_max;
                        // Waits for the next buffer instead of decoding an undersized chunk.
                        if (m_byteEnd - m_byteStart < minimum)
                            break;
                    }
                    total += DecodeBytes(memory, ref m_byteStart, m_byteEnd, m_byteBase + m_byteStart, m_endOfInput);
                }
            }
            // Decodes straight from the descriptor buffer once memory holds no unread bytes,
            // clearing memory first so m_byteBase stays the offset of the current buffer.
            if (m_chars.Length - m_last > m_escape && m_sourceCount - m_sourceConsumed != 0 && m_byteEnd - m_byteStart == 0)
            {
                if (m_byteEnd != 0)
                {
                    if (m_restartSource != null)
                        SaveBytes(memory, 0, m_byteStart, m_byteBase, false);
                    m_byteBase += m_byteStart;
                    m_byteEnd = 0;
                    m_byteStart = 0;
                }
                int sourcePosition = m_sourceOffset + m_sourceConsumed;
                total += DecodeBytes(m_sourceBuffer, ref sourcePosition, m_sourceOffset + m_sourceCount, m_byteBase + m_sourceConsumed, false);
                m_sourceConsumed = sourcePosition - m_sourceOffset;
            }
        }
        if (m_endOfInput && m_byteEnd - m_byteStart == 0)
            isClosed = true;
        // Hands out the possibly reallocated array and rebases the caller's window: with start
        // 100, current 130 and m_cur 0, current becomes 30 and start becomes 0.
        if (buffer != m_chars)
            buffer = m_chars;
        if (start != m_cur)
        {
            current = m_cur + (current - start);
            start = m_cur;
        }
        end = m_last;
        // With nothing decoded and input still open, the result tells the caller whether the
        // encoding is settled.
        if (total != 0 || isClosed)
            return true;
        return m_encodingDetected;
    }

    /// <summary>
    /// Truncates the decoded text at length and rewrites the terminator; reserved is ignored.
    /// </summary>
    public override int SetCharCount(int length, int reserved)
    {
        m_last = length;
        m_chars[length] = '\0';
        return length;
    }

    /// <summary>
    /// Only advances the read position; the space is reclaimed by a later MakeRoom compaction.
    /// </summary>
    public override void SkipChars(int length)
    {
        m_cur = m_cur + length;
    }

    void SkipSaved(int count)
    {
        m_savedBytes.Skip(count);
    }

    /// <summary>
    /// With the same code page, the current encoding is committed: restart state and saved bytes
    /// are dropped, and it returns false. Otherwise it needs a restartable handler and restarts
    /// decoding from offset zero.
    /// </summary>
    public bool ChangeEncoding(Encoding encoding)
    {
        if (m_encoding.CodePage == encoding.CodePage)
        {
            if (m_restartSource != null)
            {
                m_restartSource.Release();
                m_restartSource = null;
                if (m_savedBytes != null)
                {
                    m_savedBytes.Clear();
                    m_savedBytes = null;
                }
            }
            return false;
        }
        if (m_restartSource == null)
            return false;
        if (!m_restartSource.CanRestart())
            return false;
        m_restartSource.Restart();
        m_encoding = encoding;
        m_decoder = m_encoding.GetDecoder();
        m_preamble = m_encoding.GetPreamble();
        if (m_record != null)
            m_record.SetParameter(ParameterNames.InputEncoding, encoding);
        m_encodingDetected = true;
        m_escape = GetMaxCharCount(m_max);
        // Bytes in memory past offset zero are appended to the saved bytes, with force bypassing
        // the limit, so the replay covers the stream from the beginning; with a zero base, memory
        // is simply re-decoded from its start.
        if (m_byteEnd != 0 && m_byteBase != 0)
        {
            SaveBytes(memory, 0, m_byteEnd, m_byteBase, true);
            m_byteEnd = 0;
            m_byteBase = 0;
        }
        m_byteStart = 0;
        m_sourceConsumed = 0;
        // Only one restart is possible, because the handler is cleared here.
        m_restartSource = null;
        m_last = 0;
        m_cur = 0;
        m_replaying = m_savedBytes != null && m_savedBytes.Length != 0;
        return true;
    }

    /// <summary>
    /// With a restart limit of zero, non-null handlers are ignored, while null is still assigned
    /// and clears the handler.
    /// </summary>
    public override void AttachHandler(ByteSource source)
    {
        if (m_restartLimit == 0 && source != null)
            return;
        m_restartSource = source;
    }

    public Encoding CurrentEncoding
    {
        get { return m_encoding; }
    }

    public bool IsEncodingDetected
    {
        get { return m_encodingDetected; }
    }

    /// <summary>
    /// Overrides the flag that ReadIntoBuffer returns when a call decodes nothing.
    /// </summary>
    public void SetEncodingDetected(bool value)
    {
        m_encodingDetected = value;
    }
}
