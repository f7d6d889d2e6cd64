/*
 * Decodes and encodes CCITT fax bilevel rows for TIFF data. Bit-span scanners find where a row of
 * packed bits changes color. A bit reservoir (BitBuffer and BitCount) is refilled from
 * Reader.RawData and consumed by code-table lookups. Row loops hand each row's change positions to
 * Callback along with the output buffer. SetupState must run first: it rejects anything but one
 * bit per sample, sizes ChangeOffsets and picks the 2D decoder. Decode2D keeps the current and
 * reference rows as two halves of ChangeOffsets and swaps them after every row.
 */
using LanvoDex.Actions;
using TiffEnums = LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class FaxDecoder : CodecBase
{
    /// <summary>
    /// Returns how many consecutive one bits start at bit position start, never counting past end.
    /// Bits are numbered from the most significant bit of buffer[offset]. ByteBitCounts is used
    /// here as the length of a byte's leading run of ones. For example, with byte 0b00111110, start
    /// 2 and end 8, the shifted byte is 0b11111000, the run is 5, and 2 + 5 &lt; 8, so it returns
    /// 5.
    /// </summary>
    private static int FindOneSpan(byte[] buffer, int offset, int start, int end)
    {
        int index = offset + (start >> 3);
        int bitOffset = start & 7;
        int span = 0;
        int bits = end - start;

        // A partial first byte is shifted left so that bits before start drop out. The clamps keep
        // the run inside that byte and inside end.
        if (bits > 0 && bitOffset != 0)
        {
            span = ByteBitCounts[(buffer[index] << bitOffset) & 255];
            if (span > 8 - bitOffset)
            {
                span = 8 - bitOffset;
            }
            if (span > bits)
            {
                span = bits;
            }
            // The run stopped inside this byte, either at a zero bit or at end, so no later byte
            // can extend it.
            if (bitOffset + span < 8)
            {
                return span;
            }
            bits -= span;
            index++;
        }

        // Wide ranges are first advanced byte by byte to an aligned index, then checked four bytes
        // at a time. Alignment takes at most seven bytes, so at least eight bits remain
        // afterwards.
        if (bits >= 64)
        {
            while (!IsLongAligned(index))
            {
                if (buffer[index] != 255)
                {
                    return span + ByteBitCounts[buffer[index]];
                }
                span += 8;
                bits -= 8;
                index++;
            }

            while (bits >= 32)
            {
                bool allOnes = true;
                for (int i = 0; i < 4; i++)
                {
                    if (buffer[index + i] != 255)
                    {
                        allOnes = false;
                        break;
                    }
                }
                // A word holding a zero bit is left to the byte loop below, which finds the exact
                // bit.
                if (!allOnes)
                {
                    break;
                }
                span += 32;
                bits -= 32;
                index += 4;
            }
        }

        while (bits >= 8)
        {
            if (buffer[index] != 255)
            {
                return span + ByteBitCounts[buffer[index]];
            }
            span += 8;
            bits -= 8;
            index++;
        }

        // In the final partial byte, the run may not count bits beyond end.
        if (bits > 0)
        {
            int count = ByteBitCounts[buffer[index]];
            span += count > bits ? bits : count;
        }
        return span;
    }

    /// <summary>
    /// Turns a span length into an absolute bit position where the color changes. A nonzero color
    /// scans ones and zero scans zeros.
    /// </summary>
    private static int FindDifference(byte[] buffer, int offset, int start, int end, int color)
    {
        if (color != 0)
        {
            return start + FindOneSpan(buffer, offset, start, end);
        }
        return start + FindZeroSpan(buffer, offset, start, end);
    }

    /// <summary>
    /// Returns end without scanning when the range is empty or inverted.
    /// </summary>
    private static int FindDifferenceBounded(byte[] buffer, int offset, int start, int end, int color)
    {
        if (start < end)
        {
            return FindDifference(buffer, offset, start, end, color);
        }
        return end;
    }

    private bool EndOfData()
    {
        return Reader.RawPosition >= Reader.RawLength;
    }

    /// <summary>
    /// Subtraction binds tighter than &amp;, so this masks the lowest count bits. The oldest
    /// buffered bits sit lowest because each new byte is ORed in above BitCount.
    /// </summary>
    private int PeekBits(int count)
    {
        return BitBuffer & (1 << count) - 1;
    }

    private void ClearBits(int count)
    {
        BitCount -= count;
        BitBuffer >>= count;
    }

    /// <summary>
    /// Loads at most one byte, so it only guarantees count bits when count is no more than BitCount
    /// + 8. It returns false only when the data is exhausted and no bits are left. If bits remain
    /// at end of data, BitCount is raised to count so the caller can still peek.
    /// </summary>
    private bool NeedBits8(int count)
    {
        if (BitCount < count)
        {
            if (EndOfData())
            {
                if (BitCount == 0)
                {
                    return false;
                }
                BitCount = count;
            }
            else
            {
                // Each raw byte is passed through inputBitTable before being appended above the
                // bits already buffered.
                BitBuffer |= inputBitTable[Reader.RawData[Reader.RawPosition]] << BitCount;
                Reader.RawPosition++;
                BitCount += 8;
            }
        }
        return true;
    }

    /// <summary>
    /// Same contract as NeedBits8, but it may load two bytes, so counts up to BitCount + 16 are
    /// covered.
    /// </summary>
    private bool NeedBits16(int count)
    {
        if (BitCount < count)
        {
            if (EndOfData())
            {
                if (BitCount == 0)
                {
                    return false;
                }
                BitCount = count;
            }
            else
            {
                BitBuffer |= inputBitTable[Reader.RawData[Reader.RawPosition]] << BitCount;
                Reader.RawPosition++;
                BitCount += 8;
                if (BitCount < count)
                {
                    if (EndOfData())
                    {
                        BitCount = count;
                    }
                    else
                    {
                        BitBuffer |= inputBitTable[Reader.RawData[Reader.RawPosition]] << BitCount;
                        Reader.RawPosition++;
                        BitCount += 8;
                    }
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Peeks bitCount bits to index ModeCodes but consumes only the matched entry's BitLength. Any
    /// remaining bits stay for the next code.
    /// </summary>
    private bool LookupMode(out CodeEntry entry, int bitCount)
    {
        if (!NeedBits8(bitCount))
        {
            entry = default(CodeEntry);
            return false;
        }
        entry = CodeEntry.Lookup(ModeCodes, PeekBits(bitCount));
        ClearBits((int)entry.BitLength);
        return true;
    }

    /// <summary>
    /// Run codes can be longer than eight bits, so this refills with NeedBits16. It chooses the
    /// black or white run table by isBlack.
    /// </summary>
    private bool LookupRun(out CodeEntry entry, int bitCount, bool isBlack)
    {
        if (!NeedBits16(bitCount))
        {
            entry = default(CodeEntry);
            return false;
        }
        if (isBlack)
        {
            entry = CodeEntry.Lookup(BlackRunCodes, PeekBits(bitCount));
        }
        else
        {
            entry = CodeEntry.Lookup(WhiteRunCodes, PeekBits(bitCount));
        }
        ClearBits((int)entry.BitLength);
        return true;
    }

    /// <summary>
    /// Consumes input through the end of the next EOL code. With no pending flag, it first slides
    /// one bit at a time until eleven zero bits are buffered. It then drops whole zero fill bytes
    /// and finally the zero bits before the terminating one. A nonzero PendingEolFlag skips the
    /// first search. The flag is always cleared on success.
    /// </summary>
    private bool SyncToEol()
    {
        if (PendingEolFlag == 0)
        {
            while (true)
            {
                if (!NeedBits16(11))
                {
                    return false;
                }
                if (PeekBits(11) == 0)
                {
                    break;
                }
                ClearBits(1);
            }
        }

        while (true)
        {
            if (!NeedBits8(8))
            {
                return false;
            }
            // Stopping only when the eight peeked bits are nonzero guarantees that the bit loop
            // below finds a one within the buffered bits.
            if (PeekBits(8) != 0)
            {
                break;
            }
            ClearBits(8);
        }

        while (PeekBits(1) == 0)
        {
            ClearBits(1);
        }
        ClearBits(1);
        PendingEolFlag = 0;
        return true;
    }

    /// <summary>
    /// Prepares per-strip or per-tile decoding state. It returns false after reporting an error
    /// when the layout cannot be handled.
    /// </summary>
    private bool SetupState()
    {
        int rowBytes;
        int rowPixels;

        if (Reader.Directory.BitsPerSample != 1)
        {
            TiffTagReader.ReportError(Reader, Reader.Target, Reader.ContentName, PdfNamedAction.DecodeString("", 4), new object[0]);
            return false;
        }

        if (Reader.IsTiled())
        {
            rowBytes = Reader.TileRowSize();
            rowPixels = Reader.Directory.TileWidth;
        }
        else
        {
            rowBytes = Reader.ScanlineSize();
            rowPixels = Reader.Directory.ImageWidth;
        }
        RowByteCount = rowBytes;
        ColumnCount = rowPixels;

        // Both 2D Group 3 coding and Group 4 code each row against the previous one, so room for a
        // reference row is needed.
        bool needsReferenceLine = (Group3Options & TiffEnums.Group3Opt.ENCODING2D) != 0
            || Reader.Directory.Compression == TiffEnums.Compression.CCITTFAX4;

        ChangeOffsets = null;
        // ChangeOffsets holds two change lists back to back, each runCount long. For example, if
        // RoundUp returns 1728 for a 1728-pixel row, 2D mode doubles it to 3456. The array then
        // has 6912 entries, with the reference list starting at index 3456.
        int runCount = TiffTagReader.RoundUp(rowPixels, 32);
        if (needsReferenceLine)
        {
            long doubled = runCount * 2L;
            if (doubled > int.MaxValue)
            {
                TiffTagReader.ReportError(Reader, Reader.Target, Reader.ContentName, PdfNamedAction.DecodeString("", 4), new object[] { rowPixels });
                return false;
            }
            runCount = (int)doubled;
        }

        // This rejects a zero width and a final array length that would not fit in an int.
        if (runCount == 0 || runCount * 2L > int.MaxValue)
        {
            TiffTagReader.ReportError(Reader, Reader.Target, Reader.ContentName, PdfNamedAction.DecodeString("", 4), new object[] { rowPixels });
            return false;
        }

        ChangeOffsets = new int[2 * runCount];
        lineStart = 0;
        // The current row's list starts at lineStart. changeIndex points at the reference list, or
        // is -1 when rows are coded independently.
        if (needsReferenceLine)
        {
            changeIndex = runCount;
        }
        else
        {
            changeIndex = -1;
        }

        if (Reader.Directory.Compression == TiffEnums.Compression.CCITTFAX3 && Is2DEncoding())
        {
            DecoderMode = Decoder.useFax3_2DDecoder;
        }

        if (needsReferenceLine)
        {
            LineBuffer = new byte[rowBytes + 1];
        }
        else
        {
            LineBuffer = null;
        }
        return true;
    }

    /// <summary>
    /// Reports a decode failure with the content name, row index, tile or strip number, and
    /// RunTotal.
    /// </summary>
    private void ReportDecodeError(string module)
    {
        TiffTagReader.ReportError(Reader, Reader.Target, module, PdfNamedAction.DecodeString("", 19), new object[]
        {
            Reader.ContentName,
            rowIndex,
            Reader.IsTiled() ? PdfNamedAction.DecodeString("", 19) : PdfNamedAction.DecodeString("", 19),
            Reader.IsTiled() ? Reader.CurrentTile : Reader.CurrentStrip,
            RunTotal
        });
    }

    private void ReportExtensionError(string module)
    {
        TiffTagReader.ReportError(Reader, Reader.Target, module, PdfNamedAction.DecodeString("", 16), new object[]
        {
            Reader.ContentName,
            rowIndex,
            Reader.IsTiled() ? PdfNamedAction.DecodeString("", 16) : PdfNamedAction.DecodeString("", 16),
            Reader.IsTiled() ? Reader.CurrentTile : Reader.CurrentStrip,
            RunTotal
        });
    }

    /// <summary>
    /// The second argument is chosen by whether RunTotal fell below ColumnCount. Both totals are
    /// passed in.
    /// </summary>
    private void ReportLengthWarning(string module)
    {
        TiffTagReader.ReportWarning(Reader, Reader.Target, module, PdfNamedAction.DecodeString("", 5), new object[]
        {
            Reader.ContentName,
            RunTotal < ColumnCount ? PdfNamedAction.DecodeString("", 5) : PdfNamedAction.DecodeString("", 5),
            rowIndex,
            Reader.IsTiled() ? PdfNamedAction.DecodeString("", 5) : PdfNamedAction.DecodeString("", 5),
            Reader.IsTiled() ? Reader.CurrentTile : Reader.CurrentStrip,
            RunTotal,
            ColumnCount
        });
    }

    private void ReportEofWarning(string module)
    {
        TiffTagReader.ReportWarning(Reader, Reader.Target, module, PdfNamedAction.DecodeString("", 19), new object[]
        {
            Reader.ContentName,
            rowIndex,
            Reader.IsTiled() ? PdfNamedAction.DecodeString("", 19) : PdfNamedAction.DecodeString("", 19),
            Reader.IsTiled() ? Reader.CurrentTile : Reader.CurrentStrip,
            RunTotal
        });
    }

    /// <summary>
    /// Decodes count bytes of 1D rows into buffer, advancing RowByteCount per row. Callback runs
    /// even when a row fails, so a partially decoded or padded row is still written before
    /// returning false.
    /// </summary>
    private bool Decode1D(byte[] buffer, int offset, int count)
    {
        StartIndex = lineStart;
        while (count > 0)
        {
            RunTotal = 0;
            RunLength = 0;
            // Each row's changes are recorded from StartIndex, which stays at lineStart because 1D
            // rows never swap lists.
            ChangeCount = StartIndex;

            if (!SyncToEol())
            {
                PadRow(PdfNamedAction.DecodeString("", 5));
                Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
                return false;
            }

            if (!DecodeLine(PdfNamedAction.DecodeString("", 5)))
            {
                Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
                return false;
            }

            Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
            offset += RowByteCount;
            count -= RowByteCount;
            rowIndex++;
        }
        return true;
    }

    /// <summary>
    /// Requires SetupState to have allocated a reference list, since changeIndex indexes
    /// ChangeOffsets directly. Each row begins with an EOL and then a one-bit tag.
    /// </summary>
    private bool Decode2D(byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            RunTotal = 0;
            RunLength = 0;
            ChangeCount = lineStart;
            StartIndex = lineStart;

            bool failed = false;
            if (!SyncToEol())
            {
                failed = true;
            }
            if (!failed && !NeedBits8(1))
            {
                failed = true;
            }
            if (failed)
            {
                PadRow(PdfNamedAction.DecodeString("", 5));
                Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
                return false;
            }

            // A tag of 1 means the row is coded in 1D. A tag of 0 means it is coded relative to
            // the reference row, which starts from that row's first change.
            int is1D = PeekBits(1);
            ClearBits(1);
            nextChange = changeIndex;
            int referenceChange = ChangeOffsets[nextChange];
            nextChange++;

            bool decoded;
            if (is1D == 0)
            {
                decoded = DecodeLine2D(PdfNamedAction.DecodeString("", 5), referenceChange);
            }
            else
            {
                decoded = DecodeLine(PdfNamedAction.DecodeString("", 5));
            }

            if (!decoded)
            {
                Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
                return false;
            }

            Callback.Invoke(buffer, offset, ChangeOffsets, StartIndex, ChangeCount, ColumnCount);
            // The just-decoded row is finalized and then becomes the reference list. The old
            // reference list is reused for the next row.
            RecordChange(0);
            Swap(ref lineStart, ref changeIndex);
            offset += RowByteCount;
            count -= RowByteCount;
            rowIndex++;
        }
        return true;
    }

    /// <summary>
    /// Writes the row as alternating zero-bit and one-bit runs, starting with the zero-bit run. A
    /// row that starts with a one bit therefore first emits a zero-length zero-bit run.
    /// </summary>
    private bool EncodeRow1D()
    {
        int position = 0;
        int span;
        while (true)
        {
            span = FindZeroSpan(SourceBuffer, SourceOffset, position, ColumnCount);
            WriteRunCode(span, false);
            position += span;
            if (position >= ColumnCount)
            {
                break;
            }

            span = FindOneSpan(SourceBuffer, SourceOffset, position, ColumnCount);
            WriteRunCode(span, true);
            position += span;
            if (position >= ColumnCount)
            {
                break;
            }
        }

        // In this path, a BitCount of 8 is taken to mean no partial byte is pending. Otherwise
        // that byte is flushed, and word alignment may flush one more byte.
        if ((FaxMode & (TiffEnums.FaxMode.BYTEALIGN | TiffEnums.FaxMode.WORDALIGN)) != 0)
        {
            if (BitCount != 8)
            {
                EmitBufferedByte();
            }
            if ((FaxMode & TiffEnums.FaxMode.WORDALIGN) != 0 && !IsWordAligned(Reader.RawPosition))
            {
                EmitBufferedByte();
            }
        }
        return true;
    }
}
