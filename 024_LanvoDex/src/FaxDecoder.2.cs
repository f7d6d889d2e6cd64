/*
 * Encodes rows of one-bit pixels into Group 3 fax codes and decodes one-dimensional fax rows into
 * lists of run lengths. BeginLine writes an end-of-line code before each row, chooses one- or
 * two-dimensional coding, and keeps a copy of each row in LineBuffer as the reference for the next
 * two-dimensional row. Every code passes through WriteBits, which packs bits most-significant
 * first into BitBuffer and hands full bytes to EmitBufferedByte. On the decoding side, DecodeLine
 * reads alternating white and black codes, RecordChange appends each run to ChangeOffsets, and
 * PadRow forces the runs of a row to add up to ColumnCount.
 */
using System;
using LanvoDex.General.Render.Decode.Tiff.Enums;
using LanvoDex.General.Render.Decode.Tiff.Internal;

internal partial class FaxDecoder : CodecBase
{
    // Encodes one row in two-dimensional mode against the reference row.
    private bool EncodeLine()
    {
        // a0 starts on an imaginary white pixel before column 0, so a1 is 0 when pixel 0 is
        // already black (1). Otherwise a1 is the first pixel that differs from white.
        int a0 = 0;
        int a1 = GetBit(SourceBuffer, SourceOffset, 0) != 0
                     ? 0
                     : FindDifference(SourceBuffer, SourceOffset, 0, ColumnCount, 0);
        // b1 is found the same way on the reference row.
        int b1 = GetBit(LineBuffer, 0, 0) != 0
                     ? 0
                     : FindDifference(LineBuffer, 0, 0, ColumnCount, 0);

        for (;;)
        {
            // b2 is the next change after b1 on the reference row.
            int b2 = FindDifferenceBounded(LineBuffer, 0, b1, ColumnCount, GetBit(LineBuffer, 0, b1));
            // Pass mode: the reference run ends before a1, so a0 moves to b2 and a1 is kept for
            // the next pass.
            if (b2 < a1)
            {
                WriteCode(PassCode);
                a0 = b2;
            }
            else
            {
                int delta = b1 - a1;
                // Vertical mode: adding 3 maps offsets -3..3 to indexes 0..6. For example, b1 = 10
                // and a1 = 12 gives delta -2 and index 1.
                if (delta >= -3 && delta <= 3)
                {
                    WriteCode(VerticalCodes[delta + 3]);
                    a0 = a1;
                }
                else
                {
                    // Horizontal mode: the 3-bit prefix (value 1) is followed by two run codes,
                    // from a0 to a1 and from a1 to a2.
                    int a2 = FindDifferenceBounded(SourceBuffer, SourceOffset, a1, ColumnCount, GetBit(SourceBuffer, SourceOffset, a1));
                    WriteBits(1, 3);
                    // The first run is coded white at the start of the row or when pixel a0 is
                    // white. If pixel 0 is black, a1 = 0 gives a zero-length white run followed by
                    // the black run.
                    if (a0 + a1 == 0 || GetBit(SourceBuffer, SourceOffset, a0) == 0)
                    {
                        WriteRunCode(a1 - a0, false);
                        WriteRunCode(a2 - a1, true);
                    }
                    else
                    {
                        WriteRunCode(a1 - a0, true);
                        WriteRunCode(a2 - a1, false);
                    }
                    a0 = a2;
                }
            }

            // The method returns true once a0 reaches the row width.
            if (a0 >= ColumnCount)
            {
                return true;
            }

            a1 = FindDifference(SourceBuffer, SourceOffset, a0, ColumnCount, GetBit(SourceBuffer, SourceOffset, a0));
            int oppositeColor = GetBit(SourceBuffer, SourceOffset, a0) != 0 ? 0 : 1;
            b1 = FindDifference(LineBuffer, 0, a0, ColumnCount, oppositeColor);
            // The two searches skip any opposite-colour pixels at a0, then the run of a0's colour.
            // This leaves b1 on the next opposite-colour pixel of the reference row.
            b1 = FindDifference(LineBuffer, 0, b1, ColumnCount, GetBit(SourceBuffer, SourceOffset, a0));
        }
    }

