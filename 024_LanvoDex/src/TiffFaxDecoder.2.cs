/*
 * Decodes and encodes the rows of fax-compressed TIFF strips. Each decoded row is kept as a list
 * of run lengths in tzo: the current row starts at index tzq and the previous (reference) row
 * starts at index tzp. Every row is handed to rowCallback. ExpandTwoDimensional walks the coded
 * row against the reference row's changes, and ReadHorizontalRun supplies the two runs that make
 * up each horizontal mode. The Initialize methods choose the decoder routine and the FAXMODE
 * flags, and must run before the matching decode method.
 */
using System;
using LanvoDex.General.Render.Decode.Tiff;
using LanvoDex.General.Render.Decode.Tiff.Enums;

internal partial class TiffFaxDecoder : FaxDecoderBase
{
    /// <summary>
    /// Expands one two-dimensionally coded row into the run array.
    /// Returns false when the coded data ends too early.
    /// </summary>
    private bool ExpandTwoDimensional(string module, int referenceChange)
    {
        // Decoding continues until the position tzr reaches the row width tzi; failed stops later
        // steps from trusting a damaged row without leaving the loop.
        CodeEntry entry;
        bool failed = false;
        while (this.tzr < this.tzi)
        {
            if (!this.TryReadCode(out entry, 7))
            {
                this.ReportPrematureEnd(module);
                return false;
            }
            switch (entry.State)
            {
            case 1:
                // Pass mode jumps to the second reference change, two entries on, and adds the
                // skipped length to tzs instead of ending a run.
                this.AdjustReferenceChange(ref referenceChange);
                referenceChange += this.tzo[this.tzv];
                this.tzv++;
                this.tzs += referenceChange - this.tzr;
                this.tzr = referenceChange;
                referenceChange += this.tzo[this.tzv];
                this.tzv++;
                break;
            case 2:
                // The parity of the runs already in this row picks the colour: zero or an even
                // count starts with white, an odd count with black.
                bool blackFirst = (this.tzu - this.tzt & 1) != 0;
                if (!this.ReadHorizontalRun(module, blackFirst, ref failed))
                {
                    return false;
                }
                if (!failed && !this.ReadHorizontalRun(module, !blackFirst, ref failed))
                {
                    return false;
                }
                // After an error the reference position is left unchanged.
                if (!failed)
                {
                    this.AdjustReferenceChange(ref referenceChange);
                }
                break;
            case 3:
                this.AdjustReferenceChange(ref referenceChange);
                this.AppendRun(referenceChange - this.tzr);
                referenceChange += this.tzo[this.tzv];
                this.tzv++;
                break;
            case 4:
                this.AdjustReferenceChange(ref referenceChange);
                // For example, a reference change at 10, a position of 4 and Param 2 append a run
                // of 8.
                this.AppendRun(referenceChange - this.tzr + entry.Param);
                referenceChange += this.tzo[this.tzv];
                this.tzv++;
                break;
            case 5:
                this.AdjustReferenceChange(ref referenceChange);
                // For example, a reference change at 10, a position of 4 and Param 1 append a run
                // of 5. The reference index then steps back one entry, so referenceChange returns
                // to the previous change.
                this.AppendRun(referenceChange - this.tzr - entry.Param);
                this.tzv--;
                referenceChange -= this.tzo[this.tzv];
                break;
            case 6:
                // The rest of the row up to tzi becomes one run so the row still spans its full
                // width.
                this.tzo[this.tzu] = this.tzi - this.tzr;
                this.tzu++;
                this.ReportBadCode(module);
                failed = true;
                break;
            case 12:
                this.tzo[this.tzu] = this.tzi - this.tzr;
                this.tzu++;
                if (!this.EnsureBits(4))
                {
                    this.ReportPrematureEnd(module);
                    return false;
                }
                // Any of the 4 following bits that is set is reported but still skipped. tzn is
                // set to 1, which DecodeGroup4Rows treats as a failed row.
                if (this.PeekBits(4) != 0)
                {
                    this.ReportRowError(module);
                }
                this.SkipBits(4);
                this.tzn = 1;
                failed = true;
                break;
            default:
                this.ReportRowError(module);
                failed = true;
                break;
            }
        }
        // A length still pending in tzs that falls short of the width must be followed by a 1 bit.
        // A 0 bit there marks the row as failed.
        if (!failed && this.tzs != 0)
        {
            if (this.tzs + this.tzr < this.tzi)
            {
                if (!this.EnsureBits(1))
                {
                    this.ReportPrematureEnd(module);
                    return false;
                }
                if (this.PeekBits(1) == 0)
                {
                    this.ReportRowError(module);
                    failed = true;
                }
                else
                {
                    this.SkipBits(1);
                }
            }
            if (!failed)
            {
                this.AppendRun(0);
            }
        }
        this.CleanupRuns(module);
        return true;
    }

    /// <summary>
    /// Reads make-up codes up to the terminating code of one horizontal-mode run.
    /// Returns false when the coded data ends too early.
    /// </summary>
    private bool ReadHorizontalRun(string module, bool black, ref bool failed)
    {
        CodeEntry entry;
        bool terminated;
        do
        {
            // Black runs use code table 13 and white runs use table 12.
            if (!this.TryReadRunCode(out entry, black ? 13 : 12, black))
            {
                this.ReportPrematureEnd(module);
                return false;
            }
            terminated = false;
            if (entry.State == (black ? 8 : 7))
            {
                this.AppendRun(entry.Param);
                terminated = true;
            }
            else if (entry.State == 11 || entry.State == (black ? 10 : 9))
            {
                // Make-up codes move the position and add to tzs without closing a run. The loop
                // keeps reading until a terminating code arrives.
                this.tzr += entry.Param;
                this.tzs += entry.Param;
            }
            else
            {
                this.ReportRowError(module);
                failed = true;
            }
        }
        while (!terminated && !failed);
        // The result is still true after a bad code; the caller learns of that only through
        // failed.
        return true;
    }

