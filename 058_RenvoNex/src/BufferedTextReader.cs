internal partial class BufferedTextReader : TextScanner {
    public BufferedTextReader(System.IO.Stream input, bool useByteSink, System.Text.Encoding encoding, bool detect, int maxChars, int pendingLimit, int minByteBuffer, IDispatcher optionDispatcher, IFlushListener listener) {
        flushListener = listener;
        dispatcher = optionDispatcher;
        replayLimit = pendingLimit;
        if (useByteSink) {
            byteSink = (object)input as ByteSink;
        } else {
            stream = input;
        }
        textEncoding = encoding;
        if (dispatcher != null) {
            dispatcher.SetOption(OptionKey.Encoding, encoding);
        }
        decoder = textEncoding.GetDecoder();
        preamble = textEncoding.GetPreamble();
        autoDetect = detect;
        minBytes = 64;
        charReserve = MaxCharCount(minBytes);
        Position = maxChars == int.MaxValue ? maxChars : (maxChars + 1023) / 1024 * 1024;
        chars = new char[System.Math.Min(4096, Position)];
        if(byteSink != null) {
            bytes = new byte[System.Math.Max(minBytes * 2, 8)];
        } else {
            int a = System.Math.Max(BytesForChars(chars.Length), minByteBuffer);
            bytes = new byte[a];
        }
    }
    /// <summary>
    /// Copies bytes that were already decoded into pendingBytes so they can be decoded again after
    /// a later encoding change. Unless force is set, once position passes replayLimit the recording
    /// is given up instead: charSink is closed and nulled, and every caller only records while
    /// charSink is non-null, so nothing more is queued.
    /// </summary>
    private void PendBytes(byte[] source, int offset, int count, int position, bool force) {
        if (!force) {
            if (position > replayLimit) {
                charSink.Close();
                charSink = null;
                preamble = null;
                return;
            }
        }
        if (pendingBytes == null) {
            pendingBytes = new ByteQueue2();
        }
        byte[] a;
        int b;
        // The queue hands out a writable region of at least count bytes starting at b; Commit then
        // makes those bytes readable.
        pendingBytes.GetWriteSegment(count, out a, out b);
        System.Buffer.BlockCopy((System.Array)source, offset, (System.Array)a, b, count);
        pendingBytes.Commit(count);
    }
    /// <summary>
    /// Works as the inverse of MaxCharCount by finding a byte count whose worst-case char count
    /// does not exceed charCount. Fixed overheads of 0, 1 or 3 chars are tried first. Otherwise the
    /// count is estimated from a ratio, raised until it reaches charCount, then lowered until it
    /// fits. For example, if MaxCharCount(n) were 2n and charCount 100: a=96, b=192, c=50, and the
    /// do loop steps back to 49 (worst case 98 chars).
    /// </summary>
    private int BytesForChars(int charCount) {
        if (charCount == MaxCharCount(charCount)) {
            return charCount;
        }
        if (charCount == MaxCharCount(charCount - 1)) {
            return charCount - 1;
        }
        if (charCount == MaxCharCount(charCount - 3)) {
            return charCount - 3;
        }
        int a = charCount - 4;
        int b = MaxCharCount(a);
        // The product is taken as long and divided in float, so large buffer sizes do not overflow
        // int.
        int c = (int)((float)((long)a * charCount) / (float)b);
        for (; MaxCharCount(c) < charCount; c++) {
        }
        do {
            c--;
        } while (MaxCharCount(c) > charCount);
        return c;
    }
    /// <summary>
    /// Decodes source[offset..end) into chars at charEnd, advances offset, and returns the bytes
    /// consumed, counting a stripped preamble. Only when position is 0 does it run detection, strip
    /// a matching preamble and set decodingStarted. A matched preamble also drops charSink, which
    /// ends replay recording.
    /// </summary>
    private int DecodeBytes(byte[] source, ref int offset, int end, int position, bool final) {
        int a = 0;
        if (position == 0) {
            if (autoDetect) {
                DetectEncoding(source, offset, end);
            }
            // The preamble is compared only when enough bytes are present, so a shorter head is
            // decoded unstripped.
            if (preamble.Length != 0 && end - offset >= preamble.Length) {
                int b = 0;
                while (b < preamble.Length && preamble[b] == source[offset + b]) {
                    ++b;
                }
                if (b == preamble.Length) {
                    offset = offset + preamble.Length;
                    a = preamble.Length;
                    if (charSink != null) {
                        charSink.Close();
                        charSink = null;
                    }
                }
            }
            decodingStarted = true;
            preamble = null;
        }
        int c = end - offset;
        // Caps the input so the worst-case output fits and one slot stays free for the terminator.
        // For example, with 4096 chars and charEnd 4000, only BytesForChars(95) bytes are decoded.
        if (MaxCharCount(c) >= chars.Length - charEnd) {
            c = BytesForChars(chars.Length - charEnd - 1);
        }
        // The flush flag is passed only when the call is final and the whole remaining range is
        // decoded, so a partial sequence cut off by the cap stays inside the decoder.
        int e = decoder.GetChars(source, offset, c, chars, charEnd, final && c == end - offset);
        charEnd += e;
        chars[charEnd] = '\0';
        offset = offset + c;
        return c + a;
    }
    /// <summary>
    /// Checks the first bytes for a byte-order mark and needs at least two bytes. When FF FE is
    /// followed by two zero bytes and four bytes are present, it picks little-endian UTF-32 over
    /// UTF-16. On a match it swaps the encoding, decoder and preamble, so the caller's strip step
    /// removes the mark, and it recomputes charReserve and drops charSink.
    /// </summary>
    private void DetectEncoding(byte[] source, int offset, int end) {
        System.Text.Encoding encoding = null;
        if (end - offset < 2) {
            return;
        }
        if (source[offset] == 254 && source[offset + 1] == 255) {
            encoding = System.Text.Encoding.BigEndianUnicode;
        } else if (source[offset] == 255 && source[offset + 1] == 254) {
            if (end - offset >= 4 && source[offset + 2] == 0 && source[offset + 3] == 0) {
                encoding = System.Text.Encoding.UTF32;
            } else {
                encoding = System.Text.Encoding.Unicode;
            }
        } else if (end - offset >= 3 && source[offset] == 239 && source[offset + 1] == 187 && source[offset + 2] == 191) {
            encoding = System.Text.Encoding.UTF8;
        } else if (end - offset >= 4 && source[offset] == 0 && source[offset + 1] == 0 && source[offset + 2] == 254 && source[offset + 3] == 255) {
            encoding = new System.Text.UTF32Encoding(true, true);
        }
        if (encoding != null) {
            textEncoding = encoding;
            decoder = textEncoding.GetDecoder();
            preamble = textEncoding.GetPreamble();
            charReserve = MaxCharCount(minBytes);
            if (charSink != null) {
                charSink.Close();
                charSink = null;
            }
        }
    }
    /// <summary>
    /// Disposes the pending queue when it is disposable and nulls all buffers and sinks before the
    /// base state is cleared, so the reader cannot decode afterwards.
    /// </summary>
    protected override void ReleaseResources() {
        if(pendingBytes != null) {
            if(pendingBytes is System.IDisposable) {
                ((System.IDisposable)(object)pendingBytes).Dispose();
            }
        }
        pendingBytes = null;
        stream = null;
        byteSink = null;
        chars = null;
        bytes = null;
        segment = null;
        preamble = null;
        charSink = null;
        base.ClearState();
    }
    /// <summary>
    /// Makes room for charReserve+1 chars after charEnd: the worst case of one decode plus the
    /// terminator. It first tries to slide the unread chars, with their terminator, to the front.
    /// Otherwise it doubles the buffer, capped at Position+charReserve+1 and at int.MaxValue. For
    /// example, 4096 chars with Position 8192 and a reserve of 65 grows to 8192. It returns false
    /// when nothing can be gained.
    /// </summary>
    private bool EnsureCharSpace() {
        long a;
        char[] b;
        if (chars.Length - (charEnd - charStart) >= charReserve + 1) {
            // Compaction is chosen when the front holds at least charReserve consumed chars, or
            // when the buffer is already at its cap and cannot grow.
            if (charStart >= charReserve || chars.Length >= (long)Position + (charReserve + 1)) {
                System.Buffer.BlockCopy((System.Array)chars, charStart * 2, (System.Array)chars, 0, (charEnd - charStart + 1) * 2);
                charEnd -= charStart;
                charStart = 0;
                return true;
            }
        }
        if (chars.Length >= (long)Position + (charReserve + 1)) {
            return false;
        }
        a = (long)chars.Length * 2;
        if (a > (long)Position + (charReserve + 1)) {
            a = (long)Position + (charReserve + 1);
        }
        if (a > 2147483647L) {
            a = 2147483647L;
        }
        if (a - (charEnd - charStart) < charReserve + 1) {
            return false;
        }
        try {
            b = new char[(int)a];
        } catch (System.OutOfMemoryException c) {
            throw new CodecException("Transform Failure.", (System.Exception)c);
        }
        System.Buffer.BlockCopy((System.Array)chars, charStart * 2, (System.Array)b, 0, (charEnd - charStart + 1) * 2);
        chars = b;
        charEnd -= charStart;
        charStart = 0;
        return true;
    }
    /// <summary>
    /// Worst-case chars for byteCount. Two code pages get fixed overheads instead of the encoding's
    /// own GetMaxCharCount. Both charReserve and BytesForChars depend on this.
    /// </summary>
    private int MaxCharCount(int byteCount) {
        if (textEncoding.CodePage == 54936) {
            return byteCount + 3;
        }
        if (textEncoding.CodePage == 65001) {
            return byteCount + 1;
        }
        return textEncoding.GetMaxCharCount(byteCount);
    }
    /// <summary>
    /// Returns the queue's current contiguous read segment as [start, end), or false when it is
    /// empty. It is reached only while hasPending is set, which ChangeEncoding does only when the
    /// queue exists.
    /// </summary>
    private bool TryGetPendingBytes(out byte[] buffer, out int start, out int end) {
        if (pendingBytes.Length() != 0) {
            pendingBytes.GetReadSegment(out buffer, out start, out int a);
            end = start + a;
        } else {
            buffer = null;
            start = 0;
            end = 0;
            return false;
        }
        return true;
    }
    /// <summary>
    /// Fills chars from replay bytes, the stream or the byte sink until the reserve is reached,
    /// input ends, or the sink has no buffer. It then returns chars through the ref parameters,
    /// rebasing start and end after any compaction, with limit set to charEnd. It returns true if
    /// bytes were decoded, the end was reached, or decoding has started.
    /// </summary>
    public override bool ReadBuffer(ref char[] buffer, ref int start, ref int end, ref int limit) {
        if (chars.Length - charEnd <= charReserve && !EnsureCharSpace()) {
            return true;
        }
        int a = 0;
        while (true) {
            if (lastBlock && byteEnd - byteStart == 0 && !hasPending) {
                break;
            }
            if (chars.Length - charEnd <= charReserve) {
                break;
            }
            // A first decode waits for at least 4 bytes so detection sees a whole mark; with
            // minBytes fixed at 64, both branches give 64.
            int needed = bytePosition != 0 ? minBytes : System.Math.Max(4, minBytes);
            if (byteEnd - byteStart >= needed || (lastBlock && !hasPending)) {
                a += DecodeBytes(bytes, ref byteStart, byteEnd, bytePosition + byteStart, lastBlock);
                continue;
            }
            // Replayed bytes are decoded straight from the queue; bytePosition advances and the
            // used bytes are discarded. An empty queue clears the flag.
            if (hasPending) {
                byte[] g;
                int h, i;
                if (TryGetPendingBytes(out g, out h, out i)) {
                    int j = h;
                    a += DecodeBytes(g, ref h, i, bytePosition, false);
                    bytePosition += (h - j);
                    DiscardPending((h - j));
                } else {
                    hasPending = false;
                }
                continue;
            }
            // Stream path: when less than minBytes is free at the tail, the consumed prefix is
            // recorded for replay and the rest is shifted to the front. bytePosition keeps the
            // absolute offset of bytes[0].
            if (byteSink == null) {
                if (bytes.Length - byteEnd < minBytes) {
                    if (charSink != null) {
                        PendBytes(bytes, 0, byteStart, bytePosition, false);
                    }
                    System.Buffer.BlockCopy((System.Array)bytes, byteStart, (System.Array)bytes, 0, byteEnd - byteStart);
                    bytePosition += byteStart;
                    byteEnd -= byteStart;
                    byteStart = 0;
                }
                // A zero-length read marks the last block; a non-zero read notifies the flush
                // listener.
                int read = stream.Read(bytes, byteEnd, bytes.Length - byteEnd);
                if (read != 0) {
                    byteEnd += read;
                    flushListener.OnFlush();
                } else {
                    lastBlock = true;
                }
                // At the very start, decoding waits for 4 bytes or the end, so detection is not
                // run on a shorter head.
                if (bytePosition + byteStart != 0 || byteEnd - byteStart >= 4 || lastBlock) {
                    a += DecodeBytes(bytes, ref byteStart, byteEnd, bytePosition + byteStart, lastBlock);
                }
                continue;
            }
            // Byte sink path: a segment is fetched when none is held, and a failed fetch ends the
            // loop. A fully used segment is recorded, consumed, and the loop exits.
            if (segmentCount == 0) {
                if (!byteSink.TryGetBuffer(out segment, out segmentOffset, out segmentCount, out lastBlock)) {
                    break;
                }
            } else if (segmentCount - segmentUsed == 0) {
                if (charSink != null) {
                    PendBytes(segment, segmentOffset, segmentCount, bytePosition, false);
                }
                byteSink.Consume(segmentCount);
                bytePosition += segmentCount;
                segmentCount = 0;
                segmentUsed = 0;
                break;
            }
            // Leftover staged bytes are decoded first. At the very start the staging buffer is
            // topped up from the segment to 64 bytes; for example, 10 leftover bytes take 54 more,
            // which are consumed from the sink.
            if (segmentCount - segmentUsed >= needed) {
                if (byteEnd - byteStart != 0) {
                    if (bytePosition == 0 && byteStart == 0) {
                        int f;
                        f = System.Math.Max(4, minBytes) - (byteEnd - byteStart);
                        System.Buffer.BlockCopy((System.Array)segment, segmentOffset + segmentUsed, (System.Array)bytes, byteEnd, f);
                        byteEnd += f;
                        byteSink.Consume(f);
                        segmentCount -= f;
                        segmentOffset += f;
                    }
                    a += DecodeBytes(bytes, ref byteStart, byteEnd, bytePosition + byteStart, false);
                }
            } else if (segmentCount - segmentUsed == 0) {
                a += DecodeBytes(bytes, ref byteStart, byteEnd, bytePosition + byteStart, lastBlock);
            } else {
                if (bytes.Length - byteEnd < segmentCount - segmentUsed) {
                    if (charSink != null) {
                        PendBytes(bytes, 0, byteStart, bytePosition, false);
                    }
                    System.Buffer.BlockCopy((System.Array)bytes, byteStart, (System.Array)bytes, 0, byteEnd - byteStart);
                    bytePosition += byteStart;
                    byteEnd -= byteStart;
                    byteStart = 0;
                }
                if (segmentUsed != 0) {
                    if (charSink != null) {
                        PendBytes(segment, segmentOffset, segmentUsed, bytePosition + byteEnd, false);
                    }
                    bytePosition += segmentUsed;
                }
                System.Buffer.BlockCopy((System.Array)segment, segmentOffset + segmentUsed, (System.Array)bytes, byteEnd, segmentCount - segmentUsed);
                byteEnd += segmentCount - segmentUsed;
                byteSink.Consume(segmentCount);
                segmentCount = 0;
                segmentUsed = 0;
                if (byteEnd - byteStart < (bytePosition != 0 ? minBytes : System.Math.Max(4, minBytes))) {
                    break;
                }
                a += DecodeBytes(bytes, ref byteStart, byteEnd, bytePosition + byteStart, lastBlock);
            }
            // When staging is empty and room remains, the segment is decoded in place. The staging
            // buffer is recorded and reset first, and segmentUsed tracks progress.
            if (chars.Length - charEnd > charReserve && segmentCount - segmentUsed != 0 && byteEnd - byteStart == 0) {
                if (byteEnd != 0) {
                    if (charSink != null) {
                        PendBytes(bytes, 0, byteStart, bytePosition, false);
                    }
                    bytePosition += byteStart;
                    byteEnd = 0;
                    byteStart = 0;
                }
                int k = segmentOffset + segmentUsed;
                a += DecodeBytes(segment, ref k, segmentOffset + segmentCount, bytePosition + segmentUsed, false);
                segmentUsed = k - segmentOffset;
            }
        }
        if (lastBlock && byteEnd - byteStart == 0) {
            EndReached = true;
        }
        // The caller keeps its span length; only its origin moves to charStart.
        if (buffer != chars) {
            buffer = chars;
        }
        if (start != charStart) {
            end = charStart + (end - start);
            start = charStart;
        }
        limit = charEnd;
        if (a != 0) {
            return true;
        }
        if (EndReached) {
            return true;
        }
        return decodingStarted;
    }
    /// <summary>
    /// Truncates the decoded text at position and writes the terminator there, so the next decode
    /// appends from that point.
    /// </summary>
    public override int Read(int position, int flags) {
        charEnd = position;
        chars[position] = '\0';
        return position;
    }
    /// <summary>
    /// Marks count chars as consumed; EnsureCharSpace reclaims them by compaction.
    /// </summary>
    public override void Skip(int count) {
        charStart += count;
    }
    private void DiscardPending(int count) {
        pendingBytes.Discard(count);
    }
    /// <summary>
    /// Switches encoding and re-decodes from the start using recorded bytes. For the same code page
    /// nothing switches: recording stops, the queue is freed, and it returns false. It also returns
    /// false without an active sink. Otherwise it restarts the sink, swaps the decoder and
    /// preamble, resets chars and positions, and arms replay.
    /// </summary>
    public bool ChangeEncoding(System.Text.Encoding encoding) {
        if (textEncoding.CodePage == encoding.CodePage) {
            if (charSink != null) {
                charSink.Close();
                charSink = null;
                if (pendingBytes != null) {
                    pendingBytes.Clear();
                    pendingBytes = null;
                }
            }
            return false;
        }
        if (charSink == null || !charSink.IsActive()) {
            return false;
        }
        charSink.Restart();
        textEncoding = encoding;
        decoder = textEncoding.GetDecoder();
        preamble = textEncoding.GetPreamble();
        if (dispatcher != null) {
            dispatcher.SetOption(OptionKey.Encoding, encoding);
        }
        decodingStarted = true;
        charReserve = MaxCharCount(minBytes);
        // Staged bytes are queued even past replayLimit. If bytePosition is 0, the staging buffer
        // still begins at the stream start, so resetting byteStart below re-decodes it directly.
        if (byteEnd != 0 && bytePosition != 0) {
            PendBytes(bytes, 0, byteEnd, bytePosition, true);
            byteEnd = 0;
            bytePosition = 0;
        }
        byteStart = 0;
        segmentUsed = 0;
        // Recording stops here, so replayed bytes are not queued a second time.
        charSink = null;
        charStart = charEnd = 0;
        hasPending = (pendingBytes != null) ? (pendingBytes.Length() != 0) : (false);
        return true;
    }
    /// <summary>
    /// A non-null sink is ignored when replayLimit is 0; null is always accepted and clears the
    /// sink.
    /// </summary>
    public override void Attach(CharBufferSink sink) {
        if(sink != null && replayLimit == 0) {
            return;
        }
        charSink = sink;
    }
    /// <summary>
    /// Returns decodingStarted. It is set after the first decode at position 0 or an encoding
    /// change, and cleared only through SetAtEnd.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public System.Text.Encoding CurrentEncoding() {
        return textEncoding;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public bool IsAtEnd() {
        return decodingStarted;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public void SetAtEnd(bool value) {
        decodingStarted = value;
    }
}