    // Returns the bit of the given pixel, taking the first bit as the leftmost within 8 bits.
    private static int GetBit(byte[] buffer, int offset, int bit)
    {
        // bit >> 3 selects the byte and 7 - (bit & 7) selects the bit within it. For example, bit
        // 10 reads byte offset+1 shifted right by 5. Math.Min makes reads past the end return bits
        // of the last byte.
        return (buffer[Math.Min(offset + (bit >> 3), buffer.Length - 1)] >> (7 - (bit & 7))) & 1;
    }

    // Encodes the rows held in the given buffer.
    private bool BeginLine(byte[] buffer, int offset, int count)
    {
        SourceBuffer = buffer;
        SourceOffset = offset;

        // count is in bytes, and each pass consumes one row of RowByteCount bytes.
        while (count > 0)
        {
            if ((FaxMode & FaxMode.NOEOL) == 0)
            {
                WriteFillBits();
            }

            if (UsesTwoDimensionalEncoding())
            {
                // A one-dimensional row starts each group and switches the encoder to
                // two-dimensional mode. Only two-dimensional rows decrement RowsLeft.
                if (Encoder != Fax3Encoder.useFax1DEncoder)
                {
                    if (!EncodeLine())
                    {
                        return false;
                    }
                    RowsLeft--;
                }
                else
                {
                    if (!EncodeLineOneDimensional())
                    {
                        return false;
                    }
                    Encoder = Fax3Encoder.useFax2DEncoder;
                }

                // While rows remain, the current row becomes the reference row. At zero, the next
                // row is coded one-dimensionally and is followed by RowCount - 1 two-dimensional
                // rows.
                if (RowsLeft != 0)
                {
                    System.Buffer.BlockCopy(SourceBuffer, SourceOffset, LineBuffer, 0, RowByteCount);
                }
                else
                {
                    Encoder = Fax3Encoder.useFax1DEncoder;
                    RowsLeft = RowCount - 1;
                }
            }
            else if (!EncodeLineOneDimensional())
            {
                return false;
            }

            SourceOffset += RowByteCount;
            count -= RowByteCount;
        }
        return true;
    }

    private bool TryAlignToByte()
    {
        // BitCount 8 means no bits are pending. Otherwise the partial byte is written with its
        // unused low bits left as zero.
        if (BitCount != 8)
        {
            EmitBufferedByte();
        }
        return true;
    }

    private void ResetDecoderState()
    {
        TiffFile.MergeFieldInfo(DecoderInitBytes, DecoderInitBytes.Length);
        ApplyDefaults();
        BytesRemaining = TiffFile.FillOrder;
        OriginalStream = TiffFile.ActiveStream;
        // The current stream is kept in OriginalStream while ScratchStream is active.
        TiffFile.ActiveStream = ScratchStream;
        Group3Options = 0;
        RowCounter = 0;
        LastSourceName = null;
        LastDestinationName = null;

        if (BytesRemaining == 0)
        {
            TiffFile.Flags |= TiffFlags.NOBITREV;
        }

        ChangeOffsets = null;
        // Decoded runs are delivered through FaxDecoder.FillRuns.
        TiffFile.SetField(TiffTag.FAXFILLFUNC, new object[] { new TiffTagReader.FillCallback(FaxDecoder.FillRuns) });
        LineBuffer = null;
        DecoderMode = Decoder.useFax3_1DDecoder;
        HasPendingLine = false;
    }

