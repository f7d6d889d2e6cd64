/*
 * Decodes the entropy-coded data of a baseline sequential JPEG scan using Huffman tables.
 * DecodeScan must run before ReadMcuRow: it builds the DC and AC tables for the scan's components,
 * maps each block of an MCU to its tables, clears the DC predictors and bit buffer, and loads the
 * restart counter. ReadMcuRow then decodes one MCU at a time into coefficient blocks, calling
 * ProcessRestart when a restart interval runs out. Bit-buffer and predictor state persist between
 * calls in bitState and savedState.
 */
using System;

internal class ScanDecoder : EntropyDecoder {
    private BitReaderState bitState;
    private int restartsToGo;
    private ScanDecoder.DcState savedState = new ScanDecoder.DcState();
    /// <summary>
    /// Indexed by Huffman table number, which here ranges over 0 to 3.
    /// </summary>
    private DerivedHuffmanTable[] dcTables = new DerivedHuffmanTable[4];
    private DerivedHuffmanTable[] acTables = new DerivedHuffmanTable[4];
    /// <summary>
    /// Indexed by block position within an MCU, filled by DecodeScan, and read by ReadMcuRow for
    /// each block.
    /// </summary>
    private DerivedHuffmanTable[] dcCurrentTables = new DerivedHuffmanTable[10];
    private DerivedHuffmanTable[] acCurrentTables = new DerivedHuffmanTable[10];
    private bool[] dcNeeded = new bool[10];
    private bool[] acNeeded = new bool[10];

    public ScanDecoder(JpegDecoder jpegDecoder) {
        this.decoder = jpegDecoder;
        int a = 0;
        while (true) {
            if (a >= 4) {
                break;
            }

            this.dcTables[a] = this.acTables[a] = null;
            a++;
        }
    }

    public override void DecodeScan() {
        // Any progressive scan parameter only produces a warning; decoding continues as
        // sequential.
        if (this.decoder.SpectralStart != 0 || this.decoder.SpectralEnd != 63
            || this.decoder.ApproxLow != 0 || this.decoder.ApproxHigh != 0) {
            ((JpegErrorHandler)this.decoder).Warn(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_NOT_SEQUENTIAL);
        }

        for (int a = 0; a < this.decoder.CompsInScan; a++) {
            ComponentInfo component = this.decoder.Components()[this.decoder.CurrentComponents[a]];
            int dcTable = component.DcTableNumber();
            int acTable = component.AcTableNumber();
            this.MakeDerivedTable(true, dcTable, ref this.dcTables[dcTable]);
            this.MakeDerivedTable(false, acTable, ref this.acTables[acTable]);
            // Predictors are indexed by the component's position in the scan, matching the values
            // stored in McuMembership.
            this.savedState.dcPredictors[a] = 0;
        }

        for (int e = 0; e < this.decoder.BlocksInMcu; e++) {
            int f = this.decoder.McuMembership[e];
            ComponentInfo g = this.decoder.Components()[this.decoder.CurrentComponents[f]];
            this.dcCurrentTables[e] = this.dcTables[g.DcTableNumber()];
            this.acCurrentTables[e] = this.acTables[g.AcTableNumber()];

            if (g.ComponentNeeded) {
                this.dcNeeded[e] = true;
                // AC coefficients are kept only when the component's DCT scaled size is larger
                // than 1; otherwise they are decoded and then discarded.
                this.acNeeded[e] = g.DctScaledSize > 1;
            } else {
                this.dcNeeded[e] = this.acNeeded[e] = false;
            }
        }

        this.bitState.bitsLeft = 0;
        this.bitState.getBuffer = 0;
        this.insufficientData = false;
        this.restartsToGo = this.decoder.RestartInterval;
    }

