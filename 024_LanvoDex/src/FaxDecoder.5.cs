/*
 * Provides the bit-level helpers and row loops of a CCITT fax codec working on TIFF data.
 * InitializeDecoder must run first: it checks for one bit per sample, takes the row width and byte
 * size, and sizes changingElements as two halves, one for the line being coded and one for the
 * reference line. The row loops resynchronise on an end-of-line code, expand each row with
 * Expand1D or Expand2D and hand the changing elements to RowCallback. They share bitBuffer,
 * bitCount and tiff.rawPosition through PeekBits, SkipBits and the refill methods. DecodeLine goes
 * the other way: it measures alternating runs in sourceBuffer and passes them to PutSpan.
 */
using System;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class FaxDecoder : CcittDecoderBase
{
    /// <summary>
    /// Returns how many bits from bit start onward, and before end, belong to one run. A byte of
    /// 255 counts as a full 8 bits and ends nothing, and the first byte that is not 255 ends the
    /// run through its leadingZeroCounts entry. Example: start 13 gives byte 1 at bit 5, so the
    /// first lookup can add at most 3 bits.
    /// </summary>
    private static int CountRunLength(byte[] buffer, int offset, int start, int end)
    {
        int index = offset + (start >> 3);
        int bitOffset = start & 7;
        int span = 0;
        int remaining = end - start;

        if (remaining > 0 && bitOffset != 0)
        {
            // The left shift drops the bits before start, and the mask keeps the result to one
            // byte. The clamp that follows stops the shifted-in zero bits from being counted as
            // part of the run.
            span = leadingZeroCounts[(buffer[index] << bitOffset) & 255];

            if (span > 8 - bitOffset)
            {
                span = 8 - bitOffset;
            }

            if (span > remaining)
            {
                span = remaining;
            }

            // The run stopped inside this first byte, so later bytes are not read.
            if (bitOffset + span < 8)
            {
                return span;
            }

            remaining -= span;
            index++;
        }

        // Only runs of at least 64 bits are worth aligning and then testing 32 bits at a time.
        if (remaining >= 64)
        {
            // Steps byte by byte until index is aligned, and returns early at the first byte that
            // is not 255.
            while (!IsLongAligned(index))
            {
                if (buffer[index] != 255)
                {
                    return span + leadingZeroCounts[buffer[index]];
                }

                span += 8;
                remaining -= 8;
                index++;
            }

            while (remaining >= 32)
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

                if (!allOnes)
                {
                    break;
                }

                span += 32;
                remaining -= 32;
                index += 4;
            }
        }

        // Handles the bytes left after the bulk scan, or every byte when the span is short.
        while (remaining >= 8)
        {
            if (buffer[index] != 255)
            {
                return span + leadingZeroCounts[buffer[index]];
            }

            span += 8;
            remaining -= 8;
            index++;
        }

        if (remaining > 0)
        {
            int run = leadingZeroCounts[buffer[index]];
            // The last partial byte can hold bits past end, so its count is capped at remaining.
            span += run > remaining ? remaining : run;
        }

        return span;
    }

    /// <summary>
    /// Returns an absolute bit position, start plus the run length. A nonzero color uses
    /// CountRunLength and zero uses CountWhiteRunLength.
    /// </summary>
    private static int CountRunLengthBounded(byte[] buffer, int offset, int start, int end, int color)
    {
        if (color != 0)
        {
            return start + CountRunLength(buffer, offset, start, end);
        }

        return start + CountWhiteRunLength(buffer, offset, start, end);
    }

    /// <summary>
    /// When start is already at or past end, returns end without reading the buffer, so no
    /// out-of-range byte is touched.
    /// </summary>
    private static int ClampRunLength(byte[] buffer, int offset, int start, int end, int color)
    {
        if (start < end)
        {
            return CountRunLengthBounded(buffer, offset, start, end, color);
        }

        return end;
    }

    private bool IsInputExhausted()
    {
        return tiff.rawPosition >= tiff.rawEnd;
    }

    /// <summary>
    /// Bits are taken from the low end of bitBuffer, so PeekBits and SkipBits treat the stream
    /// least significant bit first.
    /// </summary>
    private int PeekBits(int count)
    {
        return bitBuffer & ((1 << count) - 1);
    }

    private void SkipBits(int count)
    {
        bitCount -= count;
        bitBuffer >>= count;
    }

    /// <summary>
    /// Reads at most one byte per call, so it fills the request only when count is at most 8 bits
    /// above bitCount. Each raw byte is mapped through inputBuffer before it is appended above the
    /// bits already held.
    /// </summary>
    private bool EnsureBits(int count)
    {
        if (bitCount < count)
        {
            if (IsInputExhausted())
            {
                if (bitCount == 0)
                {
                    // Returns false only when both the input and the held bits are used up.
                    return false;
                }

                // Input has run out but some bits remain, so bitCount is raised to count. The
                // missing bits then read as whatever sits in bitBuffer above the real ones, and a
                // final short code can still be looked up.
                bitCount = count;
            }
            else
            {
                bitBuffer |= inputBuffer[tiff.rawData[tiff.rawPosition]] << bitCount;
                tiff.rawPosition++;
                bitCount += 8;
            }
        }

        return true;
    }

    /// <summary>
    /// Works like EnsureBits but reads up to two bytes, enough for an 11-bit peek from an empty
    /// buffer (0, then 8, then 16 bits).
    /// </summary>
    private bool FillBitsTo(int count)
    {
        if (bitCount >= count)
        {
            return true;
        }

        if (IsInputExhausted())
        {
            if (bitCount == 0)
            {
                return false;
            }

            bitCount = count;
            return true;
        }

        bitBuffer |= inputBuffer[tiff.rawData[tiff.rawPosition]] << bitCount;
        tiff.rawPosition++;
        bitCount += 8;

        if (bitCount >= count)
        {
            return true;
        }

        if (IsInputExhausted())
        {
            bitCount = count;
            return true;
        }

        bitBuffer |= inputBuffer[tiff.rawData[tiff.rawPosition]] << bitCount;
        tiff.rawPosition++;
        bitCount += 8;

        return true;
    }

    /// <summary>
    /// Looks up the next bits bits in mainCodes, then consumes only the code's length, taken from
    /// SecondByte. Longer lookahead bits stay in the buffer for the next code.
    /// </summary>
    private bool ReadCode(out CodeWord code, int bits)
    {
        if (!EnsureBits(bits))
        {
            code = default(CodeWord);
            return false;
        }

        code = CodeWord.ReadMixedTriple(mainCodes, PeekBits(bits));
        SkipBits(code.SecondByte);

        return true;
    }

    /// <summary>
    /// Does the same as ReadCode but chooses the white or black run table, and refills with
    /// FillBitsTo so that a 9 to 16 bit lookahead fits.
    /// </summary>
    private bool ReadCodeFromTable(out CodeWord code, int bits, bool isBlack)
    {
        if (!FillBitsTo(bits))
        {
            code = default(CodeWord);
            return false;
        }

        if (!isBlack)
        {
            code = CodeWord.ReadMixedTriple(whiteRunCodes, PeekBits(bits));
        }
        else
        {
            code = CodeWord.ReadMixedTriple(blackRunCodes, PeekBits(bits));
        }

        SkipBits(code.SecondByte);
        return true;
    }

    /// <summary>
    /// When pendingEol is 0, slides one bit at a time until 11 zero bits are at the head. After
    /// that, whole zero bytes and then single zero bits are dropped, and the 1 bit that ends the
    /// code is skipped.
    /// </summary>
    private bool SkipEndOfLine()
    {
        if (pendingEol == 0)
        {
            while (true)
            {
                if (!FillBitsTo(11))
                {
                    return false;
                }

                if (PeekBits(11) == 0)
                {
                    break;
                }

                SkipBits(1);
            }
        }

        while (true)
        {
            if (!EnsureBits(8))
            {
                return false;
            }

            if (PeekBits(8) != 0)
            {
                break;
            }

            SkipBits(8);
        }

        // This loop ends within 8 bits, because the byte loop above left a nonzero value in the
        // low 8 bits.
        while (PeekBits(1) == 0)
        {
            SkipBits(1);
        }

        SkipBits(1);

        // Clears pendingEol so the next row scans for its own end-of-line code.
        pendingEol = 0;
        return true;
    }

    private bool InitializeDecoder()
    {
        int key = 14;
        int rowBytes;
        int rowPixels;
        bool needsReferenceLine;
        int runCount;

        // Only bilevel images, with one bit per sample, are supported.
        if (tiff.directory.bitsPerSample != 1)
        {
            CodecHelper.ReportError(tiff, tiff.clientData, tiff.name, LanvoDex.Actions.PdfNamedAction.b("", key), new object[0]);

            return false;
        }

        if (tiff.IsTiled())
        {
            rowBytes = tiff.TileRowSize();
            rowPixels = tiff.directory.tileWidth;
        }
        else
        {
            rowBytes = tiff.ScanlineSize();
            rowPixels = tiff.directory.imageWidth;
        }

        rowByteCount = rowBytes;
        imageWidth = rowPixels;

        // Two-dimensional Group 3 and Group 4 code each line against the line before it, so a
        // second run buffer is needed.
        needsReferenceLine = (Group3Options & Group3Opt.ENCODING2D) != 0
            || tiff.directory.compression == Compression.CCITTFAX4;

        changingElements = null;

        // Example: if RoundUp gives 1728 and a reference line is needed, runCount becomes 3456,
        // changingElements gets 6912 entries and referenceIndex starts at 3456.
        runCount = CodecHelper.RoundUp(rowPixels, 32);

        if (needsReferenceLine)
        {
            long doubled = runCount * 2L;

            if (doubled > Int32.MaxValue)
            {
                CodecHelper.ReportError(tiff, tiff.clientData, tiff.name, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { rowPixels });

                return false;
            }

            runCount = (int)doubled;
        }

        // Rejects a zero width and any size whose doubled array length would pass Int32.MaxValue.
        if (runCount == 0 || runCount * 2L > Int32.MaxValue)
        {
            CodecHelper.ReportError(tiff, tiff.clientData, tiff.name, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { rowPixels });

            return false;
        }

        changingElements = new int[2 * runCount];

        codingPosition = 0;

        if (needsReferenceLine)
        {
            referenceIndex = runCount;
        }
        else
        {
            // -1 marks that there is no reference line. DecodeGroup4Rows indexes changingElements
            // with this value, so it depends on a configuration that needs a reference line.
            referenceIndex = -1;
        }

        if (tiff.directory.compression == Compression.CCITTFAX3 && Is2DEncoding())
        {
            activeDecoder = FaxDecoder.Decoder.useFax3_2DDecoder;
        }

        if (needsReferenceLine)
        {
            // One extra byte beyond the row size.
            rowBuffer = new byte[rowBytes + 1];
        }
        else
        {
            rowBuffer = null;
        }

        return true;
    }

    private void ReportDecodeWarning(string module)
    {
        int key = 3;

        CodecHelper.ReportError(tiff, tiff.clientData, module, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { tiff.name, rowNumber, tiff.IsTiled() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key), tiff.IsTiled() ? tiff.currentTile : tiff.currentStrip, columnPosition });
    }

    private void ReportDecodeError(string module)
    {
        int key = 11;

        CodecHelper.ReportError(tiff, tiff.clientData, module, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { tiff.name, rowNumber, tiff.IsTiled() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key), tiff.IsTiled() ? tiff.currentTile : tiff.currentStrip, columnPosition });
    }

    /// <summary>
    /// Passes the column and the image width along with a choice of message based on whether
    /// decoding stopped short of the width.
    /// </summary>
    private void ReportFaxError(string module)
    {
        int key = 11;

        CodecHelper.ReportWarning(tiff, tiff.clientData, module, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { tiff.name, columnPosition < imageWidth ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key), rowNumber, tiff.IsTiled() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key), tiff.IsTiled() ? tiff.currentTile : tiff.currentStrip, columnPosition, imageWidth });
    }

    private void ReportFaxWarning(string module)
    {
        int key = 7;

        CodecHelper.ReportWarning(tiff, tiff.clientData, module, LanvoDex.Actions.PdfNamedAction.b("", key), new object[] { tiff.name, rowNumber, tiff.IsTiled() ? LanvoDex.Actions.PdfNamedAction.b("", key) : LanvoDex.Actions.PdfNamedAction.b("", key), tiff.IsTiled() ? tiff.currentTile : tiff.currentStrip, columnPosition });
    }

    private bool DecodeGroup3Rows(byte[] buffer, int offset, int count)
    {
        int key = 4;

        // Set once before the loop and never swapped, so every one-dimensional row reuses the same
        // run area.
        lineStartPosition = codingPosition;

        while (count > 0)
        {
            columnPosition = 0;
            runLength = 0;
            lineOutputStart = lineStartPosition;

            if (!SkipEndOfLine())
            {
                // After a failed end-of-line search, the partial runs are cleaned up and then
                // still passed to RowCallback, so the rows decoded so far are written out.
                CleanupRuns(LanvoDex.Actions.PdfNamedAction.b("", key));

                RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

                return false;
            }

            if (!Expand1D(LanvoDex.Actions.PdfNamedAction.b("", key)))
            {
                RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

                return false;
            }

            RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

            offset += rowByteCount;
            // The loop runs while count is positive, so a trailing partial row is still decoded.
            count -= rowByteCount;
            rowNumber++;
        }

        return true;
    }

    private bool DecodeGroup4Rows(byte[] buffer, int offset, int count)
    {
        int key = 0;
        int is1D;
        int firstChange;
        bool expanded;

        while (count > 0)
        {
            columnPosition = 0;
            runLength = 0;
            lineOutputStart = codingPosition;
            lineStartPosition = codingPosition;

            if (!SkipEndOfLine() || !EnsureBits(1))
            {
                CleanupRuns(LanvoDex.Actions.PdfNamedAction.b("", key));

                RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

                return false;
            }

            // A tag bit after the end-of-line code selects the mode: 0 codes the row against the
            // reference line, 1 codes it on its own.
            is1D = PeekBits(1);

            SkipBits(1);

            nextReferenceIndex = referenceIndex;
            // The first changing element of the reference line is read before nextReferenceIndex
            // advances past it.
            firstChange = changingElements[nextReferenceIndex];
            nextReferenceIndex++;

            if (is1D == 0)
            {
                expanded = Expand2D(LanvoDex.Actions.PdfNamedAction.b("", key), firstChange);
            }
            else
            {
                expanded = Expand1D(LanvoDex.Actions.PdfNamedAction.b("", key));
            }

            if (!expanded)
            {
                RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

                return false;
            }

            RowCallback(buffer, offset, changingElements, lineStartPosition, lineOutputStart, imageWidth);

            SetValue(0);

            // Exchanges the two halves, so the row just decoded becomes the reference for the next
            // row and the old reference area is overwritten.
            SwapRuns(ref codingPosition, ref referenceIndex);

            offset += rowByteCount;
            count -= rowByteCount;
            rowNumber++;
        }

        return true;
    }

    /// <summary>
    /// Walks the row in alternating runs, starting with a white run that may be empty, until
    /// position reaches imageWidth. Example: runs of 4 and 3 move position from 0 to 4 to 7.
    /// Returns true on every path.
    /// </summary>
    private bool DecodeLine()
    {
        int position = 0;
        int span;

        while (true)
        {
            span = CountWhiteRunLength(sourceBuffer, sourceOffset, position, imageWidth);

            PutSpan(span, false);

            position += span;

            if (position >= imageWidth)
            {
                break;
            }

            span = CountRunLength(sourceBuffer, sourceOffset, position, imageWidth);

            PutSpan(span, true);

            position += span;

            if (position >= imageWidth)
            {
                break;
            }
        }

        // With byte or word alignment, the pending bits are flushed when bitCount is not 8. With
        // word alignment, another flush follows if tiff.rawPosition is still not word aligned.
        if ((FaxOptions & (FaxMode.BYTEALIGN | FaxMode.WORDALIGN)) != 0)
        {
            if (bitCount != 8)
            {
                FlushBits();
            }

            if ((FaxOptions & FaxMode.WORDALIGN) != 0 && !IsWordAligned(tiff.rawPosition))
            {
                FlushBits();
            }
        }

        return true;
    }
}