    private bool InitializeDecoder()
    {
        // The reset has to run first, because it merges its own field info and clears the options
        // before the encoder fields and FAXMODE are set.
        ResetDecoderState();
        TiffFile.MergeFieldInfo(EncoderInitBytes, EncoderInitBytes.Length);
        return TiffFile.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC });
    }

    // Moves the packed byte into the raw data buffer, flushing it when full.
    private void EmitBufferedByte()
    {
        // The raw buffer is flushed before the write when RawCount has reached capacity.
        if (TiffFile.RawCount >= TiffFile.RawCapacity)
        {
            TiffFile.FlushRawData();
        }

        TiffFile.RawData[TiffFile.RawOffset] = (byte)BitBuffer;
        TiffFile.RawOffset++;
        TiffFile.RawCount++;
        BitBuffer = 0;
        // Setting BitCount to 8 marks the new byte as empty.
        BitCount = 8;
    }

    // Write a variable-length bit-value to the file.
    private void WriteBits(int bits, int length)
    {
        // BitCount is the number of free bits in the current byte. Any higher bits that land above
        // bit 7 are dropped by the byte cast in EmitBufferedByte. For example, a 13-bit code with
        // 3 free bits writes 3 bits, then 8 bits, then leaves 2 bits for the final step.
        while (length > BitCount)
        {
            BitBuffer |= bits >> (length - BitCount);
            length -= BitCount;
            EmitBufferedByte();
        }

        // The remaining low length bits are placed just below the bits already used.
        BitBuffer |= (bits & BitMasks[length]) << (BitCount - length);
        BitCount -= length;
        if (BitCount == 0)
        {
            EmitBufferedByte();
        }
    }

    private void WriteCode(FaxCode code)
    {
        WriteBits(code.Code, code.Length);
    }

    // Writes the codes for a run of the given color.
    private void WriteRunCode(int span, bool black)
    {
        short[] table = black ? BlackRunCodes2 : WhiteRunCodes2;
        FaxCode code = FaxCode.FromTable(table, 103);

        // Spans of at least 2624 repeat table entry 103, each time subtracting that entry's run.
        while (span >= 2624)
        {
            WriteBits(code.Code, code.Length);
            span -= code.Run;
        }

        if (span >= 64)
        {
            // The makeup code index is 63 + span / 64. For example, a span of 200 uses index 66,
            // and the terminating code then covers what is left after subtracting that entry's
            // run.
            code = FaxCode.FromTable(table, 63 + (span >> 6));
            WriteBits(code.Code, code.Length);
            span -= code.Run;
        }

        code = FaxCode.FromTable(table, span);
        WriteBits(code.Code, code.Length);
    }

    // Writes the end-of-line code, byte-aligned when fill bits are requested.
    private void WriteFillBits()
    {
        if ((Group3Options & Group3Opt.FILLBITS) != 0)
        {
            // Zero bits are added until 4 bits are free, so the 12-bit end-of-line code ends on a
            // byte boundary. For example, 2 free bits needs 2 + 4 = 6 zeros, and 6 free bits needs
            // 2.
            int fill = 4;
            if (fill != BitCount)
            {
                if (fill <= BitCount)
                {
                    fill = BitCount - fill;
                }
                else
                {
                    fill = BitCount + (8 - fill);
                }
                WriteBits(0, fill);
            }
        }

        int code = 1;
        int length = 12;
        // In two-dimensional mode, a tag bit follows the 12-bit code: 1 when the next row is
        // one-dimensional and 0 otherwise.
        if (UsesTwoDimensionalEncoding())
        {
            code <<= 1;
            if (Encoder == Fax3Encoder.useFax1DEncoder)
            {
                code++;
            }
            length++;
        }

        WriteBits(code, length);
    }

    // Appends a run to the change list and updates the running total.
    private void RecordChange(int run)
    {
        // An out-of-range index skips the store, but the totals are still updated. Makeup runs
        // were already added to RunTotal, so only the final part is added here.
        if (ChangeCount >= 0 && ChangeCount < ChangeOffsets.Length)
        {
            ChangeOffsets[ChangeCount] = RunLength + run;
            ChangeCount++;
        }
        RunTotal += run;
        RunLength = 0;
    }

    // Makes the decoded runs add up to exactly the row width.
    private void PadRow(string module)
    {
        // A makeup run with no terminating code is recorded as a run of its own.
        if (RunLength != 0)
        {
            RecordChange(0);
        }

        if (RunTotal == ColumnCount)
        {
            return;
        }

        ReportBadLength(module);

        // Trailing runs are dropped until the row fits, without going below StartIndex.
        while (RunTotal > ColumnCount && ChangeCount > StartIndex)
        {
            ChangeCount--;
            RunTotal -= ChangeOffsets[ChangeCount];
        }

        if (RunTotal < ColumnCount)
        {
            if (RunTotal < 0)
            {
                RunTotal = 0;
            }
            // An odd count means the next run would be black, so a zero-length black run keeps the
            // padding white. For example, with width 100 and runs [40], this records 0 and then
            // 60.
            if (((ChangeCount - StartIndex) & 1) != 0)
            {
                RecordChange(0);
            }
            RecordChange(ColumnCount - RunTotal);
        }
        else if (RunTotal > ColumnCount)
        {
            // If the runs are still too wide, a full-width run and an empty run are recorded.
            RecordChange(ColumnCount);
            RecordChange(0);
        }
    }

    private void BeginRow(string module)
    {
        ReportReadFailure(module);
        PadRow(module);
    }

    // Decodes one row in one-dimensional mode, alternating white and black runs.
    private bool DecodeLine(string module)
    {
        CodeEntry entry;
        bool done = false;
        bool gotWhite = false;
        bool gotBlack = false;

        // Each pass decodes one white run and then one black run. A read failure pads the row and
        // returns false, while an end-of-line or unexpected code pads it and returns true.
        for (;;)
        {
            do
            {
                if (!ReadCode(out entry, 12, false))
                {
                    ReportReadFailure(module);
                    PadRow(module);
                    return false;
                }

                switch (entry.State)
                {
                    // State 7 records the white run and ends the white phase. States 9 and 11 only
                    // add to RunLength until the terminating code arrives.
                    case 7:
                        RecordChange(entry.RunLength);
                        gotWhite = true;
                        break;
                    case 9:
                    case 11:
                        RunTotal += entry.RunLength;
                        RunLength += entry.RunLength;
                        break;
                    case 12:
                        PendingEolFlag = 1;
                        done = true;
                        break;
                    default:
                        ReportUnexpectedCode(module);
                        done = true;
                        break;
                }
            }
            while (!done && !gotWhite);

            // The row stops early when an end-of-line code arrives or the width is reached.
            if (done || RunTotal >= ColumnCount)
            {
                PadRow(module);
                return true;
            }

            do
            {
                if (!ReadCode(out entry, 13, true))
                {
                    ReportReadFailure(module);
                    PadRow(module);
                    return false;
                }

                switch (entry.State)
                {
                    case 8:
                        RecordChange(entry.RunLength);
                        gotBlack = true;
                        break;
                    case 10:
                    case 11:
                        RunTotal += entry.RunLength;
                        RunLength += entry.RunLength;
                        break;
                    case 12:
                        PendingEolFlag = 1;
                        done = true;
                        break;
                    default:
                        ReportUnexpectedCode(module);
                        done = true;
                        break;
                }
            }
            while (!done && !gotBlack);

            if (done || RunTotal >= ColumnCount)
            {
                PadRow(module);
                return true;
            }

            // A zero-length white run followed by a zero-length black run adds nothing, so both
            // entries are removed.
            if (ChangeOffsets[ChangeCount - 1] == 0 && ChangeOffsets[ChangeCount - 2] == 0)
            {
                ChangeCount -= 2;
            }

            gotWhite = false;
            gotBlack = false;
        }
    }
}