    public override bool ReadMcuRow(CoefficientBlock[] blocks) {
        // When restarts are enabled and the interval is used up, the restart marker must be
        // consumed before this MCU is decoded.
        if (this.decoder.RestartInterval != 0 && this.restartsToGo == 0) {
            if (!this.ProcessRestart())
                return false;
        }

        // After the decoder runs out of data, no bits are read and the blocks are left as they
        // are, but the restart countdown below still advances.
        if (!this.insufficientData) {
            int getBuffer;
            int bitsLeft;
            BitReadWorkingState state = default(BitReadWorkingState);
            LoadBitState(this.bitState, out getBuffer, out bitsLeft, ref state);
            // Decoding works on local copies of the bit buffer and predictors; they are written
            // back only after the whole MCU succeeds, so an early false return leaves the saved
            // state as it was before the call.
            ScanDecoder.DcState current = new ScanDecoder.DcState();
            current.CopyFrom(this.savedState);

            for (int e = 0; e < this.decoder.BlocksInMcu; e++) {
                int f;

                if (!EntropyDecoder.HuffDecode(out f, ref state, this.dcCurrentTables[e], ref getBuffer, ref bitsLeft))
                    return false;

                // The DC symbol is a bit count; that many extra bits are read and sign-extended
                // into the difference, and a count of 0 means a difference of zero.
                if (f != 0) {
                    if (!EntropyDecoder.CheckBitBuffer(ref state, f, ref getBuffer, ref bitsLeft))
                        return false;

                    int bits = EntropyDecoder.GetBits(f, getBuffer, ref bitsLeft);
                    f = EntropyDecoder.HuffExtend(bits, f);
                }

                if (this.dcNeeded[e]) {
                    int component = this.decoder.McuMembership[e];
                    // The decoded value is a difference from the previous DC value of the same
                    // component, so it is added to the predictor, which then holds the new value.
                    f += current.dcPredictors[component];
                    current.dcPredictors[component] = f;
                    blocks[e].SetValue(0, (short)f);
                }

                if (this.acNeeded[e]) {
                    for (int i = 1; i < 64; i++) {
                        if (!EntropyDecoder.HuffDecode(out f, ref state, this.acCurrentTables[e], ref getBuffer, ref bitsLeft))
                            return false;

                        // The high nibble of an AC symbol is a run of zero coefficients and the
                        // low nibble is a bit count; for example, 0x32 skips 3 positions and then
                        // reads a 2-bit value.
                        int run = f >> 4;
                        f &= 0xf;

                        if (f != 0) {
                            i += run;

                            if (!EntropyDecoder.CheckBitBuffer(ref state, f, ref getBuffer, ref bitsLeft))
                                return false;

                            run = EntropyDecoder.GetBits(f, getBuffer, ref bitsLeft);
                            f = EntropyDecoder.HuffExtend(run, f);
                            // The position i is in zigzag order, and NaturalOrder converts it to
                            // the row-major index inside the block.
                            blocks[e].SetValue(JpegTables.NaturalOrder[i], (short)f);
                        } else {
                            // A bit count of 0 with a run of 15 skips 16 zeros (15 here plus the
                            // loop's own step); any other run with a bit count of 0 ends the
                            // block.
                            if (run != 15)
                                break;

                            i += 15;
                        }
                    }
                } else {
                    // This loop walks the same AC symbols without storing anything, so the bit
                    // stream stays in step for the blocks that follow.
                    for (int m = 1; m < 64; m++) {
                        if (!EntropyDecoder.HuffDecode(out f, ref state, this.acCurrentTables[e], ref getBuffer, ref bitsLeft))
                            return false;

                        int run = f >> 4;
                        f &= 0xf;

                        if (f != 0) {
                            m += run;

                            if (!EntropyDecoder.CheckBitBuffer(ref state, f, ref getBuffer, ref bitsLeft))
                                return false;

                            EntropyDecoder.DropBits(f, ref bitsLeft);
                        } else {
                            if (run != 15)
                                break;

                            m += 15;
                        }
                    }
                }
            }

            EntropyDecoder.SaveBitState(ref this.bitState, getBuffer, bitsLeft);
            this.savedState.CopyFrom(current);
        }

        this.restartsToGo -= 1;
        return true;
    }

    private bool ProcessRestart() {
        // Whole bytes still held in the bit buffer are counted as discarded before the buffer is
        // emptied, so reading continues at the marker.
        this.decoder.Marker.AddDiscardedBytes(this.bitState.bitsLeft / 8);
        this.bitState.bitsLeft = 0;

        if (!this.decoder.Marker.ReadRestartMarker())
            return false;

        // A restart resets every DC prediction to zero, as at the start of a scan.
        for (int a = 0; a < this.decoder.CompsInScan; a++) {
            this.savedState.dcPredictors[a] = 0;
        }

        this.restartsToGo = this.decoder.RestartInterval;

        // Data is usable again only when no marker is left pending after the restart marker.
        if (this.decoder.UnreadMarker == 0)
            this.insufficientData = false;

        return true;
    }

    private class DcState {
        public DcState()
            : base()
        {
        }

        public void CopyFrom(ScanDecoder.DcState source) {
            // Copies all four predictors as raw bytes, 4 ints × 4 bytes = 16 bytes.
            System.Buffer.BlockCopy(source.dcPredictors, 0, this.dcPredictors, 0, this.dcPredictors.Length * 4);
            return;
        }

        public int[] dcPredictors = new int[4];
    }
}
