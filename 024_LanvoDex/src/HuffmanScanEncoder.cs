/*
 * Reads Huffman-coded entropy data one unit of blocks at a time and writes the resulting
 * coefficients into BlockWriter arrays. The parameterless override prepares a scan: it binds each
 * component's DC and AC tables, maps every block position to its tables and to what must be kept,
 * and clears the bit state and DC predictions. Each call to the BlockWriter[] override then
 * decodes one unit, working on local copies of the bit buffer and predictions and writing them
 * back only at the end. Restart handling runs before a unit whenever the restart counter, reloaded
 * from xkp.hjy, has reached zero.
 */
using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class HuffmanScanEncoder : ScanEncoderBase {
    private BitState bitState;
    /// <summary>
    /// Counts down the units left before the next restart. It is reloaded from xkp.hjy at scan
    /// start and after each restart, and is only consulted when xkp.hjy is nonzero.
    /// </summary>
    private int restartsToGo;
    /// <summary>
    /// Holds the last DC value for each component of the scan, indexed by position in the scan
    /// rather than by component number. Each block's decoded DC difference is added to it.
    /// </summary>
    private HuffmanScanEncoder.CounterSet dcState = new HuffmanScanEncoder.CounterSet();
    private HuffmanTable[] dcTables = new HuffmanTable[4];
    private HuffmanTable[] acTables = new HuffmanTable[4];
    /// <summary>
    /// Per-block-position views of the tables above, filled during scan setup so the decode loop
    /// can index by block without looking up the component again.
    /// </summary>
    private HuffmanTable[] blockDcTables = new HuffmanTable[10];
    private HuffmanTable[] blockAcTables = new HuffmanTable[10];
    /// <summary>
    /// Record whether a block's DC and AC coefficients are written out. When a flag is false, the
    /// symbols are still read so the bit position keeps advancing.
    /// </summary>
    private bool[] dcNeeded = new bool[10];
    private bool[] acNeeded = new bool[10];

    public HuffmanScanEncoder(IMessageHandler messageHandler) {
        this.xkp = messageHandler;
        int index = 0;
        while (true)
        {
            if (index >= 4)
            {
                break;
            }
            this.dcTables[index] = this.acTables[index] = null;
            ++index;
        }
    }

    public override void __n5feceb66ffc86f38d952786c() {
        // Warns with JWRN_NOT_SEQUENTIAL unless the four scan fields are exactly 0, 63, 0 and 0;
        // setup continues either way.
        if (this.xkp.hkv != 0 || this.xkp.hkw != 63 || this.xkp.hkx != 0 || this.xkp.hky != 0)
        {
            this.xkp.hih(J_MESSAGE_CODE.JWRN_NOT_SEQUENTIAL);
        }
        for (int componentIndex = 0; componentIndex < this.xkp.hkp; ++componentIndex)
        {
            ComponentInfo component = this.xkp.hnh()[this.xkp.hkq[componentIndex]];
            int dcTableNo = component.zes();
            int acTableNo = component.zeo();
            // The table slot is passed by ref so the helper can fill dcTables or acTables in
            // place; components with the same table number share one slot.
            this.__n5feceb66ffc86f38d952786c(true, dcTableNo, ref this.dcTables[dcTableNo]);
            this.__n5feceb66ffc86f38d952786c(false, acTableNo, ref this.acTables[acTableNo]);
            // Predictions start at zero. Counts has four slots, indexed by the component's
            // position in the scan.
            this.dcState.Counts[componentIndex] = 0;
        }
        for (int block = 0; block < this.xkp.hkt; ++block)
        {
            // hku maps each block position to its component's scan position, so a component with
            // several blocks gets several entries pointing to the same tables.
            int componentIndex = this.xkp.hku[block];
            ComponentInfo component = this.xkp.hnh()[this.xkp.hkq[componentIndex]];
            this.blockDcTables[block] = this.dcTables[component.zes()];
            this.blockAcTables[block] = this.acTables[component.zeo()];
            if (component.zec)
            {
                this.dcNeeded[block] = true;
                // AC coefficients are kept only when zdz exceeds 1; with zec false, neither part
                // is stored.
                this.acNeeded[block] = component.zdz > 1;
            }
            else
            {
                this.dcNeeded[block] = this.acNeeded[block] = false;
            }
        }
        // Both bit-state fields are zeroed and xkq is cleared, so the first unit is decoded from a
        // fresh bit state.
        this.bitState.angk = 0;
        this.bitState.angj = 0;
        this.xkq = false;
        this.restartsToGo = this.xkp.hjy;
    }

    public override bool __n5feceb66ffc86f38d952786c(BlockWriter[] blocks)
    {
        // With a nonzero interval, a counter at zero means a restart is due before this unit. If
        // ProcessRestart fails, the call returns false before any bits are read.
        if (this.xkp.hjy != 0 && this.restartsToGo == 0 && !this.ProcessRestart())
        {
            return false;
        }
        // When xkq is set, the unit is skipped entirely, yet restartsToGo is still decremented
        // below.
        if (!this.xkq)
        {
            int getBuffer;
            int bitsLeft;
            MarkerState state = default(MarkerState);
            // Bits are read through locals and predictions are updated in a saved copy. Every
            // early false return discards them, leaving bitState and dcState as they were before
            // this call.
            __n5feceb66ffc86f38d952786c(this.bitState, out getBuffer, out bitsLeft, ref state);
            HuffmanScanEncoder.CounterSet saved = new HuffmanScanEncoder.CounterSet();
            saved.CopyCountsFrom(this.dcState);
            for (int block = 0; block < this.xkp.hkt; ++block)
            {
                int value;
                if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(out value, ref state, this.blockDcTables[block], ref getBuffer, ref bitsLeft))
                {
                    return false;
                }
                if (value != 0)
                {
                    if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(ref state, value, ref getBuffer, ref bitsLeft))
                    {
                        return false;
                    }
                    int bits = ScanEncoderBase.__n5feceb66ffc86f38d952786c(value, getBuffer, ref bitsLeft);
                    // A nonzero DC symbol gives how many extra bits follow; the base helpers read
                    // that many bits and combine them with the count into the difference. A zero
                    // symbol leaves the difference at zero.
                    value = ScanEncoderBase.__n5feceb66ffc86f38d952786c(bits, value);
                }
                if (this.dcNeeded[block])
                {
                    int componentIndex = this.xkp.hku[block];
                    // DC is coded as a difference from the component's previous value. With a
                    // saved prediction of 50 and a decoded -3, the value 47 is stored at index 0
                    // and becomes the new prediction.
                    value += saved.Counts[componentIndex];
                    saved.Counts[componentIndex] = value;
                    blocks[block].zeu(0, (short)value);
                }
                if (this.acNeeded[block])
                {
                    for (int k = 1; k < 64; ++k)
                    {
                        if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(out value, ref state, this.blockAcTables[block], ref getBuffer, ref bitsLeft))
                        {
                            return false;
                        }
                        // The AC symbol packs a zero run in its high four bits and a bit count in
                        // its low four. For example, symbol 0x23 skips two positions, then reads
                        // three bits for the next coefficient.
                        int run = value >> 4;
                        value &= 15;
                        if (value != 0)
                        {
                            k += run;
                            if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(ref state, value, ref getBuffer, ref bitsLeft))
                            {
                                return false;
                            }
                            run = ScanEncoderBase.__n5feceb66ffc86f38d952786c(value, getBuffer, ref bitsLeft);
                            value = ScanEncoderBase.__n5feceb66ffc86f38d952786c(run, value);
                            // k counts positions in coding order; SpanTable.vef maps k to the
                            // index passed to zeu.
                            blocks[block].zeu(SpanTable.vef[k], (short)value);
                        }
                        else
                        {
                            // A zero bit count with run 15 skips sixteen positions (15 here plus
                            // the loop's increment). Any other run with a zero count ends the
                            // block.
                            if (run != 15)
                            {
                                break;
                            }
                            k += 15;
                        }
                    }
                }
                else
                {
                    // This walk is the same as above, but the extra bits are consumed and dropped,
                    // so nothing is written while the bit position still advances.
                    for (int k = 1; k < 64; ++k)
                    {
                        if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(out value, ref state, this.blockAcTables[block], ref getBuffer, ref bitsLeft))
                        {
                            return false;
                        }
                        int run = value >> 4;
                        value &= 15;
                        if (value != 0)
                        {
                            k += run;
                            if (!ScanEncoderBase.__n5feceb66ffc86f38d952786c(ref state, value, ref getBuffer, ref bitsLeft))
                            {
                                return false;
                            }
                            ScanEncoderBase.__n5feceb66ffc86f38d952786c(value, ref bitsLeft);
                        }
                        else
                        {
                            if (run != 15)
                            {
                                break;
                            }
                            k += 15;
                        }
                    }
                }
            }
            // The advanced bit state and updated predictions are written back only after every
            // block has succeeded.
            ScanEncoderBase.__n5feceb66ffc86f38d952786c(ref this.bitState, getBuffer, bitsLeft);
            this.dcState.CopyCountsFrom(saved);
        }
        // Counts this unit toward the restart interval, whether it was decoded or skipped.
        --this.restartsToGo;
        return true;
    }

    private bool ProcessRestart()
    {
        // Passes the whole bytes still held in the bit count (angk / 8, so 13 bits give 1), then
        // clears that count.
        this.xkp.hlf.aozg(this.bitState.angk / 8);
        this.bitState.angk = 0;
        // If aoze fails, restartsToGo stays zero, so the next call with a nonzero interval tries
        // the restart again.
        if (!this.xkp.hlf.aoze())
        {
            return false;
        }
        // After a restart, every DC prediction starts again at zero.
        for (int index = 0; index < this.xkp.hkp; ++index)
        {
            this.dcState.Counts[index] = 0;
        }
        this.restartsToGo = this.xkp.hjy;
        // xkq is cleared only when hkz is zero; otherwise its skip state carries on past the
        // restart.
        if (this.xkp.hkz == 0)
        {
            this.xkq = false;
        }
        return true;
    }

    private class CounterSet {
      public int[] Counts = new int[4];

      public void CopyCountsFrom(HuffmanScanEncoder.CounterSet other) {
        // BlockCopy counts bytes, so Length * 4 copies all four ints.
        Buffer.BlockCopy(other.Counts, 0, this.Counts, 0, this.Counts.Length * 4);
      }
    }
}
