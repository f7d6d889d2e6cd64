/*
 * Packs single bits, most significant first, into bytes and writes each finished byte to a
 * ByteOutputBuffer, with bit stuffing after 0xFF. A byte that comes out as 0xFF is held back, and
 * the next byte gets only seven bits, so its top bit is zero; the held 0xFF is written just before
 * that byte. FinalizeRender pads and flushes a partial byte, and FinishAndGetLength finalizes,
 * returns the byte count and resets the shared bit state.
 */
using LanvoDex.General.Render.Decode.Jpeg2000.j2k.entropy.encoder;

internal class BitStuffingWriter
{
    internal const int FillPattern = 42;
    /// <summary>
    /// Read only by FinalizeRender, when a 0xFF is held with no bits coded after it.
    /// </summary>
    private bool writeFinalMarker;
    internal bool bitStuffing;
    internal ByteOutputBuffer outputBuffer;
    internal int currentByte;
    /// <summary>
    /// Position of the next bit to set in currentByte, counting down from 7: 7 means the byte is
    /// empty, and 6 means a 0xFF is being held.
    /// </summary>
    internal int bitIndex = 7;
    internal int bytesWritten;

    internal virtual bool WriteFinalMarker
    {
        set { writeFinalMarker = value; }
    }

    internal BitStuffingWriter(ByteOutputBuffer outputBuffer)
    {
        this.outputBuffer = outputBuffer;
    }

    // Codes a sequence of bits (0 or 1) in a buffer.
    internal void Encode(int[] array, int n)
    {
        int out_buffer = currentByte;
        int free_bits = bitIndex;
        for (int i = 0; i < n; ++i)
        {
            // Worked case: eight ones make out_buffer 0xFF, so nothing is written and the next
            // byte starts at bit 6. Its seven bits reach at most 0x7F, so that byte never equals
            // 0xFF and always releases the held 0xFF.
            out_buffer |= (array[i] & 0x01) << free_bits--;
            if (free_bits < 0)
            {
                if (out_buffer == 0xFF)
                {
                    bitStuffing = true;
                    free_bits = 6;
                }
                else
                {
                    if (bitStuffing)
                    {
                        outputBuffer.write(0xFF);
                        bytesWritten++;
                        bitStuffing = false;
                    }
                    outputBuffer.write(out_buffer);
                    bytesWritten++;
                    free_bits = 7;
                }
                out_buffer = 0x00;
            }
        }

        currentByte = out_buffer;
        bitIndex = free_bits;
    }

    internal void Encode(int value)
    {
        currentByte |= (value & 0x01) << bitIndex--;

        if (bitIndex < 0)
        {
            if (currentByte == 0xFF)
            {
                bitStuffing = true;
                bitIndex = 6;
            }
            else
            {
                if (bitStuffing)
                {
                    outputBuffer.write(0xFF);
                    bytesWritten++;
                    bitStuffing = false;
                }
                outputBuffer.write(currentByte);
                bytesWritten++;
                bitIndex = 7;
            }
            currentByte = 0x00;
        }
    }

    internal virtual void FinalizeRender()
    {
        if (bitStuffing)
        {
            // A held 0xFF with no bits after it is written, followed by FillPattern, only if
            // WriteFinalMarker was set; otherwise it stays pending and uncounted.
            if (bitIndex == 6)
            {
                if (writeFinalMarker)
                {
                    outputBuffer.write(0xFF);
                    bytesWritten++;
                    outputBuffer.write(FillPattern);
                    bytesWritten++;
                    bitIndex = 7;
                    currentByte = 0;
                    bitStuffing = false;
                }
                return;
            }

            outputBuffer.write(0xFF);
            bytesWritten++;
            bitStuffing = false;
        }
        else if (bitIndex == 7)
        {
            return;
        }

        // ORs in FillPattern shifted by 6 - bitIndex, so bitIndex 3 gives a shift count of 3 and
        // bitIndex 0 gives 6.
        currentByte |= CodeTable.JbigShiftRight(FillPattern, 6 - bitIndex);
        outputBuffer.write(currentByte);
        bytesWritten++;
        bitIndex = 7;
        currentByte = 0;
    }


    public virtual int FinishAndGetLength()
    {
        this.FinalizeRender();
        // Read before Reset, which zeroes bytesWritten.
        var retVal = this.bytesWritten;
        this.Reset();
        return retVal;
    }

    internal virtual void Reset()
    {
        bitStuffing = false;
        bitIndex = 7;
        currentByte = 0x00;
        bytesWritten = 0;
    }

    internal virtual int EstimateLength()
    {
        if (bitStuffing)
            return this.bytesWritten + 2;
        return this.bytesWritten + (bitIndex == 7 ? 0 : 1);
    }
}
