using System;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

/// <summary> Huffman entropy decoder for sequential JPEG scans. </summary>
internal class JpegScanDecoder : EntropyDecoderBase {
	private BitCounters bitState;
	private int restartsToGo;
	private JpegScanDecoder.PredictorState savedState = new JpegScanDecoder.PredictorState(); // last DC value of each component, handed over between successive MCUs
	private HuffmanTable[] dcDerivedTables = new HuffmanTable[4];
	private HuffmanTable[] acDerivedTables = new HuffmanTable[4];
	private HuffmanTable[] dcCurrentTables = new HuffmanTable[10];
	private HuffmanTable[] acCurrentTables = new HuffmanTable[10];
	private bool[] dcNeeded = new bool[10];
	private bool[] acNeeded = new bool[10];

	// c-tor
	public JpegScanDecoder(JpegDecoderContext context)
	{
	    xlj = context;
	    for (int i = 0; i < 4; i++)
	    {
	        dcDerivedTables[i] = acDerivedTables[i] = null;
	    }
	}

	/// <summary> Prepares the decoder for a new scan: checks the scan parameters,
	/// derives the Huffman tables and resets the DC predictions,
	/// the bit reader state and the restart counter.
	/// </summary>

	public override void __n5feceb66ffc86f38d952786c()
	{
	    int i;
	    int k;
	    ComponentInfo componentInfo;

	    // Sequential scans must cover the whole spectrum without successive approximation
	    if (xlj.hlu != 0 || xlj.hlv != 63 || xlj.hlw != 0 || xlj.hlx != 0)
	    {
	        xlj.hjg(J_MESSAGE_CODE.JWRN_NOT_SEQUENTIAL);
	    }

	    for (i = 0; i < xlj.hlo; i++)
	    {
	        ComponentInfo tmp = xlj.hog()[xlj.hlp[i]];
	        int dc_tbl_no = tmp.zfk();
	        int ac_tbl_no = tmp.zfg();
	        __n5feceb66ffc86f38d952786c(true, dc_tbl_no, ref dcDerivedTables[dc_tbl_no]);
	        __n5feceb66ffc86f38d952786c(false, ac_tbl_no, ref acDerivedTables[ac_tbl_no]);
	        savedState.LastDcValues[i] = 0;
	    }

	    for (k = 0; k < xlj.hls; ++k)
	    {
	        int si = xlj.hlt[k];
	        componentInfo = xlj.hog()[xlj.hlp[si]];
	        dcCurrentTables[k] = dcDerivedTables[componentInfo.zfk()];
	        acCurrentTables[k] = acDerivedTables[componentInfo.zfg()];
	        if (componentInfo.zeu)
	        {
	            dcNeeded[k] = true;
	            acNeeded[k] = (componentInfo.zer > 1);
	        }
	        else
	        {
	            dcNeeded[k] = acNeeded[k] = false;
	        }
	    }

	    // Initialize bitread state variables
	    bitState.anha = 0;
	    bitState.angz = 0;
	    xlk = false;
	    // Initialize restart stuff
	    restartsToGo = xlj.hkx;
	}