    /// <summary>
    /// Sets up decoding of byte-aligned run-length data.
    /// </summary>
    private bool InitializeRunLength()
    {
        this.InitializeFax3();
        this.tzj = TiffFaxDecoder.Decoder.useFax3RLEDecoder;
        return this.tiff.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC | FaxMode.NOEOL | FaxMode.BYTEALIGN });
    }

    /// <summary>
    /// Sets up decoding of word-aligned run-length data.
    /// </summary>
    private bool InitializeRunLengthWordAligned()
    {
        this.InitializeFax3();
        this.tzj = TiffFaxDecoder.Decoder.useFax3RLEDecoder;
        return this.tiff.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC | FaxMode.NOEOL | FaxMode.WORDALIGN });
    }

    /// <summary>
    /// Each loop turns one coded row into runs, passes it to rowCallback and then moves offset
    /// forward by tzh bytes. Run-length rows are coded one-dimensionally only, so no reference row
    /// is used.
    /// </summary>
    private bool DecodeRunLengthRows(byte[] buffer, int offset, int count)
    {
        int currentRuns = this.tzq;
        while (count > 0)
        {
            this.tzr = 0;
            this.tzs = 0;
            this.tzu = currentRuns;
            bool expanded = this.ExpandOneDimensional(LanvoDex.Annotations.Pdf3DActivation.b("", 8));
            // The row is delivered before the result is checked, so a partly decoded row still
            // reaches the callback.
            this.rowCallback(buffer, offset, this.tzo, currentRuns, this.tzu, this.tzi);
            if (!expanded)
            {
                return false;
            }
            if ((this.Options & FaxMode.BYTEALIGN) != 0)
            {
                // This drops the bits left past the last byte boundary. For example, tzm 13 gives
                // 13 & -8 = 8, so 5 bits are skipped.
                int skip = this.tzm - (this.tzm & -8);
                this.SkipBits(skip);
            }
            else if ((this.Options & FaxMode.WORDALIGN) != 0)
            {
                int skip = this.tzm - (this.tzm & -16);
                this.SkipBits(skip);
                // With no bits left, a raw offset that is not on a word boundary is moved on by
                // one byte.
                if (this.tzm == 0 && !this.IsWordAligned(this.tiff.RawDataOffset))
                {
                    this.tiff.RawDataOffset++;
                }
            }
            offset += this.tzh;
            count -= this.tzh;
            this.uab++;
        }
        return true;
    }

    /// <summary>
    /// Sets up the Group 4 decoder.
    /// </summary>
    private bool InitializeGroup4()
    {
        this.InitializeFax3();
        this.tiff.MergeFieldInfo(tzd, tzd.Length);
        this.tzj = TiffFaxDecoder.Decoder.useFax4Decoder;
        this.tzx = true;
        return this.tiff.SetField(TiffTag.FAXMODE, new object[] { FaxMode.NORTC });
    }

    /// <summary>
    /// Each row is decoded against the runs of the row before it. The two run regions are then
    /// swapped, so the current row becomes the next row's reference.
    /// </summary>
    private bool DecodeGroup4Rows(byte[] buffer, int offset, int count)
    {
        while (count > 0)
        {
            this.tzr = 0;
            this.tzs = 0;
            this.tzt = this.tzq;
            this.tzu = this.tzq;
            this.tzv = this.tzp;
            int referenceChange = this.tzo[this.tzv];
            this.tzv++;
            // A row that was decoded but set tzn also counts as failed.
            bool expanded = this.ExpandTwoDimensional(LanvoDex.Annotations.Pdf3DActivation.b("", 8), referenceChange) && this.tzn == 0;
            if (!expanded)
            {
                // On failure 13 bits are filled and skipped, and the partial row is delivered
                // before false is returned.
                this.FillBitsAtLeast(13);
                this.SkipBits(13);
                this.rowCallback(buffer, offset, this.tzo, this.tzt, this.tzu, this.tzi);
                return false;
            }
            this.rowCallback(buffer, offset, this.tzo, this.tzt, this.tzu, this.tzi);
            // The 0 entry closes the run list, so the next row has a final change to read as a
            // reference.
            this.AppendRun(0);
            this.SwapRuns(ref this.tzq, ref this.tzp);
            offset += this.tzh;
            count -= this.tzh;
            this.uab++;
        }
        return true;
    }

    /// <summary>
    /// The input buffer and position are kept in uac and uad for EncodeTwoDimensionalRow. After
    /// each row is encoded, its bytes are copied into tzy before the position moves on by tzh.
    /// </summary>
    private bool EncodeGroup4Rows(byte[] buffer, int offset, int count)
    {
        this.uac = buffer;
        this.uad = offset;
        while (count > 0)
        {
            if (!this.EncodeTwoDimensionalRow())
            {
                return false;
            }
            System.Buffer.BlockCopy(this.uac, this.uad, this.tzy, 0, this.tzh);
            this.uad += this.tzh;
            count -= this.tzh;
        }
        return true;
    }

    /// <summary>
    /// Writes the end-of-block marker and flushes pending bits.
    /// </summary>
    private bool FinishGroup4Encoding()
    {
        // Two 12-bit codes of value 1 are written one after the other. The flush is skipped when
        // tzm is 8.
        this.WriteBits(1, 12);
        this.WriteBits(1, 12);
        if (this.tzm != 8)
        {
            this.FlushBits();
        }
        return true;
    }
}