	public override bool __n5feceb66ffc86f38d952786c(CoefficientBlock[] blocks)
	{
	    // Process restart marker if needed; may have to suspend
	    if (xlj.hkx != 0)
	    {
	        if (restartsToGo == 0)
	        {
	            if (!ProcessRestart())
	            {
	                return false;
	            }
	        }
	    }

	    // If we've run out of data, just leave the MCU set to zeroes.
	    if (!xlk)
	    {
	        int getBuffer;
	        int bitsLeft;
	        BitReaderState readerState = default(BitReaderState);
	        __n5feceb66ffc86f38d952786c(bitState, out getBuffer, out bitsLeft, ref readerState);

	        // Load up working state
	        JpegScanDecoder.PredictorState state = new JpegScanDecoder.PredictorState();
	        state.CopyFrom(savedState);

	        // Outer loop handles each block in the MCU
	        for (int blockIndex = 0; blockIndex < xlj.hls; blockIndex++)
	        {
	            CoefficientBlock block = blocks[blockIndex];
	            int s;
	            int r;

	            // Decode the DC coefficient difference
	            if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(out s, ref readerState, dcCurrentTables[blockIndex], ref getBuffer, ref bitsLeft))
	            {
	                return false;
	            }

	            if (s != 0)
	            {
	                if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(ref readerState, s, ref getBuffer, ref bitsLeft))
	                {
	                    return false;
	                }
	                r = EntropyDecoderBase.__n5feceb66ffc86f38d952786c(s, getBuffer, ref bitsLeft);
	                s = EntropyDecoderBase.__n5feceb66ffc86f38d952786c(r, s);
	            }

	            if (dcNeeded[blockIndex])
	            {
	                // Convert DC difference to actual value, update last_dc_val
	                int ci = xlj.hlt[blockIndex];
	                s += state.LastDcValues[ci];
	                state.LastDcValues[ci] = s;
	                block.zfm(0, (short)s);
	            }

	            if (acNeeded[blockIndex])
	            {
	                // Decode the AC coefficients
	                for (int k = 1; k < 64; k++)
	                {
	                    if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(out s, ref readerState, acCurrentTables[blockIndex], ref getBuffer, ref bitsLeft))
	                    {
	                        return false;
	                    }

	                    r = s >> 4;
	                    s &= 15;

	                    if (s != 0)
	                    {
	                        k += r;
	                        if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(ref readerState, s, ref getBuffer, ref bitsLeft))
	                        {
	                            return false;
	                        }
	                        r = EntropyDecoderBase.__n5feceb66ffc86f38d952786c(s, getBuffer, ref bitsLeft);
	                        s = EntropyDecoderBase.__n5feceb66ffc86f38d952786c(r, s);
	                        // A run that reaches past the last coefficient is folded onto position 63
	                        block.zfm(ZigZagTables.vez[Math.Min(k, 63)], (short)s);
	                    }
	                    else
	                    {
	                        if (r != 15)
	                        {
	                            break;
	                        }
	                        k += 15;
	                    }
	                }
	            }
	            else
	            {
	                // Skip over the AC coefficients without storing them
	                for (int k = 1; k < 64; k++)
	                {
	                    if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(out s, ref readerState, acCurrentTables[blockIndex], ref getBuffer, ref bitsLeft))
	                    {
	                        return false;
	                    }

	                    r = s >> 4;
	                    s &= 15;

	                    if (s != 0)
	                    {
	                        k += r;
	                        if (!EntropyDecoderBase.__n5feceb66ffc86f38d952786c(ref readerState, s, ref getBuffer, ref bitsLeft))
	                        {
	                            return false;
	                        }
	                        EntropyDecoderBase.__n5feceb66ffc86f38d952786c(s, ref bitsLeft);
	                    }
	                    else
	                    {
	                        if (r != 15)
	                        {
	                            break;
	                        }
	                        k += 15;
	                    }
	                }
	            }
	        }

	        // Completed MCU, so update state
	        EntropyDecoderBase.__n5feceb66ffc86f38d952786c(ref bitState, getBuffer, bitsLeft);
	        savedState.CopyFrom(state);
	    }

	    // Account for restart interval
	    restartsToGo--;
	    return true;
	}

	private bool ProcessRestart()
	{
	    // Throw away any unused bits remaining in the bit buffer
	    xlj.hme.aozw(bitState.anha / 8);
	    bitState.anha = 0;

	    // Advance past the restart marker
	    if (!xlj.hme.aozu())
	    {
	        return false;
	    }

	    // Re-initialize DC predictions to 0
	    for (int i = 0; i < xlj.hlo; i++)
	    {
	        savedState.LastDcValues[i] = 0;
	    }

	    // Reset restart counter
	    restartsToGo = xlj.hkx;

	    // Reset out-of-data flag unless a marker is still pending
	    if (xlj.hly == 0)
	    {
	        xlk = false;
	    }

	    return true;
	}

	private class PredictorState
	{

	    public void CopyFrom(JpegScanDecoder.PredictorState source)
	    {
	        Buffer.BlockCopy(source.LastDcValues, 0, LastDcValues, 0, LastDcValues.Length * 4);
	    }
	    public int[] LastDcValues = new int[4];
	}
}
